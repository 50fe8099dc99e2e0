/*
 * Each test starts an offline program chain, adds virtual devices from JSON descriptions and
 * builds the tab over a RedundantConnectionsService on the chain's devices and stream connections.
 * Device and connection state reach the tab asynchronously, so each check of what the tab shows
 * first waits with ProgramChain.Until. The navigation and clock-domain dialog fakes record their
 * calls, and the tests read those records back. Membership in ControllerServicePortCollection
 * makes xUnit run these tests one after another with the other tests in that collection, never in
 * parallel with them.
 */
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Overview;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.Overview;

/// <summary>
/// The Overview tab (which talker feeds which listener, connect and disconnect by a click) through
/// OverviewMainTabViewModel over the redundant connections service and the whole program chain, in
/// offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class OverviewMainTabViewModelTests
{
    private readonly Fake<INavigationService> _navigation = Fake<INavigationService>.Create();
    private readonly Fake<IDifferentClockDomainsDialogService> _clockDomainsDialog = Fake<IDifferentClockDomainsDialogService>.Create();

    private OverviewMainTabViewModel CreateTab(ProgramChain chain)
    {
        // Answers true to TryShowDialog, the answer under which J20's bind across two clock
        // domains goes on to connect; other dialog members return null.
        _clockDomainsDialog.Returns = (method, _) => method.Name == nameof(IDifferentClockDomainsDialogService.TryShowDialog) ? true : null;
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue());
        lock (InlineDispatcher.UiThread)
            return new OverviewMainTabViewModel("Overview", chain.Controller, Fake<IMainAppStateService>.Create().Object, connections,
                Fake<IAppSettingsService>.Create().Object, Fake<INavigliDialogService>.Create().Object, _navigation.Object,
                new LogAnalyticsService(), Fake<ILocalizationService>.Create().Object, chain.DeviceSystems, InlineDispatcher.Create(),
                chain.Devices, _clockDomainsDialog.Object);
    }

    /// <summary>
    /// Looks up the first listener named "Amp…" and the first talker named "Mic…", then asks the
    /// connections map about them with the two zero arguments as passed. It returns false, with
    /// state left at its default, when either device is not listed yet.
    /// </summary>
    private static bool IsConnected(OverviewMainTabViewModel tab, out RedundantConnectionState state)
    {
        state = default;
        var listener = tab.Listeners.FirstOrDefault(l => l.Name.StartsWith("Amp"));
        var talker = tab.Talkers.FirstOrDefault(t => t.Name.StartsWith("Mic"));
        // The && chain asks the map only once both devices exist.
        return listener != null && talker != null && tab.ConnectionsMap.RetrieveConnection(listener, talker, 0, 0, out state);
    }

    [Fact]
    public async Task J19_TheMatrixListsTalkersAndListeners_SortsFiltersHidesExpandsAndGoesToRouting()
    {
        using var chain = await ProgramChain.StartOffline();
        // The name prefixes Mic and Amp are the ones that IsConnected and the filters below match
        // on.
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listeners = await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 2);
        var tab = CreateTab(chain);
        await ProgramChain.Until(() => tab.Talkers.Any(t => t.Name == talker.Name) && tab.Listeners.Count(l => l.Name.StartsWith("Amp")) == 2);
        // Binding only the second Amp leaves exactly one connected listener, which the
        // HideNotConnectedDevices step depends on.
        await chain.Controller.BindStreams([new StreamConnectionId(new ListenerStreamId(listeners[1].EntityId, 0), new TalkerStreamId(talker.EntityId, 0))]);
        await ProgramChain.Until(() => tab.ConnectionsMap.ListenerIsConnected(listeners[1].EntityId));

        // The names are captured before the toggle, so the sorted list after it must be this list
        // reversed.
        var ascending = tab.Listeners.Where(l => l.Name.StartsWith("Amp")).Select(l => l.Name).ToList();
        tab.ChangeSortingOrderCommand.Execute(null);
        Assert.Equal(ascending.AsEnumerable().Reverse(), tab.Listeners.Where(l => l.Name.StartsWith("Amp")).Select(l => l.Name));

        // Assert.Single runs over all listeners, so the unbound Amp and any other listener must be
        // hidden.
        tab.HideNotConnectedDevices = true;
        Assert.Equal(listeners[1].EntityId, Assert.Single(tab.Listeners).EntityId);
        // A filter that matches no name empties the talker list. Clearing the filter restores the
        // talker that the Single call below needs.
        tab.TalkerFilterRaw = "no such device";
        Assert.Empty(tab.Talkers);
        tab.ClearTalkerFilterCommand.Execute(null);
        tab.ExpandCollapseCommand.Execute(null);
        Assert.All(tab.Talkers.Concat<ViewDevice>(tab.Listeners), device => Assert.True(device.IsExpanded));

        // Asks for the talker's first output stream; the recorded Navigate request must target
        // talker stream 0 of that device.
        tab.ShowTalkerStreamCommand.Execute(tab.Talkers.Single().ViewOutputStreams[0]);
        var request = (NavigationRequest)Assert.Single(_navigation.CallsTo(nameof(INavigationService.Navigate)))[0]!;
        Assert.Equal(new TalkerStreamId(talker.EntityId, 0), request.TargetTalkerStream);
    }

    [Fact]
    public async Task J20_ClickingACellConnectsThenDisconnects_WithTheClockDomainWarning_AlsoAfterLoadingTheSameDevices()
    {
        using var chain = await ProgramChain.StartOffline();
        // Both devices take their media clock from a stream of their own: two clock domains.
        var talker = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Mic", 1)).Single();
        var listener = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        var tab = CreateTab(chain);
        await ProgramChain.Until(() => tab.Talkers.Any(t => t.Name == talker.Name) && tab.Listeners.Any(l => l.Name == listener.Name));
        // The same devices saved and loaded offline (the load-offline dialog's Apply: unload, then
        // load) come back under the same entity ids; their squares take the new devices' state.
        var file = Path.GetTempFileName();
        // Writes the current network state to the temp file so that the unload and load below can
        // bring the same devices back.
        await chain.Controller.ExportNetworkState(file, false);
        await chain.Devices.UnloadAllVirtualEntities();
        await chain.Devices.LoadVirtualEntities(file);
        // The stagebox is a listener too, and both are offered as such.
        await ProgramChain.Until(() => tab.Talkers.Any(t => t.Name == talker.Name && t.IsOnlineMilanForCurrentSystem)
                                       && tab.Listeners.Count == 2 && tab.Listeners.All(l => l.IsOnline && l.IsControllable));
        // The matrix cell for listener stream 0 fed by talker stream 0.
        var cell = new StreamConnectionId(new ListenerStreamId(listener.EntityId, 0), new TalkerStreamId(talker.EntityId, 0));

        // A click that carries null as the cell's state connects the cell; the click at the
        // disconnect step passes the connected state instead and disconnects it.
        await tab.UpdateStreamBindingsCommand.ExecuteAsync(new OverviewMatrixElementClickedCommandArgs(new() { [cell] = null }));
        // The bind takes every hop down to the stand-in and back through the observers; a busy
        // machine may need longer than the usual ten seconds.
        await ProgramChain.Until(() => IsConnected(tab, out var state) && state.Primary == ConnectionState.Connected, seconds: 30);
        // The two devices are in different clock domains, so the warning dialog must have been
        // asked for at least once.
        Assert.NotEmpty(_clockDomainsDialog.CallsTo(nameof(IDifferentClockDomainsDialogService.TryShowDialog)));

        // Reads the cell's current state, which the next click passes back as the state it is
        // toggling from.
        IsConnected(tab, out var connected);
        await tab.UpdateStreamBindingsCommand.ExecuteAsync(new OverviewMatrixElementClickedCommandArgs(new() { [cell] = connected }));
        await ProgramChain.Until(() => !IsConnected(tab, out _), seconds: 30);
        // The check goes past the tab: the stream connections service must no longer report any
        // connected stream from this talker.
        Assert.DoesNotContain(chain.StreamConnections.GetAvailableConnections(), c => c.IsConnected && c.TalkerEntityId == talker.EntityId);
    }
}
