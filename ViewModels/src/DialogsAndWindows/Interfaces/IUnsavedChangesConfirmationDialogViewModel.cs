namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Asks, before closing, whether unsaved changes are saved or discarded.
/// </summary>
public interface IUnsavedChangesConfirmationDialogViewModel : INavigliDialogViewModel
{
}
