/*
 * Drives the talkers routing matrix for one selected device: output clusters in channel groups
 * form one axis, the device's output streams the other, and each cell is a channel mapping between
 * them. Changing the selected device rebuilds the groups, then the streams, then a local copy of
 * the mappings, and links each stream channel to its mapped cluster item. Mappings are edited in
 * an edit mode, which takes the device's exclusive access. The edit is either written to the
 * mappings service or dropped, and the access is given back either way. A shared state container
 * remembers per-device expand states across device switches, and navigation requests expand and
 * scroll to a talker stream or channel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamConnections;
using Model.SystemId;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Controls.Factories;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.Routing;

public partial class TalkersRoutingMatrixViewModel : ObservableObject, ITalkersRoutingMatrixViewModel, INavigationAware
{
    private readonly IAudioClustersService  _audioClustersService;
    private readonly IDevicesService        _devicesService;
    private readonly IStreamConnectionsService _connectionsService;
    private readonly IMainAppStateService   _mainAppStateService;
    private readonly IDispatcherService     _dispatcherService;
    /// <summary>
    /// Built from a fresh Guid in the constructor, so the hash stays fixed for this instance's
    /// lifetime and is not derived from any mutable property.
    /// </summary>
    private readonly int                    _hashCode;
    private readonly IAnalyticsService      _analyticsService;
    private readonly IDynamicMappingsService _mappingsService;
    private readonly IDeviceSystemService   _deviceSystemService;
    private readonly INavigliDialogService  _navigliDialogService;
    private readonly ILocalizationService   _localizationService;
    private readonly INavigationService     _navigationService;
    /// <summary>
    /// Holds the expand states of groups and streams per device, so they survive switching devices.
    /// It is reset when the app mode changes and pruned when devices are removed.
    /// </summary>
    private readonly RoutingMatrixStateContainer _matrixStateContainer;
    private readonly IPresentationTimeControlViewModelFactory _presentationTimeControlVMFactory;
    public event EventHandler<RoutingTabTalkerScrollToItemRequestEventArgs>?    ScrollRequest;
    
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(IsMappingsEditSupported))] [NotifyPropertyChangedFor(nameof(ShowDeviceCommands))]
    private ObservableDevice?       _selectedDevice;

    [ObservableProperty] 
    private bool                    _isEditChecked;
    
    [ObservableProperty] private IReadOnlyList<LogicalClusterGroup>  _channelGroups;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(IsAnyStreamOutputConnected))] 
    private ObservableCollection<IStreamItem>                        _streamOutputs;
    [ObservableProperty] private ChannelMappingMultiSet              _outputChannelMappings;
    [ObservableProperty] private bool                                _showPreviewFeatures;

    public IMainAppStateService AppState => _mainAppStateService;

    public TalkersRoutingMatrixViewModel(IAudioClustersService audioClustersService, IDevicesService devicesService,
        IStreamConnectionsService connectionsService, IMainAppStateService mainAppStateService,
        IDispatcherService dispatcherService, IAnalyticsService analyticsService, IDynamicMappingsService mappingsService,
        IDeviceSystemService deviceSystemService, INavigliDialogService navigliDialogService,
        ILocalizationService localizationService, INavigationService navigationService,
        IPresentationTimeControlViewModelFactory presentationTimeControlVMFactory, IAppSettingsService settingsService)
    {
        _audioClustersService = audioClustersService;
        _devicesService = devicesService;
        _connectionsService = connectionsService;
        _mainAppStateService = mainAppStateService;
        _dispatcherService = dispatcherService;
        _analyticsService = analyticsService;
        _mappingsService = mappingsService;
        _deviceSystemService = deviceSystemService;
        _navigliDialogService = navigliDialogService;
        _localizationService = localizationService;
        _navigationService = navigationService;
        _presentationTimeControlVMFactory = presentationTimeControlVMFactory;
        _matrixStateContainer = new RoutingMatrixStateContainer();
        _hashCode = Guid.NewGuid().GetHashCode();
        _channelGroups = Array.Empty<LogicalClusterGroup>();
        _streamOutputs = new ObservableCollection<IStreamItem>();
        _outputChannelMappings = new ChannelMappingMultiSet();
        _showPreviewFeatures = settingsService.ShowPreviewFeatures;

        // Device-list changes only prune saved expand states. The matrix itself is rebuilt solely
        // through SelectedDevice changes.
        _devicesService.DeviceCollectionChanged += (_, e) => OnDevicesCollectionChanged(e);
        _mainAppStateService.OnlineModeChange += (_, e) => OnAppModeChanging(e);
        // Mappings of the selected device are read again when they change, unless the user is
        // editing them.
        _mappingsService.OutputMappingsUpdated += (_, e) => _dispatcherService.EnqueueOnUiThread(() =>
        {
            if (!IsEditChecked && SelectedDevice?.EntityId == e.EntityId)
            {
                UpdateOutputChannelMappings();
            }
        });
    }

    /// <summary>
    /// The matrix left the screen: an edit in progress is dropped and the exclusive access given
    /// back.
    /// </summary>
    public void NotifyViewModelInvisible() => ExitEditMode();

    /// <summary>
    /// Runs while SelectedDevice still holds the old device, so an edit in progress releases the
    /// exclusive access of the device it was taken on.
    /// </summary>
    partial void OnSelectedDeviceChanging(ObservableDevice? value) => ExitEditMode();

    partial void OnSelectedDeviceChanged(ObservableDevice? value)
    {
        // Order matters: UpdateOutputChannelMappings mirrors mappings into ChannelGroups and
        // StreamOutputs, so both must be rebuilt for the new device first.
        UpdateChannelGroups();
        UpdateStreamOutputs();
        UpdateOutputChannelMappings();
    }

    public bool ShowDeviceCommands => SelectedDevice is not null;

    /// <summary>
    /// How many output clusters one channel group of the matrix holds.
    /// </summary>
    public int SelectedChannelsGrouping { get; } = 8;

    /// <summary>
    /// Edit mode is offered only when the device itself reports dynamic output mapping support.
    /// </summary>
    public bool IsMappingsEditSupported => SelectedDevice is not null && SelectedDevice.CoreDevice.DynamicOutputMappingSupported;

    /// <summary>
    /// Kept current by StreamOutput_PropertyChanged for IsConnected changes and by the
    /// StreamOutputs notification when the collection is replaced.
    /// </summary>
    public bool IsAnyStreamOutputConnected => StreamOutputs.Any(s => s.IsConnected);

    public override int GetHashCode() => _hashCode;

    [RelayCommand]
    private async Task RenameTalkerStream(object? args)
    {
        if (args is not NameChangedCommandArgs nameArgs || nameArgs.Sender is not RoutingOutputStream stream)
        {
            return;
        }
        try
        {
            // The change is reported before the rename is attempted, so failed attempts are
            // counted too. A null name is sent as an empty string.
            _analyticsService.ReportOutputStreamNameChanged(1, ApplicationPlaceAnalytics.RoutingTabTalkers);
            await stream.ChangeName(nameArgs.Name ?? string.Empty);
        }
        catch (CommunicationException)
        {
            // A CommunicationException is shown as the entity being locked; other exceptions are
            // not caught here.
            await _navigliDialogService.ShowDialog(builder => builder.UseEntityLockedDialogTemplate().Build());
        }
    }
    [RelayCommand]
    private void ShowListener(object? args)
    {
        // Accepts either one pair or a sequence of pairs; for a sequence, only the first pair is
        // used, and an empty sequence does nothing.
        RoutingListenerStreamPair? pair = null;
        if (args is RoutingListenerStreamPair singlePair)
        {
            pair = singlePair;
        }
        else if (args is IEnumerable<RoutingListenerStreamPair> pairs)
        {
            pair = pairs.FirstOrDefault();
        }
        if (pair is null)
        {
            return;
        }
        _navigationService.Navigate(NavigationRequest.From(ApplicationPlace.RoutingTabTalkers, null)
            .ToListenerStream(pair.ListenerStream.ControllerStreamId));
    }
    [RelayCommand]
    private async Task ChangeClusterName(object? args)
    {
        if (args is not NameChangedCommandArgs nameArgs || nameArgs.Sender is not ObservableAudioClusterItem clusterItem)
        {
            return;
        }
        try
        {
            // As with stream renames, analytics is reported first and a communication failure is
            // shown as the locked-entity dialog.
            _analyticsService.ReportOutputClusterNameChanged(1, ApplicationPlaceAnalytics.RoutingTabTalkers);
            await clusterItem.ChangeName(nameArgs.Name ?? string.Empty);
        }
        catch (CommunicationException)
        {
            await _navigliDialogService.ShowDialog(builder => builder.UseEntityLockedDialogTemplate().Build());
        }
    }

    [RelayCommand]
    private void ExpandCollapse(HotKeyCommandArgs? hotKeyCommandArgs)
    {
        // The second argument tells analytics whether the command came from a hotkey, that is,
        // whether hotkey args were passed.
        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Routing_Talkers_ExpandCollapse, hotKeyCommandArgs is not null);

        // Acts as a toggle: if anything is expanded, everything is collapsed; only when nothing is
        // expanded is everything expanded.
        var isExpanded = StreamOutputs.Any(s => s.IsExpanded) ||
                         ChannelGroups.Any(g => g.IsExpanded);
        foreach (var stream in StreamOutputs)
        {
            stream.IsExpanded = !isExpanded;
        }
        foreach (var group in ChannelGroups)
        {
            group.IsExpanded = !isExpanded;
        }

        // On a collapse, the saved states for the device are cleared, so a later rebuild starts
        // collapsed.
        if (isExpanded && SelectedDevice is not null)
        {
            _matrixStateContainer.ClearExpandStatesFor(SelectedDevice);
        }
    }

    [RelayCommand]
    private async Task ApplyEdit()
    {
        // Cleared before the write so ExitEditMode cannot release the access a second time, and so
        // mapping updates raised during the write are no longer ignored.
        IsEditChecked = false;
        var device = SelectedDevice!;
        var entityId = device.CoreDevice.EntityId;
        try
        {
            // Only the selected device's entry of the local copy is written; GetMappings is
            // expected to contain that entity.
            await _mappingsService.SetDynamicOutputMappings(entityId, OutputChannelMappings.GetMappings()[entityId]);
        }
        catch (CommunicationException ex)
        {
            // A failed write is only reported. Execution goes on to release access and reload, so
            // the unsaved local edits are discarded.
            await _navigliDialogService.ShowDialog(builder => builder.UseOperationFailedDialogTemplate(ex, false).Build());
        }
        // The exclusive access taken for the edit is given back once the write is done, as
        // cancelling does.
        device.CoreDevice.ReleaseExclusiveAccess();
        // Rebuilds from the service state, so the matrix shows what the device now holds rather
        // than the local edits.
        UpdateOutputChannelMappings();
    }

    [RelayCommand]
    private void CancelEdit() => ExitEditMode();

    [RelayCommand]
    private void MatrixClicked(RoutingMatrixElementClickedCommandArgs args)
    {
        // An expand request opens the clicked group and stream and leaves the mappings untouched.
        if (args.IsExpandRequest)
        {
            args.Group.IsExpanded = true;
            args.Stream.IsExpanded = true;
            return;
        }

        // The query is deferred, so Any and the loop below each run the HasMapping filter again
        // against the set as it changes.
        var unmappedMappings = args.SelectedMappings.Where(m => !OutputChannelMappings.HasMapping(m, out _));
        // The click toggles: if any selected mapping is not held, the missing ones are added; only
        // when all are already held are they all released.
        if (unmappedMappings.Any())
        {
            foreach (var mapping in unmappedMappings)
            {
                OutputChannelMappings.AddAndRemove(mapping);
                AssignMirroring(mapping);
            }
        }
        else
        {
            foreach (var mapping in args.SelectedMappings)
            {
                OutputChannelMappings.ReleaseMapping(mapping);
                // The mapping is gone now, so AssignMirroring clears the stream channel's
                // ChannelItem.
                AssignMirroring(mapping);
            }
        }
    }

    private void ExitEditMode()
    {
        // Without an active edit there is no access to give back and no local change to drop.
        if (!IsEditChecked)
        {
            return;
        }
        IsEditChecked = false;
        var device = SelectedDevice;
        // If no device is selected, the flag is cleared but nothing is released or reloaded.
        if (device is null)
        {
            return;
        }
        device.CoreDevice.ReleaseExclusiveAccess();
        UpdateOutputChannelMappings();
    }

    /// <summary>
    /// Access is requested only when edit mode is switched on. Switching it off releases nothing
    /// here; ExitEditMode and ApplyEdit do that explicitly.
    /// </summary>
    partial void OnIsEditCheckedChanged(bool value)
    {
        if (SelectedDevice is not null && value)
        {
            SelectedDevice.CoreDevice.RequestExclusiveAccess();
        }
    }

    private void AssignMirroring(ChannelMapping mapping)
    {
        // A cluster index is looked up in the group whose StartIndex..EndIndex range contains it;
        // if no group or channel item matches, nothing is mirrored. A mapping that is no longer
        // held clears the stream channel's link instead.
        var channelItem = ChannelGroups
            .FirstOrDefault(g => g.StartIndex <= mapping.ClusterIndex && g.EndIndex >= mapping.ClusterIndex)
            ?.ChannelItems.FirstOrDefault(c => c.Index == mapping.ClusterIndex);

        // Streams that are not RoutingOutputStream become null and never match. The stream is
        // found by its Index, and then the channel by StreamChannel.
        var streamChannel = StreamOutputs
            .Select(s => s as RoutingOutputStream)
            .FirstOrDefault(s => s?.Index == mapping.StreamIndex)
            ?.StreamChannels.FirstOrDefault(c => c.Index == mapping.StreamChannel);

        if (channelItem is not null && streamChannel is not null)
        {
            streamChannel.ChannelItem = OutputChannelMappings.HasMapping(mapping, out _) ? channelItem : null!;
        }
    }

    /// <summary>
    /// Every stream channel's link is cleared first, so links from the previous device or edit
    /// never outlive a reload.
    /// </summary>
    private void UpdateOutputChannelMappings()
    {
        foreach (var stream in StreamOutputs)
        {
            foreach (var channel in stream.StreamChannels)
            {
                channel.ChannelItem = null;
            }
        }

        if (SelectedDevice is null)
        {
            // With no device, an empty set is used so the matrix shows no mappings.
            OutputChannelMappings = new ChannelMappingMultiSet();
            return;
        }

        // Each value is copied into a new HashSet, so local edits change this copy and not the
        // service's collections.
        var mappings = _mappingsService.OutputMappings.ToDictionary(pair => pair.Key, pair => pair.Value.ToHashSet());
        OutputChannelMappings = new ChannelMappingMultiSet(mappings, [SelectedDevice]);

        // Only the selected device's mappings are mirrored; a device missing from the dictionary
        // yields an empty set and no links.
        foreach (var mapping in OutputChannelMappings.GetMappings().GetValueOrDefault(SelectedDevice.CoreDevice.EntityId, new HashSet<ChannelMapping>()))
        {
            AssignMirroring(mapping);
        }
    }

    private void UpdateChannelGroups()
    {
        if (SelectedDevice is null)
        {
            ChannelGroups = Array.Empty<LogicalClusterGroup>();
            return;
        }

        var expandStates = _matrixStateContainer.GetExpandStatesFor(SelectedDevice);
        var clustersCount = SelectedDevice.CoreDevice.OutputClusters.Count;
        // Example: 20 clusters with a grouping of 8 give 2 full groups starting at 0 and 8, and a
        // remainder of 4 gives a last group of 4 starting at 16. With 0 clusters, no groups are
        // made.
        var fullGroupsCount = clustersCount / SelectedChannelsGrouping;
        var remainder = clustersCount % SelectedChannelsGrouping;
        var groups = new List<LogicalClusterGroup>();

        for (var i = 0; i < fullGroupsCount; i++)
        {
            groups.Add(new LogicalClusterGroup(_audioClustersService, new List<ObservableDevice> { SelectedDevice },
                i * SelectedChannelsGrouping, SelectedChannelsGrouping, SelectedChannelsGrouping, true)
            {
                // Saved expand states are keyed by a group's start index, so a group keeps its
                // state only if the grouping size is unchanged.
                IsExpanded = expandStates.IsChannelGroupExpanded(i * SelectedChannelsGrouping)
            });
        }

        if (remainder > 0)
        {
            groups.Add(new LogicalClusterGroup(_audioClustersService, new List<ObservableDevice> { SelectedDevice },
                fullGroupsCount * SelectedChannelsGrouping, remainder, SelectedChannelsGrouping, true)
            {
                IsExpanded = expandStates.IsChannelGroupExpanded(fullGroupsCount * SelectedChannelsGrouping)
            });
        }

        ChannelGroups = groups;
        // The container watches the new groups so later expand changes are saved for this device.
        _matrixStateContainer.ObserveChannelGroupExpandState(SelectedDevice, groups);
    }

    private void UpdateStreamOutputs()
    {
        // Old items are unsubscribed and disposed before the collection is replaced, so they stop
        // raising IsConnected updates into this view model.
        foreach (var item in StreamOutputs)
        {
            item.PropertyChanged -= StreamOutput_PropertyChanged;
            item.Dispose();
        }

        if (SelectedDevice is null)
        {
            StreamOutputs = new ObservableCollection<IStreamItem>();
            return;
        }

        var expandStates = _matrixStateContainer.GetExpandStatesFor(SelectedDevice);
        // Each output stream gets a new routing item whose saved expand state is looked up by the
        // stream's index.
        var streams = SelectedDevice.BindableOutputAudioStreams
            .Select(s => new RoutingOutputStream(s, _dispatcherService, _connectionsService, _devicesService,
                _deviceSystemService, _localizationService, _presentationTimeControlVMFactory)
            {
                IsExpanded = expandStates.IsStreamExpanded(s.Index)
            })
            .ToList();

        foreach (var stream in streams)
        {
            stream.PropertyChanged += StreamOutput_PropertyChanged;
        }

        var streamOutputs = new ObservableCollection<IStreamItem>();
        foreach (var stream in streams)
        {
            streamOutputs.Add(stream);
        }

        // Replacing the whole collection raises a change for StreamOutputs and, through the
        // attribute, for IsAnyStreamOutputConnected.
        StreamOutputs = streamOutputs;
        _matrixStateContainer.ObserveStreamsExpandState(SelectedDevice, streams);
    }

    private void StreamOutput_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only IsConnected matters here; every other stream property change is ignored.
        if (e.PropertyName == nameof(IStreamItem.IsConnected))
        {
            OnPropertyChanged(nameof(IsAnyStreamOutputConnected));
        }
    }

    private void OnDevicesCollectionChanged(DeviceCollectionChangedEventArgs e)
    {
        // Removed devices lose their saved expand states; the work is queued on the UI thread,
        // where the container is otherwise used.
        _dispatcherService.EnqueueOnUiThread(() => _matrixStateContainer.NotifyDevicesRemoved(e.RemovedDevices));
    }

    private void OnAppModeChanging(AppModeChangingEventArgs e)
    {
        // Saved expand states are dropped only while the mode is changing; the event with
        // IsChanging false does nothing.
        if (e.IsChanging)
        {
            _matrixStateContainer.Reset();
        }
    }

    public void ProcessNavigation(NavigationRequestedEventArgs args)
    {
        if (args.TargetPlace != ApplicationPlace.RoutingTabTalkers)
        {
            return;
        }
        // Queued on the UI thread, because navigating expands items and raises ScrollRequest,
        // which the view handles.
        _dispatcherService.EnqueueOnUiThread(() => NavigateToTalker(args));
    }

    private void NavigateToTalker(NavigationRequestedEventArgs args)
    {
        // A request for this place is expected to name a target stream. It matches either a
        // stream's main index or its redundant index.
        var streamIndex = args.TargetTalkerStream!.Value.StreamIndex;
        var stream = StreamOutputs.FirstOrDefault(s => s.Index == streamIndex || s.RedundantIndex == streamIndex);
        if (stream is null)
        {
            return;
        }

        stream.IsExpanded = true;

        // Without a target channel, the scroll targets the stream alone, with null group and
        // channel item.
        if (!args.TargetTalkerChannel.HasValue)
        {
            ScrollRequest?.Invoke(this, new RoutingTabTalkerScrollToItemRequestEventArgs(stream, null, null));
            return;
        }

        var targetChannel = args.TargetTalkerChannel.Value;
        // If no group contains the channel, the group and item stay null, but the scroll is still
        // requested for the stream.
        var group = ChannelGroups.FirstOrDefault(g => g.ContainsIndex(targetChannel));
        var channelItem = group?.ChannelItems.FirstOrDefault(c => c.Index == args.TargetTalkerChannel);

        if (group is not null)
        {
            group.IsExpanded = true;
        }

        ScrollRequest?.Invoke(this, new RoutingTabTalkerScrollToItemRequestEventArgs(stream, group, channelItem));
    }
}
