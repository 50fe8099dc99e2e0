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
            // Loads the XAML layout, whose compiled bindings expect a FirmwareUpgradeDialogViewModel
            // as DataContext.
            InitializeComponent();
        }

        /// <summary>
        /// The view model sees every close but the service's own after a confirmed abort: it
        /// cancels a close by the user while running, and lets it go ahead and cleans up when not
        /// running; the service's CloseDialog still closes.
        /// </summary>
        protected override void OnClosing(WindowClosingEventArgs e)
        {
            base.OnClosing(e);
            if (DataContext is ViewModels.DialogsAndWindows.Interfaces.IFirmwareUpgradeDialogViewModel viewModel
                && (!e.IsProgrammatic || !viewModel.IsRunning))
            {
                viewModel.OnClosing(this, e);
                e.Cancel &= !e.IsProgrammatic;
            }
        }

        #endregion
    }
}
