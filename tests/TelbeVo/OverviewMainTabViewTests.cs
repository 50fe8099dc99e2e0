/*
 * Each test starts the program chain offline, adds virtual devices, and builds the overview tab's
 * view model from the chain's controller, devices, connections and device systems, with fakes for
 * the other services. It then shows the tab in a headless window and drives it with mouse or
 * keyboard input, waiting on the view model or matrix through ProgramChain.Until because devices
 * and connections arrive asynchronously. Every test disposes the chain in a finally block. The
 * class sits in a shared xUnit collection, so its tests do not run in parallel with other tests of
 * that collection.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Overview;
using TelbeVo.Controls.Overview.Matrix;
using TelbeVo.Services;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Overview;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The overview tab over the program chain in offline mode, with its view model as the program makes it.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class OverviewMainTabViewTests
{
    /// <summary>
    /// Seeing and making connections from the tab: the matrix shows a talker against a listener; a
    /// click on a square of the collapsed devices expands them, a click on their streams' square
    /// connects the streams, and a second click disconnects them.
    /// </summary>
    [AvaloniaFact]
    public async Task TheMatrixShowsTheDevices_AndClickingASquareConnectsThenDisconnectsTheStreams()
    {
        // The chain runs and stops off the UI thread, as the program's services do.
        var chain = await Task.Run(ProgramChain.StartOffline);
        // The try/finally disposes the chain and closes its windows even when an assertion or a
        // wait fails partway.
        try
        {
            // AddVirtualDevices runs off the UI thread and returns the added devices; Single also
            // asserts that exactly one was created from the file.
            var talker = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Mic", 1))).Single();
            var listener = (await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1))).Single();
            var clockDomainsDialog = Fake<IDifferentClockDomainsDialogService>.Create();
            // The fake dialog answers true to TryShowDialog and null to every other member.
            clockDomainsDialog.Returns = (method, _) => method.Name == nameof(IDifferentClockDomainsDialogService.TryShowDialog) ? true : null;
            // The connection service is real and works over the chain's own devices and stream
            // connections, so clicks in the matrix reach the running chain.
            var viewModel = new OverviewMainTabViewModel("MainTabItem_Overview", chain.Controller,
                Fake<IMainAppStateService>.Create().Object,
                new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue()),
                Fake<IAppSettingsService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
                Fake<INavigationService>.Create().Object, new LogAnalyticsService(), Fake<ILocalizationService>.Create().Object,
                chain.DeviceSystems, new DispatcherService(), chain.Devices, clockDomainsDialog.Object);
            var tab = new OverviewMainTab { DataContext = viewModel };
            var window = new Window { Content = tab, Width = 1200, Height = 800 };
            window.Show();
            // The devices reach the view model asynchronously, so the test waits until the talker
            // is among the talkers and the listener among the listeners before searching the
            // matrix.
            await ProgramChain.Until(() => viewModel.Talkers.Any(t => t.EntityId == talker.EntityId)
                                           && viewModel.Listeners.Any(l => l.EntityId == listener.EntityId));
            var matrix = tab.GetVisualDescendants().OfType<OverviewMatrix>().Single();

            // The square is looked up anew on each call, after pending jobs and layout, so each
            // assertion sees the matrix as it stands after the latest click; Squares[0] is the
            // pair's first square.
            ConnectionSquare Square() => Layout(window).DevicePairs
                .Single(pair => pair.Talker.EntityId == talker.EntityId && pair.Listener.EntityId == listener.EntityId).Squares[0];
            OverviewMatrix Layout(Window w)
            {
                // Pending dispatcher work is run before UpdateLayout, so the square bounds reflect
                // the view model's latest changes.
                Dispatcher.UIThread.RunJobs();
                w.UpdateLayout();
                return matrix;
            }
            void Click(ConnectionSquare square)
            {
                // Square bounds are in matrix coordinates; TranslatePoint maps their centre to
                // window coordinates for the simulated pointer, and the move comes before the
                // press so the pointer is over the square.
                var point = matrix.TranslatePoint(square.Bounds.Center, window)!.Value;
                window.MouseMove(point);
                window.MouseDown(point, MouseButton.Left);
                window.MouseUp(point, MouseButton.Left);
            }

            // The first click on a collapsed pair only expands it; it does not connect anything.
            Assert.False(Square().IsFullyExpanded);
            Click(Square());
            Assert.True(Square().IsFullyExpanded);

            // The second click, now on the expanded square, connects the streams; the wait allows
            // up to 30 seconds for the primary connection to report Connected.
            Click(Square());
            await ProgramChain.Until(() => Square().Connection?.Primary == ConnectionState.Connected, seconds: 30);

            // The third click on the connected square disconnects it, and the test waits until the
            // square has no connection.
            Click(Square());
            await ProgramChain.Until(() => Square().Connection is null, seconds: 30);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The tab's hints: with no device it says there is none; with devices and a filter that
    /// matches none of them it says so, and clearing the filter takes the hint away.
    /// </summary>
    [AvaloniaFact]
    public async Task WithNoDevice_AndWithAFilterThatMatchesNone_TheTabShowsItsHint()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            // Unlike the other tests, this one uses the real LocalizationService, so the hint
            // texts compared below are the program's own strings.
            var viewModel = new OverviewMainTabViewModel("MainTabItem_Overview", chain.Controller,
                Fake<IMainAppStateService>.Create().Object,
                new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue()),
                Fake<IAppSettingsService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
                Fake<INavigationService>.Create().Object, new LogAnalyticsService(), new LocalizationService(),
                chain.DeviceSystems, new DispatcherService(), chain.Devices, Fake<IDifferentClockDomainsDialogService>.Create().Object);
            var tab = new OverviewMainTab { DataContext = viewModel };
            var window = new Window { Content = tab, Width = 1200, Height = 800 };
            window.Show();
            // Hint runs pending jobs first, and Single fails if no text block or more than one has
            // that name.
            TextBlock Hint(string name)
            {
                Dispatcher.UIThread.RunJobs();
                return tab.GetVisualDescendants().OfType<TextBlock>().Single(text => text.Name == name);
            }

            // Before any device is added, only the no-devices hint is expected.
            Assert.True(Hint("TextBlock_No_Devices_Available").IsEffectivelyVisible);
            Assert.Equal("No device to show", Hint("TextBlock_No_Devices_Available").Text);

            // One stagebox is added; the wait below shows it appears both as a talker and as a
            // listener.
            await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1));
            await ProgramChain.Until(() => viewModel.Talkers.Count == 1 && viewModel.Listeners.Count == 1);
            Assert.False(Hint("TextBlock_No_Devices_Matching").IsEffectivelyVisible);
            // Both filters are set to a string that matches no device, so both lists filter down
            // to nothing while devices still exist.
            viewModel.ListenerFilterRaw = "zzz";
            viewModel.TalkerFilterRaw = "zzz";

            Assert.True(Hint("TextBlock_No_Devices_Matching").IsEffectivelyVisible);
            Assert.Equal(global::TelbeVo.Properties.Resources.OverviewMainTab_EmptyFilterHint, Hint("TextBlock_No_Devices_Matching").Text);
            // With devices present, the no-devices hint stays hidden even though the filters leave
            // nothing to show.
            Assert.False(Hint("TextBlock_No_Devices_Available").IsEffectivelyVisible);

            // Empty filter strings clear both filters and bring the devices back, which hides the
            // matching hint.
            viewModel.ListenerFilterRaw = "";
            viewModel.TalkerFilterRaw = "";
            Assert.False(Hint("TextBlock_No_Devices_Matching").IsEffectivelyVisible);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// J19 from the tab: the sort-options button opens its flyout with the sorting options, and the
    /// option clicked there shows as checked and sorts the listeners by it.
    /// </summary>
    [AvaloniaFact]
    public async Task TheSortOptionsFlyout_ChoosingModelAndTypeSortsTheListenersByModel()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            // The stagebox is added before the amplifier; with the default option the listeners
            // list the box first, and sorting by model and type puts the amplifier first.
            var box = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
            var amp = (await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Zone", 1))).Single();
            var viewModel = new OverviewMainTabViewModel("MainTabItem_Overview", chain.Controller,
                Fake<IMainAppStateService>.Create().Object,
                new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue()),
                Fake<IAppSettingsService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
                Fake<INavigationService>.Create().Object, new LogAnalyticsService(), Fake<ILocalizationService>.Create().Object,
                chain.DeviceSystems, new DispatcherService(), chain.Devices, Fake<IDifferentClockDomainsDialogService>.Create().Object);
            var tab = new OverviewMainTab { DataContext = viewModel };
            var window = new Window { Content = tab, Width = 1200, Height = 800 };
            window.Show();
            await ProgramChain.Until(() => viewModel.Listeners.Count == 2);
            Assert.Equal([box.EntityId, amp.EntityId], viewModel.Listeners.Select(listener => listener.EntityId));

            // Click presses and releases at the control's centre in the coordinates of the given
            // top level, then runs jobs so the press takes effect before the next check.
            void Click(TopLevel root, Control control)
            {
                var point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), root)!.Value;
                root.MouseDown(point, MouseButton.Left);
                root.MouseUp(point, MouseButton.Left);
                Dispatcher.UIThread.RunJobs();
            }
            var sortButton = tab.GetVisualDescendants().OfType<Button>().Single(button => button.Name == "Button_Sorting_Options");
            Click(window, sortButton);
            // The flyout is reached through the button's Flyout property; its content lives in the
            // flyout's own visual tree, not the tab's.
            var flyout = (Flyout)sortButton.Flyout!;
            Assert.True(flyout.IsOpen);
            // The options are the radio buttons of the flyout content, read in visual order; the
            // first text block of each gives its label.
            var options = ((Control)flyout.Content!).GetVisualDescendants().OfType<RadioButton>().ToList();
            Assert.Equal(["Alphabetical", "Model and type", "Stream number"],
                options.Select(option => option.GetVisualDescendants().OfType<TextBlock>().First().Text));
            // On opening, only the first option, Alphabetical, is checked.
            Assert.Equal([true, false, false], options.Select(option => option.IsChecked == true));

            // The option lives in the flyout's popup, so the click goes to that option's own top
            // level rather than to the window.
            Click(TopLevel.GetTopLevel(options[1])!, options[1]);

            Assert.Equal([false, true, false], options.Select(option => option.IsChecked == true));
            // Choosing the second option, Model and type, reorders the listeners so the amplifier
            // comes before the box.
            Assert.Equal([amp.EntityId, box.EntityId], viewModel.Listeners.Select(listener => listener.EntityId));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// Ctrl+F opens the filter flyout, as the filter button's tooltip says, and reports the hot key.
    /// </summary>
    [AvaloniaFact]
    public async Task CtrlFOpensTheFilterFlyout()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var analytics = Fake<IAnalyticsService>.Create();
            var viewModel = new OverviewMainTabViewModel("MainTabItem_Overview", chain.Controller,
                Fake<IMainAppStateService>.Create().Object,
                new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue()),
                Fake<IAppSettingsService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
                Fake<INavigationService>.Create().Object, analytics.Object, Fake<ILocalizationService>.Create().Object,
                chain.DeviceSystems, new DispatcherService(), chain.Devices, Fake<IDifferentClockDomainsDialogService>.Create().Object);
            var tab = new OverviewMainTab { DataContext = viewModel };
            var window = new Window { Content = tab, Width = 1200, Height = 800 };
            window.Show();

            // The key is sent as a physical F with the Control modifier, using a QWERTY layout.
            window.KeyPressQwerty(PhysicalKey.F, RawInputModifiers.Control);

            var filterButton = tab.GetVisualDescendants().OfType<Button>().Single(button => button.Name == "Button_Filtering");
            Assert.True(((Flyout)filterButton.Flyout!).IsOpen);
            // The flyout takes the width that the view gives it, not its content's.
            Dispatcher.UIThread.RunJobs();
            // The presenter is found by walking up from the flyout content, which asserts that a
            // single NavigliFlyoutPresenter hosts it.
            var presenter = ((Control)((Flyout)filterButton.Flyout!).Content!).GetVisualAncestors().OfType<NavigliFlyoutPresenter>().Single();
            Assert.Equal(281, presenter.Bounds.Width);
            // The hot key report records its arguments: the filter action, then true.
            var report = Assert.Single(analytics.CallsTo(nameof(IAnalyticsService.ReportHotkeyInteraction)));
            Assert.Equal([HotkeyAction.Overview_Filter, true], report);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }
}
