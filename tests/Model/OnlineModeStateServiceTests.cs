/*
 * Switches an OnlineModeStateService offline and back online over faked service and adapter
 * managers. It checks the sequence of modes, the stopping and starting of the reconnectable
 * services, and the address each gRPC channel is created for.
 */
using Communication.Interfaces;
using Communication.Interfaces.Controller;
using Model;
using Model.OnlineMode;
using Xunit;

namespace Tests.Model;

/// <summary>
/// Switching between online and offline mode: services stop, the adapters move to the offline
/// endpoint (or back to the online address), services start again.
/// </summary>
public class OnlineModeStateServiceTests
{
    [Fact]
    public async Task OfflineModeMovesTheAdaptersToTheOfflineEndpointAndBack()
    {
        var services = Fake<IServicesManager>.Create();
        var networkState = Fake<IControllerNetworkStateAdapter>.Create();
        // The offline endpoint the network-state adapter creates uses port 5555; every other call
        // answers its default.
        networkState.Returns = (method, _) => method.Name == nameof(IControllerNetworkStateAdapter.CreateOfflineEndpoint)
            ? Task.FromResult(new OfflineEndpointInfo(5555))
            : null;
        var adapters = Fake<IAdaptersManager>.Create();
        // Property getters arrive as get_ methods; the online address and the network-state
        // adapter are the only ones answered.
        adapters.Returns = (method, _) => method.Name switch
        {
            "get_" + nameof(IAdaptersManager.OnlineAddress) => "http://localhost:60061",
            "get_" + nameof(IAdaptersManager.ControllerNetworkStateAdapter) => networkState.Object,
            _ => null,
        };
        var service = new OnlineModeStateService(services.Object, adapters.Object);
        var states = new List<OperationMode>();
        service.OperationModeChanged += (_, e) => states.Add(e.NewState);

        await service.SetOfflineMode(true);

        Assert.Equal(OperationMode.Offline, service.State);
        // The endpoint is requested once, with true as its first argument.
        Assert.Equal(true, Assert.Single(networkState.CallsTo(nameof(IControllerNetworkStateAdapter.CreateOfflineEndpoint)))[0]);
        // The offline channel keeps the online address's host and takes the endpoint's port, 5555.
        Assert.Equal("http://localhost:5555", Assert.Single(adapters.CallsTo(nameof(IAdaptersManager.CreateGrpcChannel)))[0]);

        await service.SetOnlineMode();

        Assert.Equal(OperationMode.Online, service.State);
        // Going back online creates a channel for the online address again.
        Assert.Equal("http://localhost:60061", adapters.CallsTo(nameof(IAdaptersManager.CreateGrpcChannel)).Last()[0]);
        // Each switch passes through Indeterminate before settling, so two switches give four
        // states.
        Assert.Equal(new[] { OperationMode.Indeterminate, OperationMode.Offline, OperationMode.Indeterminate, OperationMode.Online }, states);
        // Each switch stops the reconnectable services and then starts them again.
        Assert.Equal(new[] { "StopReconnectableServices", "StartReconnectableServices", "StopReconnectableServices", "StartReconnectableServices" },
            services.Calls.Select(c => c.Name));
    }
}
