/*
 * Code-behind for a tab control that only loads its markup and holds no state of its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

using ViewModels.Network;
using TelbeVo.Controls.Network;

namespace TelbeVo.Controls.Network
{
    public partial class NetworkMainTab: UserControl
    {
        public NetworkMainTab() {
            this.InitializeComponent();
        }
    }


}
