/*
 * Exposes the control's data context as a channel-based routing view model, giving the rest of
 * this partial class a typed reference.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using TelbeVo.Common.UiThread;
using TelbeVo.Controls.ChannelBasedRouting.Context;
using TelbeVo.Controls.Common.NavigliGraph;
using ViewModels;
using ViewModels.AVTPSession;
using ViewModels.ChannelBasedRouting;
using ViewModels.Common;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ChannelBasedRoutingMainTab : UserControl
    {
        public ChannelBasedRoutingViewModel ViewModel
        {
            // The as cast yields null instead of throwing when the data context is unset or holds
            // another type, so callers must handle null.
            get => DataContext as ChannelBasedRoutingViewModel;
        }
    }
}
