/*
 * Shows a dialog, with or without an owner, and closes it.
 */
namespace ViewModels.Services.Interfaces.Dialogs;

public interface IDialogServiceBase
{
    Task ShowDialog();
    Task ShowDialog(object owner);
    void CloseDialog();
}
