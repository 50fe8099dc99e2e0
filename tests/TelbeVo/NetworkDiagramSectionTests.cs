using System.Collections.Immutable;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Logging;
using Avalonia.VisualTree;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Counters;
using Model.SystemId;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Network;
using TelbeVo.Controls.Network.DiagramBoxes;
using ViewModels.Network;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Settings;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The network tab's diagram: the section shows each device of the view model's layout
/// through its box (a talker's with its mark), the grand leader with its mark (shown and distinguished on request), and a zoom
/// to fit by hot key reaches the view model's report.
/// </summary>
public class NetworkDiagramSectionTests
{
    [AvaloniaFact]
    public void DiagramShowsTheLaidOutDevices_AndReportsAZoomToFitByHotKey()
    {
        var settings = Fake<IAppSettingsService>.Create();
        settings.Returns = (method, _) => method.Name == "get_NetworkDiagramSettings" ? new NetworkDiagramSettings() : null;
        var analytics = Fake<IAnalyticsService>.Create();
        var viewModel = new NetworkDiagramViewModel(Fake<INetworkDiagramService>.Create().Object,
            Fake<IErrorCountersService>.Create().Object, Fake<INetworkDiagramLayoutService>.Create().Object,
            settings.Object, Fake<INavigliDialogService>.Create().Object, Fake<IMainAppStateService>.Create().Object,
            Fake<IDispatcherService>.Create().Object, analytics.Object);
        var first = new DiagramSwitch("Vendor A", new ClockId(1), new ClockId(1)) { GrandmasterIdentity = new ClockId(1) };
        var second = new DiagramSwitch("Vendor B", new ClockId(2), new ClockId(1)) { GrandmasterIdentity = new ClockId(1) };
        var device = Fake<IDevice>.Create();
        device.Returns = (method, _) => method.Name == "get_AvbInterfaces" ? ImmutableDictionary<ushort, IAvbInterface>.Empty : null;
        var entity = new DiagramTalkerListener(device.Object, 0, Fake<IDeviceSystemService>.Create().Object);
        viewModel.LayoutDefinition = new DiagramLayoutInfo(
            [new ItemLayoutInfo(first, 0, 0, 178, 60), new ItemLayoutInfo(second, 300, 0, 178, 60),
             new ItemLayoutInfo(entity, 600, 0, 178, 60)], [], 780, 60);

        var section = new NetworkDiagramSection { ViewModel = viewModel };
        var window = new Window { Content = section, Width = 800, Height = 600 };
        window.Show();

        var boxes = section.GetVisualDescendants().OfType<SwitchBox>().ToList();
        Assert.Equal(2, boxes.Count);
        // A device's box binds the section by type (it ended the program when the binding could
        // not resolve it).
        var talkerBox = Assert.Single(section.GetVisualDescendants().OfType<TalkerListenerBox>());
        // Its talker mark, the tooth drawn past its right side, is clipped by nothing in the diagram.
        Assert.DoesNotContain(talkerBox.GetSelfAndVisualAncestors().TakeWhile(v => v is not NetworkDiagram), v => v.ClipToBounds);
        var texts = section.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Contains("Vendor A", texts);
        Assert.Contains("Vendor B", texts);

        // The first switch is the grand leader (its clock is the grandmaster clock): its mark shows,
        // and the view model's grand-leader command distinguishes it through the diagram.
        var mark = boxes.Single(box => box.DataContext == first).GetVisualDescendants().OfType<CircleItem>().Single();
        Assert.True(mark.IsEffectivelyVisible && mark.Bounds.Width > 0);
        Assert.False(boxes.Single(box => box.DataContext == second).GetVisualDescendants().OfType<CircleItem>().Single().IsVisible);
        _ = viewModel.ShowGrandLeaderCommand.ExecuteAsync(null);
        Assert.True(first.IsDistinguished);
        Assert.False(second.IsDistinguished);

        var diagram = section.GetVisualDescendants().OfType<NetworkDiagram>().Single();
        diagram.ZoomToFitByHotKey.Execute(null);
        var report = Assert.Single(analytics.CallsTo(nameof(IAnalyticsService.ReportHotkeyInteraction)));
        Assert.Equal(HotkeyAction.Network_Diagram_ZoomToFit, report[0]);
        Assert.Equal(true, report[1]);

        // The section's view model goes at exit with no binding warning.
        var bindingErrors = new DevicesMainTabTests.BindingErrorSink();
        Logger.Sink = bindingErrors;
        try
        {
            section.ViewModel = null;
        }
        finally
        {
            Logger.Sink = null;
        }
        Assert.Empty(bindingErrors.Messages);
    }
}
