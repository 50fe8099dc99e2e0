/*
 * Tracks whether the loaded configuration has unsaved changes, as a single flag with a change
 * event. The flag is set to true by explicit NotifyChange calls, by device additions or removals
 * reported by the devices service, and by the pending-operation service entering processing. It is
 * cleared only by NotifySaveChanges and by Start. Start subscribes to both services' events and
 * Stop unsubscribes, so tracking from those events happens only between the two calls.
 */
using System;
using System.Linq;

namespace Model.Controller
{
    public class ChangeTrackingService : IChangeTrackingService, IStartableService
    {
        private bool _hasUnsavedChanges;

        private readonly IDevicesService _devicesService;
        private readonly IPendingOperationService _pendingOperationService;

        public event EventHandler<bool>? HasUnsavedChangesChanged;

        /// <summary>
        /// Only a change that actually adds or removes at least one device marks the configuration
        /// dirty; an event with both lists empty leaves the flag untouched.
        /// </summary>
        private void DevicesServiceDeviceCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
        {
            if (e.AddedDevices.Any() || e.RemovedDevices.Any())
            {
                HasUnsavedChanges = true;
            }
        }

        private void PendingOperationService_IsProcessingChanged(object? sender, ProcessingChangedEventArgs e)
        {
            // Only the switch into processing sets the flag; the switch back out does not clear
            // it, so it stays true until a save is notified.
            if (e.IsProcessing)
            {
                // By default we consider that all operations done during processing require the changes to be saved
                HasUnsavedChanges = true;
            }
        }

        public bool HasUnsavedChanges
        {
            get => _hasUnsavedChanges;
            private set
            {
                // call event only if value is different
                if (_hasUnsavedChanges != value)
                {
                    _hasUnsavedChanges = value;
                    // The event is raised after the field is updated, so handlers that read
                    // HasUnsavedChanges see the same value they receive.
                    HasUnsavedChangesChanged?.Invoke(this, value);
                }
            }
        }

        public ChangeTrackingService(IDevicesService devicesService, IPendingOperationService pendingOperationService)
        {
            _devicesService = devicesService;
            _pendingOperationService = pendingOperationService;
        }

        public void NotifyChange()
        {
            HasUnsavedChanges = true;
        }

        public void NotifySaveChanges()
        {
            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Each call adds one subscription per event, and each Stop call removes one, so calls
        /// should stay paired to avoid handlers running twice.
        /// </summary>
        public void Start()
        {
            _pendingOperationService.IsProcessingChanged += PendingOperationService_IsProcessingChanged;
            _devicesService.DeviceCollectionChanged += DevicesServiceDeviceCollectionChanged;
            // When a configuration is loaded (i.e. application start), consider that it doesn't require saving
            HasUnsavedChanges = false;
        }

        public void Stop()
        {
            // Unsubscribing leaves the flag at its current value; later device or processing
            // events simply stop affecting it.
            _pendingOperationService.IsProcessingChanged -= PendingOperationService_IsProcessingChanged;
            _devicesService.DeviceCollectionChanged -= DevicesServiceDeviceCollectionChanged;
        }
    }
}
