/*
 * Holds independent tests, each wiring its own part. DevicesService turns a fake adapter's
 * discovery and update events into an ObservableDevice. NavigationService routes a talker-stream
 * request according to the view mode, and MainWindowViewModel follows view mode switches over tabs
 * built from Stateful fakes. NavigliObservableCollection.UpdateWith reports its changes, and
 * EventLogMessagesService runs over a fake message center whose dispatcher fake runs queued
 * actions at once. The Provider helper breaks a construction cycle: the filtered devices provider
 * needs the devices service that is built with it. Renamed turns a discovery DTO into an update
 * that differs only in name.
 */
using System.Collections.Specialized;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using Communication.Interfaces.MessageCenter;
using Model;
using Model.Analytics;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.MessageCenter;
using Model.StreamInfo;
using Model.SystemId;
using Tests.Model;
using ViewModels.CommonObservables;
using ViewModels.MessageCenter;
using ViewModels.MessageCenter.Messages;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;
using Xunit;

namespace Tests.ViewModels;

/// <summary>
/// The view models that the device list, the navigation between tabs, the routing lists and the
/// message center rest on, over the model with a fake controller adapter.
/// </summary>
public class ViewModelsTests
{
    [Fact]
    public async Task DeviceListShowsDiscoveredDeviceWithItsStreamsAndFollowsItsUpdates()
    {
        var adapter = Fake<IControllerAdapter>.Create();
        // Created empty and filled once devicesService exists, because the filtered devices
        // provider built inside the constructor call needs that service.
        var provider = new Provider();
        var devicesService = new DevicesService(adapter.Object, Fake<IRemoteControllersAdapter>.Create().Object,
            Fake<IStreamInfoService>.Create().Object, Fake<IAudioClustersService>.Create().Object,
            Fake<IDynamicMappingsService>.Create().Object, new LogAnalyticsService(), Fake<IControllerService>.Create().Object,
            new FilteredDevicesServiceProvider(provider, Fake<IDeviceSystemService>.Create().Object));
        provider.Service = devicesService;
        // The service is started before any event is raised.
        devicesService.Start();

        // One redundant pair of inputs (index 0 on the primary network, 1 on the secondary) and a
        // single output.
        var online = Entities.Online(0x10, "Stage box") with
        {
            InputAudioStreams = new List<AvbStreamDto>
            {
                new(0, 0, new List<uint> { 1 }, new List<ulong> { Entities.Aaf48k8Ch }, "In 1 P", false),
                new(1, 1, new List<uint> { 0 }, new List<ulong> { Entities.Aaf48k8Ch }, "In 1 S", false),
            },
        };
        adapter.Raise("EventReceived", new EntityDiscoveryEventReceivedEventArgs(online));
        // Discovery events are aggregated, so they are flushed before the devices are read back.
        await devicesService.FlushAggregatedEvents();

        var device = new ObservableDevice(Assert.Single(devicesService.GetDevices()));

        Assert.Equal("Stage box", device.Name);
        Assert.Equal(2, device.InputStreams.Count);
        // Only index 0 is bindable; the secondary input of the redundant pair is not offered as a
        // separate stream.
        Assert.Equal(new[] { 0 }, device.BindableInputAudioStreams.Select(stream => stream.Index));
        Assert.Same(device.InputStreams[1], device.InputStreams[0].RedundantStream);
        // The common name drops the primary marker: "In 1 P" becomes "In 1".
        Assert.Equal("In 1", device.InputStreams[0].CommonName);
        Assert.Single(device.BindableOutputAudioStreams);
        // Two wrappers over the same device compare equal.
        Assert.Equal(device, new ObservableDevice(devicesService.GetDevice(new EntityId(0x10))!));

        adapter.Raise("EventReceived", new EntityDiscoveryEventReceivedEventArgs(Renamed(online, "Foyer")));
        await devicesService.FlushAggregatedEvents();

        // The update is posted to the context the device was built on, which the test's await may have left.
        await Tests.Jobs.ProgramChain.Until(() => device.Name == "Foyer");
        Assert.Equal("Foyer", device.Name);
    }

    [Theory]
    [InlineData(AppViewMode.Matrix, ApplicationPlace.RoutingTabTalkers)]
    [InlineData(AppViewMode.Channels, ApplicationPlace.ChannelBasedRoutingTabTalkers)]
    public void NavigationToATalkerStreamOpensTheRoutingTabOfTheViewMode(AppViewMode viewMode, ApplicationPlace expected)
    {
        var viewModeService = Fake<IAppViewModeService>.Create();
        // Only the AppViewMode getter answers, with the mode under test.
        viewModeService.Returns = (method, _) => method.Name == "get_AppViewMode" ? viewMode : null;
        var navigationService = new NavigationService(viewModeService.Object, new LogAnalyticsService());
        NavigationRequestedEventArgs? requested = null;
        navigationService.NavigationRequested += (_, e) => requested = e;

        var talkerStream = new TalkerStreamId(new EntityId(0x10), 1);
        // A request that starts on the overview tab and targets talker stream 1 of 0x10.
        navigationService.Navigate(NavigationRequest.From(ApplicationPlace.OverviewTab, null).ToTalkerStream(talkerStream));

        Assert.NotNull(requested);
        // The mode chooses the target: Matrix goes to RoutingTabTalkers and Channels to
        // ChannelBasedRoutingTabTalkers, while the stream carries through unchanged.
        Assert.Equal(expected, requested.TargetPlace);
        Assert.Equal(talkerStream, requested.TargetTalkerStream);
        Assert.Equal(typeof(global::ViewModels.Routing.IRoutingMainTabViewModel), ApplicationPlace.RoutingTabTalkers.ToTabType());
    }

    [Fact]
    public void SwitchingTheViewModeOnARoutingTab_SelectsTheRoutingTabOfTheNewMode()
    {
        // Built on a Stateful settings fake, so the view mode it stores is read back from there.
        var viewMode = new AppViewModeService(Stateful<IAppSettingsService>(), new LogAnalyticsService());
        var navigation = new NavigationService(viewMode, new LogAnalyticsService());
        // The tabs are Stateful fakes, so IsTabVisible keeps what the window sets on it and the
        // later assert can read it.
        var tabs = new global::ViewModels.MainWindow.AppTabsContainer(Stateful<global::ViewModels.Overview.IOverviewMainTabViewModel>(),
            Stateful<global::ViewModels.Routing.IRoutingMainTabViewModel>(), Stateful<global::ViewModels.Devices.IDevicesMainTabViewModel>(),
            Stateful<global::ViewModels.Network.INetworkMainTabViewModel>(),
            Stateful<global::ViewModels.ChannelBasedRouting.IChannelBasedRoutingMainTabViewModel>(), viewMode, navigation);
        var window = new global::ViewModels.DialogsAndWindows.MainWindowViewModel(NLog.LogManager.CreateNullLogger(), Fake<IMainAppStateService>.Create().Object,
            navigation, Fake<IMessageCenterDisplayService>.Create().Object, Fake<IAppSettingsService>.Create().Object, new LogAnalyticsService(),
            Fake<global::ViewModels.Services.Interfaces.Dialogs.INavigliDialogService>.Create().Object, Fake<IChangeTrackingService>.Create().Object,
            Fake<ITeachingTipsService>.Create().Object, Fake<IAppTabErrorsNotificationService>.Create().Object,
            Fake<IImportExportService>.Create().Object, Fake<global::ViewModels.MainWindow.IAppMenuBarViewModel>.Create().Object,
            Fake<global::ViewModels.MainWindow.IAppStatusBarViewModel>.Create().Object, Fake<IMessageCenterViewModel>.Create().Object, tabs, navigation,
            Fake<global::ViewModels.Services.Interfaces.Dialogs.IDifferentClockDomainsDialogService>.Create().Object, Fake<ILocalizationService>.Create().Object);
        // Starts on the matrix routing tab so that the switches below happen while a routing tab
        // is selected.
        window.SelectedTab = tabs.RoutingTabViewModel;

        // Switching to Channels moves the selection to the channel-based routing tab and makes
        // that tab visible; switching back to Matrix returns to the routing tab.
        viewMode.AppViewMode = AppViewMode.Channels;
        Assert.Same(tabs.ChannelBasedRoutingTabViewModel, window.SelectedTab);
        Assert.True(window.SelectedTab!.IsTabVisible);

        viewMode.AppViewMode = AppViewMode.Matrix;
        Assert.Same(tabs.RoutingTabViewModel, window.SelectedTab);
    }

    /// <summary>A fake whose properties keep what is set on them.</summary>
    internal static T Stateful<T>() where T : class
    {
        // One dictionary per fake holds the property values, keyed by the property name without
        // its accessor prefix.
        var values = new Dictionary<string, object?>();
        var fake = Fake<T>.Create();
        fake.Returns = (method, args) =>
        {
            // A setter stores its value; a getter returns the stored value, or null when nothing
            // was set; every other member returns null.
            if (method.Name.StartsWith("set_"))
                values[method.Name[4..]] = args[0];
            return method.Name.StartsWith("get_") ? values.GetValueOrDefault(method.Name[4..]) : null;
        };
        return fake.Object;
    }

    [Fact]
    public void RoutingListUpdateReachesTheViewAsOneNotice()
    {
        var list = new NavigliObservableCollection<int>([1, 2, 3, 4]);
        var notices = new List<NotifyCollectionChangedEventArgs>();
        list.CollectionChanged += (_, e) => notices.Add(e);

        // Two blocks change places: one Move of the smaller block, in place of a reset.
        list.UpdateWith([3, 4, 1, 2], keepOrder: true);

        Assert.Equal(new[] { 3, 4, 1, 2 }, list);
        Assert.Equal(NotifyCollectionChangedAction.Move, Assert.Single(notices).Action);

        // A removal and an insert at the same place are one Replace.
        notices.Clear();
        // Index 1 changes from 4 to 5, so 5 is reported as added, 4 as removed, and the two
        // changes arrive as one Replace.
        list.UpdateWith([3, 5, 1, 2], out var added, out var removed, keepOrder: true);

        Assert.Equal(new[] { 3, 5, 1, 2 }, list);
        Assert.Equal(new[] { 5 }, added);
        Assert.Equal(new[] { 4 }, removed);
        Assert.Equal(NotifyCollectionChangedAction.Replace, Assert.Single(notices).Action);
    }

    [Fact]
    public void RoutingListUpdateWithARepeatedItemStillAddsTheNewItem()
    {
        var list = new NavigliObservableCollection<int>([1, 1]);

        // The list starts with a repeated 1. The update keeps one 1 and must still add 2, giving
        // [1, 2].
        list.UpdateWith([1, 2], keepOrder: true);

        Assert.Equal(new[] { 1, 2 }, list);
    }

    [Fact]
    public void MessageCenterListsEachMessageWithItsLevelAndCountsUntilReset()
    {
        var devicesService = Fake<IDevicesService>.Create().Object;
        var localization = Fake<ILocalizationService>.Create();
        // Only ResolveEventLogMessageLocalization answers, echoing its first argument, so a
        // message's text is its notification type name.
        localization.Returns = (method, args) => method.Name == nameof(ILocalizationService.ResolveEventLogMessageLocalization) ? $"{args[0]}" : null;
        var dispatcher = Fake<IDispatcherService>.Create();
        // Runs every enqueued action immediately, so Logs and the counters are already updated
        // when Raise returns.
        dispatcher.Returns = (method, args) =>
        {
            if (method.Name == nameof(IDispatcherService.EnqueueOnUiThread))
                ((Action)args[0]!).Invoke();
            return null;
        };
        var messageCenter = Fake<IMessageCenterService>.Create();
        // The message center starts with no messages.
        messageCenter.Returns = (method, _) => method.Name == "get_Messages" ? new List<LogMessage>() : null;
        var service = new EventLogMessagesService(messageCenter.Object, localization.Object, devicesService, dispatcher.Object);
        var timestamp = new DateTimeOffset(2026, 12, 13, 18, 0, 0, TimeSpan.Zero);

        // A countable warning with no entity.
        messageCenter.Raise("MessageReceived", new MessageCenterMessageReceivedEventArgs(
            new LogMessage(Guid.NewGuid(), timestamp, NotificationType.General, NotificationLogLevel.Warning, new HashSet<Guid>()) { Countable = true }));
        // A countable critical message about entity 0x10.
        messageCenter.Raise("MessageReceived", new MessageCenterMessageReceivedEventArgs(
            new LogMessage(Guid.NewGuid(), timestamp, NotificationType.General, NotificationLogLevel.Critical, new HashSet<Guid>())
                { Countable = true, EntityId = new EntityId(0x10) }));

        // Newest first; a critical message ranks as an error.
        Assert.Equal(2, service.Logs.Count);
        var aboutDevice = service.Logs[0];
        Assert.IsType<DefaultEventLogMessage>(aboutDevice);
        Assert.Equal(EventLogLevel.Error, aboutDevice.LogLevel);
        // The message that names an entity is clickable and the one without an entity is not.
        Assert.True(aboutDevice.Clickable);
        Assert.False(service.Logs[1].Clickable);
        Assert.Equal(timestamp, service.Logs[1].CreationDateTime);
        Assert.Equal(nameof(NotificationType.General), service.Logs[1].Message);
        // Both messages are countable, so the counter reaches 2, and the critical one raises the
        // highest level to Error.
        Assert.Equal(2, service.MessageCounter);
        Assert.Equal(EventLogLevel.Error, service.HighestMessageLevel);

        // Resetting clears the counter and the level but keeps the listed messages.
        service.ResetMessageCounter();

        Assert.Equal(0, service.MessageCounter);
        Assert.Null(service.HighestMessageLevel);
        Assert.Equal(2, service.Logs.Count);
    }

    /// <summary>
    /// Hands DevicesService to the filtered devices provider once the test has built it.
    /// </summary>
    private class Provider : IDevicesServiceProvider
    {
        public IDevicesService Service { get; set; } = null!;
        public IDevicesService GetService() => Service;
    }

    /// <summary>
    /// Copies every descriptive field of the online event under the same id, replaces the name and
    /// fills the remaining update-only fields with fixed values.
    /// </summary>
    private static EntityUpdatedEventDto Renamed(EntityOnlineEventDto online, string name) => new()
    {
        Id = online.Id,
        Name = name,
        Vendor = online.Vendor!,
        Firmware = online.Firmware!,
        ModelType = online.ModelType!,
        InputAudioStreams = online.InputAudioStreams,
        OutputAudioStreams = online.OutputAudioStreams,
        ClockDomains = online.ClockDomains,
        InputClockStreams = online.InputClockStreams,
        OutputClockStreams = online.OutputClockStreams,
        DynamicInputMappingSupported = false,
        DynamicOutputMappingSupported = false,
        InputClusters = online.InputClusters,
        OutputClusters = online.OutputClusters,
        AvbInterfaces = online.AvbInterfaces,
        Configurations = online.Configurations,
        AudioUnits = online.AudioUnits,
        Milan = online.Milan,
        LockingControllerEntityId = 0,
        IsIdentifying = false,
        FirmwareUpgradeMaxLength = 0,
        EntityModelId = 0,
        UnsolicitedRegistrationState = UnsolicitedRegistrationStateDto.Registered,
        ClockDomainState = null,
        SystemId = null,
        SupportedMilanVersion = null,
        AdvertisedMilanVersion = null,
        IncompabilityReasons = new List<string>(),
    };
}
