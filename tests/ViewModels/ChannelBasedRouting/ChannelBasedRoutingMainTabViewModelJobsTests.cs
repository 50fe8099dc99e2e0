/*
 * Drives the channel-based routing tab end to end in offline mode. Each test starts a program
 * chain, adds virtual devices and routes them through the controller. It then builds a
 * RedundantConnectionsService over the chain's devices and stream connections, and builds the tab
 * over that service with CreateTab. Each test waits with ProgramChain.Until for the service to
 * list the expected devices and connections before it builds the tab, because the tab's listener
 * items come from the service. The checks poll the chain's stream connections and dynamic
 * mappings, so they test what reached the model and not only the view model. The using
 * declarations dispose the queue and the chain when each test ends.
 */
using Model;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Model.SystemId;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.ChannelBasedRouting;
using ViewModels.CommonObservables;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.ChannelBasedRouting;

/// <summary>
/// Copy a device's connections and paste them onto another: the channel-based routing tab's
/// commands over the redundant-connections service and the model, down to the AVDECC stand-in, in
/// offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ChannelBasedRoutingMainTabViewModelJobsTests
{
    /// <summary>
    /// True when any available connection in the chain is connected and joins exactly this talker
    /// entity to this listener entity. It reads the model's stream connections, not the service
    /// under test.
    /// </summary>
    private static bool IsConnected(ProgramChain chain, IDevice talker, IDevice listener) =>
        chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.TalkerEntityId == talker.EntityId && c.ListenerEntityId == listener.EntityId);

    [Fact]
    public async Task J28_ConnectionsCopiedFromOneListener_PastedOntoAnother()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listeners = await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 2);
        // Routes one channel of the talker to the first listener only, so the second listener
        // starts with no connection and no mapping.
        await chain.Controller.CreateChannelConnections(talker.EntityId, [listeners[0].EntityId], new Dictionary<uint, uint> { [0] = 0 });
        // Waits for both the stream connection and at least one dynamic input mapping on the first
        // listener. Without mappings here, the final SetEquals would pass on two empty sets.
        await ProgramChain.Until(() => IsConnected(chain, talker, listeners[0]) && chain.DynamicMappings.GetDynamicInputMappings(listeners[0].EntityId).Count > 0);

        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        // The tab is built only after the service lists the first listener's connection and both
        // listeners, so its Listeners collection holds items for both source and target.
        await ProgramChain.Until(() => connections.Connections.Any(c => c.Listener.EntityId == listeners[0].EntityId) && connections.Listeners.Count == 2);
        var viewModel = CreateTab(chain, connections);
        var source = viewModel.Listeners.Single(l => l.EntityId == listeners[0].EntityId);
        var target = viewModel.Listeners.Single(l => l.EntityId == listeners[1].EntityId);

        // Copy runs synchronously on the source item. Paste takes no argument and acts on
        // SelectedListeners, so the target must be in the selection before paste is awaited.
        viewModel.CopyDeviceConnectionsCommand.Execute(source);
        viewModel.SelectedListeners.Add(target);
        await viewModel.PasteDeviceConnectionsCommand.ExecuteAsync(null);

        // Passes only when the talker reaches the second listener and that listener's dynamic
        // input mappings equal the first one's as a set, so both the stream and the channel routes
        // were copied.
        await ProgramChain.Until(() => IsConnected(chain, talker, listeners[1])
                                       && chain.DynamicMappings.GetDynamicInputMappings(listeners[1].EntityId).SetEquals(chain.DynamicMappings.GetDynamicInputMappings(listeners[0].EntityId)));
    }

    [Fact]
    public async Task J28_PastedOntoAListenerFedByAnotherTalker_ItsStreamShowsOnlyThePastedTalker()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        // The first stagebox both listens to the microphone and talks to the second stagebox. The
        // second one therefore starts fed by a different talker than the one pasted onto it.
        var boxes = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        // The microphone is routed to box 0 after box 0 is routed to box 1; box 0's connections
        // are the ones copied below.
        await chain.Controller.CreateChannelConnections(boxes[0].EntityId, [boxes[1].EntityId], new Dictionary<uint, uint> { [2] = 0 });
        await chain.Controller.CreateChannelConnections(talker.EntityId, [boxes[0].EntityId], new Dictionary<uint, uint> { [0] = 0 });
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        // Both routes must show as primary-connected in the service before the tab is built.
        await ProgramChain.Until(() => connections.Connections.Count(c => c.State.Primary == ConnectionState.Connected) == 2 && connections.Listeners.Count == 2);
        var viewModel = CreateTab(chain, connections);

        viewModel.CopyDeviceConnectionsCommand.Execute(viewModel.Listeners.Single(l => l.EntityId == boxes[0].EntityId));
        viewModel.SelectedListeners.Add(viewModel.Listeners.Single(l => l.EntityId == boxes[1].EntityId));
        await viewModel.PasteDeviceConnectionsCommand.ExecuteAsync(null);

        // A listener stream takes one talker: the one it had before is no longer shown.
        await ProgramChain.Until(() => IsConnected(chain, talker, boxes[1]) && !IsConnected(chain, boxes[0], boxes[1])
                                       && connections.Connections.Count(c => c.Listener.EntityId == boxes[1].EntityId) == 1);
    }

    [Fact]
    public async Task J27_ListenerUnrouted_ItsDeviceStatusNoLongerShowsOnlineOrConnected()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listener = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        await chain.Controller.CreateChannelConnections(talker.EntityId, [listener.EntityId], new Dictionary<uint, uint> { [0] = 0 });
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        await ProgramChain.Until(() => connections.Connections.Any(c => c.Listener.EntityId == listener.EntityId && c.State.Primary == ConnectionState.Connected)
                                       && connections.Listeners.Count == 1);
        // The same status object is kept and read again in the final wait, so the test passes only
        // if this instance changes after the unbind.
        var status = CreateTab(chain, connections).Listeners.Single(l => l.EntityId == listener.EntityId).ConnectionStatusVM;
        // Confirms that routing made the status online and connected, so the later change to
        // offline is meaningful.
        Assert.True(status.IsPrimaryOnline && status.IsPrimaryConnected);

        // Unbinds the listener's stream 0 directly on the controller, going around both the tab
        // and the service.
        await chain.Controller.UnbindStream(listener.EntityId, 0);

        // With no connection left the device's status is offline again, as before it was routed.
        await ProgramChain.Until(() => !IsConnected(chain, talker, listener) && !status.IsPrimaryOnline && !status.IsPrimaryConnected);
    }

    /// <summary>
    /// The tab over the chain's services; without a dispatcher the UI-thread queue runs its actions at once.
    /// </summary>
    internal static ChannelBasedRoutingMainTabViewModel CreateTab(ProgramChain chain, IRedundantConnectionsService connections,
        INavigationService? navigation = null, IDispatcherService? uiDispatcher = null, IChannelRoutingViewModel? routing = null)
    {
        // Only calls named EnqueueOnUiThread are acted on: the first argument is cast to Action
        // and invoked. Every call returns null.
        var dispatcher = Fake<IDispatcherService>.Create();
        dispatcher.Returns = (method, args) => { if (method.Name == "EnqueueOnUiThread") ((Action)args[0]!)(); return null; };
        var tips = Fake<ITeachingTipsService>.Create();
        var localization = Fake<ILocalizationService>.Create().Object;
        var selectionGroups = Fake<ISelectionGroupsService>.Create();
        // Only the SelectionGroups getter is answered, with a new empty ObservableCollection on
        // every read. Any other call returns null.
        selectionGroups.Returns = (method, _) => method.Name == "get_SelectionGroups" ? new System.Collections.ObjectModel.ObservableCollection<IDeviceSelectionGroup>() : null;
        // The optional arguments replace the navigation service, the dispatcher and the routing
        // view model. Apart from the chain's services, the given connections service and the
        // status factory, every dependency is a fresh fake, including two separate
        // IFilteredDevicesService fakes. The status factory gets its own fake routing service.
        return new ChannelBasedRoutingMainTabViewModel("MainTabItem_ChannelBasedRouting", chain.Devices, connections, chain.DynamicMappings,
            chain.Controller, uiDispatcher ?? dispatcher.Object, routing ?? Fake<IChannelRoutingViewModel>.Create().Object, selectionGroups.Object,
            Fake<IAnalyticsService>.Create().Object, Fake<IAppSettingsService>.Create().Object, Fake<IMainAppStateService>.Create().Object,
            Fake<IDeviceSystemService>.Create().Object, localization, navigation ?? Fake<INavigationService>.Create().Object,
            Fake<INavigliDialogService>.Create().Object, tips.Object, new ConnectionsStatusViewModelFactory(localization, connections, Fake<IChannelBasedRoutingService>.Create().Object),
            Fake<IFilteredDevicesService>.Create().Object, Fake<IFilteredDevicesService>.Create().Object);
    }
}
