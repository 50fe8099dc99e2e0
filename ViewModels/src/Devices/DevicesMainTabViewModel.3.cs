/*
 * Keeps the devices tab in step with device events. Additions and removals run on the UI thread,
 * where they update the Devices list and the available sampling rates, then raise the count text
 * and rebuild the clock domain map. Table sort changes are saved to app settings, and teaching tip
 * visibility follows the tips service. SubscribeToEvents wires the tips service and the object's
 * own PropertyChanged, so every property change re-evaluates the tips.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.SamplingRate;
using Model.SystemId;
using Model.Utils;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.Devices
{
    public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
    {
        private void OnSelfPropertyChanged(object? sender, PropertyChangedEventArgs eventArgs)
        {
            InvalidateTeachingTips();
        }

        private void OnTableSortChanged()
        {
            SaveTableSortSettings();
        }

        private void SaveTableSortSettings()
        {
            // Saves the current column index and direction together as one option.
            _appSettingsService.SetDevicesTabSortingSetting(new SortColumnOption(SortingIndex, SortingDirection));
        }

        /// <summary>
        /// The map rebuild is queued through the dispatcher service, so it runs on the UI thread.
        /// </summary>
        private void OnDevicesUpdated(object? sender, DevicesUpdatedEventArgs eventArgs) => _dispatcherService.EnqueueOnUiThread(UpdateClockDomainsMap);

        private void OnDeviceCollectionChanged(DeviceCollectionChangedEventArgs eventArgs)
        {
            // The whole switch and the refresh after it run inside this UI-thread callback, so
            // Devices is only changed there.
            _dispatcherService.RunOnUiThreadAsync(() =>
            {
                switch (eventArgs.CollectionChangedAction)
                {
                    case DeviceCollectionChangedEventArgs.ChangeAction.Add:
                    {
                        DevicesTabObservableDevice item = new(eventArgs.Device, _samplingRateService);

                        Devices.Add(item);
                        UpdateAvailableSamplingRates(item);

                        break;
                    }

                    case DeviceCollectionChangedEventArgs.ChangeAction.Remove:
                    {
                        // Removal matches by Serial, not by reference, because each Add wraps the
                        // device in a new observable object.
                        int index = Devices.FindIndex(d => d.Serial == eventArgs.Device.Serial);

                        if (index < 0)
                        {
                            // This break leaves only the switch, so an unknown serial still raises
                            // the count text and rebuilds the map.
                            break;
                        }

                        DevicesTabObservableDevice removeItem = Devices[index];

                        Devices.Remove(removeItem);
                        UpdateAvailableSamplingRates(removeItem);
                        ClockDomainSynchronizer.Instance.DeregisterDevice(removeItem.Serial);

                        break;
                    }
                }

                OnPropertyChanged(nameof(AvailableSamplingRatesCountText));

                UpdateClockDomainsMap();
            });
        }

        private void SubscribeToEvents()
        {
            _teachingTipsService.TipsToShowChanged += OnTipsToShowChanged;
            PropertyChanged += OnSelfPropertyChanged;
        }

        private void UpdateIsAllDevicesSystemSelected()
        {
            // A null selected system counts as the all-devices system.
            IsAllDevicesSystemSelected = _deviceSystemService.SelectedSystem == null;
        }

        private void UpdateAvailableSamplingRates(ObservableDevice device)
        {
            // The device's rates are kept only if they are in Freq.SupportedFrequencies and not
            // yet available. For example, device {A,B,C}, supported {A,B}, available {A} gives
            // {B}.
            IEnumerable<Freq> newSamplingRates = device.SupportedSamplingRates.Intersect(Freq.SupportedFrequencies).Except(AvailableSamplingRates);

            if (newSamplingRates.Any())
            {
                InsertAvailableSamplingRate(newSamplingRates);
            }
        }

        private void OnTipsToShowChanged(object? sender, ShownTipsChangedEventArgs args)
        {
            // Changes to other tips are ignored.
            if (args.IsTipChanged(TeachingTip.OfflineAddDevices) == false)
            {
                return;
            }

            TeachingTipOfflineAddDevicesIsVisible = TeachingTipsService.IsTipActive(TeachingTip.OfflineAddDevices);
        }
    }
}
