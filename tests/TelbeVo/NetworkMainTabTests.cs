using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.Counters;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Network;
using TelbeVo.Services.NetworkDiagram;
using ViewModels.Network;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Settings;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The network tab as the program puts it together: the tab's view model over the status pane's
/// errors and diagram view models.
/// </summary>
public class NetworkMainTabTests
{
    private readonly Fake<INetworkDiagramService> _diagramService = Fake<INetworkDiagramService>.Create();
    private readonly Fake<IErrorCountersService> _countersService = Fake<IErrorCountersService>.Create();

    private NetworkMainTab OpenTab()
    {
        var settings = Fake<IAppSettingsService>.Create();
        settings.Returns = (method, _) => method.Name == "get_NetworkDiagramSettings" ? new NetworkDiagramSettings() : null;
        var localization = Fake<ILocalizationService>.Create();
        localization.Returns = (method, args) => method.ReturnType == typeof(string) ? args.FirstOrDefault()?.ToString() : null;
        _countersService.Returns = (method, _) => method.ReturnType == typeof(int) ? 2 : null;
        var analytics = Fake<IAnalyticsService>.Create().Object;
        var errors = new NetworkErrorsViewModel(_countersService.Object, localization.Object, settings.Object, analytics,
            _diagramService.Object);
        var diagram = new NetworkDiagramViewModel(_diagramService.Object, _countersService.Object,
            new MsaglNetworkDiagramLayoutService(), settings.Object, Fake<INavigliDialogService>.Create().Object,
            Fake<IMainAppStateService>.Create().Object, Fake<IDispatcherService>.Create().Object, analytics);
        var viewModel = new NetworkMainTabViewModel("MainTabItem_Network", new NetworkStatusViewModel(errors, diagram),
            new NetworkConfigurationViewModel());

        var tab = new NetworkMainTab { DataContext = viewModel };
        new Window { Content = tab, Width = 1200, Height = 800 }.Show();
        return tab;
    }

    /// <summary>
    /// The tab's error count badge shows the counters' total, and pressing it acknowledges
    /// every error through the counters service; a type's badge shows and acknowledges that type.
    /// </summary>
    [AvaloniaFact]
    public void ErrorCountBadge_ShowsTheTotal_AndAcknowledgesAllErrors()
    {
        var tab = OpenTab();

        var badge = tab.GetVisualDescendants().OfType<NavigliButton>().Single(b => b.Name == "xe_TotalErrorsCountBadge");
        Assert.NotEqual("0", badge.GetVisualDescendants().OfType<CircleItem>().Single().Content?.ToString());
        badge.Focus();
        ((Window)tab.GetVisualRoot()!).KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);

        Assert.Single(_countersService.CallsTo(nameof(IErrorCountersService.ConfirmAllErrors)));

        // Each error type's primary badge shows its number of devices (a limit of 0 showed every
        // count as 0), and pressing it acknowledges that type.
        var typeBadge = tab.GetVisualDescendants().OfType<NavigliButton>().First(b => b.Name == "Button_PrimaryAffectedDevicesCountBadge");
        Assert.Equal("2", typeBadge.GetVisualDescendants().OfType<CircleItem>().Single().Content?.ToString());
        typeBadge.Command!.Execute(typeBadge.CommandParameter);
        Assert.Equal(2, _countersService.CallsTo(nameof(IErrorCountersService.ConfirmErrorType)).Count());
    }
}
