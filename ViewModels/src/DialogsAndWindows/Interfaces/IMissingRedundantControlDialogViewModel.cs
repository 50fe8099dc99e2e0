using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommonObservables;

namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Lists the redundant devices that the controller can't reach on both networks.
/// </summary>
public interface IMissingRedundantControlDialogViewModel
{
   ObservableCollection<ObservableDevice> Devices { get; }

   IRelayCommand CloseCommand { get; }
}
