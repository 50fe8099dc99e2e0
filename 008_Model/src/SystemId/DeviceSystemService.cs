using Communication.Interfaces.SystemId;
using Model.Controller;
using Model.Device;
using Model.ProductArea;
using WeakEvent;

namespace Model.SystemId;

/// <summary>
/// Mirrors the controller's list of device groupings; every change goes to the adapter, and local
/// state changes only when the adapter's change notices arrive.
/// </summary>
public class DeviceSystemService : IDeviceSystemService, IStartableService
{
    private readonly ISystemsIdAdapter _systemsIdAdapter;
    private List<DeviceSystem> _availableSystems;
    private DeviceSystem _selectedSystem;

    /// <summary>
    /// Subscribers here are held weakly, so they need not unsubscribe; SelectedSystemChangedStrong
    /// holds them strongly.
    /// </summary>
    public event EventHandler<SelectedDeviceSystemChangedEventArgs>? SelectedSystemChanged
    {
        add => _weakSelectedSystemChangedEventSource.Subscribe(value);
        remove => _weakSelectedSystemChangedEventSource.Unsubscribe(value);
    }

    public event EventHandler<SelectedDeviceSystemChangedEventArgs>? SelectedSystemChangedStrong;

    public DeviceSystem SelectedSystem => _selectedSystem;

    /// <summary>
    /// Returns a copied snapshot, so callers never see later delta updates.
    /// </summary>
    public IReadOnlyList<DeviceSystem> AvailableSystems => _availableSystems.ToList()
                                                                            .AsReadOnly();

    public event EventHandler<DeviceSystemsCollectionChanged>? CollectionChanged;

    private readonly WeakEventSource<SelectedDeviceSystemChangedEventArgs> _weakSelectedSystemChangedEventSource =
        new();

    /// <summary>
    /// Sends the request only; the selection changes once OnSelectedSystemChanged is called.
    /// </summary>
    public Task SetSelectedSystem(DeviceSystem system) => _systemsIdAdapter.SetCurrentSystem(system.Id.Value);

    public Task RemoveSystem(DeviceSystem system) => _systemsIdAdapter.RemoveSystem(system.Id.Value);

    public Task CreateSystem(string name) => _systemsIdAdapter.AddSystem(name);

    public Task RenameSystem(DeviceSystem system, string name) => _systemsIdAdapter.ReplaceSystem(system.Id.Value, name);

    /// <summary>
    /// Every device gets the same grouping; a duplicate EntityId makes ToDictionary throw before
    /// anything is sent.
    /// </summary>
    public Task SetSystemState(ICollection<IDevice> devices, DeviceSystem system) =>
        _systemsIdAdapter.SetSystemIdForEntities(devices.ToDictionary(d => d.EntityId.Value,
                                                                      _ => new AvailableSystemIdDto(system.Id.Value, system.Name)));

    public bool IsSystemSelected(DeviceSystem system) => DeviceSystemsUtil.SystemContainsSystem(SelectedSystem, system);

    public bool IsSystemSelected(DeviceSystemInfo system) => DeviceSystemsUtil.SystemContainsSystem(SelectedSystem, system);

    public Task Start()
    {
        // Subscribe before listening starts so no early notice is lost.
        _systemsIdAdapter.EventReceived += SystemIdAdapterEventReceived;
        _systemsIdAdapter.StartListening();
        return Task.CompletedTask;
    }

    public Task Stop()
    {
        _systemsIdAdapter.EventReceived -= SystemIdAdapterEventReceived;
        _systemsIdAdapter.StopListening();
        // The list is emptied on stop and rebuilt only from later added deltas.
        _availableSystems.Clear();
        return Task.CompletedTask;
    }

    public void OnSelectedSystemChanged(DeviceSystem newSystem)
    {
        // The event args capture the old selection before the field is overwritten.
        SelectedDeviceSystemChangedEventArgs e = new SelectedDeviceSystemChangedEventArgs(SelectedSystem, newSystem);
        _selectedSystem = newSystem;
        // Only strong subscribers are raised here; weak subscribers are not notified.
        SelectedSystemChangedStrong?.Invoke(this, e);
    }

    private void SystemIdAdapterEventReceived(object? sender, AvailableSystemsIdChangedEventArgs e)
    {
        HandleDeltaChange(e);

        CollectionChanged?.Invoke(this, new DeviceSystemsCollectionChanged(e.AddedSystems.Select(DeviceSystem.FromDto)
                                                                             .ToList(),
                                                                           e.RemovedSystems.Select(DeviceSystem.FromDto)
                                                                            .ToList()));
    }

    private void HandleDeltaChange(AvailableSystemsIdChangedEventArgs e)
    {
        // Removals run before additions, so a grouping in both lists stays present; Remove relies
        // on record value equality.
        foreach (DeviceSystem? system in e.RemovedSystems.Select(DeviceSystem.FromDto))
        {
            _availableSystems.Remove(system);
        }

        _availableSystems.AddRange(e.AddedSystems.Select(DeviceSystem.FromDto));
    }
}
