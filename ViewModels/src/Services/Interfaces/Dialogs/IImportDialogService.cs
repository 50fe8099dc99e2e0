/*
 * Shows an import dialog for a file, closes it, and reports when its shown state changes.
 */
using System;
using System.Threading.Tasks;

namespace ViewModels.Services.Interfaces.Dialogs;
public interface IImportDialogService
{
    public event EventHandler<bool> IsShownChanged;

    bool IsShown { get; }
    Task ShowDialog(Uri filePath);
    void CloseDialog();
}
