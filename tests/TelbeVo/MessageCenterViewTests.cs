/*
 * Headless tests of the docked message center, which read the view's text blocks after raising
 * messages. The parameterless ShowMessageCenter builds fakes: a message service with no stored
 * messages and a dispatcher that runs enqueued actions inline. It passes them to the second
 * overload, which wires a real EventLogMessagesService, the MessageCenterViewModel, the
 * MessageCenter view and a window. The last test swaps the fakes for the offline program chain and
 * shares one NavigationService among the message center, the routing and channel tabs and a
 * MainWindowViewModel. A click on a log row can then be followed to the selected tab and talker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Communication.Interfaces.MessageCenter;
using Model;
using Model.Controller;
using Model.MessageCenter;
using Model.StreamConnections;
using Model.Utils;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.MessageCenter;
using ViewModels.MessageCenter;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Avalonia;
using Model.Analytics;
using Tests.ControllerGrpc;
using Tests.Jobs;
using TelbeVo.Services;
using ViewModels.ChannelBasedRouting;
using ViewModels.Devices;
using ViewModels.DialogsAndWindows;
using ViewModels.MainWindow;
using ViewModels.Network;
using ViewModels.Overview;
using ViewModels.Routing;
using Xunit;
using static Tests.ViewModels.ViewModelsTests;

namespace Tests.TelbeVoViews;

/// <summary>
/// The event log: a message that the message center service reports shows as a row of the
/// docked message center, and its clear button empties the log.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class MessageCenterViewTests
{
    [AvaloniaFact]
    public void MessageShowsAsARow_AndTheClearButtonEmptiesTheLog()
    {
        var (messageCenterService, viewModel, view, window) = ShowMessageCenter();

        // A Warning-level General message with no related devices; the text shown is whatever the
        // fake localization builds for it.
        messageCenterService.Raise("MessageReceived", new MessageCenterMessageReceivedEventArgs(
            new LogMessage(Guid.NewGuid(), DateTimeOffset.Now, NotificationType.General, NotificationLogLevel.Warning, new HashSet<Guid>())));
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();

        // The message text is taken from the view model, so the check does not depend on the
        // localization format.
        string message = Assert.Single(viewModel.Logs).Message;
        Assert.Contains(message, Texts(view));

        var clear = view.GetVisualDescendants().OfType<NavigliButton>().Single(button => button.Name == "Button_Clear");
        clear.Focus();
        // The button is focused and activated with Enter, so the clear goes through the view's
        // keyboard handling, not a direct command call.
        window.KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();

        Assert.Empty(viewModel.Logs);
        Assert.DoesNotContain(message, Texts(view));
        // Exactly one ClearMessages call reaches the service, so clearing the log also clears the
        // service's messages once.
        Assert.Single(messageCenterService.CallsTo(nameof(IMessageCenterService.ClearMessages)));
    }

    /// <summary>
    /// With the filters shown, the level filter keeps the rows whose level it names and hides the
    /// others, as its value changes.
    /// </summary>
    [AvaloniaFact]
    public void LevelFilter_HidesTheRowsOfOtherLevels()
    {
        var (messageCenterService, viewModel, view, window) = ShowMessageCenter();
        messageCenterService.Raise("MessageReceived", new MessageCenterMessageReceivedEventArgs(
            new LogMessage(Guid.NewGuid(), DateTimeOffset.Now, NotificationType.General, NotificationLogLevel.Warning, new HashSet<Guid>())));
        // Read without RunJobs: the inline fake dispatcher has already put the message into Logs.
        string message = Assert.Single(viewModel.Logs).Message;

        // In this trace "error" hides the Warning row and "warn" shows it again, each after the
        // jobs and layout have run.
        viewModel.IsFiltering = true;
        viewModel.LevelFilter = "error";
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Assert.DoesNotContain(message, Texts(view));

        viewModel.LevelFilter = "warn";
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Assert.Contains(message, Texts(view));
    }

    /// <summary>
    /// The event log's "click to go to the device" over the program chain in offline mode: removing
    /// a connected talker puts the controller's connection-lost message in the event log; when the
    /// talker comes back (loaded from the state saved before) its connection-restored message
    /// follows, and a click on it in the docked event log opens the Routing tab (matrix view mode)
    /// on its talkers with the connection's talker selected, and in channels view mode the
    /// Channel-based routing tab with it selected.
    /// </summary>
    [AvaloniaFact]
    public async Task ARemovedTalkersMessages_AndAClickOnOneSelectsTheTalkerInTheRoutingTab()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        // The saved state goes to a temporary file, which the finally block deletes.
        string state = Path.GetTempFileName();
        try
        {
            var talker = (await Task.Run(() => chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1))).Single();
            var listener = (await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1))).Single();
            await Task.Run(() => chain.Controller.BindStreams([new StreamConnectionId(new ListenerStreamId(listener.EntityId, 0), new TalkerStreamId(talker.EntityId, 0))]));
            // The state is exported only once the connection is up, so the saved file holds the
            // talker as it was while connected.
            await ProgramChain.Until(() => chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.ListenerEntityId == listener.EntityId));
            // This connection's id is what Logged matches messages against.
            var connection = chain.StreamConnections.GetAvailableConnections().Single(c => c.ListenerEntityId == listener.EntityId).Id;
            await Task.Run(() => chain.Controller.ExportNetworkState(state, false));

            var viewMode = Fake<IAppViewModeService>.Create();
            // The getter reads the captured local, so reassigning mode later changes the reported
            // mode; the change event still has to be raised separately.
            var mode = AppViewMode.Matrix;
            viewMode.Returns = (method, _) => method.Name == "get_AppViewMode" ? mode : null;
            // The same navigation instance goes to both tabs, the message center and the main
            // window, so a click on a log row reaches tab selection.
            var navigation = new NavigationService(viewMode.Object, new LogAnalyticsService());
            var routing = RoutingMainTabViewTests.CreateTab(chain, navigation);
            var channels = Tests.ViewModels.ChannelBasedRouting.ChannelBasedRoutingMainTabViewModelJobsTests.CreateTab(chain,
                new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue()), navigation, new DispatcherService());
            var tabs = new AppTabsContainer(Stateful<IOverviewMainTabViewModel>(), routing, Stateful<IDevicesMainTabViewModel>(),
                Stateful<INetworkMainTabViewModel>(), channels, viewMode.Object, navigation);
            // The chain's own message center and devices are used, with the real DispatcherService
            // in place of the inline fake.
            var (viewModel, view, window) = ShowMessageCenter(chain.MessageCenter, chain.Devices, navigation, new DispatcherService());
            // Built so the test can read SelectedTab; apart from the tabs, navigation and message
            // center, its dependencies are fakes.
            var mainWindow = new MainWindowViewModel(NLog.LogManager.CreateNullLogger(), Fake<IMainAppStateService>.Create().Object,
                navigation, Fake<IMessageCenterDisplayService>.Create().Object, Fake<IAppSettingsService>.Create().Object, new LogAnalyticsService(),
                Fake<INavigliDialogService>.Create().Object, Fake<IChangeTrackingService>.Create().Object, Fake<ITeachingTipsService>.Create().Object,
                Fake<IAppTabErrorsNotificationService>.Create().Object, Fake<IImportExportService>.Create().Object,
                Fake<IAppMenuBarViewModel>.Create().Object, Fake<IAppStatusBarViewModel>.Create().Object, viewModel, tabs, navigation,
                Fake<IDifferentClockDomainsDialogService>.Create().Object, Fake<ILocalizationService>.Create().Object);
            var devices = (RoutingDevicesSectionViewModel)routing.DevicesSectionViewModel;
            // Returns the first log entry of the given type for the bound connection, or null
            // until one arrives.
            EventLogMessage? Logged(NotificationType type) =>
                viewModel.Logs.FirstOrDefault(entry => entry.LogMessage.Type == type && entry.LogMessage.Connection?.Id == connection);

            await Task.Run(() => chain.Devices.UnloadVirtualEntities([talker.EntityId], true));
            // The event log's message can come before the device lists take the removal (discovery
            // events are batched), so the wait covers the lists too: the talker's return to them
            // below then comes from the reload.
            await ProgramChain.Until(() => Logged(NotificationType.StreamListenerConnectionLost) != null
                && devices.Talkers.All(device => device.CoreDevice.EntityId != talker.EntityId)
                && channels.Talkers.All(device => device.EntityId != talker.EntityId));
            // Reloading the saved state brings the talker back under the same entity id, which the
            // waits and asserts below rely on.
            await Task.Run(() => chain.Devices.LoadVirtualEntities(state));
            await ProgramChain.Until(() => Logged(NotificationType.StreamListenerConnectionRestored) != null
                && devices.Talkers.Any(device => device.CoreDevice.EntityId == talker.EntityId)
                && channels.Talkers.Any(device => device.EntityId == talker.EntityId));

            // Layout first, so the restored message's row exists before the search.
            window.UpdateLayout();
            // The row is identified by its data context being the restored message's entry, not by
            // its text.
            var row = view.GetVisualDescendants().OfType<TextBlock>()
                .Single(text => text.Name == "TextBlock_LogMessage" && text.DataContext == Logged(NotificationType.StreamListenerConnectionRestored));
            // Headless drawing renders no glyphs, so the text is not hit by a pointer: its
            // release is raised on the message's cell, as the pointer's is.
            void Click()
            {
                // Each click uses a fresh mouse pointer id and a left-button release with no
                // modifiers.
                row.RaiseEvent(new PointerReleasedEventArgs(row, new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true), window,
                    new Point(1, 1), 0, new PointerPointProperties(RawInputModifiers.None, PointerUpdateKind.LeftButtonReleased),
                    KeyModifiers.None, MouseButton.Left));
                // Runs the navigation work that the click queued before the tab selection is
                // checked.
                Dispatcher.UIThread.RunJobs();
            }
            Click();

            Assert.Same(routing, mainWindow.SelectedTab);
            Assert.True(devices.ShowTalkers);
            // The matrix-mode click selects the talker in the Routing tab's devices section, with
            // the talkers list shown.
            Assert.Equal(talker.EntityId, devices.SelectedTalker?.CoreDevice.EntityId);

            mode = AppViewMode.Channels;
            // mode is already Channels for the getter; the raised event tells the listeners that
            // the mode changed.
            viewMode.Raise(nameof(IAppViewModeService.AppViewModeChanged), new AppViewModeChangedEventArgs(mode));
            // The same restored row is clicked again, now in channels mode.
            Click();

            Assert.Same(channels, mainWindow.SelectedTab);
            Assert.Equal(talker.EntityId, channels.SelectedTalker?.EntityId);
        }
        finally
        {
            // The file is removed even when the test fails, before the chain is disposed.
            File.Delete(state);
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// Returns the message service fake as well, so tests can raise MessageReceived and count its
    /// calls.
    /// </summary>
    private static (Fake<IMessageCenterService>, MessageCenterViewModel, MessageCenter, Window) ShowMessageCenter()
    {
        var messageCenterService = Fake<IMessageCenterService>.Create();
        // An empty message list at the start means the log holds only what the test raises.
        messageCenterService.Returns = (method, _) => method.Name == "get_Messages" ? new List<LogMessage>() : null;
        var dispatcher = Fake<IDispatcherService>.Create();
        // EnqueueOnUiThread runs its action at once on the calling thread, and any other
        // dispatcher call does nothing.
        dispatcher.Returns = (method, args) =>
        {
            if (method.Name == nameof(IDispatcherService.EnqueueOnUiThread))
                ((Action)args[0]!).Invoke();
            return null;
        };
        var (viewModel, view, window) = ShowMessageCenter(messageCenterService.Object, Fake<IDevicesService>.Create().Object,
            Fake<INavigationService>.Create().Object, dispatcher.Object);
        return (messageCenterService, viewModel, view, window);
    }

    private static (MessageCenterViewModel, MessageCenter, Window) ShowMessageCenter(IMessageCenterService messageCenterService,
        IDevicesService devices, INavigationService navigation, IDispatcherService dispatcher)
    {
        var localization = Fake<ILocalizationService>.Create();
        // Only ResolveEventLogMessageLocalization is answered, with a text that embeds its first
        // argument; every other member answers null.
        localization.Returns = (method, args) =>
            method.Name == nameof(ILocalizationService.ResolveEventLogMessageLocalization) ? $"Device {args[0]} went offline" : null;
        var eventLog = new EventLogMessagesService(messageCenterService, localization.Object, devices, dispatcher);
        var viewModel = new MessageCenterViewModel(devices, Fake<IMessageCenterDisplayService>.Create().Object, eventLog,
            Fake<IFilePickerDialogService>.Create().Object, navigation,
            Fake<IStreamConnectionsService>.Create().Object, Fake<INavigliDialogService>.Create().Object, dispatcher,
            Fake<IExportLocalLogsViewModel>.Create().Object);

        var view = new MessageCenter { ViewModel = viewModel };
        // A fixed window size, so the docked log's layout does not depend on the headless default
        // size.
        var window = new Window { Content = view, Width = 1000, Height = 900 };
        window.Show();
        return (viewModel, view, window);
    }

    /// <summary>
    /// Every text block's text is collected regardless of visibility, so the clear and filter
    /// checks pass only when no text block in the view still holds the message.
    /// </summary>
    private static List<string?> Texts(Control view) =>
        view.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToList();
}
