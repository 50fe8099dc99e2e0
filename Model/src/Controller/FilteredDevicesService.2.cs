using System.Collections.Concurrent;
using Model.SystemId;

namespace Model.Controller;

/// <summary>
/// Class that emits a filtered view of the DeviceService.
/// </summary>
public sealed class FilteredDevicesService : IFilteredDevicesService
{
    /// <summary>
    /// Source of every device and of both source events; nothing here is read before a first
    /// subscriber arrives.
    /// </summary>
    private readonly IDevicesService _devicesService;
    private readonly IDeviceSystemService _deviceSystemService;

    private bool _isDisposed;
    private bool _isActive;

    /// <summary>
    /// Serializes all three source handlers so the view and the events built from it are changed by
    /// one handler at a time.
    /// </summary>
    private readonly object _collectionChangeLock;

    // This dictionary should (hopefully) be fast enough to query with our expected tens(?)
    // of devices. A longRunning UpdateAsync on the source can lock all queries from here.
    // This is the price to pay to guarantee consistency. The other options would be to pipe
    // all calls through a dedicated thread or to deep clone the source device each time to
    // dodge the aysnc locks.
    private readonly ConcurrentDictionary<EntityId, IDevice> _devices;

    #region EventHandler BoilerPlate
    // ReSharper disable InconsistentNaming
    private event EventHandler<DeviceCollectionChangedEventArgs>? _deviceCollectionChanged;

    private event EventHandler<DevicesUpdatedEventArgs>? _devicesUpdated;
    // ReSharper restore InconsistentNaming
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="FilteredDevicesService"/> class.
    /// </summary>
    /// <param name="devicesService">Source of all events.</param>
    /// <param name="deviceSystemService">The system filter.</param>
    public FilteredDevicesService(IDevicesService devicesService, IDeviceSystemService deviceSystemService)
    {
        _devicesService = devicesService;
        _deviceSystemService = deviceSystemService;
        _devices = [];

        _collectionChangeLock = new object();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // A second call returns here, so unsubscribing and clearing happen only once.
        if (_isDisposed)
        {
            return;
        }

        _isDisposed = true;
        _isActive = false;

        _devicesService.DeviceCollectionChanged -= DevicesServiceDeviceCollectionChanged;
        _devicesService.DevicesUpdated -= DevicesServiceDevicesUpdated;

        // Mirrors the condition used when subscribing, so the system event is only removed when it
        // was added.
        if (Filter.IsInCurrentSystem.HasValue)
        {
            _deviceSystemService.SelectedSystemChanged -= DeviceSystemServiceSelectedSystemChanged;
        }

        _devices.Clear();
    }

    /// <inheritdoc/>
    public IReadOnlyList<IDevice> GetDevices()
    {
        var result = new List<IDevice>();

        // Reads the source directly rather than the tracked view, so this works before any
        // subscriber and after disposal.
        result.AddRange(_devicesService.GetDevices().Where(MatchesDevice));

        return new ReadOnlyList<IDevice>(result);
    }

    /// <inheritdoc/>
    public DevicesFilter Filter { get; } = new(true)
    {
        EntityState = EntityState.AddedOrSynchronized,
    };

    /// <inheritdoc/>
    public event EventHandler<DeviceCollectionChangedEventArgs>? DeviceCollectionChangedHandlers
    {
        add
        {
            ObjectDisposedException.ThrowIf(_isDisposed, this);
            _deviceCollectionChanged += value;
            // The first subscriber of either event starts listening; later subscribers find the
            // service already active and change nothing.
            InvalidateIsActive();
        }

        // Removing the last subscriber does not stop listening; only Dispose does.
        remove => _deviceCollectionChanged -= value;
    }

    /// <inheritdoc/>
    public event EventHandler<DevicesUpdatedEventArgs>? DevicesUpdatedHandlers
    {
        add
        {
            ObjectDisposedException.ThrowIf(_isDisposed, this);
            _devicesUpdated += value;
            InvalidateIsActive();
        }

        remove => _devicesUpdated -= value;
    }

    /// <summary>
    /// Gets a device from the source if it matches the filter.
    /// </summary>
    public IDevice? GetDevice(EntityId deviceId)
    {
        var device = _devicesService.GetDevice(deviceId);

        // A device that exists in the source but fails the filter is reported as absent, the same
        // as an unknown id.
        if (device == null || MatchesDevice(device) == false)
        {
            return null;
        }

        return device;
    }

    /// <summary>
    /// Called when things have changed in the devices service.
    /// </summary>
    private void DevicesServiceDeviceCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
    {
        // Lock
        lock (_collectionChangeLock)
        {
            // Only added and removed devices are passed; nothing is re-matched, so a removed
            // device that was never tracked produces no event.
            CalculateAndEmitCollectionChange(e.AddedDevices, e.RemovedDevices, Array.Empty<IDevice>());
        }
    }

    /// <summary>
    /// Called when a device was updated within the service.
    /// </summary>
    private void DevicesServiceDevicesUpdated(object? sender, DevicesUpdatedEventArgs e)
    {
        // Lock
        lock (_collectionChangeLock)
        {
            // First handle the Added/Removed.
            var changedEventArgs = CalculateAndEmitCollectionChange(Array.Empty<IDevice>(), Array.Empty<IDevice>(), e.Devices);

            var updatedIdsToKeep = new HashSet<EntityId>();

            // Only ids still in the view after the collection pass are kept, so devices that left
            // the view get a removal and no update.
            foreach (var newDeviceId in e.EntityUpdatesDictionary.Keys.Intersect(_devices.Keys))
            {
                updatedIdsToKeep.Add(newDeviceId);
            }

            // There is no point in making events for devices that were just added to the filtered view.
            if (changedEventArgs != null)
            {
                // A device that entered the view in this call is already announced in the added
                // list, so a second update event would repeat it.
                updatedIdsToKeep.ExceptWith(changedEventArgs.AddedDevices.Select(o => o.EntityId));
            }

            if (updatedIdsToKeep.Count == 0)
            {
                return;
            }

            // Something else was updated.
            var filteredEventArgs = new DevicesUpdatedEventArgs(
                e.EntityUpdatesDictionary.IntersectBy(updatedIdsToKeep, o => o.Key));
            // Raised after any collection change from the same call, so subscribers see the view
            // change before the update.
            _devicesUpdated?.Invoke(this, filteredEventArgs);
        }
    }

    /// <summary>
    /// Calculates and emits a collection change event if required.
    /// </summary>
    private DeviceCollectionChangedEventArgs? CalculateAndEmitCollectionChange(IEnumerable<IDevice> addedDevices, IEnumerable<IDevice> removedDevices, IEnumerable<IDevice> devices)
    {
        // Remove removed devices.
        var toRemove = new List<IDevice>();
        foreach (var device in removedDevices)
        {
            // The stored instance is reported, and an id that was never tracked is skipped, so
            // removals are not announced for unseen devices.
            if (_devices.TryRemove(device.EntityId, out var originalDevice))
            {
                toRemove.Add(originalDevice);
            }
        }

        // Add the new matching items.
        var toAdd = addedDevices.Where(MatchesDevice).ToList();
        foreach (var device in toAdd)
        {
            _devices[device.EntityId] = device;
        }

        foreach (var updatedDevice in devices)
        {
            // Read before the match check, so a device already in the view that still matches is
            // neither added again nor reported.
            var isKnown = _devices.ContainsKey(updatedDevice.EntityId);
            var isMatching = MatchesDevice(updatedDevice);

            if (isMatching)
            {
                if (isKnown == false)
                {
                    // This is a new device.
                    _devices[updatedDevice.EntityId] = updatedDevice;
                    // Added devices share one list with the source's additions, so a single event
                    // covers both.
                    toAdd.Add(updatedDevice);
                }
            }
            else if (isKnown)
            {
                // This device does not match anymore.
                _devices.Remove(updatedDevice.EntityId, out _);
                // The updated instance is reported here, unlike the removal branch above which
                // reports the stored one.
                toRemove.Add(updatedDevice);
            }
        }

        // Returns null when the view is unchanged, so no empty event is raised and callers treat
        // null as nothing added.
        if (toAdd.Count == 0 && toRemove.Count == 0)
        {
            return null;
        }

        var eventArgs = new DeviceCollectionChangedEventArgs(
            Filter,
            new ReadOnlyList<IDevice>(_devices.Values.ToArray()),
            new ReadOnlyList<IDevice>(toAdd.ToArray()),
            new ReadOnlyList<IDevice>(toRemove.ToArray()));

        _deviceCollectionChanged?.Invoke(this, eventArgs);

        return eventArgs;
    }

    /// <summary>
    /// Called when the device system filter is changed.
    /// </summary>
    private void DeviceSystemServiceSelectedSystemChanged(object? sender, SelectedDeviceSystemChangedEventArgs e)
    {
        lock (_collectionChangeLock)
        {
            // Handle the Added/Removed.
            CalculateAndEmitCollectionChange(Array.Empty<IDevice>(), Array.Empty<IDevice>(), _devicesService.GetDevices());
        }
    }

    /// <summary>
    /// Called to check if a device should be tracked.
    /// </summary>
    private bool MatchesDevice(IDevice device)
    {
        // The filter also looks at the selected system, so one device can match or fail as the
        // selection changes.
        return Filter.Match(device, _deviceSystemService);
    }

    /// <summary>
    /// Called to update this service's active state.
    ///
    /// This is used to delay listening to changes until the event is claimed.
    /// </summary>
    private void InvalidateIsActive()
    {
        // Runs at most once per instance and never after disposal.
        if (_isActive || _isDisposed)
        {
            return;
        }

        _isActive = true;

        // Handlers are attached before the initial fill, so a change during the fill is still
        // delivered.
        _devicesService.DeviceCollectionChanged += DevicesServiceDeviceCollectionChanged;
        _devicesService.DevicesUpdated += DevicesServiceDevicesUpdated;

        // The system event is only needed when the filter depends on the current system.
        if (Filter.IsInCurrentSystem != null)
        {
            _deviceSystemService.SelectedSystemChanged += DeviceSystemServiceSelectedSystemChanged;
        }

        // Fills the view without raising an event; subscribers must call GetDevices for the
        // starting state.
        foreach (var device in _devicesService.GetDevices().Where(MatchesDevice))
        {
            _devices[device.EntityId] = device;
        }
    }
}
