/*
 * Keeps a local list of device systems in step with change events from a systems-id adapter, and
 * holds the system the user has selected. Start subscribes to the adapter and starts it listening.
 * Stop unsubscribes, stops listening and empties the list. Add, delete, rename and assignment
 * calls are passed straight to the adapter, and the list changes only when the adapter later
 * reports a delta. A selection change is raised to strong subscribers first and then to weak ones.
 */
using Communication.Interfaces;
using Communication.Interfaces.SystemId;
using Model.Controller;
using Model.Utils;
using WeakEvent;

namespace Model.SystemId;

public class DeviceSystemService : IDeviceSystemService, IStartableService
{
    private readonly ISystemsIdAdapter _systemsIdAdapter;
    /// <summary>
    /// Changed only by HandleDeltaChange and cleared by Stop; it starts empty, so AvailableSystems
    /// stays empty until the adapter's first event.
    /// </summary>
    private List<DeviceSystem> _availableSystems;
    private DeviceSystem _selectedSystem;

    public DeviceSystemService(ISystemsIdAdapter systemsIdAdapter)
    {
        _systemsIdAdapter = systemsIdAdapter;
        _availableSystems = new List<DeviceSystem>();
        // Holds the default system until SelectSystem is called.
        _selectedSystem = DeviceSystem.DefaultSystem;
    }

    /// <summary>
    /// Subscribers here are held weakly, so they need not unsubscribe; SelectedSystemChanged
    /// holds them strongly.
    /// </summary>
    public event EventHandler<SelectedDeviceSystemChangedEventArgs>? WeakSelectedSystemChanged
    {
        add => _weakSelectedSystemChangedEventSource.Subscribe(value);
        remove => _weakSelectedSystemChangedEventSource.Unsubscribe(value);
    }

    public event EventHandler<SelectedDeviceSystemChangedEventArgs>? SelectedSystemChanged;

    public DeviceSystem SelectedSystem => _selectedSystem;

    /// <summary>
    /// Each call returns a fresh copy, so callers can keep it while adapter events change the
    /// internal list.
    /// </summary>
    public IReadOnlyList<DeviceSystem> AvailableSystems => _availableSystems.ToList()
                                                                            .AsReadOnly();

    public event EventHandler<DeviceSystemsCollectionChanged>? CollectionChanged;

    private readonly WeakEventSource<SelectedDeviceSystemChangedEventArgs> _weakSelectedSystemChangedEventSource =
        new();

    /// <summary>
    /// These calls only pass the request to the adapter; _availableSystems changes later, when the
    /// adapter reports the result through EventReceived.
    /// </summary>
    public Task DeleteSystem(DeviceSystem system) => _systemsIdAdapter.RemoveSystemId(system.Id.Value);

    public Task AddSystem(string name) => _systemsIdAdapter.AddNewSystemId(name);

    public Task ReplaceSystem(DeviceSystem system, string name) => _systemsIdAdapter.RenameSystemId(system.Id.Value, name);

    /// <summary>
    /// Maps each device's entity id to the same system DTO; ToDictionary throws if two devices
    /// share an entity id, and an empty collection sends an empty mapping.
    /// </summary>
    public Task AssignToSystem(DeviceSystem system, ICollection<IDevice> devices) =>
        _systemsIdAdapter.UpdateEntityMapping(devices.ToDictionary(d => d.EntityId.Value,
                                                                      _ => new AvailableSystemIdDto(system.Id.Value, system.Name)));

    public bool IsSelectedSystemContainsSystem(DeviceSystem system) => DeviceSystemsUtil.SystemContainsSystem(SelectedSystem, system);

    public bool IsSelectedSystemContainsSystem(DeviceSystemInfo system) => DeviceSystemsUtil.SystemContainsSystem(SelectedSystem, system);

    public void Start()
    {
        // The handler is attached before listening starts, so events the adapter raises as soon as
        // it starts still reach it.
        _systemsIdAdapter.EventReceived += SystemIdAdapterEventReceived;
        SafeAdapterStarter.StartListeningAndReportException(_systemsIdAdapter);
    }

    public void Stop()
    {
        _systemsIdAdapter.EventReceived -= SystemIdAdapterEventReceived;
        _systemsIdAdapter.StopListening();
        // The list is emptied without raising CollectionChanged, and the selected system is kept.
        _availableSystems.Clear();
    }

    /// <summary>
    /// The selection is this window's own filter; it is not sent to the controller.
    /// </summary>
    public void SelectSystem(DeviceSystem newSystem)
    {
        // The old value is captured before the field is overwritten; the event is raised even when
        // newSystem equals the current selection.
        SelectedDeviceSystemChangedEventArgs e = new SelectedDeviceSystemChangedEventArgs(SelectedSystem, newSystem);
        _selectedSystem = newSystem;
        // Strong subscribers are raised first, then weak ones.
        SelectedSystemChanged?.Invoke(this, e);
        _weakSelectedSystemChangedEventSource.Raise(this, e);
    }

    private void SystemIdAdapterEventReceived(object? sender, AvailableSystemsIdChangedEventArgs e)
    {
        // Handlers compare the whole lists before and after the change, not the adapter's delta.
        List<DeviceSystem> oldSystems = _availableSystems.ToList();
        HandleDeltaChange(e);

        CollectionChanged?.Invoke(this, new DeviceSystemsCollectionChanged(_availableSystems.ToList(), oldSystems));
    }

    private void HandleDeltaChange(AvailableSystemsIdChangedEventArgs e)
    {
        // Removal uses record value equality over Id and Name and drops only the first match; a
        // removed DTO with no matching entry is ignored.
        foreach (DeviceSystem? system in e.Removed.Select(DeviceSystem.FromDto))
        {
            _availableSystems.Remove(system);
        }

        // Every entry in Available is appended without a duplicate check, so a system already in
        // the list would appear twice.
        _availableSystems.AddRange(e.Available.Select(DeviceSystem.FromDto));
    }
}
