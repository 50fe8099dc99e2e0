/*
 * Creates and tracks offline gRPC servers, one per offline controller, and removes idle ones in
 * the background. Each new server gets a port equal to the start port plus the controller's
 * program id, and is kept in a concurrent dictionary under that id. The constructor starts a loop
 * that polls every 200 ms and disposes servers that have no observers and are older than the
 * timeout, also removing their controllers. Stopping clears the running flag and waits for the
 * loop, which then disposes every remaining server.
 */
using System.Collections.Concurrent;
using ControllerGrpc.grpc;
using ControllerServiceModel;
using ControllerServiceModel.Exceptions;

namespace ControllerGrpc.grpc;

public class OfflineServersManager
{
    private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly string _host;
    private readonly IControllerManager _controllerManager;
    private readonly ConcurrentDictionary<ushort, GrpcOfflineServer> _grpcOfflineServers;
    private bool _isRunning = false;
    private readonly Task _gcTask;
    private readonly TimeSpan _gcTimeout;
    private readonly int _startPort;

    public OfflineServersManager(string host, IControllerManager controllerManager, int startPort, TimeSpan gcTimeout)
    {
        _host = host;
        _controllerManager = controllerManager;
        _startPort = startPort;
        _gcTimeout = gcTimeout;
        _grpcOfflineServers = new ConcurrentDictionary<ushort, GrpcOfflineServer>();
        _isRunning = true;
        _gcTask = StartAsync();
    }

    public OfflineServerInfo CreateOfflineServer()
    {
        IControllerAgregator controller = _controllerManager.CreateOfflineController();
        // With program id 3 and start port 50000 the server listens on 50003.
        int port = controller.GetProgId(0) + _startPort;
        GrpcOfflineServer server = new GrpcOfflineServer(_host, port, controller);

        // If the id is already a key, TryAdd returns false and this server is not stored.
        _grpcOfflineServers.TryAdd(controller.GetProgId(0), server);
        try
        {
            server.Start();
        }
        catch (IOException ex)
        {
            // Removing before rethrowing takes the failed server out of the map and the controller
            // out of the manager.
            RemoveOfflineServers([controller.GetProgId(0)]);
            throw new UnableStartOfflineEndpointException(_host, port, ex);
        }

        return new OfflineServerInfo(port, controller);
    }

    public Task StartAsync()
    {
        return Task.Run(MonitorActivity);
    }
    
    public void Stop()
    {
        StopAllAsync().Wait();
    }

    public async Task StopAllAsync()
    {
        _isRunning = false;
        await _gcTask.ConfigureAwait(false);
    }

    private Task[] RemoveOfflineServers(List<ushort> usedServerIds)
    {
        List<Task> tasks = new List<Task>();
        foreach (ushort serverId in usedServerIds)
        {
            // TryRemove makes each id disposed at most once, even if listed twice or already
            // removed.
            if (_grpcOfflineServers.TryRemove(serverId, out GrpcOfflineServer? server))
            {
                tasks.Add(server.DisposeAsync().AsTask());
                _controllerManager.RemoveOfflineController(serverId);
            }
        }

        return tasks.ToArray();
    }

    private async Task MonitorActivity()
    {
        while (_isRunning)
        {
            List<ushort> usedServerIds = _grpcOfflineServers
                .Where(pair => !pair.Value.HasAnyObserver() && DateTime.UtcNow - pair.Value.CreationTime > _gcTimeout)
                .Select(pair => pair.Key)
                .ToList();

            Task.WaitAll(RemoveOfflineServers(usedServerIds));
            await Task.Delay(200);
        }

        // This final sweep runs only after the loop exits, so StopAllAsync returns once all
        // servers are disposed.
        Task.WaitAll(RemoveOfflineServers(_grpcOfflineServers.Keys.ToList()));
    }
}
