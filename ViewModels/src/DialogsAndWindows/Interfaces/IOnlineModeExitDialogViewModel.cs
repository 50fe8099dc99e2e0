namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Asks, before going offline, whether the online devices are saved, copied or discarded.
/// </summary>
public interface IOnlineModeExitDialogViewModel : INavigliDialogViewModel
{
}
