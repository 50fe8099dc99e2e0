using System.Net;
using System.Net.Sockets;
using GrpcAdapters;
using MilanManager;
using Model;
using Model.Analytics;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.MessageCenter;
using Model.NetworkInterfaces;
using Model.OnlineMode;
using Model.StreamConnections;
using Model.StreamInfo;
using Model.SystemId;

namespace Tests.Jobs;

/// <summary>
/// The two halves of the program joined as its start joins them: the controller service
/// (RootServiceContainer) on a free localhost port, the gRPC adapters and their manager on a channel
/// to it, and the model services over the adapters, started in order; then offline mode, where the
/// tests run on virtual devices.
/// </summary>
internal sealed class ProgramChain : IDevicesServiceProvider, IDisposable
{
    private readonly RootServiceContainer _container = new();

    private ProgramChain(string address)
    {
        Adapters = new GrpcAdaptersManager(
            new GrpcControllerNetworkStateAdapter(address), new GrpcNetworkInterfaceAdapter(address),
            new GrpcControllerAdapter(), new GrpcStreamConnectionsAdapter(),
            new GrpcStreamInputNameAdapter(), new GrpcStreamOutputNameAdapter(),
            new GrpcStreamInputFormatAdapter(), new GrpcStreamOutputFormatAdapter(),
            new GrpcMessageCenterAdapter(), new GrpcInputAudioClusterAdapter(), new GrpcOutputAudioClusterAdapter(),
            new GrpcInputMappingsAdapter(), new GrpcOutputMappingsAdapter(),
            new GrpcInputStreamCountersAdapter(), new GrpcStreamOutputSignalingInfoAdapter(),
            new GrpcEntityCountersAdapter(), new GrpcStreamOutputDynamicInfoAdapter(),
            new GrpcStreamInputDynamicInfoAdapter(), new GrpcPendingOperationsAdapter(),
            new GrpcRemoteControllersAdapter(), new GrpcSystemsIdAdapter(), new GrpcFeatureFlagsAdapter(address),
            string.Empty);

        var analytics = new LogAnalyticsService();
        DeviceSystems = new DeviceSystemService(Adapters.SystemsIdAdapter);
        StreamInfo = new StreamInfoService(Adapters.StreamInputNameAdapter, Adapters.StreamOutputNameAdapter,
            Adapters.StreamInputFormatAdapter, Adapters.StreamOutputFormatAdapter, Adapters.StreamInputDynamicInfoAdapter,
            Adapters.StreamOutputDynamicInfoAdapter, Adapters.OutputStreamSignalingAdapter, analytics);
        AudioClusters = new AudioClustersService(Adapters.InputAudioClusterAdapter, Adapters.OutputAudioClusterAdapter, analytics);
        DynamicMappings = new DynamicMappingsService(Adapters.DynamicInputMappingsAdapter, Adapters.DynamicOutputMappingsAdapter, analytics);
        var filtered = new FilteredDevicesServiceProvider(this, DeviceSystems);
        Controller = new global::Model.Controller.ControllerService(Adapters.ControllerAdapter, analytics, this);
        Devices = new DevicesService(Adapters.ControllerAdapter, Adapters.RemoteControllersAdapter, StreamInfo,
            AudioClusters, DynamicMappings, analytics, Controller, filtered);
        PendingOperations = new PendingOperationService(Adapters.PendingOperationsAdapter);
        ChangeTracking = new ChangeTrackingService(Devices, PendingOperations);
        StreamConnections = new StreamConnectionsService(Adapters.StreamConnectionsAdapter,
            filtered.CreateFilteredDevicesService(DevicesFilter.OnlineMilan), Controller, analytics);
        MessageCenter = new MessageCenterService(Adapters.MessageCenterAdapter, analytics);
        NetworkInterfaces = new NetworkInterfaceService(Adapters.NetworkInterfaceAdapter);
        NetworkState = new NetworkStateService(NetworkInterfaces, Adapters.ControllerNetworkStateAdapter, MessageCenter);
        ServicesManager = new StartableServicesManager(new IStartableService[]
        {
            DeviceSystems, StreamInfo, AudioClusters, DynamicMappings, PendingOperations, Devices,
            StreamConnections, ChangeTracking, MessageCenter, NetworkInterfaces, NetworkState
        });
        OnlineMode = new OnlineModeStateService(ServicesManager, Adapters);
    }

    public GrpcAdaptersManager Adapters { get; }
    public DeviceSystemService DeviceSystems { get; }
    public StreamInfoService StreamInfo { get; }
    public AudioClustersService AudioClusters { get; }
    public DynamicMappingsService DynamicMappings { get; }
    public global::Model.Controller.ControllerService Controller { get; }
    public DevicesService Devices { get; }
    public PendingOperationService PendingOperations { get; }
    public ChangeTrackingService ChangeTracking { get; }
    public StreamConnectionsService StreamConnections { get; }
    public MessageCenterService MessageCenter { get; }
    public NetworkInterfaceService NetworkInterfaces { get; }
    public NetworkStateService NetworkState { get; }
    public StartableServicesManager ServicesManager { get; }
    public OnlineModeStateService OnlineMode { get; }

    /// <summary>
    /// The windows that the view tests showed since the last chain started (the test application
    /// adds each one that opens): a view test shows its windows over the chain that it started.
    /// </summary>
    internal static readonly List<Avalonia.Controls.Window> ShownWindows = [];

    IDevicesService IDevicesServiceProvider.GetService() => Devices;

    /// <summary>
    /// Starts the whole program's chain on a free port, online as the program starts: the online
    /// mode is chosen, which starts the model services.
    /// </summary>
    public static async Task<ProgramChain> StartOnline()
    {
        int port = FreePort();
        string address = $"http://localhost:{port}";
        var chain = new ProgramChain(address);
        lock (ShownWindows)
            ShownWindows.Clear();
        try
        {
            await chain._container.StartServices("localhost", port);
            chain.Adapters.CreateGrpcChannel(address);
            await chain.OnlineMode.SetOnlineMode();
            return chain;
        }
        catch
        {
            chain.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Starts the whole program's chain and switches it to offline mode.
    /// </summary>
    public static async Task<ProgramChain> StartOffline()
    {
        var chain = await StartOnline();
        try
        {
            await chain.OnlineMode.SetOfflineMode(false);
            await chain.UntilObserved();
            return chain;
        }
        catch
        {
            chain.Dispose();
            throw;
        }
    }

    /// <summary>
    /// One of the entity-model files that ship beside the program.
    /// </summary>
    public static string EntityModel(string name) => Path.Combine(RepositoryFolder("TelbeVo", "EntityModels"), name);

    private static string RepositoryFolder(params string[] parts)
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine([directory!.FullName, .. parts])))
            directory = directory.Parent;
        return Path.Combine([directory.FullName, .. parts]);
    }

    /// <summary>
    /// Adds virtual devices from an entity model, as the entity-model picker does, and waits until
    /// they are in the device list.
    /// </summary>
    public async Task<IReadOnlyList<IDevice>> AddVirtualDevices(string model, string name, uint count)
    {
        int before = Devices.GetDevices().Count;
        await Devices.LoadVirtualEntityModel(EntityModel(model), name, count);
        await Until(() => Devices.GetDevices().Count >= before + count);
        return Devices.GetDevices().Where(device => device.Name.StartsWith(name)).OrderBy(device => device.Name).ToList();
    }

    /// <summary>
    /// Waits until the offline server's services that the window observes have its subscriptions:
    /// a change made before a subscription is not sent to it (the message center sends a late
    /// subscriber only the existing errors), so on a slow machine a test's first changes could go
    /// unseen.
    /// </summary>
    private Task UntilObserved() => Until(() =>
    {
        var services = ((System.Collections.IDictionary)Field(_container.GrpcServer!.OfflineServersManager, "_grpcOfflineServers")).Values.Cast<object>()
            .SelectMany(server => (IEnumerable<global::ControllerGrpc.grpc.IGrpcService>)Field(server, "_grpcServices")).ToList();
        return services.Count > 0 && services.Where(service => service.GetType().Name is "ControllerService" or "StreamConnectionsService"
                or "DynamicMappingsService" or "MessageCenterService" or "AudioClustersService")
            .All(service => service.HasAnyObserver());
    });

    private static object Field(object owner, string name) =>
        owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(owner)!;

    /// <summary>
    /// Waits until the condition holds, as a change comes back through the observers.
    /// </summary>
    public static async Task Until(Func<bool> condition, int seconds = 10)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
                throw new TimeoutException("The change did not come back through the observers");
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// Takes the controller service's default port (localhost:60061, where the program's own start
    /// serves) for the caller: test runs of other clones on this machine take it in turn.
    /// </summary>
    internal static async Task<IDisposable> TakeDefaultPort()
    {
        string path = Path.Combine(Path.GetTempPath(), $"avb-tests-port-{RootServiceContainer.DEFAULT_PORT}.lock");
        var deadline = DateTime.UtcNow.AddMinutes(5);
        while (true)
        {
            try
            {
                return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException) when (DateTime.UtcNow < deadline)
            {
                await Task.Delay(100);
            }
        }
    }

    /// <summary>
    /// A port for the controller service whose next ports, where its offline endpoints open (port + 1
    /// + program id), are free too. It lies below the ephemeral range, where no outgoing connection of
    /// this machine takes its local port, as it does with the even port after one that the system hands
    /// out for listening.
    /// </summary>
    internal static int FreePort()
    {
        while (true)
        {
            int port = Random.Shared.Next(20000, 32000);
            if (Enumerable.Range(port, 4).All(IsFree))
                return port;
        }
    }

    private static bool IsFree(int port)
    {
        try
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listener.Stop();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    /// <summary>
    /// Ends a view test: closes the windows shown over this chain, then stops it. The changes that the
    /// stop sends back then lay out no window after the test, when the headless session has already
    /// taken the test's application away: a text measured then finds no fonts, and the session is
    /// left unable to run the tests after it.
    /// </summary>
    public async Task CloseWindowsAndDispose()
    {
        List<Avalonia.Controls.Window> windows;
        lock (ShownWindows)
            windows = [.. ShownWindows];
        foreach (var window in windows.Where(window => window.IsVisible))
            window.Close();
        await Task.Run(Dispose);
        // A layout that waits for the next frame is done now, while the application is there.
        Avalonia.Headless.AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
    }

    public void Dispose()
    {
        ServicesManager.Stop();
        _container.Dispose();
    }
}
