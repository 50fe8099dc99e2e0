using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using TelbeVo.Controls.ChannelBasedRouting;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Services;
using ViewModels.ChannelBasedRouting;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The channel-based routing view over the program chain in offline mode, with its view model and
/// services as the program makes them, on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ChannelRoutingViewTests
{
    /// <summary>
    /// Channel routing from the view: with nothing selected the view says so; the selected talker's
    /// and listener's channels show as port items with their names, a talker channel dropped on a
    /// listener channel routes them down to the virtual devices, and the graph draws the new
    /// connection between their ports; with the streams shown, the stream columns show the streams
    /// that carry it and a stream opens into its channels; a click on the listener channel's input
    /// port unroutes it and the line goes.
    /// </summary>
    [AvaloniaFact]
    public async Task SelectedDevicesChannelsShow_ADropRoutesAndDrawsTheConnection_AClickOnTheInputPortUnroutes()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var (connections, talker, listener, viewModel, view, window) = await ShowMicrophoneOnStagebox(chain, queue);
            var stateText = view.GetVisualDescendants().OfType<TextBlock>().Single(text => text.Name == "xe_StateText");
            Assert.True(stateText.IsVisible && stateText.Text == global::TelbeVo.Properties.Resources.ChannelRoutingState_NoDeviceSelected);
            // The view stands before the selection, as in the tab: the devices are chosen next.
            Select(viewModel, connections, talker, listener);

            Assert.False(stateText.IsVisible);
            var talkerItems = view.GetVisualDescendants().OfType<TalkerClusterItem>().ToList();
            Assert.Equal(talker.OutputClusters.Count, talkerItems.Count);
            Assert.NotEmpty(view.GetVisualDescendants().OfType<ListenerClusterItem>());
            // Each channel row shows its channel's name in its label.
            Assert.All(view.GetVisualDescendants().OfType<global::TelbeVo.Controls.Common.EditableFlyoutText>(),
                name => Assert.True(!string.IsNullOrEmpty(name.Text) && name.GetVisualDescendants().OfType<TextBlock>().First().Text == name.Text));

            var graph = view.GetVisualDescendants().OfType<NavigliGraph>().Single();
            // The talker channel's drag data dropped on the listener channel's receiver, as the window
            // gets it from the emitter (the graph and the receivers hand drops to DragSubmittedCommand).
            var receiver = view.GetVisualDescendants().OfType<DragReceiver>().First(r => r.DataContext == viewModel.ListenerChannels[0]);
            var point = receiver.TranslatePoint(new Point(receiver.Bounds.Width / 2, receiver.Bounds.Height / 2), window)!.Value;
            var data = NavigliDragDrop.CreateDataTransfer(viewModel.TalkerChannels[0]);
            foreach (var type in new[] { RawDragEventType.DragEnter, RawDragEventType.DragOver, RawDragEventType.Drop })
                window.DragDrop(point, type, data, DragDropEffects.Move);

            await Until(() => IsRouted(chain, talker, listener, viewModel));
            await Until(() => graph.GetVisualDescendants().OfType<ConnectionLine>()
                .Any(line => Equals(line.DataContext, viewModel.MapConnections[0]) && line.Data != null));

            // With the streams shown, the stream columns show the talker and listener streams that
            // carry the route, and the route is drawn through them.
            viewModel.ShowStreams = true;
            var routed = viewModel.ChannelConnections[0].Connection;
            await Until(() => view.GetVisualDescendants().OfType<CollapsableTalkerStream>()
                                  .Any(s => s.IsEffectivelyVisible && s.DataContext is MultitalkerCollapsableStream t && t.Streams[0] == routed.TalkerStream)
                              && view.GetVisualDescendants().OfType<global::TelbeVo.Controls.ChannelBasedRouting.CollapsableListenerStream>()
                                  .Any(s => s.IsEffectivelyVisible && s.DataContext is MultilistenerCollapsableStream l && l.Streams.Contains(routed.ListenerStream))
                              && viewModel.MapConnections.Count == 3
                              && graph.GetVisualDescendants().OfType<ConnectionLine>().Count(line => line.Data != null) == 3);
            // The chevron of the talker stream opens its rows: its status, then one a channel.
            var talkerStream = view.GetVisualDescendants().OfType<CollapsableTalkerStream>().First(s => s.IsEffectivelyVisible);
            var chevron = talkerStream.GetVisualDescendants().OfType<global::TelbeVo.Controls.Common.NavigliButton>().First();
            var chevronPoint = chevron.TranslatePoint(new Point(chevron.Bounds.Width / 2, chevron.Bounds.Height / 2), window)!.Value;
            window.MouseDown(chevronPoint, MouseButton.Left);
            window.MouseUp(chevronPoint, MouseButton.Left);
            await Until(() => view.GetVisualDescendants().OfType<StreamStatusItem>().Any(i => i.IsEffectivelyVisible)
                              && view.GetVisualDescendants().OfType<TalkerStreamItem>().Count(i => i.IsEffectivelyVisible) == routed.TalkerStream.CurrentFormat.ChannelsCount);
            viewModel.ShowStreams = false;
            await Until(() => graph.GetVisualDescendants().OfType<ConnectionLine>().Count(line => line.Data != null) == 1);

            // The pointer over the talker channel marks the listener channel it feeds.
            var listenerItem = view.GetVisualDescendants().OfType<ListenerClusterItem>().First(item => item.DataContext == viewModel.ListenerChannels[0]);
            var talkerItem = view.GetVisualDescendants().OfType<TalkerClusterItem>().First(item => item.DataContext == viewModel.TalkerChannels[0]);
            window.MouseMove(talkerItem.TranslatePoint(new Point(20, talkerItem.Bounds.Height / 2), window)!.Value);
            await Until(() => listenerItem.IsConnectedToHovered);

            // A click on the listener channel's input port unroutes it: the route and its line go.
            var inputPort = listenerItem.GetVisualDescendants().OfType<Border>().First(NavigliGraph.GetIsInputPort);
            var portPoint = inputPort.TranslatePoint(new Point(inputPort.Bounds.Width / 2, inputPort.Bounds.Height / 2), window)!.Value;
            window.MouseDown(portPoint, MouseButton.Left);
            window.MouseUp(portPoint, MouseButton.Left);
            await Until(() => !chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.ListenerEntityId == listener.EntityId)
                              && !graph.GetVisualDescendants().OfType<ConnectionLine>().Any());
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The view shown again over a view model that already holds a selection (the tab opened
    /// again) lists the selected devices' channels at once.
    /// </summary>
    [AvaloniaFact]
    public async Task ViewShownAgainOverASelection_ListsTheSelectedDevicesChannels()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var (connections, talker, listener, viewModel, _, _) = await ShowMicrophoneOnStagebox(chain, queue);
            Select(viewModel, connections, talker, listener);

            var again = new ChannelRouting { DataContext = viewModel, ViewModel = viewModel };
            new Window { Content = again, Width = 1200, Height = 800 }.Show();

            Assert.Equal(talker.OutputClusters.Count, again.GetVisualDescendants().OfType<TalkerClusterItem>().Count());
            Assert.NotEmpty(again.GetVisualDescendants().OfType<ListenerClusterItem>());
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// A drag from a talker channel's output port to a listener channel's input port: a line follows
    /// the pointer from the talker's port, and the drop on the listener's port routes the channels.
    /// </summary>
    [AvaloniaFact]
    public async Task ADragFromATalkerPortToAListenerPort_DrawsALineToThePointer_AndRoutesTheChannels()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var (connections, talker, listener, viewModel, view, window) = await ShowMicrophoneOnStagebox(chain, queue);
            Select(viewModel, connections, talker, listener);

            var from = PortCenter(view.GetVisualDescendants().OfType<TalkerClusterItem>().First(i => i.DataContext == viewModel.TalkerChannels[0]), NavigliGraph.GetIsOutputPort, window);
            var to = PortCenter(view.GetVisualDescendants().OfType<ListenerClusterItem>().First(i => i.DataContext == viewModel.ListenerChannels[0]), NavigliGraph.GetIsInputPort, window);
            var graph = view.GetVisualDescendants().OfType<NavigliGraph>().Single();
            var canvas = graph.GetVisualDescendants().OfType<NavigliGraphCanvas>().Single();
            void MoveTo(int step) => window.MouseMove(from + (to - from) * step / 10, RawInputModifiers.LeftMouseButton);
            window.MouseDown(from, MouseButton.Left);
            for (var step = 1; step <= 5; step++)
                MoveTo(step);
            // Half way, the pending line runs from the talker's port to the pointer.
            var pointer = window.TranslatePoint(from + (to - from) / 2, canvas)!.Value;
            await Until(() => graph.GetVisualDescendants().OfType<ConnectionLine>().Any(line => line.Data != null
                && Math.Abs(line.InputActualX - pointer.X) < 1 && Math.Abs(line.InputActualY - pointer.Y) < 1));
            for (var step = 6; step <= 10; step++)
                MoveTo(step);
            window.MouseUp(to, MouseButton.Left);

            await Until(() => IsRouted(chain, talker, listener, viewModel));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// A drag the other way, from a listener channel's input port to a talker channel's output port,
    /// routes the two channels and leaves no pending line behind; the release that ends the drag is
    /// no click on the listener's port, so it runs no removal and the route stays.
    /// </summary>
    [AvaloniaFact]
    public async Task ADragFromAListenerPortToATalkerPort_RoutesTheChannels_AndLeavesNoPendingLine()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var (connections, talker, listener, viewModel, view, window) = await ShowMicrophoneOnStagebox(chain, queue);
            Select(viewModel, connections, talker, listener);

            var from = PortCenter(view.GetVisualDescendants().OfType<ListenerClusterItem>().First(i => i.DataContext == viewModel.ListenerChannels[4]), NavigliGraph.GetIsInputPort, window);
            var to = PortCenter(view.GetVisualDescendants().OfType<TalkerClusterItem>().First(i => i.DataContext == viewModel.TalkerChannels[1]), NavigliGraph.GetIsOutputPort, window);
            var graph = view.GetVisualDescendants().OfType<NavigliGraph>().Single();
            Drag(window, from, to);

            Assert.Null(viewModel.RemoveConnectionCommand.ExecutionTask);
            await Until(() => IsRouted(chain, talker, listener, viewModel) && !viewModel.DragSubmittedCommand.IsRunning);
            Assert.DoesNotContain(graph.GetVisualDescendants().OfType<ConnectionLine>(), line => line.DataContext is MultitalkerCluster);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// With the streams shown, a drag from the listener stream's input port released on empty space
    /// is no click on that port: its release runs no removal and the stream's route stays.
    /// </summary>
    [AvaloniaFact]
    public async Task ADragFromAListenerStreamPortToEmptySpace_RemovesNoRoute()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var (connections, talker, listener, viewModel, view, window) = await ShowMicrophoneOnStagebox(chain, queue);
            await Task.Run(() => chain.Controller.CreateChannelConnections(talker.EntityId, [listener.EntityId], new Dictionary<uint, uint> { [0] = 0 }));
            Select(viewModel, connections, talker, listener);
            await Until(() => IsRouted(chain, talker, listener, viewModel));
            viewModel.ShowStreams = true;
            var graph = view.GetVisualDescendants().OfType<NavigliGraph>().Single();
            await Until(() => graph.GetVisualDescendants().OfType<ConnectionLine>().Count(line => line.Data != null) == 3);

            var from = PortCenter(view.GetVisualDescendants().OfType<global::TelbeVo.Controls.ChannelBasedRouting.CollapsableListenerStream>().First(s => s.IsEffectivelyVisible), NavigliGraph.GetIsInputPort, window);
            var talkerPort = PortCenter(view.GetVisualDescendants().OfType<CollapsableTalkerStream>().First(s => s.IsEffectivelyVisible), NavigliGraph.GetIsOutputPort, window);
            var to = from + (talkerPort - from) / 2;
            Drag(window, from, to);

            Assert.Null(viewModel.RemoveConnectionCommand.ExecutionTask);
            Assert.Single(viewModel.ChannelConnections);
            Assert.Contains(chain.StreamConnections.GetAvailableConnections(), c => c.IsConnected && c.ListenerEntityId == listener.EntityId);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The graph given another collection of connections once shown draws that collection: an empty
    /// one takes the drawn line away.
    /// </summary>
    [AvaloniaFact]
    public async Task AnotherConnectionsCollection_RedrawsTheLines()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var (connections, talker, listener, viewModel, view, _) = await ShowMicrophoneOnStagebox(chain, queue);
            await Task.Run(() => chain.Controller.CreateChannelConnections(talker.EntityId, [listener.EntityId], new Dictionary<uint, uint> { [0] = 0 }));
            Select(viewModel, connections, talker, listener);
            var graph = view.GetVisualDescendants().OfType<NavigliGraph>().Single();
            await Until(() => graph.GetVisualDescendants().OfType<ConnectionLine>().Any(line => line.Data != null));

            graph.Connections = new List<object>();
            Assert.Empty(graph.GetVisualDescendants().OfType<ConnectionLine>());
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// A line pulled from a talker channel's port that already feeds the first listener channel
    /// marks that listener channel an invalid target, though the graph's first output port (the
    /// hidden talker stream's) feeds nothing: the pulled port's own lines count.
    /// </summary>
    [AvaloniaFact]
    public async Task ALinePulledFromATalkerPort_MarksTheListenerItFeedsInvalid()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var (connections, talker, listener, viewModel, view, window) = await ShowMicrophoneOnStagebox(chain, queue);
            await Task.Run(() => chain.Controller.CreateChannelConnections(talker.EntityId, [listener.EntityId], new Dictionary<uint, uint> { [0] = 0 }));
            Select(viewModel, connections, talker, listener);
            await Until(() => IsRouted(chain, talker, listener, viewModel));
            var graph = view.GetVisualDescendants().OfType<NavigliGraph>().Single();
            graph.ValidConnectionPredicate = (_, _) => true;
            var listenerItem = view.GetVisualDescendants().OfType<ListenerClusterItem>().First(i => i.DataContext == viewModel.ListenerChannels[0]);

            var from = PortCenter(view.GetVisualDescendants().OfType<TalkerClusterItem>().First(i => i.DataContext == viewModel.TalkerChannels[0]), NavigliGraph.GetIsOutputPort, window);
            window.MouseDown(from, MouseButton.Left);
            window.MouseMove(from + new Point(40, 0), RawInputModifiers.LeftMouseButton);
            Dispatcher.UIThread.RunJobs();
            Assert.Contains(":isInvalidTarget", listenerItem.Classes);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// A listener channel fed by a talker that is not selected, in the tab: its button opens the
    /// list of the talker channels feeding it, and the arrow of one selects that talker.
    /// </summary>
    [AvaloniaFact]
    public async Task AListenerChannelFedByATalkerNotSelected_ListsThatChannel_AndItsArrowSelectsTheTalker()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var box = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
            var mic = (await Task.Run(() => chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1))).Single();
            var amp = (await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1))).Single();
            await Task.Run(() => chain.Controller.CreateChannelConnections(box.EntityId, [amp.EntityId], new Dictionary<uint, uint> { [0] = 0 }));
            var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
            await Task.Run(() => ProgramChain.Until(() => connections.Connections.Any(c => c.Listener.EntityId == amp.EntityId)
                                                          && connections.Talkers.Any(t => t.EntityId == mic.EntityId)));
            var (tab, view) = ShowTab(chain, connections);
            tab.SelectedTalker = tab.Talkers.Single(t => t.EntityId == mic.EntityId);
            tab.SelectedListeners.Add(tab.Listeners.Single(l => l.EntityId == amp.EntityId));
            tab.IsRoutingOpen = true;

            NavigliButton[] Buttons() => view.GetVisualDescendants().OfType<ListenerClusterItem>()
                .SelectMany(item => item.GetVisualDescendants().OfType<NavigliButton>())
                .Where(b => b.Classes.Contains("OtherConnections") && b.IsEffectivelyVisible).ToArray();
            await Until(() => Buttons().Length > 0);
            var button = Buttons().Single();
            Click(button);
            var list = (ConnectionsToNotSelectedControl)((NavigliFlyout)button.Flyout!).Content!;
            await Until(() => list.GetVisualDescendants().OfType<TextBlock>().Any(text => text.Text?.StartsWith(box.Name + " - ") == true));

            Click(list.GetVisualDescendants().OfType<NavigliButton>().Single(b => b.CommandParameter is ChannelConnection));
            Assert.Equal(box.EntityId, tab.SelectedTalker?.EntityId);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// A talker channel that feeds a listener not selected, in the tab: its button opens the list of
    /// the listener channels it feeds, and the arrow of one selects that listener.
    /// </summary>
    [AvaloniaFact]
    public async Task ATalkerChannelFeedingAListenerNotSelected_ListsThatChannel_AndItsArrowSelectsTheListener()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        using var queue = new CommandQueue();
        try
        {
            var box = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
            var amps = await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 2));
            await Task.Run(() => chain.Controller.CreateChannelConnections(box.EntityId, [amps[0].EntityId], new Dictionary<uint, uint> { [0] = 0 }));
            var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
            await Task.Run(() => ProgramChain.Until(() => connections.Connections.Any(c => c.Listener.EntityId == amps[0].EntityId)
                                                          && connections.Listeners.Any(l => l.EntityId == amps[1].EntityId)));
            var (tab, view) = ShowTab(chain, connections);
            tab.SelectedTalker = tab.Talkers.Single(t => t.EntityId == box.EntityId);
            tab.SelectedListeners.Add(tab.Listeners.Single(l => l.EntityId == amps[1].EntityId));
            tab.IsRoutingOpen = true;

            NavigliButton[] Buttons() => view.GetVisualDescendants().OfType<TalkerClusterItem>()
                .SelectMany(item => item.GetVisualDescendants().OfType<NavigliButton>())
                .Where(b => b.Classes.Contains("OtherConnections") && b.IsEffectivelyVisible).ToArray();
            await Until(() => Buttons().Length > 0);
            var button = Buttons().Single();
            Click(button);
            var list = (ConnectionsToNotSelectedControl)((NavigliFlyout)button.Flyout!).Content!;
            await Until(() => list.GetVisualDescendants().OfType<TextBlock>().Any(text => text.Text?.StartsWith(amps[0].Name + " - ") == true));

            Click(list.GetVisualDescendants().OfType<NavigliButton>().Single(b => b.CommandParameter is ChannelConnection));
            Assert.Equal(amps[0].EntityId, tab.SelectedListeners.Single().EntityId);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// A virtual microphone (talker) and stagebox (listener) on the chain, and the channel routing
    /// view over them with its view model and services as the program makes them, shown in a window
    /// with nothing selected yet.
    /// </summary>
    private static async Task<(RedundantConnectionsService Connections, IDevice Talker, IDevice Listener, ChannelRoutingViewModel ViewModel, ChannelRouting View, Window Window)> ShowMicrophoneOnStagebox(ProgramChain chain, CommandQueue queue)
    {
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        var talker = (await Task.Run(() => chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1))).Single();
        var listener = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
        // Until their streams' formats are known too: the selection is routable only when a listener
        // stream takes a talker stream's format.
        await Task.Run(() => ProgramChain.Until(() => connections.Talkers.FirstOrDefault(t => t.EntityId == talker.EntityId) is { } t
                                                      && connections.Listeners.FirstOrDefault(l => l.EntityId == listener.EntityId) is { } l
                                                      && t.BindableOutputAudioStreams.Any(s => l.BindableInputAudioStreams.Any(s.Found))));
        var service = new ChannelBasedRoutingService(chain.Controller, connections, chain.DynamicMappings);
        var factory = new ConnectionsStatusViewModelFactory(Fake<ILocalizationService>.Create().Object, connections, service);
        var viewModel = new ChannelRoutingViewModel(service, new DispatcherService(), factory, Fake<ITeachingTipsService>.Create().Object, Fake<IPresentationTimeControlViewModelFactory>.Create().Object);
        var view = new ChannelRouting { DataContext = viewModel, ViewModel = viewModel };
        var window = new Window { Content = view, Width = 1200, Height = 800 };
        window.Show();
        return (connections, talker, listener, viewModel, view, window);
    }

    /// <summary>
    /// The talker's stream feeds the listener, and the graph holds one channel connection.
    /// </summary>
    private static bool IsRouted(ProgramChain chain, IDevice talker, IDevice listener, ChannelRoutingViewModel viewModel) =>
        chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.TalkerEntityId == talker.EntityId && c.ListenerEntityId == listener.EntityId)
        && viewModel.MapConnections.Count == 1;

    /// <summary>
    /// Selects the talker and the listener in the channel routing view model, as the tab does.
    /// </summary>
    private static void Select(ChannelRoutingViewModel viewModel, RedundantConnectionsService connections, IDevice talker, IDevice listener)
    {
        viewModel.SelectedTalker = connections.Talkers.Single(t => t.EntityId == talker.EntityId);
        viewModel.SelectedListeners = connections.Listeners.Where(l => l.EntityId == listener.EntityId).ToList();
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// The Channel-based routing tab over the chain with the channel routing view model, the
    /// navigation service and the tab's view, shown in a window; the tab takes the navigation
    /// requests, as the main window hands them to the tab it opens.
    /// </summary>
    private static (ChannelBasedRoutingMainTabViewModel Tab, ChannelBasedRoutingMainTab View) ShowTab(ProgramChain chain, RedundantConnectionsService connections)
    {
        var service = new ChannelBasedRoutingService(chain.Controller, connections, chain.DynamicMappings);
        var factory = new ConnectionsStatusViewModelFactory(Fake<ILocalizationService>.Create().Object, connections, service);
        var routing = new ChannelRoutingViewModel(service, new DispatcherService(), factory, Fake<ITeachingTipsService>.Create().Object, Fake<IPresentationTimeControlViewModelFactory>.Create().Object);
        var navigation = new NavigationService(Fake<IAppViewModeService>.Create().Object, new global::Model.Analytics.LogAnalyticsService());
        var tab = Tests.ViewModels.ChannelBasedRouting.ChannelBasedRoutingMainTabViewModelJobsTests.CreateTab(chain, connections, navigation, new DispatcherService(), routing);
        navigation.NavigationRequested += (_, e) => tab.ProcessNavigation(e);
        var view = new ChannelBasedRoutingMainTab { DataContext = tab };
        var window = new Window { Content = view, Width = 1200, Height = 800 };
        window.Show();
        return (tab, view);
    }

    /// <summary>
    /// The centre of the item's port that the predicate picks, in the window's coordinates.
    /// </summary>
    private static Point PortCenter(Control item, Func<Control, bool> isPort, Window window)
    {
        var port = item.GetVisualDescendants().OfType<Border>().First(isPort);
        return port.TranslatePoint(new Point(port.Bounds.Width / 2, port.Bounds.Height / 2), window)!.Value;
    }

    /// <summary>
    /// A left-button drag from one point of the window to another, in ten moves, ended by the release.
    /// </summary>
    private static void Drag(Window window, Point from, Point to)
    {
        window.MouseDown(from, MouseButton.Left);
        for (var step = 1; step <= 10; step++)
            window.MouseMove(from + (to - from) * step / 10, RawInputModifiers.LeftMouseButton);
        window.MouseUp(to, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// A left click at the control's centre, as the pointer gives it to its window.
    /// </summary>
    internal static void Click(Control control)
    {
        var root = TopLevel.GetTopLevel(control)!;
        var point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), root)!.Value;
        root.MouseDown(point, MouseButton.Left);
        root.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Waits on the UI thread, letting its jobs (bindings, layout) run, until the condition holds.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
                throw new TimeoutException("The view did not show the change");
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(50);
        }
    }
}
