/*
 * A dialog window built on DragableWindow whose content comes entirely from its XAML markup, which
 * is loaded when it is constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.DialogsAndWindows;
using TelbeVo.Properties;
using NLog;

namespace TelbeVo
{
    public partial class MissingRedundantControlDialog : DragableWindow
    {
        public MissingRedundantControlDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Controls declared in the XAML exist only after this load runs.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
