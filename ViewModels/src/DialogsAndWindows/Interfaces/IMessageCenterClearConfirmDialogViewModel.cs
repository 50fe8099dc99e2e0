namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Asks to confirm clearing the message center.
/// </summary>
public interface IMessageCenterClearConfirmDialogViewModel : INavigliDialogViewModel
{
}
