using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// The update prompt: release notes of the available version and the choice to download, skip it
/// or be reminded later.
/// </summary>
public interface IAppUpdateDialogViewModel
{
   bool IsBusy { get; }
   bool HasError { get; }
   bool HasReleaseNotes { get; }
   string? ReleaseNotesText { get; }
   AppUpdateDialogResponse? DialogResult { get; }

   IAsyncRelayCommand LoadedCommand { get; }
   IRelayCommand CloseCommand { get; }
   IRelayCommand RemindMeLaterCommand { get; }
   IRelayCommand DownloadCommand { get; }
   IRelayCommand SkipVersionCommand { get; }
}
