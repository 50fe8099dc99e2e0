/*
 * Describes the device list section of the routing view. It reports property changes both before
 * and after they happen, tracks whether talkers are shown and whether the filter is open, exposes
 * the selected talker, listeners and selection group, and offers a command to identify a device.
 */
using Communication;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Routing;

public interface IRoutingDevicesSectionViewModel : INotifyPropertyChanged, INotifyPropertyChanging, Navigation.INavigationAware
{

    bool ShowTalkers { get; }
    bool IsFilterOpen { get; set; }
    ObservableDevice? SelectedTalker { get; }
    ObservableCollection<ObservableDevice> SelectedListeners { get; }
    public IDeviceSelectionGroup? SelectedSelectionGroup { get; }
    IMainAppStateService AppState { get; }

    IAsyncRelayCommand<ObservableDevice?> IdentifyCommand { get; }
}
