using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.Controller;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using TelbeVo.Controls.Routing;
using TelbeVo.Controls.Routing.Matrix;
using TelbeVo.Services;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Routing;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The Routing tab's view over the program chain in offline mode (controller service, gRPC
/// adapters, model services), with its view models as the program makes them.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class RoutingMainTabViewTests
{
    /// <summary>
    /// Connecting and disconnecting a talker stream from the tab: the listeners show in the device
    /// list and are picked one by one while the empty default selection group is selected (as with
    /// no listener picked); with them selected, a talker stream that the connect flyout offers,
    /// picked there, is connected to every selected listener, the connected stream shows in the
    /// listeners matrix, and its disconnect button disconnects it.
    /// </summary>
    [AvaloniaFact]
    public async Task ListsTheDevices_AndConnectsATalkerStreamToTheSelectedListenersThenDisconnects()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var talker = (await Task.Run(() => chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1))).Single();
            var listeners = await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 2));
            var tab = CreateTab(chain);
            var bindingErrors = new DevicesMainTabTests.BindingErrorSink();
            Logger.Sink = bindingErrors;
            RoutingMainTab view;
            Window window;
            try
            {
                view = new RoutingMainTab { DataContext = tab };
                window = new Window { Content = view, Width = 1400, Height = 900 };
                window.Show();
            }
            finally
            {
                Logger.Sink = null;
            }
            // The device list's context flyout reads the section's view model before the
            // tab hands it in.
            Assert.Empty(bindingErrors.Messages);

            var names = view.GetVisualDescendants().OfType<TextBlock>().Where(text => text.Classes.Contains("NameCell")).Select(text => text.Text);
            Assert.Equal(listeners.Select(l => l.Name), names.Where(name => name!.StartsWith("Amp")).Order());

            var devices = (RoutingDevicesSectionViewModel)tab.DevicesSectionViewModel;
            devices.SelectedSelectionGroup = devices.SelectionGroups.Single();
            foreach (var listener in devices.Listeners.Where(l => l.Name.StartsWith("Amp")))
                devices.SelectedListeners.Add(listener);
            var matrix = view.GetVisualDescendants().OfType<ListenersRoutingMatrix>().Single();
            var connect = matrix.GetVisualDescendants().OfType<FlyoutConnectStream>().Single();
            Assert.True(connect.IsEnabled);
            connect.ItemCommand.Execute(connect.OutputStreams.First(stream => stream.ParentDevice.EntityId == talker.EntityId));

            await ProgramChain.Until(() => listeners.All(l => IsConnected(chain, talker.EntityId, l.EntityId)));
            await ProgramChain.Until(() => matrix.GetVisualDescendants().OfType<StreamInput>().Any());
            var row = matrix.GetVisualDescendants().OfType<StreamInput>().Single();
            // The listeners' row names the talker it receives from.
            await ProgramChain.Until(() => row.FindControl<TextBlock>("TextBlock_TalkerName") is { IsEffectivelyVisible: true, Text: { } text } && text.Contains(talker.Name));
            row.DeleteCommand.Execute(row.DataContext);

            await ProgramChain.Until(() => listeners.All(l => !IsConnected(chain, talker.EntityId, l.EntityId)));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The talkers matrix with the cluster group expanded and the stream collapsed: each cluster's
    /// square stands for that cluster and all the stream's channels, so the two clusters of a
    /// microphone whose two channels are mapped one to one are drawn alike.
    /// </summary>
    [AvaloniaFact]
    public async Task TalkersMatrix_DrawsTheClustersOfAStreamMappedAlikeTheSame()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var matrix = await ShowTalkersMatrix(chain, "VirtualMicrophone2.json", "Mic");
            matrix.ChannelGroups![0].IsExpanded = true;
            // A mark is the unequal sign (its text is drawn as a group) or a fill in the mapping colour.
            var marker = ((ISolidColorBrush)matrix.MappingMarkerBrush!).Color;
            List<Drawing> Marks() => Draw(matrix).Where(d => d is DrawingGroup || (d as GeometryDrawing)?.Brush is ISolidColorBrush b && b.Color == marker).ToList();
            await ProgramChain.Until(() => Marks().Count == 2);

            // The cluster squares' marks from left to right are of one kind.
            var marks = Marks().OrderBy(d => d.GetBounds().X).Select(d => d.GetType()).ToList();
            Assert.Equal(marks[0], marks[1]);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The talkers matrix of a stagebox (inputs mapped one to one) with its stream and cluster
    /// group expanded: each mapped crosspoint draws one mark inside its own square, an unmapped
    /// crosspoint none, and no mark lies outside the crosspoints.
    /// </summary>
    [AvaloniaFact]
    public async Task TalkersMatrix_Expanded_DrawsOneMarkInsideEachMappedCrosspointOnly()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var matrix = await ShowTalkersMatrix(chain, "VirtualStagebox8x8.json", "Box");
            matrix.ChannelGroups![0].IsExpanded = true;
            matrix.InputStreams![0].IsExpanded = true;
            var dimensions = matrix.Dimensions!;
            // An unmapped crosspoint is filled in the expanded item colour over its whole square.
            List<Rect> Unmapped() => Fills(matrix, matrix.ExpandedItemBrush)
                .Where(r => r.Width == dimensions.ChannelGroupItemWidth && r.Height == dimensions.StreamInputItemHeight).ToList();
            await ProgramChain.Until(() => Unmapped().Any());

            var unmapped = Unmapped();
            var marks = Fills(matrix, matrix.MappingMarkerBrush);
            var area = unmapped.Aggregate((a, b) => a.Union(b));
            Assert.Equal(8, marks.Count);
            Assert.DoesNotContain(Draw(matrix), d => d is DrawingGroup);
            Assert.All(marks, mark =>
            {
                var margin = dimensions.ExpandedMappingMarginValue;
                Assert.Equal(new Size(dimensions.ChannelGroupItemWidth - 2 * margin, dimensions.StreamInputItemHeight - 2 * margin), mark.Size);
                Assert.True(area.Contains(mark));
                Assert.DoesNotContain(unmapped, square => square.Intersects(mark));
            });
            Assert.Equal(8 * 8 - 8, unmapped.Count);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The talkers matrix of a stagebox (inputs mapped one to one) in "Edit mappings" with its
    /// cluster group collapsed: the overview of the collapsed 8×8 square, and with the stream
    /// expanded that of each channel's row, lies within that square.
    /// </summary>
    [AvaloniaFact]
    public async Task TalkersMatrix_Collapsed_DrawsEachSquaresOverviewInsideIt()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var matrix = await ShowTalkersMatrix(chain, "VirtualStagebox8x8.json", "Box");
            ((TalkersRoutingMatrixViewModel)matrix.DataContext!).IsEditChecked = true;
            var dimensions = matrix.Dimensions!;
            // The pair's fill is the largest in the collapsed item colour; the overview's cutting lines share it.
            Rect Pair() => Fills(matrix, matrix.CollapsedItemBrush).MaxBy(r => r.Width * r.Height);
            void AssertInside(Rect area, IEnumerable<Rect> drawn) => Assert.All(drawn, r => Assert.True(area.Contains(r), $"{r} outside {area}"));

            // The matrix rebuilds its squares, as editable, when the stream's expansion resizes it.
            matrix.InputStreams![0].IsExpanded = true;
            await ProgramChain.Until(() => Pair().Height > dimensions.StreamInputCollapsedItemHeight && Fills(matrix, matrix.MappingMarkerBrush).Count == 8);
            var pair = Pair();
            var marks = Fills(matrix, matrix.MappingMarkerBrush).OrderBy(r => r.Y).ToList();
            for (var row = 0; row < marks.Count; row++)
                AssertInside(new Rect(pair.X, pair.Y + row * (dimensions.StreamInputItemHeight + dimensions.StreamInputItemSpacing), pair.Width, dimensions.StreamInputItemHeight), [marks[row]]);
            AssertInside(pair, Fills(matrix, matrix.MappingsOverviewCuttingLineBrush));

            matrix.InputStreams![0].IsExpanded = false;
            await ProgramChain.Until(() => Pair().Height == dimensions.StreamInputCollapsedItemHeight && Fills(matrix, matrix.MappingMarkerBrush).Count == 8);
            var square = Pair();
            Assert.Equal(dimensions.ChannelGroupCollapsedWidth, square.Width);
            AssertInside(square, Fills(matrix, matrix.MappingMarkerBrush).Concat(Fills(matrix, matrix.MappingsOverviewCuttingLineBrush)));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// Adds one virtual talker of the given model and shows the Routing tab's talkers matrix with it
    /// selected, once the matrix holds its cluster group and stream.
    /// </summary>
    private static async Task<RoutingMatrix> ShowTalkersMatrix(ProgramChain chain, string model, string name)
    {
        var talker = (await Task.Run(() => chain.AddVirtualDevices(model, name, 1))).Single();
        var tab = CreateTab(chain);
        var view = new RoutingMainTab { DataContext = tab };
        var window = new Window { Content = view, Width = 1400, Height = 900 };
        window.Show();
        var devices = (RoutingDevicesSectionViewModel)tab.DevicesSectionViewModel;
        devices.ShowTalkers = true;
        devices.SelectedTalker = devices.Talkers.Single(t => t.EntityId == talker.EntityId);
        RoutingMatrix? matrix = null;
        await ProgramChain.Until(() => (matrix = view.GetVisualDescendants().OfType<TalkersRoutingMatrix>().SingleOrDefault()
            ?.GetVisualDescendants().OfType<RoutingMatrix>().SingleOrDefault()) is { ChannelGroups: [_], InputStreams: [_] });
        return matrix!;
    }

    private static List<Drawing> Draw(RoutingMatrix matrix)
    {
        var drawing = new DrawingGroup();
        using (var context = drawing.Open())
            matrix.Render(context);
        return drawing.Children.ToList();
    }

    /// <summary>
    /// The bounds of the rectangles that the matrix fills in the brush's colour.
    /// </summary>
    private static List<Rect> Fills(RoutingMatrix matrix, IBrush? brush) => Draw(matrix).OfType<GeometryDrawing>()
        .Where(d => d.Brush is ISolidColorBrush b && b.Color == ((ISolidColorBrush)brush!).Color).Select(d => d.GetBounds()).ToList();

    private static bool IsConnected(ProgramChain chain, EntityId talker, EntityId listener) =>
        chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.TalkerEntityId == talker && c.ListenerEntityId == listener);

    internal static RoutingMainTabViewModel CreateTab(ProgramChain chain, INavigationService? navigation = null)
    {
        var dispatcher = new DispatcherService();
        var analytics = new LogAnalyticsService();
        var settings = Fake<IAppSettingsService>.Create().Object;
        var appState = Fake<IMainAppStateService>.Create().Object;
        var dialogs = Fake<INavigliDialogService>.Create().Object;
        navigation ??= Fake<INavigationService>.Create().Object;
        var localization = Fake<ILocalizationService>.Create().Object;
        var groups = Fake<ISelectionGroupsService>.Create();
        var groupList = new ObservableCollection<IDeviceSelectionGroup> { new DeviceSelectionGroup("All devices", ImmutableHashSet<DeviceUniqueKey>.Empty) };
        groups.Returns = (method, _) => method.Name == "get_SelectionGroups" ? groupList : null;
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue());

        var devicesSection = new RoutingDevicesSectionViewModel(navigation, dialogs, dispatcher, analytics, appState, settings,
            Fake<ITeachingTipsService>.Create().Object, groups.Object, chain.Devices);
        var listenersMatrix = new ListenersRoutingMatrixViewModel(chain.Controller, connections,
            new ConnectionsStatusViewModelFactory(localization, connections, Fake<IChannelBasedRoutingService>.Create().Object),
            chain.DynamicMappings, chain.DeviceSystems, localization, dialogs, analytics, navigation, dispatcher, appState, settings, chain.AudioClusters);
        var talkersMatrix = new TalkersRoutingMatrixViewModel(chain.AudioClusters, chain.Devices, chain.StreamConnections, appState,
            dispatcher, analytics, chain.DynamicMappings, chain.DeviceSystems, dialogs, localization, navigation,
            new PresentationTimeControlViewModelFactory(new PresentationTimeService(connections), appState, dispatcher, dialogs, analytics), settings);
        return new RoutingMainTabViewModel("MainTabItem_Routing", devicesSection, new RoutingMatrixSectionViewModel(listenersMatrix, talkersMatrix));
    }
}
