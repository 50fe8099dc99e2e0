/*
 * Shows a firmware upgrade window owned by the main window. Its view model is built by a factory
 * that receives this service, the devices, a path and the content bytes. The service can later
 * close the most recent such window.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelbeVo.DialogsAndWindows;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace TelbeVo.Services.Dialogs
{
    public class FirmwareUpgradeDialogService : IFirmwareUpgradeDialogService
    {
        private readonly IFirmwareUpgradeDialogViewModelFactory _viewModelFactory;
        /// <summary>
        /// Holds only the latest window; each ShowDialog call replaces it, so CloseDialog reaches
        /// just that one.
        /// </summary>
        private FirmwareUpgradeDialog? _dialog;

        public FirmwareUpgradeDialogService(IFirmwareUpgradeDialogViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        public Task ShowDialog(ICollection<ObservableDevice> devices, string path, byte[] content)
        {
            _dialog = new FirmwareUpgradeDialog { DataContext = _viewModelFactory.Create(this, devices, path, content) };
            // The returned task completes when the window closes; the null-forgiving operator
            // assumes a main window exists.
            return _dialog.ShowDialog(App.Current.MainWindow!);
        }

        public void CloseDialog()
        {
            // Does nothing if no dialog has been shown yet; the reference is not cleared after
            // closing.
            _dialog?.Close();
        }
    }
}
