/*
 * Keeps a registry of system IDs and their names, and moves discovered AVDECC entities between
 * systems through the redundant controller. Systems join the registry either when a caller adds
 * them or when the entity data store reports an entity carrying an unknown system ID. Each
 * addition or removal raises SystemIDAdded or SystemIDRemoved after the registry has changed. ID 0
 * is the default system, and entities fall back to it when their system is removed.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService;

public class SystemIdController : ISystemIdController
{
	/// <summary>
	/// RemoveSystem reads key 0 for the default system's name, so that entry must exist before any
	/// removal.
	/// </summary>
	private readonly Dictionary<UInt64, String> _systems = new();
	private readonly RedundantAvdeccEntitiesController _controller;
	private readonly INetworkInterfacesDataStore _networkInterfacesDataStore;

	public event EventHandler<SystemIdAddedEventArgs>? SystemIDAdded;
	public event EventHandler<SystemIdRemovedEventArgs>? SystemIDRemoved;

	public SystemIdController(RedundantAvdeccEntitiesController avdeccEntitiesController, IAvdeccEntitiesDataStore? entityDataStore, INetworkInterfacesDataStore networkInterfacesDataStore)
	{
		this._controller = avdeccEntitiesController ?? throw new ArgumentNullException(nameof(avdeccEntitiesController));
		this._networkInterfacesDataStore = networkInterfacesDataStore;
		// Systems that entities report are learnt as the entities appear and change.
		if (entityDataStore is not null)
		{
			entityDataStore.EntityDiscovered += (_, entity) => this.AddSystemOfEntity(entity);
			entityDataStore.EntityUpdated += this.OnEntityUpdated;
		}
	}

	public IReadOnlyDictionary<UInt64, String> Systems => this.GetSystems();

	public UInt64 AddSystem(String name)
	{
		// Each online interface, index 0 then 1, overwrites the prefix, so interface 1 wins when
		// both are online. An interface with no stored record gives a prefix of 0.
		UInt64 prefix = Utils.AvnuOUI;
		for (UInt32 i = 0; i < 2; i++)
		{
			if (this._controller.IsInterfaceOnline(i))
				prefix = this._networkInterfacesDataStore.GetInterface(this._controller.GetInterfaceId(i))?.MACAddress ?? 0;
		}

		// The prefix fills the upper bits and a random value below 65534 fills the low 16 bits.
		// For example, prefix 0x1 yields IDs from 0x10000 to 0x1FFFD. The loop redraws until the
		// ID is unused.
		UInt64 id = prefix << 16;
		id += (UInt64)Random.Shared.Next( 65534);
		while (this._systems.ContainsKey(id))
		{
			id = prefix << 16;
			id += (UInt64)Random.Shared.Next(65534);
		}

		this.AddSystem(id, name);
		return id;
	}

	public void AddSystem(UInt64 id, String name)
	{
		// Dictionary.Add throws on an existing ID, so the event fires only for new entries.
		this._systems.Add(id, name);
		this.SystemIDAdded?.Invoke(this, new(id, name));
	}

	public void RemoveSystem(UInt64 systemId)
	{
		if (systemId == 0)
			throw new InvalidOperationException("Cannot remove the default system.");

		if (!this._systems.TryGetValue(systemId, out var name))
			throw new InvalidOperationException("TryingId was not found.");

		// Entities with no system ID never match. They are moved to the default system before the
		// entry is removed.
		var entities = this._controller.GetDiscoveredAvdeccEntities().Where((e) => e.SystemId.SystemId == systemId);
		foreach (IAvdeccEntity entity in entities)
		{
			this._controller.SetSystemId(entity.EntityId, 0, this._systems[0]);
		}

		// remove the system from the list of known systems
		this._systems.Remove(systemId);
		this.SystemIDRemoved?.Invoke(this, new(systemId, name));
	}

	public UInt64 ReplaceSystem(UInt64 idToReplace, String name)
	{
		if (idToReplace == 0)
			throw new InvalidOperationException("Cannot replace the default system.");

		if (!this._systems.TryGetValue(idToReplace, out var oldName))
			throw new InvalidOperationException("TryingId was not found.");

		// The new ID is drawn while the old one is still registered, so the two cannot be equal.
		// Subscribers see the addition before the removal.
		var newId = this.AddSystem(name);

		var entities = this._controller.GetDiscoveredAvdeccEntities().Where((e) => e.SystemId.SystemId == idToReplace);
		foreach (IAvdeccEntity entity in entities)
		{
			this._controller.SetSystemId(entity.EntityId, newId, name);
		}

		// remove the system from the list of known systems
		this._systems.Remove(idToReplace);
		this.SystemIDRemoved?.Invoke(this, new(idToReplace, oldName));
		return newId;
	}

	public void SetSystemForEntity(UInt64 entityId, UInt64 systemId, String systemName)
	{
		var name = systemName;
		// A registered name takes precedence over the supplied one.
		if (this._systems.TryGetValue(systemId, out var knownName))
			name = knownName;

		this._controller.SetSystemId(entityId, systemId, name);
	}

	public void SetSystemForEntities(Dictionary<UInt64, SystemId> systems)
	{
		foreach (var (entityId, system) in systems)
		{
			this.SetSystemForEntity(entityId, system.id, system.name);
		}
	}

	public IReadOnlyDictionary<UInt64, String> GetSystems()
	{
		// Returns a copy, so callers hold a snapshot that later changes don't affect. Systems
		// builds a fresh copy on every read.
		return new Dictionary<UInt64, String>(this._systems).AsReadOnly();
	}

	private void AddSystemOfEntity(IAvdeccEntity entity)
	{
		if (!entity.SystemId.IsSupported)
			return;

		var systemId = entity.SystemId.SystemId;
		// Only IDs not yet seen are registered. A different name reported for a known ID is
		// ignored.
		if (systemId.HasValue && !this._systems.ContainsKey(systemId.Value))
			this.AddSystem(systemId.Value, entity.SystemId.Name);
	}

	private void OnEntityUpdated(object? sender, EntityUpdatedEventArgs e)
	{
		// Registers an unseen ID from an updated entity without checking IsSupported first.
		var systemId = e.Entity.SystemId.SystemId;
		if (systemId.HasValue && !this._systems.ContainsKey(systemId.Value))
			this.AddSystem(systemId.Value, e.Entity.SystemId.Name);
	}
}
