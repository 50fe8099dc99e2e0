using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.Controller;
using Model.Counters;
using Tests.Model;
using TelbeVo.Controls.Network;
using TelbeVo.Controls.Network.DiagramBoxes;
using TelbeVo.Services.NetworkDiagram;
using ViewModels.Network;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Settings;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The network diagram as the program joins it: the devices that the diagram service reports are
/// laid out by the MSAGL layout service and each shows in the network diagram section.
/// </summary>
public class NetworkDiagramLayoutTests
{
    [AvaloniaFact]
    public void DiagramServiceDevices_AreLaidOutWithMsagl_AndShown()
    {
        var diagramService = Fake<INetworkDiagramService>.Create();
        var settings = Fake<IAppSettingsService>.Create();
        settings.Returns = (method, _) => method.Name == "get_NetworkDiagramSettings" ? new NetworkDiagramSettings() : null;
        var viewModel = new NetworkDiagramViewModel(diagramService.Object, Fake<IErrorCountersService>.Create().Object,
            new MsaglNetworkDiagramLayoutService(), settings.Object, Fake<INavigliDialogService>.Create().Object,
            Fake<IMainAppStateService>.Create().Object, Fake<IDispatcherService>.Create().Object,
            Fake<IAnalyticsService>.Create().Object);
        var section = new NetworkDiagramSection { ViewModel = viewModel };
        new Window { Content = section, Width = 1200, Height = 800 }.Show();

        // A switch with three switches hanging from it: one unit with three children.
        var root = new DiagramSwitch("Core switch", new ClockId(1), new ClockId(1));
        var leaves = Enumerable.Range(2, 3)
            .Select(i => new DiagramSwitch($"Edge switch {i}", new ClockId((ulong)i), new ClockId(1))).ToList();
        leaves.ForEach(root.AddNeighbor);
        var devices = new Dictionary<ClockId, DiagramDevice> { [root.ClockIdentity] = root };
        leaves.ForEach(leaf => devices[leaf.ClockIdentity] = leaf);
        diagramService.Returns = (method, _) => method.Name == "get_PrimaryDiagramDevices" ? devices : null;
        diagramService.Raise(nameof(INotifyPropertyChanged.PropertyChanged),
            new PropertyChangedEventArgs(nameof(INetworkDiagramService.PrimaryDiagramDevices)));
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();

        Assert.Equal(4, section.GetVisualDescendants().OfType<SwitchBox>().Count());
        var texts = section.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Contains("Core switch", texts);
        Assert.Contains("Edge switch 4", texts);
        // The children hang below their switch, apart from each other.
        var layout = viewModel.LayoutDefinition!;
        Assert.Equal(4, layout.Items.Select(item => (item.Left, item.Top)).Distinct().Count());
    }
}
