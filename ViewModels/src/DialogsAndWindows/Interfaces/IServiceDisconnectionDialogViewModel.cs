namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Tells that the controller service was lost and offers a restart.
/// </summary>
public interface IServiceDisconnectionDialogViewModel : INavigliDialogViewModel
{
}
