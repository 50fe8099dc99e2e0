/*
 * Tests ChannelRoutingViewModel with a talker and listeners selected from
 * RedundantConnectionsService items. The first test uses the real ChannelBasedRoutingService and
 * checks routes both in the chain's stream connections and in the view model's ChannelConnections
 * and MapConnections. The second test uses a fake routing service to show that refused drops never
 * reach CreateChannelConnections. Both tests run drags through DragSubmittedCommand with a
 * two-item array: the source channel item, then the target.
 */
using Model;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.ChannelBasedRouting;
using ViewModels.Controls.Factories;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.ViewModels.ChannelBasedRouting;

/// <summary>
/// Channel routing through the routing view: a talker channel dragged onto a listener channel that
/// spans two selected listeners, then unrouted from that channel, over the services and the model
/// down to the AVDECC stand-in, in offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ChannelRoutingViewModelJobsTests
{
    /// <summary>
    /// Connected-stream check on the chain's model, independent of the view model.
    /// </summary>
    private static bool IsConnected(ProgramChain chain, IDevice talker, IDevice listener) =>
        chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.TalkerEntityId == talker.EntityId && c.ListenerEntityId == listener.EntityId);

    [Fact]
    public async Task J27_TalkerChannelDraggedOntoListenerChannel_BothListenersConnectedThenUnrouted()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listeners = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        // The view model is built only after the service lists the microphone as a talker and both
        // boxes as listeners.
        await ProgramChain.Until(() => connections.Talkers.Any(t => t.EntityId == talker.EntityId) && connections.Listeners.Count == 2);
        var service = new ChannelBasedRoutingService(chain.Controller, connections, chain.DynamicMappings);
        var factory = new ConnectionsStatusViewModelFactory(Fake<ILocalizationService>.Create().Object, connections, service);
        ChannelRoutingViewModel viewModel;
        // The view model is constructed and its selections set while holding the lock on
        // InlineDispatcher.UiThread, so no other holder of that lock runs during the initializer.
        lock (InlineDispatcher.UiThread)
        {
            viewModel = new ChannelRoutingViewModel(service, InlineDispatcher.Create(), factory, Fake<ITeachingTipsService>.Create().Object, Fake<IPresentationTimeControlViewModelFactory>.Create().Object)
            {
                SelectedTalker = connections.Talkers.Single(t => t.EntityId == talker.EntityId),
                SelectedListeners = connections.Listeners.ToList(),
            };
        }
        // One talker channel item per output cluster of the microphone.
        Assert.Equal(talker.OutputClusters.Count, viewModel.TalkerChannels.Count);
        // With two listeners selected, the first listener channel is a MultilistenerCluster, a
        // single drop target that spans both boxes.
        var listenerChannel = (MultilistenerCluster)viewModel.ListenerChannels[0];

        // Drags the microphone's first channel onto that spanning listener channel.
        await viewModel.DragSubmittedCommand.ExecuteAsync([viewModel.TalkerChannels[0], listenerChannel]);

        // Expects both boxes connected and two channel connections, one per box. It also expects a
        // single map connection, not marked IsShared, drawn for the spanning item.
        await ProgramChain.Until(() => listeners.All(l => IsConnected(chain, talker, l))
                                       && viewModel.ChannelConnections.Count == 2
                                       && viewModel.MapConnections.Count == 1 && !viewModel.MapConnections[0].IsShared);
        // Same instance: the map connection points at the very item the drop targeted.
        Assert.Same(listenerChannel, viewModel.MapConnections[0].ListenerItem);
        // The per-channel status is one device's: with one listener selected its channel shows connected.
        viewModel.SelectedListeners = [viewModel.SelectedListeners[0]];
        // Read again from ListenerChannels after the selection changed, instead of reusing the
        // earlier item.
        var statusVM = ((MultilistenerCluster)viewModel.ListenerChannels[0]).ConnectionStatusVM;
        // With a single listener selected, that box's channel status shows online and connected.
        Assert.True(statusVM.IsPrimaryConnected && statusVM.IsPrimaryOnline);
        viewModel.SelectedListeners = connections.Listeners.ToList();
        // Reselecting both boxes and reading the first channel again gives the spanning item that
        // the remove command takes as its target.
        listenerChannel = (MultilistenerCluster)viewModel.ListenerChannels[0];

        await viewModel.RemoveConnectionCommand.ExecuteAsync(listenerChannel);

        // Removal from the spanning channel must clear the stream on both boxes and every channel
        // and map connection.
        await ProgramChain.Until(() => listeners.All(l => !IsConnected(chain, talker, l))
                                       && viewModel.ChannelConnections.Count == 0 && viewModel.MapConnections.Count == 0);
    }

    [Fact]
    public async Task J27_DropsThatTheSelectionRefuses_MarkTheTargetInvalidAndRouteNothing()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        // The stagebox is both talker and listener. The microphone is checked only as a talker and
        // the amplifier only as a listener, as the wait below shows.
        var box = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        var mic = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var amp = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        await ProgramChain.Until(() => connections.Talkers.Any(t => t.EntityId == box.EntityId) && connections.Listeners.Any(l => l.EntityId == box.EntityId)
                                       && connections.Talkers.Any(t => t.EntityId == mic.EntityId) && connections.Listeners.Any(l => l.EntityId == amp.EntityId));
        var service = Fake<IChannelBasedRoutingService>.Create();
        // Any GetConnectionsFor call returns an empty list and every other call returns a
        // completed task, so the view model sees no routes.
        service.Returns = (method, _) => method.Name.StartsWith("GetConnectionsFor") ? new List<ChannelConnection>() : Task.CompletedTask;
        var factory = new ConnectionsStatusViewModelFactory(Fake<ILocalizationService>.Create().Object, connections, service.Object);
        var viewModel = new ChannelRoutingViewModel(service.Object, InlineDispatcher.Create(), factory, Fake<ITeachingTipsService>.Create().Object, Fake<IPresentationTimeControlViewModelFactory>.Create().Object)
        {
            SelectedTalker = connections.Talkers.Single(t => t.EntityId == box.EntityId),
            SelectedListeners = connections.Listeners.Where(l => l.EntityId == box.EntityId).ToList(),
        };

        // The same device as talker and listener: its channels show, but no drop routes them.
        Assert.Equal(ChannelRoutingState.SameDeviceSelected, viewModel.State);
        // Refused because the talker and the listener are the same device.
        await viewModel.DragSubmittedCommand.ExecuteAsync([viewModel.TalkerChannels[0], viewModel.ListenerChannels[0]]);
        // A talker channel onto another talker channel is no route either.
        await viewModel.DragSubmittedCommand.ExecuteAsync([viewModel.TalkerChannels[0], viewModel.TalkerChannels[1]]);

        // Each refused target is marked afterwards: the listener channel from the same-device drop
        // and the second talker channel from the talker-onto-talker drop.
        Assert.True(viewModel.ListenerChannels[0].IsDropInvalid && viewModel.TalkerChannels[1].IsDropInvalid);
        // The microphone's stream format is one that no stream of the amplifier takes.
        viewModel.SelectedTalker = connections.Talkers.Single(t => t.EntityId == mic.EntityId);
        // Selecting the microphone and the amplifier moves State to DifferentStreamFormats.
        viewModel.SelectedListeners = connections.Listeners.Where(l => l.EntityId == amp.EntityId).ToList();
        Assert.Equal(ChannelRoutingState.DifferentStreamFormats, viewModel.State);
        await viewModel.DragSubmittedCommand.ExecuteAsync([viewModel.TalkerChannels[0], viewModel.ListenerChannels[0]]);
        // The stream-format mismatch also refuses the drop and marks its target.
        Assert.True(viewModel.ListenerChannels[0].IsDropInvalid);
        // None of the three refused drops produced a CreateChannelConnections call on the fake
        // service.
        Assert.Empty(service.CallsTo(nameof(IChannelBasedRoutingService.CreateChannelConnections)));
    }
}
