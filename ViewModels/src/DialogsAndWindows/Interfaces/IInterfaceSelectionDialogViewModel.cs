namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Chooses the primary and secondary network interface of the controller.
/// </summary>
public interface IInterfaceSelectionDialogViewModel
{
}
