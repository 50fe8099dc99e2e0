/*
 * Contract for the devices tab: an observable list of devices, the shared app state, the selected
 * sampling rate, and the filter, mode, sorting and column width settings the view reads and
 * writes. Device actions are exposed as async commands, most of them taking an untyped object
 * argument: renaming, identifying, picking clock sources or leaders, setting a global sampling
 * rate, upgrading firmware, adding a virtual device, unloading and resetting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Import;
using Model.SamplingRate;
using ViewModels.CommandArgs;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Devices;

public interface IDevicesMainTabViewModel : IAppTab
{
   IMainAppStateService AppState { get; }
   ObservableCollection<DevicesTabObservableDevice> Devices { get; }

   Freq SelectedSamplingRate { get; }

   bool IsFilterOpen { get; set; }
   bool IsOnlineMode { get; set; }

   int SortingIndex { get; set; }
   ListSortDirection SortingDirection { get; set; }
   /// <summary>
   /// Comparison delegate the view calls to sort: it takes two items, a column index, a direction
   /// and an optional int, and returns an int order.
   /// </summary>
   Func<object, object, int, ListSortDirection, int?, int> SortingDelegate { get; }
   List<double> ColumnsWidth { get; set; }
   Dictionary<string, string> ClockDomainsMap { get; }

   //Teaching Tips
   bool TeachingTipOfflineAddDevicesIsVisible { get; }
   IRelayCommand TeachingTipOfflineAddDevicesRemindLaterCommand { get; }
   IRelayCommand TeachingTipOfflineAddDevicesAcceptCommand { get; }

   IRelayCommand<HotKeyCommandArgs?> ToggleIsFilterOpenHotKeyCommand { get; }

   IAsyncRelayCommand<NameChangedCommandArgs> ChangeDeviceNameCommand { get; }
   IAsyncRelayCommand<object?> ConfigurationChangedCommand { get; }
   IAsyncRelayCommand<object?> SelectClockDomainLeaderCommand { get; }
   IAsyncRelayCommand<object?> IdentifyCommand { get; }
   IAsyncRelayCommand<object?> SelectClockSourceCommand { get; }
   IAsyncRelayCommand<Freq> SetGlobalSamplingRateCommand { get; }
   IAsyncRelayCommand<object?> FirmwareUpgradeCommand { get; }
   IAsyncRelayCommand AddVirtualDeviceCommand { get; }
   IAsyncRelayCommand<object?> UnloadEntityCommand { get; }
   IAsyncRelayCommand<object?> ResetConfigurationCommand { get; }
}
