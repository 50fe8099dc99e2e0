/*
 * Shows a firmware upgrade dialog for a set of devices with the file's path and bytes, and closes
 * it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ViewModels.CommonObservables;

namespace ViewModels.Services.Interfaces.Dialogs;

public interface IFirmwareUpgradeDialogService
{
    Task ShowDialog(ICollection<ObservableDevice> devices, string path, byte[] content);
    void CloseDialog();
}
