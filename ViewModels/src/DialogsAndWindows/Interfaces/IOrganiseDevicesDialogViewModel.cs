using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommonObservables;
using ViewModels.SystemId;

namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Organises devices into systems: add, remove and rename systems, and move the selected devices.
/// </summary>
public interface IOrganiseDevicesDialogViewModel
{
   ObservableCollection<OrganisedSystemItem> OrganisedItems { get; }
   OrganisedSystemItem? SelectedItem { get; set; }
   ObservableCollection<ObservableDevice> SelectedDevices { get; set; }

   IAsyncRelayCommand AddSystemCommand { get; }
   IAsyncRelayCommand<OrganisedSystemItem?> RemoveSystemCommand { get; }
   IAsyncRelayCommand<OrganisedSystemItem?> RenameSystemCommand { get; }
   IAsyncRelayCommand<OrganisedSystemItem> MoveToSystemCommand { get; }
   IRelayCommand CloseCommand { get; }
}
