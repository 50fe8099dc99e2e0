/*
 * Dialog window that, once loaded, moves keyboard focus into its text box when that box is shown.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using TelbeVo.Controls.Common;
using Avalonia.Markup.Xaml;
using Avalonia.Controls.Documents;

namespace TelbeVo.DialogsAndWindows
{
    public partial class NavigliDialog : DragableWindow
    {
        public NavigliDialog()
        {
            InitializeComponent();
        }

        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);
            // When the box is hidden, no control is given focus here.
            if (xe_TextBox.IsVisible)
            {
                xe_TextBox.Focus();
            }
        }
    }
}
