/*
 * Keeps a UI-bound list of online devices that lack redundant control, for a dialog. The
 * constructor fills the list from a filtered devices service and then applies that service's add
 * and remove notifications on the UI thread. The close command dismisses the dialog through the
 * dialog service, and Dispose releases the filtered service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Model;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;

public sealed partial class MissingRedundantControlDialogViewModel : ObservableObject, IMissingRedundantControlDialogViewModel
{
  private static readonly DevicesFilter _devicesFilter = DevicesFilter.OnlineForCurrentSystem with
  {
    SupportsRedundantControl = false,
  };

  private readonly IFilteredDevicesService _filteredDevicesService;
  private readonly IDispatcherService _dispatcherService;
  private readonly IGenericDialogService<IMissingRedundantControlDialogViewModel> _dialogService;

  private readonly ObservableCollection<ObservableDevice> _devices = new();

  public MissingRedundantControlDialogViewModel(IDevicesService devicesService, IDispatcherService dispatcherService,
    IGenericDialogService<IMissingRedundantControlDialogViewModel> dialogService)
  {
    _dispatcherService = dispatcherService;
    _dialogService = dialogService;
    // The online devices that can't be controlled on both networks.
    _filteredDevicesService = devicesService.CreateFilteredDevicesService(DevicesFilter.AllOnlineDevices with { SupportsRedundantControl = false });
    // Seeds the list with a snapshot of the current devices, and later changes arrive only as
    // deltas through DeviceCollectionChanged.
    foreach (var device in _filteredDevicesService.GetDevices())
    {
      _devices.Add(new ObservableDevice(device));
    }

    _filteredDevicesService.DeviceCollectionChanged += (_, e) => OnDeviceCollectionChanged(e);
  }

  public ObservableCollection<ObservableDevice> Devices => _devices;

  private void OnDeviceCollectionChanged(DeviceCollectionChangedEventArgs e)
  {
    // The bound ObservableCollection is changed only inside this UI-thread callback, and the
    // returned task is not awaited.
    _dispatcherService.RunOnUiThreadAsync(() =>
    {
      foreach (var removed in e.RemovedDevices)
      {
        // Each list entry is a separate wrapper, so matching uses the wrapped core device's
        // Equals. A removed device that is not in the list is skipped.
        var toRemove = Devices.FirstOrDefault(od => od.CoreDevice.Equals(removed));
        if (toRemove != null)
        {
          Devices.Remove(toRemove);
        }
      }

      foreach (var added in e.AddedDevices)
      {
        // Removals are applied first; each added device then gets a new wrapper appended at the
        // end of the list.
        Devices.Add(new ObservableDevice(added));
      }
    });
  }

  [RelayCommand]
  private void Close()
  {
    _dialogService.CloseDialog();
  }

  public void Dispose()
  {
    // Disposes the filtered service that supplies both the initial device list and the change
    // events.
    _filteredDevicesService.Dispose();
  }
}
