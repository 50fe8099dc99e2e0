using TelbeVo.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace TelbeVo.Services.Dialogs
{
    public class FirmwareUpgradeDialogService : IFirmwareUpgradeDialogService
    {
        private readonly IFirmwareUpgradeDialogViewModelFactory _viewModelFactory;
        private FirmwareUpgradeDialog? _dialog;

        public void CloseDialog()
        {
            // Does nothing if no dialog has been shown yet; the reference is not cleared after
            // closing.
            _dialog?.Close();
        }
    }
}
