using Avalonia.Controls;

namespace TelbeVo.DialogsAndWindows
{
    /// <summary>
    /// Dialog for managing firmware upgrade of devices
    /// </summary>
    public partial class FirmwareUpgradeDialog : DragableWindow
    {
        #region Lifecycle

        public FirmwareUpgradeDialog()
        {
            // Loads the XAML layout, whose compiled bindings expect a FirmwareUpgradeViewModel as
            // DataContext.
            InitializeComponent();
        }

        #endregion
    }
}
