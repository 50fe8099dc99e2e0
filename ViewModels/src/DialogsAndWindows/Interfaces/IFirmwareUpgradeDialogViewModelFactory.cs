/*
 * Creates a firmware upgrade dialog for a collection of devices from a path and its byte content,
 * given the dialog service.
 */
using System.Collections.Generic;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows.Interfaces;

public interface IFirmwareUpgradeDialogViewModelFactory
{
   IFirmwareUpgradeDialogViewModel Create(IFirmwareUpgradeDialogService firmwareUpgradeDialogService, ICollection<ObservableDevice> devices, string path, byte[] content);
}
