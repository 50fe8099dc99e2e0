using CommunityToolkit.Mvvm.Input;

namespace ViewModels.AutoUpdate;

/// <summary>
/// The update section of the menu bar: check for updates, download and install.
/// </summary>
public interface IUpdateSectionViewModel
{
   string UpdateStateText { get; }
   bool IsNewVersionAvailable { get; }
   bool IsReadyToInstall { get; }
   bool IsBusy { get; }
   bool IsUpdateButtonVisible { get; }
   bool IsUpdateCheckAvailable { get; }

   IRelayCommand LoadedCommand { get; }
   IAsyncRelayCommand CheckForUpdateCommand { get; }
   IAsyncRelayCommand UpdateCommand { get; }
}
