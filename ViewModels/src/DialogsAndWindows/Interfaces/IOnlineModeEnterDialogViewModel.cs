namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Asks, before going online, whether the offline devices are saved, discarded or kept.
/// </summary>
public interface IOnlineModeEnterDialogViewModel : INavigliDialogViewModel
{
}
