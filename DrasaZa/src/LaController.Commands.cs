/*
 * Runs an la.avdecc Controller for this class, from going online and offline to sending device
 * commands. SetOnline builds a new controller on an interface and SetOffline disposes the current
 * one. Both move every registered SafeControllerObserver across through MoveObservers and then
 * raise OnlineStatusChanged. Each command goes through RunCommand or TryCommand, which start the
 * library's asynchronous call and block on a ManualResetEventSlim until the result callback fires
 * or _waitTimeoutValueMS passes. Members that need a controller go through Online(), which throws
 * while offline. RefreshEntity instead does nothing then.
 */
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity.model;
using la.avdecc.entity.model.jsonSerializer;
using AemCommandStatus = la.avdecc.entity.LocalEntity.AemCommandStatus;

namespace DrasaZa;

/// <summary>
/// The device commands of ILaController, each sent through the bindings' controller and waited
/// for; a command the entity refuses ends in a ControlledEntityException.
/// </summary>
public abstract partial class LaController
{
    protected const uint AecpCommandTimeoutMs = 250;

    /// <summary>The controller as the Ethernet controller's creation describes it: its strings name the controller entity.</summary>
    protected LaController(string? interfaceId, uint protocolVersion, string debugName, EntityCapabilities entityCapabilities,
        uint controllerCapabilities, DeviceCapabilities[] deviceCapabilityTypes, AemTypes aemTypes, uint aecpCommandTimeoutMs,
        ushort progId, EntityStrings entityStrings, byte nrOfIdleRetries)
        : this(progId, null, new VirtualControllerInterfaceDelegate(), new FeatureFlagsService(false))
    {
        _entityStrings = entityStrings;
    }

    private EntityStrings? _entityStrings;

    protected EntityStrings? EntityStrings => _entityStrings;

    /// <summary>
    /// Online simply means a controller is present: SetOnline assigns _controller and SetOffline
    /// clears it.
    /// </summary>
    public bool IsOnline => _controller != null;

    public ushort ProgId => _progId;

    /// <summary>
    /// Gives 0 while there is no controller.
    /// </summary>
    public ulong ControllerEntityId => _controller?.getControllerEID().getValue() ?? 0;

    /// <summary>
    /// Uses the null-forgiving operator, so while offline this returns null instead of throwing as
    /// Online() does.
    /// </summary>
    public Controller RawController => _controller!;

    /// <summary>
    /// Explicit interface event backed by OnlineStatusChangedEventHandlers, the delegate that
    /// SetOnline and SetOffline invoke after each switch.
    /// </summary>
    event EventHandler<OnlineStatusChangedEventArgs> IOnlineStatus.OnlineStatusChanged
    {
        add => OnlineStatusChangedEventHandlers += value;
        remove => OnlineStatusChangedEventHandlers -= value;
    }

    /// <summary>Goes online on the interface: a new controller is built there and every observer moves to it.</summary>
    public void SetOnline(string interfaceId)
    {
        // The old controller is kept until the end, so observers can be moved off it and it is
        // disposed only once the new one is in place.
        var oldController = _controller;
        CreateExecutor(interfaceId);
        // The virtual interface is made on the first call and reused on every later reconnect.
        _virtualController ??= new LaVirtualControllerInterface(_virtualControllerInterfaceDelegate);
        // The entity tree carries over from an earlier session; BuildController takes it by ref
        // and may replace it, and whatever comes back is stored.
        var model = _controllerTree ?? new EntityTree();
        // If no controller can be built, the throw happens before anything is swapped, so the old
        // controller and its observers stay as they were.
        var newController = BuildController(interfaceId, _virtualController, ref model)
            ?? throw new ApplicationException($"No controller could be built on {interfaceId}");
        _controllerTree = model;
        // The virtual interface takes on the new controller's entity ID so it answers as that
        // controller.
        _virtualController.ControllerEID = newController.getControllerEID();

        // Observers move before _controller is reassigned and before the old controller is
        // disposed, so no observer is left registered on a disposed controller.
        MoveObservers(oldController, newController);
        _controller = newController;
        oldController?.Dispose();
        OnlineStatusChangedEventHandlers?.Invoke(this, new OnlineStatusChangedEventArgs { IsOnline = true });
    }

    /// <summary>Goes offline: the controller and its entities go away.</summary>
    public void SetOffline()
    {
        var oldController = _controller;
        // Already offline: returns without raising OnlineStatusChanged a second time.
        if (oldController == null)
            return;
        // Observers are told and unregistered while the old controller is still alive; passing
        // null means they are registered nowhere.
        MoveObservers(oldController, null);
        _controller = null;
        oldController.Dispose();
        // The executor is destroyed only after the controller that used it has been disposed, the
        // reverse of the order in SetOnline.
        DestroyExecutor();
        OnlineStatusChangedEventHandlers?.Invoke(this, new OnlineStatusChangedEventArgs { IsOnline = false });
    }

    /// <summary>
    /// Runs three separate passes so that every observer hears "changing" before any registration
    /// moves, and "changed" only after all have moved. Observers whose target has been collected
    /// still have their wrapper moved.
    /// </summary>
    private void MoveObservers(Controller? oldController, Controller? newController)
    {
        List<SafeControllerObserver> observers;
        // A snapshot is taken under the lock so the notifications run outside it, and a callback
        // that registers or unregisters cannot alter the list being iterated.
        lock (_controllerObservers)
            observers = _controllerObservers.ToList();
        foreach (var observer in observers)
            observer.Target?.NotifyControllerStateChanging(oldController, newController);
        foreach (var observer in observers)
        {
            oldController?.unregisterObserver(observer);
            newController?.registerObserver(observer);
        }
        foreach (var observer in observers)
            observer.Target?.NotifyControllerStateChanged(oldController, newController);
    }

    public void RegisterObserver(ControllerObserver observer)
    {
        // Only the wrapper is handed to the library, so the controller holds the observer weakly.
        var safeObserver = new SafeControllerObserver(observer);
        lock (_controllerObservers)
            _controllerObservers.Add(safeObserver);
        // While offline nothing is registered here; SetOnline later registers the wrapper through
        // MoveObservers because it is already in the list.
        _controller?.registerObserver(safeObserver);
    }

    public void UnregisterObserver(ControllerObserver observer)
    {
        List<SafeControllerObserver> removed;
        lock (_controllerObservers)
        {
            // Matches on the wrapped target, so every wrapper of an observer registered more than
            // once is removed together.
            removed = _controllerObservers.Where(o => o.Target == observer).ToList();
            _controllerObservers.RemoveAll(removed.Contains);
        }
        foreach (var safeObserver in removed)
        {
            _controller?.unregisterObserver(safeObserver);
            // Clears the wrapper's target so it forwards nothing more, even if the library still
            // holds it.
            safeObserver.OnControllerOffline();
        }
    }

    public VirtualEntityLoadResult LoadVirtualEntities(string path, bool binary)
    {
        // The final true and the JSON flags are passed straight to the library; throws when
        // offline.
        var result = Online().loadVirtualEntitiesFromJsonNetworkState(path, JsonFlags(binary), true);
        // Item1 is cast directly to AnsFileReadError, so the two enums must share numeric values.
        // On success the path is returned; otherwise the library's second item is returned
        // instead.
        return new VirtualEntityLoadResult((AnsFileReadError)result.Item1, result.Item1 == DeserializationError.NoError ? path : result.Item2);
    }

    public bool LoadVirtualEntity(string path, bool binary)
    {
        var result = Online().loadVirtualEntityFromJson(path, JsonFlags(binary));
        // A failed load is logged and reported as false rather than thrown.
        if (result.Item1 != DeserializationError.NoError)
            _logger.Warn($"Loading virtual entity {path} failed: {result.Item1} {result.Item2}");
        return result.Item1 == DeserializationError.NoError;
    }

    /// <summary>Builds entities of an entity model, numbered from the start index, each one named after entityName.</summary>
    public void LoadEntityFromEntityModelFile(string fileName, ushort numberOfEntities, string entityName, uint configurationIndex, uint? startIndex)
    {
        var controller = Online();
        // startIndex defaults to 1, so startIndex 5 with 3 entities builds indices 5, 6 and 7, and
        // a null startIndex with 3 entities builds 1, 2 and 3.
        var first = (int)(startIndex ?? 1);
        for (var index = first; index < first + numberOfEntities; index++)
        {
            // configurationIndex is narrowed to ushort here, so values above 65535 wrap.
            var builder = new EntityBuilder(_entitiesModelBuilderProvider, index, (ushort)configurationIndex, entityName);
            var result = controller.createVirtualEntityFromEntityModelFile(fileName, builder, false);
            // The first failure throws; entities built in earlier iterations stay loaded.
            if (result.Item1 != DeserializationError.NoError)
                throw new ControlledEntityException($"Creating an entity from {fileName} failed: {result.Item1} {result.Item2}");
        }
    }

    public void UnloadVirtualEntity(ulong entityId) => Online().unloadVirtualEntity(new UniqueIdentifier(entityId));

    public bool ExportFullNetworkState(string path, bool binary)
    {
        // The dump is labelled with the controller ID as 16 hex digits, for example "Controller
        // 001B92FFFE000001"; failures are logged and returned as false.
        var result = Online().serializeAllControlledEntitiesAsJson(path, JsonFlags(binary), "Controller " + ControllerEntityId.ToString("X16"), true);
        if (result.Item1 != SerializationError.NoError)
            _logger.Warn($"Exporting the network state to {path} failed: {result.Item1} {result.Item2}");
        return result.Item1 == SerializationError.NoError;
    }

    /// <summary>
    /// Unlike the other commands, this does nothing while offline instead of throwing.
    /// </summary>
    public void RefreshEntity(IAvdeccEntity entity) => _controller?.refreshEntity(new UniqueIdentifier(entity.EntityId));

    public void SetName(ulong entityId, string name) =>
        RunCommand(entityId, "set name", (controller, id, done) => controller.setEntityName(id, new AvdeccFixedString(name), done));

    /// <summary>
    /// Stream and cluster names are set in the entity's current configuration, read under a guard;
    /// for an unknown entity that lookup gives 0.
    /// </summary>
    public void SetInputStreamName(ulong entityId, ushort streamIndex, string name) =>
        RunCommand(entityId, "set input stream name", (controller, id, done) => controller.setStreamInputName(id, CurrentConfiguration(controller, id), streamIndex, new AvdeccFixedString(name), done));

    public void SetOutputStreamName(ulong entityId, ushort streamIndex, string name) =>
        RunCommand(entityId, "set output stream name", (controller, id, done) => controller.setStreamOutputName(id, CurrentConfiguration(controller, id), streamIndex, new AvdeccFixedString(name), done));

    public void SetAudioClusterName(ulong entityId, ushort clusterIndex, string newName) =>
        RunCommand(entityId, "set audio cluster name", (controller, id, done) => controller.setAudioClusterName(id, CurrentConfiguration(controller, id), clusterIndex, new AvdeccFixedString(newName), done));

    /// <summary>
    /// duration is read as milliseconds.
    /// </summary>
    public void Identify(ulong entityId, long duration) =>
        RunCommand(entityId, "identify", (controller, id, done) => controller.identifyEntity(id, TimeSpan.FromMilliseconds(duration), done));

    /// <summary>
    /// Lock and Unlock report any non-success, including a timeout, as false instead of throwing.
    /// </summary>
    public bool Lock(ulong entityId) =>
        TryCommand(entityId, (controller, id, done) => controller.lockEntity(id, done)) == AemCommandStatus.Success;

    public bool Unlock(ulong entityId) =>
        TryCommand(entityId, (controller, id, done) => controller.unlockEntity(id, done)) == AemCommandStatus.Success;

    public void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex) =>
        RunCommand(entityId, "set clock source", (controller, id, done) => controller.setClockSource(id, clockDomainIndex, clockSourceIndex, done));

    public void SetConfiguration(ulong entityId, ushort configurationIndex) =>
        RunCommand(entityId, "set configuration", (controller, id, done) => controller.setConfiguration(id, configurationIndex, done));

    public void SetAudioUnitSamplingRate(ulong entityId, ushort audioUnitIndex, uint samplingRate) =>
        RunCommand(entityId, "set sampling rate", (controller, id, done) => controller.setAudioUnitSamplingRate(id, audioUnitIndex, new SamplingRate(samplingRate), done));

    public void SetOutputStreamFormat(ulong entityId, ushort index, ulong streamFormat) =>
        RunCommand(entityId, "set output stream format", (controller, id, done) => controller.setStreamOutputFormat(id, index, new StreamFormat(streamFormat), done));

    public void SetInputStreamFormat(ulong entityId, ushort index, ulong streamFormat) =>
        RunCommand(entityId, "set input stream format", (controller, id, done) => controller.setStreamInputFormat(id, index, new StreamFormat(streamFormat), done));

    public void SetSystemId(ulong entityId, ulong newId, string newName) =>
        RunCommand(entityId, "set system id", (controller, id, done) => controller.setSystemUniqueID(id, new UniqueIdentifier(newId), new AvdeccFixedString(newName), done));

    public void Reboot(ulong entityId) =>
        RunCommand(entityId, "reboot", (controller, id, done) => controller.reboot(id, done));

    public Task PerformFirmwareUpgrade(ulong entityId, FirmwareUpgradeMemoryObject descriptor, byte[] bytes, IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken = default) =>
        WriteMemoryObjectAndStoreWithRestart(entityId, descriptor, bytes, progressHandle, cancellationToken);

    /// <summary>Disconnects every connected input stream of the entity; gives back the connections there were.</summary>
    public IEnumerable<IAvdeccConnection> UnbindAllStreams(ulong entityId, bool waitForUnbind)
    {
        var controller = Online();
        var id = new UniqueIdentifier(entityId);
        // The guard keeps the entity's model available for the whole loop and is released when the
        // method returns.
        using var guard = controller.getControlledEntityGuard(id);
        if (!guard.isValid())
            return Array.Empty<IAvdeccConnection>();
        var entity = guard.getEntity();
        var connections = new List<IAvdeccConnection>();
        foreach (var (streamIndex, input) in entity.getCurrentConfigurationNode().streamInputs)
        {
            var info = input.dynamicModel.connectionInfo;
            if (info.state == StreamInputConnectionInfo.State.NotConnected)
                continue;
            var talkerStream = info.talkerStream;
            using var done = new ManualResetEventSlim();
            // The callback only signals the event; the disconnect result itself is not inspected.
            controller.disconnectStream(talkerStream, new StreamIdentification { entityID = id, streamIndex = streamIndex }, (_, _, _) => done.Set());
            // Without waiting, the method moves on at once, so the list reports what was connected
            // rather than what was actually disconnected.
            if (waitForUnbind)
                done.Wait(_waitTimeoutValueMS);
            // Recorded as listener entity and stream index first, then the talker's entity and
            // stream index, whether or not an answer arrived in time.
            connections.Add(new AvdeccConnection(entityId, streamIndex, talkerStream.entityID.getValue(), talkerStream.streamIndex));
        }
        return connections;
    }

    private static UniqueIdentifier ID(ulong entityId) => new(entityId);

    /// <summary>
    /// Every online-only member reaches the controller through here.
    /// </summary>
    private Controller Online() => _controller ?? throw new LaControllerAlreadyDisposedException("The controller is offline.");

    private static ushort CurrentConfiguration(Controller controller, UniqueIdentifier entityId)
    {
        using var guard = controller.getControlledEntityGuard(entityId);
        // An unknown entity gives configuration 0.
        return guard.isValid() ? guard.getCurrentConfigurationIndex() : (ushort)0;
    }

    private static Flags JsonFlags(bool binary)
    {
        // Loading and exporting share this flag set, so a dump written here can be read back with
        // the same kind of processing; only BinaryFormat depends on the argument.
        var flags = new Flags();
        flags.set(Flag.ProcessADP);
        flags.set(Flag.ProcessCompatibility);
        flags.set(Flag.ProcessDynamicModel);
        flags.set(Flag.ProcessMilan);
        flags.set(Flag.ProcessState);
        flags.set(Flag.ProcessStaticModel);
        flags.set(Flag.ProcessStatistics);
        flags.set(Flag.ProcessDiagnostics);
        if (binary)
            flags.set(Flag.BinaryFormat);
        return flags;
    }

    /// <summary>Sends a command and waits for its answer.</summary>
    private AemCommandStatus TryCommand(ulong entityId, Action<Controller, UniqueIdentifier, Action<ControlledEntity?, AemCommandStatus>> command)
    {
        var controller = Online();
        // Starts as TimedOut, so if the callback has not run when the wait ends, that is the
        // status returned.
        var status = AemCommandStatus.TimedOut;
        using var done = new ManualResetEventSlim();
        command(controller, new UniqueIdentifier(entityId), (_, result) =>
        {
            status = result;
            done.Set();
        });
        // The wait's own result is ignored; an expired wait shows up only as the untouched
        // TimedOut status.
        done.Wait(_waitTimeoutValueMS);
        return status;
    }

    /// <summary>Sends a command and waits for its answer; any answer but success is thrown.</summary>
    private void RunCommand(ulong entityId, string what, Action<Controller, UniqueIdentifier, Action<ControlledEntity?, AemCommandStatus>> command)
    {
        var status = TryCommand(entityId, command);
        // The message carries the ID, the action and the status, for example "0x001B92FFFE000001:
        // reboot failed: TimedOut".
        if (status != AemCommandStatus.Success)
            throw new ControlledEntityException($"0x{entityId:X16}: {what} failed: {status}");
    }
}
