/*
 * Each test starts its own offline ProgramChain, adds virtual devices described by JSON files, and
 * sends one command through the controller, a device or a cluster service. It then waits with
 * ProgramChain.Until for the model, or a view object built on it, to show the result, because
 * results come back asynchronously through the observers rather than from the awaited command.
 * IsConnected is the shared check on the connection list for the routing tests. The Collection
 * attribute places the class in the named xUnit collection, and xUnit runs the tests of one
 * collection one after another.
 */
using Model;
using Model.Controller;
using Model.StreamConnections;
using Model.StreamInfo;
using Tests.ControllerGrpc;
using ViewModels.CommonObservables;
using ViewModels.Overview;
using Xunit;

namespace Tests.Jobs;

/// <summary>
/// The Overview and Routing tabs' commands from the model services down to the AVDECC
/// stand-in, each change coming back through the observers, in offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class RoutingJobsTests
{
    /// <summary>
    /// Passes when any listed connection is marked connected and joins exactly this talker and
    /// listener by entity id; stream indexes are not compared, so any stream pair between the two
    /// devices counts.
    /// </summary>
    private static bool IsConnected(ProgramChain chain, IDevice talker, IDevice listener) =>
        chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.TalkerEntityId == talker.EntityId && c.ListenerEntityId == listener.EntityId);

    [Fact]
    public async Task J20_OverviewCell_ConnectsThenDisconnects()
    {
        // The using declaration disposes the chain when the test ends, so no devices or
        // connections carry over to the next test.
        using var chain = await ProgramChain.StartOffline();
        // Single throws unless exactly one device came back, which matches the count of 1 asked
        // for.
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listener = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        // Stream index 0 is the amplifier's first listener stream; the bind pairs it with the
        // microphone's talker stream 0.
        var listenerStream = new ListenerStreamId(listener.EntityId, 0);

        await chain.Controller.BindStreams([new StreamConnectionId(listenerStream, new TalkerStreamId(talker.EntityId, 0))]);
        // Waiting for the connection before unbinding makes the final wait prove a real
        // disconnect, not a bind that never arrived.
        await ProgramChain.Until(() => IsConnected(chain, talker, listener));
        await chain.Controller.UnbindStreams([listenerStream]);

        await ProgramChain.Until(() => !IsConnected(chain, talker, listener));
    }

    [Fact]
    public async Task J21_Routing_ConnectsATalkerStreamToTheSelectedListenersThenDisconnectsOne()
    {
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listeners = await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 2);

        // Both listener ids go in one call with talker stream 0, so one command must connect the
        // two amplifiers.
        await chain.Controller.BindFirstCommonStreamOfListeners(listeners.Select(l => l.EntityId).ToList(), talker.EntityId, 0);
        await ProgramChain.Until(() => listeners.All(l => IsConnected(chain, talker, l)));
        // Only stream 0 of the first listener is unbound; the second listener is left as it was.
        await chain.Controller.UnbindStream(listeners[0].EntityId, 0);

        await ProgramChain.Until(() => !IsConnected(chain, talker, listeners[0]));
        // Checked after the first listener's disconnect has arrived, so the second connection
        // outlived that update.
        Assert.True(IsConnected(chain, talker, listeners[1]));
    }

    [Fact]
    public async Task J22_RenameStreams_TheNamesComeBack()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        // The Overview's listener stream announces its new name to the view.
        var shown = new ViewInputStream(new ObservableDevice(device).InputStreams.First());
        string? announced = null;
        // Only a CurrentName change records a value; any other property change keeps the previous
        // one, so announced holds the last name the view was told about.
        shown.PropertyChanged += (_, e) => announced = e.PropertyName == nameof(ViewStream.CurrentName) ? shown.CurrentName : announced;

        await device.InputAudioStreams.First().ChangeName("From desk");
        await device.OutputAudioStreams.First().ChangeName("To desk");

        // The input rename is checked through the view object's announcement and the output rename
        // through the devices service, so both paths are covered.
        await ProgramChain.Until(() => announced == "From desk"
                                       && chain.Devices.GetDevice(device.EntityId)!.OutputAudioStreams.First().Name == "To desk");
    }

    [Fact]
    public async Task J23_RenameClusters_TheNamesComeBack()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        // The Routing tab's cluster items show the names of the device's observable clusters.
        var shown = new ObservableDevice(device);
        var input = device.InputClusters.Values.First();
        var output = device.OutputClusters.Values.First();

        // The cluster index is cast to ushort because the service takes a ushort while the model
        // keys clusters by a wider integer.
        await chain.AudioClusters.SetInputAudioClusterName([device.EntityId], (ushort)input.Index, "Kick");
        await chain.AudioClusters.SetOutputAudioClusterName([device.EntityId], (ushort)output.Index, "Left");

        await ProgramChain.Until(() => shown.InputClusters[input.Index].Name == "Kick" && shown.OutputClusters[output.Index].Name == "Left");
    }

    [Fact]
    public async Task J24_ExclusiveAccess_TakenThenReleased()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();

        await device.RequestExclusiveAccess();
        // A non-null locking controller id means a controller holds the device's exclusive access.
        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)!.LockingControllerEntityId != null);
        await device.ReleaseExclusiveAccess();

        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)!.LockingControllerEntityId == null);
    }

    [Fact]
    public async Task J25_PresentationTime_TheNewTimeComesBack()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var stream = device.OutputAudioStreams.First();
        // Picks a value that differs from the current one: 1,000,000 ns becomes 2,000,000, and any
        // other value, or no dynamic info at all, becomes 1,000,000. The wait below can therefore
        // only pass through the set command.
        var time = new PresentationTime(stream.DynamicInfo?.PresentationTime.Nanoseconds == 1_000_000 ? 2_000_000u : 1_000_000u);

        await stream.SetPresentationTime(time);

        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)!.OutputAudioStreams.First().DynamicInfo?.PresentationTime == time);
    }

    [Fact]
    public async Task J25_PresentationTime_IsKnownFromTheStart()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Stagebox", 1)).Single();

        // No command is sent; every output stream must already carry dynamic info, presentation
        // time included, after discovery.
        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)!.OutputAudioStreams.All(stream => stream.DynamicInfo is not null));
    }
}
