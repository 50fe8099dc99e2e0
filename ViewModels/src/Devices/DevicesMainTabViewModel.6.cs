/*
 * Keeps the device list and the user's selection for the devices tab and refreshes device values
 * from a configuration. Both commands update the selection on the UI thread first and then start a
 * refresh with the clicked device's controller. A refresh reloads each device's values, then
 * re-sorts the list and rebuilds the selection on the UI thread. A single-slot semaphore keeps
 * refreshes from overlapping, and lock or communication failures are shown as error dialogs.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model.Controller;
using NLog;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;

namespace ViewModels.Devices {
   public partial class DevicesMainTabViewModel
      : ObservableObject
      , IDevicesMainTabViewModel
      , IAppTab {
      public DevicesMainTabViewModel(
         IDispatcherService dispatcher,
         ITorvimexDialogService dialogService
      ) {
         _dispatcherService = dispatcher;
         _torvimexDialogService = dialogService;

         Devices = new ObservableList<ObservableDevice>();
         SelectedDevices = new ObservableList<ObservableDevice>();

         // Single selection replaces the whole selection with the clicked device. The refresh
         // starts only after that UI update has run, and its task goes to HandleException. If the
         // device has no controller, _emptyController is used instead.
         ConfigurationChangedCommand = new RelayCommand<DeviceConfigurationChangedCommandArgs>(configChanged => {
            HandleSingleSelection(configChanged)
               .ContinueWith(_ => ShowDevicesAsync(configChanged.Device.Controller ?? _emptyController).ContinueWith(HandleException));
         });

         // Same chain as above, but the clicked device is toggled within the existing selection
         // instead of replacing it.
         MultiselectChangedCommand = new RelayCommand<DeviceConfigurationChangedCommandArgs>(configChanged => {
            HandleMultiselection(configChanged)
               .ContinueWith(_ => ShowDevicesAsync(configChanged.Device.Controller ?? _emptyController).ContinueWith(HandleException));
         });

         // Starts a first refresh at construction without awaiting it, so the constructor returns
         // before any values load.
         ShowDevicesAsync(_emptyController).ContinueWith(HandleException);
      }

      public async Task ShowDevicesAsync(IConfiguration? config) {
         if (config == null)
            return; // Should never happen, but better save than sorry

         // Wait(0) does not block. If a refresh is already running, this call returns at once and
         // its configuration is dropped, not queued. Returning before the try block means Release
         // runs only after a successful Wait.
         if (!_showDevicesSemaphoreSlim.Wait(0))
            return;

         try {
            await RefreshAllDevices(config);
         } catch (EntityLockedException ex) {
            var result = await _torvimexDialogService.ShowDialog(
               builder => builder
                  .NewErrorDialog()
                  .SetTitle(Resources.EntityLocked)
                  .SetBody(ex.UserMessage)
                  .SetLeftButton(TorvimexDialogButton.Close)
            );

            if (result == TorvimexDialogResult.Right) {
               await _dispatcherService.EnqueueOnUiThread(() => {
                  ForceUnlock = true;
               });
            }

            _log.Warn(
               "Could not query the Devices database table because the table row was in use.  To force-unlock the row, set the {ForceUnlockParam} parameter to {True} and reload.",
               nameof(ForceUnlock),
               true
            );
         } catch (CommunicationException ex) {
            await _torvimexDialogService.ShowDialog(
               builder => builder
                  .NewErrorDialog()
                  .SetTitle(Resources.CommunicationError)
                  .SetBody(ex.Message)
                  .SetLeftButton(TorvimexDialogButton.Close)
            );
         } finally {
            _showDevicesSemaphoreSlim.Release();
         }
      }

      private async Task RefreshAllDevices(IConfiguration config) {
         // Selection is carried over only for devices still present after the reorder, so no
         // stale selection survives it.
         var selected = SelectedDevices.ToList();
         // The loop walks this snapshot, so devices added or removed by UI-thread code during the
         // awaits do not affect the iteration.
         var devices = Devices.ToList();

         foreach (var device in devices) {
            await device.RefreshValues(config);
         }

         await _dispatcherService.EnqueueOnUiThread(() => {
            // Re-order Devices so that AvgTemp in highest priority
            var devicesByAvgTemp = Devices.OrderBy(t => t.GetDisplayStringForValue(DeviceBindingKey.AverageTemp));
            // The list and the selection are replaced with new instances rather than edited in
            // place, so bindings see whole new collections.
            Devices = new ObservableList<ObservableDevice>(devicesByAvgTemp);
            // Filtering the sorted Devices keeps the selection in the new order. A selected device
            // that is no longer in Devices is dropped.
            SelectedDevices = new ObservableList<ObservableDevice>(Devices.Where(d => selected.Contains(d)));
         });
      }

      private Task HandleSingleSelection(DeviceConfigurationChangedCommandArgs configChanged) {
         return _dispatcherService.EnqueueOnUiThread(() => {
            // A fresh list replaces the old one, so exactly one device ends up selected whatever
            // was selected before.
            SelectedDevices = new ObservableList<ObservableDevice>();
            SelectedDevices.Add(configChanged.Device);
         });
      }

      private Task HandleMultiselection(DeviceConfigurationChangedCommandArgs configChanged) {
         var selected = SelectedDevices.ToList();

         // Toggle: with [A, B] selected, clicking B leaves [A], and clicking C gives [A, B, C].
         if (selected.Contains(configChanged.Device)) {
            selected.Remove(configChanged.Device);
         } else {
            selected.Add(configChanged.Device);
         }

         return _dispatcherService.EnqueueOnUiThread(() => {
            SelectedDevices = new ObservableList<ObservableDevice>(selected);
         });
      }

      /// <summary>
      /// Count 1 allows one refresh at a time. See the Wait(0) check in ShowDevicesAsync.
      /// </summary>
      private readonly SemaphoreSlim  _showDevicesSemaphoreSlim = new SemaphoreSlim(initialCount: 1);
      private readonly IDispatcherService _dispatcherService;
      private readonly ITorvimexDialogService _torvimexDialogService;
      private static readonly Logger _log = TorvimexLogger.WithSensitiveInfo();
   }
}
