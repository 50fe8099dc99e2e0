/*
 * Drives the routing matrix for one or more selected listener devices. Load() pulls the channel
 * mapping multiset and the preview flag; Load(selectedDevices) then filters the selection,
 * snapshots its ids and closes the connect-stream flyout. InitializeProperties builds the working
 * list of output streams and the channel groups, from one device or merged across a cluster. With
 * preview features on, it also asks the factory for the connected-input tree. OnNavigatedTo and
 * OnNavigatedFrom attach and detach the service event handlers, which keep that tree, the mapped
 * counts on output streams and the published BindableStreamOutputs in step. Relay commands open
 * dialogs to rename, bind, unbind and expand or collapse rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Communication;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamConnections;
using Model.SystemId;
using Model.Utils;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.Routing;

public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
{
    /// <summary>
    /// Service references. The event subscriptions on several of them must stay paired between
    /// OnNavigatedTo and OnNavigatedFrom.
    /// </summary>
    private readonly IDevicesService _devicesService;
    private readonly IFilteredDevicesService _onlineMilandevicesService;
    private readonly IRedundantConnectionsService _redundantConnectionsService;
    private readonly IAudioClustersService _audioClustersService;
    private readonly IDynamicMappingsService _mappingsService;
    private readonly IControllerService _controllerService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly ILocalizationService _localizationService;
    private readonly IDispatcherService _dispatcherService;
    private readonly IDifferentClockDomainsDialogService _differentClockDomainsDialogService;
    private readonly IAppSettingsService _settingsService;
    private readonly IDeviceSystemService _deviceSystemService;
    private readonly IConnectionsStatusViewModelFactory _connectionsStatusVMFactory;
    private readonly IAnalyticsService _analyticsService;
    private readonly IMainAppStateService _mainAppStateService;
    private readonly INavigationService _navigationService;

    /// <summary>
    /// Turning this on subscribes OnInputChannelMappingRemoved to the current InputChannelMappings
    /// instance, and turning it off unsubscribes it. The value is also pushed to the selected
    /// selection group.
    /// </summary>
    [ObservableProperty]
    private bool _showPreviewFeatures;

    /// <summary>
    /// Every assignment also raises change notifications for the dependent selection properties
    /// listed here, so derived bindings refresh together.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsAnyDeviceSelected))]
    [NotifyPropertyChangedFor(nameof(IsMultipleDevicesSelected))]
    [NotifyPropertyChangedFor(nameof(AreAllListenersControllable))]
    private IList<ObservableDevice> _selectedDevices;

    [ObservableProperty]
    private IDeviceSelectionGroup _selectedSelectionGroup;

    /// <summary>
    /// Id snapshot of SelectedDevices. Load(selectedDevices) takes it and OnDevicesConnected
    /// refreshes it.
    /// </summary>
    private IList<EntityId> _lastValidSelectedDevices;

    [ObservableProperty]
    private bool _hasDifferentCapabilities;

    [ObservableProperty]
    private int _selectedDeviceMaxStreams;

    [ObservableProperty]
    private bool _connectStreamIsEnabled;

    [ObservableProperty]
    private bool _isConnectStreamFlyoutOpen;

    /// <summary>
    /// Published copy of _streamOutputs for binding. UpdateBindableStreamOutputs replaces it only
    /// when its content differs from the working list.
    /// </summary>
    [ObservableProperty]
    private ICollection<ObservableOutputStream> _bindableStreamOutputs;
    /// <summary>
    /// Working list of output streams. InitializeProperties builds it, and
    /// NotifyOfChannelMappingUpdated searches it for newly mapped streams.
    /// </summary>
    private List<ObservableOutputStream> _streamOutputs;

    /// <summary>
    /// Tree of connected input streams with channel children. The mapping handlers change it in
    /// place rather than rebuilding it.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<IStreamItem> _connectedStreamInputs;

    /// <summary>
    /// Channel groups of the single selected device, or the merged groups of all devices in the
    /// cluster.
    /// </summary>
    [ObservableProperty]
    private IReadOnlyList<LogicalClusterGroup> _channelGroups;

    /// <summary>
    /// Mapping multiset from the mapping service, set in Load(). IsMappingApplied counts only
    /// entries that are not pending.
    /// </summary>
    [ObservableProperty]
    private ChannelMappingMultiSet _inputChannelMappings;
        
    /// <summary>
    /// Raised from OnNavigationRequested on the UI thread, after the target row has been expanded.
    /// </summary>
    public event EventHandler<RoutingTabListenerScrollToItemRequestEventArgs> ScrollToItemRequested;

    /// <summary>
    /// Holds either the single device id or the cluster reference of the current selection. The
    /// mapping handlers read DeviceId.Value from it, and it is reset on navigation away and when
    /// the app mode changes.
    /// </summary>
    private readonly RoutingMatrixStateContainer _matrixStateContainer;
    /// <summary>
    /// Guards _invalidateStreamInputs, so that only one refresh can be queued at a time from any
    /// thread.
    /// </summary>
    private readonly object _invalidateStreamInputsLock;

    [ObservableProperty]
    private ListSortDirection _connectStreamTableSortingDirection;

    /// <summary>
    /// Set while a RefreshStreamInputs call is queued on the UI thread. Load() clears it.
    /// </summary>
    private bool _invalidateStreamInputs;

    private readonly int _maxStreamCount;

    /// <summary>
    /// The analytics event depends on group size: below AudioClusterReference.MaxNumberOfDevices it
    /// is logged as a device rename, otherwise as a group rename.
    /// </summary>
    [RelayCommand]
    private async Task RenameListenerStream(object parameter)
    {
        if (SelectedDevices.Count < AudioClusterReference.MaxNumberOfDevices) _analyticsService.Log(PlatformEventCategory.DeviceOptions.RenameDevice);
        else _analyticsService.Log(PlatformEventCategory.DeviceOptions.RenameDeviceGroup);

        // Shared with the local handlers below. Cancelling it stops a refresh started by
        // OnDevicesRenamed that has not finished yet.
        var cts = new CancellationTokenSource();
        // Assigned inside the configure callback, so the three handlers can be detached again once
        // the dialog returns.
        ListenerGroupViewModel dialogModel = null;

        // Prepares the controller cache for the selection before the dialog opens. The non-success
        // branch below can roll it back with RestoreCacheForSelectedDeviceAsync.
        await _controllerService.UpdateCacheForSelectedDeviceAsync(SelectedDevices);

        var result = await _navigliDialogService.ShowDialogAsync<ListenerGroupViewModel, DialogDeviceGroupResult>(model =>
        {
            dialogModel = model;
            model.CancellationRequested += OnCancellationRequested;
            model.RenamedDevices += OnDevicesRenamed;
            model.DataRefreshRequested += OnDataRefreshRequested;
            model.Load(SelectedDevices);
        });
        _analyticsService.LogView(PlatformScreenEvent.MainApp.RenameDeviceGroup);

        // Detached here as well as in OnCancellationRequested. Removing a delegate that is no
        // longer attached to a C# event has no effect, so the double detach is harmless.
        dialogModel.CancellationRequested -= OnCancellationRequested;
        dialogModel.RenamedDevices -= OnDevicesRenamed;
        dialogModel.DataRefreshRequested -= OnDataRefreshRequested;

        // Only Success keeps the edits. Failure, Cancelled and any other status fall through to
        // the rollback.
        var status = result.Status;
        switch (status)
        {
            case DialogResultStatus.Success:
                return;
            case DialogResultStatus.Failure:
            case DialogResultStatus.Cancelled:
            // Restores the selection the dialog saved before editing, so the matrix again shows
            // the devices as they were.
            default:
                SelectedDevices = dialogModel.BackupSelectedDevices;

                if (dialogModel.HasUnsavedChanges)
                {
                    try
                    {
                        // Uses CancellationToken.None so the restore cannot be interrupted by cts.
                        // Cancelling cts afterwards stops any rename refresh still in flight.
                        await _controllerService.RestoreCacheForSelectedDeviceAsync(CancellationToken.None);
                        cts.Cancel();
                    }
                    catch (OperationCanceledException)
                    {
                        // user clicked to cancel
                    }
                    catch (Exception exception)
                    {
                        Logger.Log(exception, "Failed to restore data after cancel renaming!");
                    }
                }
                else
                {
                    // With nothing unsaved, no restore is needed; only the pending refresh is
                    // cancelled.
                    cts.Cancel();
                }

                break;
        }

        // Cancelling from inside the dialog detaches all three handlers first, so no further
        // rename or refresh event reaches this command, and then cancels the shared source.
        void OnCancellationRequested(object sender, EventArgs e)
        {
            dialogModel.CancellationRequested -= OnCancellationRequested;
            dialogModel.RenamedDevices -= OnDevicesRenamed;
            dialogModel.DataRefreshRequested -= OnDataRefreshRequested;
            cts.Cancel();
        }

        // This handler is async void, so nothing can observe its exceptions. Both expected
        // cancellation and any other failure are therefore caught and handled here.
        async void OnDevicesRenamed(object sender, EventArgs e)
        {
            try
            {
                await _controllerService.RefreshDataAndWaitAsync(cts.Token);
                cts.Cancel();
            }
            catch (OperationCanceledException)
            {
                // user clicked to cancel
            }
            catch (Exception exception)
            {
                Logger.Log(exception, "Failed to refresh data after rename!");
            }
        }

        // Fire-and-forget refresh; the returned task is discarded.
        void OnDataRefreshRequested(object sender, EventArgs e)
        {
            _ = _controllerService.RefreshDataAsync();
        }
    }

    /// <summary>
    /// Renames an audio cluster through a name box dialog. The OK command decides the outcome, and
    /// the dialog's result is not inspected afterwards.
    /// </summary>
    [RelayCommand]
    private async Task ChangeClusterName(object sender)
    {
        // The command parameter must be an ObservableAudioClusterReference; any other type fails
        // the cast with an InvalidCastException.
        var id = ((ObservableAudioClusterReference) sender).Id;
        _analyticsService.Log(PlatformEventCategory.AudioClusterOptions.RenameDeviceGroup);

        // The reference's id value is converted to an AudioClusterId so the cluster can be looked
        // up in the clusters service.
        var cluster = _audioClustersService.Get(id.Value.AsEntityId<AudioClusterId>());
            
        var result = await _navigliDialogService.ShowDialogAsync<NameboxDialogViewModel, DialogResult<string, PlatformSaveFailedReason>>(model =>
        {
            model.PromptText = LocalizationProperties.RoutingTab.ChangeGroupNamePrompt;
            model.DescriptionText = LocalizationProperties.RoutingTab.ChangeGroupNameDescription2;
            model.PlaceHolderText = LocalizationProperties.RoutingTab.ChangeGroupNamePlaceholder;
            model.WarningDescriptionText = LocalizationProperties.RoutingTab.ChangeGroupNameWarningDescription;

            model.OkButtonText = LocalizationProperties.SpeakersTab.Resources.DialogString_ChooseNew;
            model.OkButtonDescription = LocalizationProperties.RoutingTab.ChangeGroupNameOkButton;
            // Runs each time OK is pressed. It closes the dialog only after a save attempt, never
            // on an unchanged name.
            model.OkButtonCommand = new AsyncRelayCommand<string>( async s =>
            {
                // An unchanged name only swaps the warning text and leaves the dialog open.
                // Because EnterText pre-fills the current name, pressing OK without editing lands
                // here.
                if (cluster.Name == s)
                {
                    model.WarningDescriptionText = LocalizationProperties.Common.TheDeviceGroupNameIsTheSame;
                    return;
                }

                // The loading state is shown while the platform call is pending. Every branch
                // below closes the dialog.
                model.SetLoading(true);
                try
                {
                    var wasRenamed = await _audioClustersService.PlatformSetNameAsync(cluster, s);

                    if (wasRenamed)
                    {
                        model.Close(DialogResultStatus.Success, s);
                    }
                    else
                    {
                        // A false result from PlatformSetNameAsync is reported as a name that is
                        // not unique.
                        model.Close(DialogResultStatus.Failure, PlatformSaveFailedReason.PublicNameNotUnique);
                    }
                }
                catch (PlatformCallFailedException pcfe)
                {
                    // Platform failures carry their own reason into the dialog result. Any other
                    // exception maps to UnexpectedReason.
                    model.Close(DialogResultStatus.Failure, pcfe.FailReason);
                    Logger.Log(pcfe);
                }
                catch (Exception e)
                {
                    model.Close(DialogResultStatus.Failure, PlatformSaveFailedReason.UnexpectedReason);
                    Logger.Log(e);
                }
            });
            model.CancelButtonText = LocalizationProperties.Common.Cancel;
            model.CancelButtonCommand = new RelayCommand(() =>
            {
                model.Close(DialogResultStatus.Cancelled, null);
            });

            // The help link opens ClusterHelpDialogViewModel with no configuration.
            model.LinkButtonRequested += async o => await _navigliDialogService.ShowDialogAsync<ClusterHelpDialogViewModel>(_ => { });
            model.LinkButtonText = LocalizationProperties.SpeakersTab.Resources.HeadLine_Help;
            model.LinkButtonDescription = LocalizationProperties.RoutingTab.ChangeGroupNameHelpLink;

            model.EnterText(cluster.Name);
        });
        _analyticsService.LogView(PlatformScreenEvent.MainApp.RenameDeviceGroup);
    }
        
    /// <summary>
    /// Precondition: InputChannelMappings must already be set by Load(), because it is cleared
    /// first. Returns this so calls can be chained.
    /// </summary>
    public IListenersRoutingMatrixViewModel Load(IList<ObservableDevice> selectedDevices)
    {
        InputChannelMappings.Clear();
        // HiQnET devices are dropped. For example, two listeners plus one HiQnET device leave a
        // selection of two.
        SelectedDevices = selectedDevices.Where(x => x.Type != DeviceType.HiQnET).ToList();
        // Snapshots the ids after filtering, so the snapshot matches SelectedDevices.
        _lastValidSelectedDevices = Lists.ToListOfIds<DeviceId>(SelectedDevices);
        StopReceiver();

        // Each new selection starts with the connect-stream UI closed and disabled.
        ConnectStreamIsEnabled = false;
        IsConnectStreamFlyoutOpen = false;
        return this;
    }
        
    /// <summary>
    /// The clicked matrix element toggles its own connection for the given input channel number.
    /// </summary>
    [RelayCommand]
    private async Task MatrixClicked(RoutingMatrixElementClickedCommandArgs args)
    {
        await args.Item.ConnectOrDisconnect(args.InputChannelNumber, _devicesService);
    }

    /// <summary>
    /// Expands or collapses connected stream rows from a hotkey. Rows are matched by comparing
    /// stream.Name with Name.ToLabelString().
    /// </summary>
    [RelayCommand]
    private void ExpandCollapse(HotKeyCommandArgs? hotKeyArgs)
    {
        // A null argument does nothing.
        if (hotKeyArgs is not { } routingStreamGroup)
        {
            return;
        }

        switch (routingStreamGroup.Name)
        {
            case CommandParameters.ExpandAll:
                foreach (var stream in ConnectedStreamInputs)
                {
                    stream.IsExpanded = true;
                }
                break;
            case CommandParameters.CollapseAll:
                foreach (var stream in ConnectedStreamInputs)
                {
                    stream.IsExpanded = false;
                }
                break;
            default:
                // If Name and ToggleName differ, every row is collapsed first, so the steps below
                // start from a collapsed view.
                if (routingStreamGroup.Name != routingStreamGroup.ToggleName)
                {
                    foreach (var stream in ConnectedStreamInputs)
                    {
                        stream.IsExpanded = false;
                    }
                }

                // When ToggleName is the Toggle constant or null, the named row is flipped. Since
                // it was just collapsed above (unless Name equals the Toggle constant), it ends up
                // expanded. When Name equals ToggleName, nothing was collapsed and only the named
                // row is forced open.
                if (routingStreamGroup.ToggleName is CommandParameters.Toggle or null)
                {
                    foreach (var stream in ConnectedStreamInputs)
                    {
                        if (stream.Name == routingStreamGroup.Name.ToLabelString())
                        {
                            stream.IsExpanded = !stream.IsExpanded;
                        }
                    }
                }
                else if (routingStreamGroup.Name == routingStreamGroup.ToggleName)
                {
                    foreach (var stream in ConnectedStreamInputs)
                    {
                        if (stream.Name == routingStreamGroup.Name.ToLabelString())
                        {
                            stream.IsExpanded = true;
                        }
                    }
                }
                else
                {
                    // Remaining case: Name "A" and ToggleName "B" collapse everything, then expand
                    // exactly rows A and B.
                    foreach (var stream in ConnectedStreamInputs)
                    {
                        if (stream.Name == routingStreamGroup.Name.ToLabelString() ||
                            stream.Name == routingStreamGroup.ToggleName.ToLabelString())
                        {
                            stream.IsExpanded = true;
                        }
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Disconnects every user of a stream after a confirmation dialog.
    /// </summary>
    [RelayCommand]
    private async Task Unbind(ConnectedInputStream connectedInput)
    {
        _analyticsService.Log(PlatformEventCategory.RoutingMatrix.DisconnectAll);

        var result = await _navigliDialogService.ShowResultDialogAsync(LocalizationProperties.RoutingTab.DialogTitle_UnbindByInput,
            LocalizationProperties.RoutingTab.DisconnectAllUsersOfStream,
            LocalizationProperties.Common.OK,
            LocalizationProperties.Common.Cancel);
        _analyticsService.LogView(PlatformScreenEvent.Root.DisconnectAll);
            
        // Only a Failure status aborts. Any other status goes on to the disconnect.
        if (result.Status == DialogResultStatus.Failure)
        {
            return;
        }

        await _controllerService.PlatformDisconnectAsync(connectedInput.Id);
    }

    /// <summary>
    /// Connects a talker output stream to the listener stream of the first selected device. With no
    /// stream given, the user picks one in SelectTalkerDialogViewModel.
    /// </summary>
    [RelayCommand]
    private async Task Bind(ObservableOutputStream outputStream)
    {
        ObservableOutputStream targetOutputStream = null;

        if (outputStream == null)
        {
            _analyticsService.LogView(PlatformScreenEvent.Root.SelectTalker);
            var dialogResult = await _navigliDialogService.ShowDialogAsync<SelectTalkerDialogViewModel, OutputStreamItem>(response =>
            {
                // The filter passes CanSpeakerReceive = false before the talker list is refreshed.
                response.TalkerChannelTypeFilterBuilder = new()
                {
                    CanSpeakerReceive = false,
                };
                response.Refresh(false);
            });

            // On Failure, the routing matrix view is logged again before returning, matching the
            // end of the normal path.
            if (dialogResult.Status == DialogResultStatus.Failure)
            {
                _analyticsService.LogView(PlatformScreenEvent.Root.RoutingMatrix);
                return;
            }

            // The chosen item's id is converted into an output stream reference for the save.
            targetOutputStream = dialogResult.Id.AsQualifiedId<OutputStreamId>();
        }
        else
        {
            targetOutputStream = outputStream;
        }

        // Only SelectedDevices[0] is used, so with several devices selected the connection targets
        // the first one's listener stream.
        var listenerStreamId = SelectedDevices[0].Id.AsQualifiedId<ListenerStreamId>();
        var saveResult = await _controllerService.TrySavePlatformConnectsAsync(targetOutputStream, listenerStreamId);

        // An error dialog appears only for a Failure that carries a message. A Failure without a
        // message passes silently.
        if (saveResult.Status == DialogResultStatus.Failure && saveResult.ErrorMessage != null)
        {
            await _navigliDialogService.ShowResultDialogAsync(_ => { }, LocalizationProperties.RoutingTab.CouldNotTieTalkerIn, saveResult.ErrorMessage);
        }

        _analyticsService.LogView(PlatformScreenEvent.Root.RoutingMatrix);
    }

    /// <summary>
    /// Only writes the stream name, or the stream name and channel, to the log.
    /// </summary>
    [RelayCommand]
    private void ShowTalker(object item)
    {
        if (item is ConnectedInputStream stream)
        {
            Logger.Log(LocalizationSimple.RoutingTab.StreamTab + stream.Name);
        }
        else if (item is ConnectedInputStreamChannel channel)
        {
            Logger.Log($"{LocalizationSimple.RoutingTab.StreamTab}{channel.ParentInputStream.Name}, {LocalizationSimple.RoutingTab.Channel}{channel.ConnectedChannel.Channel}");
        }
    }

    [RelayCommand]
    private void ShowTalkerChannel(object item)
    {
        if (item is ConnectedInputStreamChannel channel)
        {
            Logger.Log($"{LocalizationSimple.RoutingTab.StreamTab}{channel.ParentInputStream.Name}, {LocalizationSimple.RoutingTab.Channel}{channel.ConnectedChannel.Channel}");
        }
    }

    /// <summary>
    /// Only requests naming a target listener stream are handled. The lookup and the scroll run on
    /// the UI thread because they touch bound collections and raise a UI event.
    /// </summary>
    public void OnNavigationRequested(NavigationRequestedEventArgs args)
    {
        if (!args.TargetListenerStream.HasValue)
        {
            return;
        }

        _dispatcherService.EnqueueOnUiThread(() =>
        {
            var listenerStreamId = args.TargetListenerStream.Value;
            // Equals(a, b) is used so a null id on either side does not throw. A missing
            // collection or a missing row ends the request quietly.
            var item = ConnectedStreamInputs?.FirstOrDefault(x => Equals(x.Id, listenerStreamId));
            if (item == null)
            {
                return;
            }

            // Expanded before scrolling, so the row's children are present when the view scrolls
            // to it.
            item.IsExpanded = true;
            ScrollToItemRequested?.Invoke(this, new RoutingTabListenerScrollToItemRequestEventArgs(item));
        });
    }

    /// <summary>
    /// Coalesces refresh requests. While one RefreshStreamInputs is queued, further calls return
    /// without queuing another.
    /// </summary>
    private void InvalidateStreamInputs()
    {
        lock (_invalidateStreamInputsLock)
        {
            if (_invalidateStreamInputs)
            {
                return;
            }

            _invalidateStreamInputs = true;
            _dispatcherService.EnqueueOnUiThread(RefreshStreamInputs);
        }
    }

    /// <summary>
    /// Any property change on the connected inputs republishes the output list.
    /// UpdateBindableStreamOutputs skips the assignment when nothing changed.
    /// </summary>
    private void OnStreamInputPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        UpdateBindableStreamOutputs();
    }

    /// <summary>
    /// A mapping counts as applied only if the multiset holds it and it is not pending.
    /// </summary>
    private bool IsMappingApplied(ChannelMapping mapping)
    {
        return InputChannelMappings.HasMapping(mapping, out var isPending) && !isPending;
    }

    /// <summary>
    /// Refreshes the id snapshot after devices connect, so it follows the current selection.
    /// </summary>
    private void OnDevicesConnected(object sender, PlatformDevicesConnectedArgs e)
    {
        _lastValidSelectedDevices = Lists.ToListOfIds<DeviceId>(SelectedDevices);
    }
        
    /// <summary>
    /// Adds a new mapping to the connected-input tree. An unknown input stream gets a new parent
    /// row; a known one gains only the channels or inputs it lacks.
    /// </summary>
    private void OnMappingAdded(object sender, ObservableMappingArgs e)
    {
        var stream = ConnectedStreamInputs.OfType<ConnectedInputStream>().FirstOrDefault<ConnectedInputStream>(x => x.Id == e.Mapping.InputStreamId);
        if (stream == null)
        {
            // The new parent row is wired to OnStreamInputPropertyChanged like the rows built by
            // the factory.
            var parentStream = new ConnectedInputStream(_mappingsService.Get(e.Mapping.InputStreamId));
            parentStream.PropertyChanged += OnStreamInputPropertyChanged;
            foreach (var channel1 in e.Mapping.Mappings)
            {
                // Each mapped channel becomes a child row with one input, resolved through the
                // controller for the device in _matrixStateContainer. That device id must be set.
                var channel = new ConnectedInputStreamChannel(_mappingsService.Get(channel1.Id), _matrixStateContainer.DeviceId.Value);
                var input = new ObservableInputChannel((ObservableChannel)_controllerService.GetRequired(_matrixStateContainer.DeviceId.Value, channel.InputStreamChannel.Id));
                channel.Inputs.Add(input);
                parentStream.Children.Add(channel);
            }

            // ChannelCount mirrors the number of child rows. An empty mapping list is logged as an
            // error but the row is still added.
            parentStream.ChannelCount = parentStream.Children.Count;
            if (parentStream.ChannelCount == 0)
            {
                Logger.Error("Channel count is zero");
            }
            ConnectedStreamInputs.Add(parentStream);
        }
        else
        {
            foreach (var channel1 in e.Mapping.Mappings)
            {
                // Child rows are matched on ConnectedChannel.Id.
                var channel = stream.Children.OfType<ConnectedInputStreamChannel>().FirstOrDefault<ConnectedInputStreamChannel>(x => x.ConnectedChannel.Id == channel1.Id);
                if (channel == null)
                {
                    var newChannel = new ConnectedInputStreamChannel(_mappingsService.Get(channel1.Id), _matrixStateContainer.DeviceId.Value);
                    var input = new ObservableInputChannel((ObservableChannel)_controllerService.GetRequired(_matrixStateContainer.DeviceId.Value, newChannel.InputStreamChannel.Id));
                    newChannel.Inputs.Add(input);
                    stream.Children.Add(newChannel);
                    stream.ChannelCount = stream.Children.Count;
                    if (stream.ChannelCount == 0)
                    {
                        Logger.Error("Channel count is zero");
                    }
                }
                else
                {
                    // For an existing channel, the input is added only if no input with the same
                    // id is present, so a repeated event does not duplicate it.
                    var input = new ObservableInputChannel((ObservableChannel)_controllerService.GetRequired(_matrixStateContainer.DeviceId.Value, channel.InputStreamChannel.Id));
                    if (!channel.Inputs.Any<ObservableInputChannel>(x => x.Id == input.Id))
                    {
                        channel.Inputs.Add(input);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks the published outputs only while the connect-stream feature is enabled and its flyout
    /// is open. It throws InvalidOperationException if the collection is null or any item has a
    /// null Id.
    /// </summary>
    private void ValidateBindableStreamOutputs(ObservableCollection<IStreamItem> streamInputs)
    {
        // scope: only relevant if ConnectStreamIsEnabled
        if (!ConnectStreamIsEnabled || !IsConnectStreamFlyoutOpen)
        {
            return;
        }

        if (BindableStreamOutputs == null)
        {
            const string message = "BindableStreamOutputs is null!";
            Logger.Error(LocalizationSimple.RoutingTab.OutputStreamError);
            throw new InvalidOperationException(message);
        }
        if (BindableStreamOutputs.Any(o => o.Id == null))
        {
            var message = $"Every item in BindableStreamOutputs has was not set (null ID)! Collection type = {BindableStreamOutputs.GetType().FullName}";
            Logger.Error(LocalizationSimple.RoutingTab.OutputStreamError);
            throw new InvalidOperationException(message);
        }
    }

    /// <summary>
    /// Generated-setter hook: each replacement of ConnectedStreamInputs is validated against the
    /// published outputs.
    /// </summary>
    partial void OnConnectedStreamInputsChanged(ObservableCollection<IStreamItem> value)
    {
        ValidateBindableStreamOutputs(value);
    }

    /// <summary>
    /// Subscribes the service handlers. Each += here has a matching -= in OnNavigatedFrom; if they
    /// fall out of step, handlers run twice after returning to the page.
    /// </summary>
    public void OnNavigatedTo()
    {
        // Assigning the backing field skips the generated setter, so OnShowPreviewFeaturesChanged
        // does not run here and no change notification is raised.
        _showPreviewFeatures = _settingsService.GetShowPreviewFeatures();
        _deviceSystemService.WasSystemReset += OnSystemWasReset;
        _deviceSystemService.BufferRequested += OnBufferRequested;
        _mainAppStateService.AppModeChanging += OnAppModeChanging;
            
        _audioClustersService.StartationClusterSet += OnAudioClusterSet;
        _devicesService.DeviceBuffered += OnDevicesBuffered;
        _redundantConnectionsService.ConnectionsListChanged += OnConnectionListChanged;
        _redundantConnectionsService.BufferingCompleted += OnBufferingCompleted;
        _mappingsService.MappingAdded += OnMappingAdded;
        _mappingsService.MappingRemoved += OnMappingRemoved;
        _mappingsService.ChannelRemoved += OnChannelRemoved;
        _devicesService.DevicesConnected += OnDevicesConnected;
    }

    public void OnNavigatedFrom()
    {
        // State is reset before the handlers are detached.
        _matrixStateContainer.Reset();

        _deviceSystemService.WasSystemReset -= OnSystemWasReset;
        _deviceSystemService.BufferRequested -= OnBufferRequested;
        _mainAppStateService.AppModeChanging -= OnAppModeChanging;

        _audioClustersService.StartationClusterSet -= OnAudioClusterSet;
        _devicesService.DeviceBuffered -= OnDevicesBuffered;
        _redundantConnectionsService.ConnectionsListChanged -= OnConnectionListChanged;
        _redundantConnectionsService.BufferingCompleted -= OnBufferingCompleted;
        _mappingsService.MappingAdded -= OnMappingAdded;
        _mappingsService.MappingRemoved -= OnMappingRemoved;
        _mappingsService.ChannelRemoved -= OnChannelRemoved;
        _devicesService.DevicesConnected -= OnDevicesConnected;
    }

    /// <summary>
    /// Reacts to removals from the mapping multiset while preview features are on. Entries that are
    /// pending or absent are ignored.
    /// </summary>
    private void OnInputChannelMappingRemoved(object sender, ObservableMappingsArgs args)
    {
        var mapping = args.Mapping;
        if (!IsMappingApplied(mapping))
        {
            return;
        }
        InputChannelMappings.Remove(mapping);
        // A SelectAllButtonViewModel selection is dropped entirely; any other group only recounts
        // its selection.
        if (SelectedSelectionGroup is SelectAllButtonViewModel)
        {
            SelectedSelectionGroup = null;
        }
        else
        {
            SelectedSelectionGroup?.UpdateSelectedCount();
        }
    }

    /// <summary>
    /// The subscription is tied to the multiset instance present at the time of the change. This is
    /// why Load() assigns InputChannelMappings before it sets ShowPreviewFeatures.
    /// </summary>
    partial void OnShowPreviewFeaturesChanged(bool value)
    {
        if (value)
        {
            if(InputChannelMappings != null)
            {
                InputChannelMappings.MappingRemovedEvent += OnInputChannelMappingRemoved;
            }
        }
        else
        {
            if(InputChannelMappings != null)
            {
                InputChannelMappings.MappingRemovedEvent -= OnInputChannelMappingRemoved;
            }
        }
        if(SelectedSelectionGroup != null)
        {
            SelectedSelectionGroup.ShowPreviewFeatures = value;
        }
    }

    /// <summary>
    /// Rebuilds the output streams and channel groups for a selection. The connection check reads
    /// the SelectedDevices property, not the parameter: if any of those devices is disconnected,
    /// nothing is rebuilt.
    /// </summary>
    private void InitializeProperties(IList<ObservableDevice> selectedDevices)
    {
        ArgumentNullException.ThrowIfNull(selectedDevices);

        // Jump to following code if one of selected is not connected
        if (SelectedDevices.Any(x => x.IsConnected == false))
        {
            return;
        }

        // Throws ArgumentOutOfRangeException for an empty list, which ThrowIfLessThan(count, 1)
        // rejects.
        ArgumentOutOfRangeException.ThrowIfLessThan(selectedDevices.Count, 1);

        // The count is taken before HiQnET devices are filtered out, so it picks the branch below.
        // One listener plus one HiQnET device counts as two and takes the cluster branch.
        var selectedDevicesCount = selectedDevices.Count;

        selectedDevices = selectedDevices.Where(x => x.Type != DeviceType.HiQnET).ToArray();
        DeviceId deviceId;
        // A failed cast of the first id is logged with the device names, breaks into an attached
        // debugger, and ends the rebuild. If the filter left no devices, indexing [0] throws and
        // is caught here as well.
        try
        {
            deviceId = (QualifiedId<DeviceId>)selectedDevices[0].Id;
        }
        catch (Exception e)
        {
            Logger.Error($"{LocalizationSimple.RoutingTab.ObservableDeviceError} {string.Join(",", selectedDevices.Select(x => x.Name))}", e);

            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }

            return;
        }

        // 1: clear the existing selection / channel groups.
        _streamOutputs?.Clear();
        // The connected inputs are cleared only when channel groups already existed, that is, when
        // an earlier rebuild had filled them.
        if (_channelGroups != null)
        {
            ChannelGroups = null;
            if (ConnectedStreamInputs != null)
                ConnectedStreamInputs.Clear();
        }

        // A count equal to MinimumNumberOfDevices is treated as a single listener; any other count
        // builds merged state for the cluster.
        switch (selectedDevicesCount)
        {
            // 2: if single listener
            case AudioClusterReference.MinimumNumberOfDevices:
                // The single-listener path records the device id, so later mapping events resolve
                // channels against this device.
                _matrixStateContainer.Reset();
                _matrixStateContainer.SetDeviceId(deviceId);

                // load output streams
                _streamOutputs = Lists.ToList<OutputStreamId, OutputStream, ObservableOutputStream>(_mappingsService, _controllerService.GetActiveOutputStreamIds());

                // load channel groups
                ChannelGroups = _controllerService.GetChannelGroups(deviceId);
                break;

            default:
                // The cluster path records the first device's cluster reference and merges all
                // devices' output streams and channel groups.
                _matrixStateContainer.Reset();
                _matrixStateContainer.SetAudioClusterReference((QualifiedId<AudioClusterReference>)selectedDevices.First().AudioClusterReference);
                // Output streams that compare equal share one entry. Every device's active
                // channels are appended to that shared entry's OutputChannels, and
                // combinedStreamOutputs keeps the order in which streams were first seen.
                var streamOutputToObservableStreamOutput = new Dictionary<ObservableOutputStream, ObservableOutputStream>();
                var channelGroups = new List<LogicalClusterGroup>();
                var combinedStreamOutputs = new List<ObservableOutputStream>();
                foreach (var observableDevice in selectedDevices)
                {
                    var streamOutputs = _mappingsService.GetActiveOutputStreamIds((QualifiedId<DeviceId>)observableDevice.Id);
                    foreach (var outputStream in streamOutputs)
                    {
                        var outputStreamImport = Lists.GetChannelMapping(_mappingsService.Get(outputStream, ImportSettings.Import));

                        // bind talker to observable objects
                        if (!streamOutputToObservableStreamOutput.TryGetValue(outputStreamImport, out var currentObservableStreamOutput))
                        {
                            currentObservableStreamOutput = outputStreamImport;
                            streamOutputToObservableStreamOutput.Add(outputStreamImport, currentObservableStreamOutput);
                            combinedStreamOutputs.Add(currentObservableStreamOutput);
                        }

                        var outputChannels = _mappingsService.GetActiveOutputStreamChannelIds((QualifiedId<OutputStreamId>)outputStream);
                        foreach (var outputChannel in outputChannels)
                        {
                            currentObservableStreamOutput.OutputChannels.Add(_mappingsService.Get(
                                                                                                  outputChannel,
                                                                                                  ImportSettings.Import));
                        }
                    }

                    // Channel groups are merged by position. Example: after one device gives
                    // counts [8, 8] and the next gives [8, 4, 2], the extra group is appended to
                    // make [8, 8, 2]; position 1 differs (8 vs 4) and becomes an unnamed group of
                    // 4, giving [8, 4, 2].
                    var newChannelGroups = _controllerService.GetChannelGroups((QualifiedId<DeviceId>)observableDevice.Id);

                    if (channelGroups.Count < newChannelGroups.Count)
                    {
                        channelGroups.AddRange(newChannelGroups.Skip(channelGroups.Count));
                    }

                    if (channelGroups.Count > 0)
                    {
                        for (var i = 0; i < channelGroups.Count && i < newChannelGroups.Count; i++)
                        {
                            // has mismatching groups
                            if (channelGroups[i].InputChannelCount != newChannelGroups[i].InputChannelCount)
                            {
                                channelGroups[i] = new LogicalClusterGroup("", newChannelGroups[i].InputChannelCount, ChannelState.Input);
                            }
                        }
                    }
                }

                // The merged lists replace the working state only after every device has been
                // processed.
                _streamOutputs = combinedStreamOutputs;
                ChannelGroups = channelGroups;
                break;
        }

        // 4: if user required to select at least 1 output stream AND zero output streams is available from device
        if (_streamOutputs is {Count: 0})
        {
            // A selection with no output streams is cleared and logged, with separate messages for
            // one device and for several. A null list does not match this pattern.
            SelectedDevices = null;

            if (selectedDevicesCount == 1)
            {
                Logger.Log(LocalizationSimple.RoutingTab.NotPatchedError);
                Logger.Log(LocalizationSimple.RoutingTab.CreateAVmap);
            }
            else
            {
                Logger.Log(LocalizationSimple.RoutingTab.NotSubscribedToATalker);
            }

            Logger.Log(LocalizationSimple.RoutingTab.Ignored + $"{string.Join(",", selectedDevices.Cast<ObservableReference>().Select(x => x.Name))}");
            return;
        }

        // Only with preview features does the factory build the connected-input tree. Null or
        // empty channel groups clear the selection instead.
        if (ShowPreviewFeatures)
        {
            if (_channelGroups is not {Count: > 0})
            {
                Logger.Error("Null or zero-length channel groups removed from routing page.");
                SelectedDevices = null;
            }
            else
            {
                // The factory gets a copy of _streamOutputs, together with either the cluster
                // reference or the device id, whichever _matrixStateContainer holds.
                ConnectedStreamInputs = _connectionsStatusVMFactory.Create(_streamOutputs.ToList(), _matrixStateContainer.AudioClusterReference, _matrixStateContainer.DeviceId, ChannelGroups);
                ((INotifyPropertyChanged)ConnectedStreamInputs).PropertyChanged += OnStreamInputPropertyChanged;
            }
        }
    }

    private void OnConnectionListChanged(object sender, RedundantConnectionsConnectionsListChangedEventArgs e)
    {
        // Only the different-clock-domains status is acted on, by opening its dialog; other
        // statuses are ignored.
        switch (e.Status)
        {
            case RedundantConnectionsStatus.DifferentClockDomains:
                _differentClockDomainsDialogService.OpenAndWrite();
                break;
        }
    }

    /// <summary>
    /// Reloads an output stream by its composite id and rebuilds the talker's InputStreamChannels
    /// from its channel mappings, resolved against the talker's device.
    /// </summary>
    private void UpdateChannelMappings(ObservableOutputStream talkerModel)
    {
        var outputStream = _mappingsService.Get((CompositeId<OutputStreamId, ImportSettings>)talkerModel.Id);
        if (outputStream.ChannelMappings != null)
        {
            talkerModel.InputStreamChannels.Clear();
            foreach (InputStreamChannelId mapping in outputStream.ChannelMappings)
            {
                var inputStreamChannel = _controllerService.GetRequired<InputStreamChannel>((QualifiedId<DeviceId>)talkerModel.Id, mapping);
                talkerModel.InputStreamChannels.Add(inputStreamChannel);
            }
        }
        else
        {
            // Missing mappings are logged as an error only when not running as a local service;
            // either way the existing list is kept.
            if (!_settingsService.GetIsLocalService())
            {
                Logger.LogError(new ModelEventId(StandardEventId.Routing, LocalizationSimple.RoutingTab.GettingMappings), LocalizationSimple.RoutingTab.NoMappingRoutingTab);
            }
        }
    }

    /// <summary>
    /// Removes one channel mapping from the tree. The channel is found from Mappings[0] only.
    /// </summary>
    private void OnMappingRemoved(object sender, ObservableMappingArgs e)
    {
        var removedStream = ConnectedStreamInputs.OfType<ConnectedInputStream>().FirstOrDefault<ConnectedInputStream>(x => x.Id == e.Mapping.InputStreamId);
        if (removedStream == null)
        {
            return;
        }
        var removedChannel = removedStream.Children.OfType<ConnectedInputStreamChannel>().FirstOrDefault<ConnectedInputStreamChannel>(x => x.ConnectedChannel.Id == e.Mapping.Mappings[0].Id);
        if (removedChannel == null)
        {
            return;
        }
        // If this channel is the stream's last child, removal goes through OnChannelRemoved, which
        // also sends its own removal notifications before the loop below runs.
        if (ConnectedStreamInputs.OfType<ConnectedInputStream>().FirstOrDefault<ConnectedInputStream>(x => x.Id == e.Mapping.InputStreamId).Children.Count == 1)
        {
            OnChannelRemoved(sender, e);
        }
        else
        {
            ConnectedStreamInputs.OfType<ConnectedInputStream>().FirstOrDefault<ConnectedInputStream>(x => x.Id == e.Mapping.InputStreamId).Children.Remove(removedChannel);
        }

        // Each non-null input of the removed channel is reported as removed, so the output streams
        // update their mapped counts.
        for (var j = 0; j < removedChannel.Inputs.Count; j++)
        {
            if (removedChannel.Inputs[j] == null)
                continue;
            NotifyOfChannelMappingUpdated(removedChannel.Inputs[j].Id, MappingAction.Removed);
        }
    }

    /// <summary>
    /// When a cluster is set that none of the selected devices belongs to, single-channel inputs in
    /// the tree are promoted to bundle inputs.
    /// </summary>
    private void OnAudioClusterSet(object sender, AudioClusterSetArgs e)
    {
        if (SelectedDevices.Any(x => x.AudioClusterReference.Id.Value == e.AudioCluster.Id.Value))
        {
            return;
        }

        // Bundles are handled per child channel and plain channels directly. Other row types are
        // left unchanged.
        foreach (var stream in ConnectedStreamInputs)
        {
            switch (stream.Item)
            {
                case ConnectedInputStreamChannelBundle bundle:
                {
                    for (int i = 0; i < bundle.Children.Count; i++)
                    {
                        var channel = bundle.Children[i] as ConnectedInputStreamChannel;
                        ObservableInputChannel input = null;

                        // try to promote single to cluster
                        if (channel.Inputs.Count == 0)
                        {
                            // A channel with no input gets one built from the mapping service; one
                            // whose first input is not already a bundle gets a bundle-based input
                            // in its place. Inputs that are already bundles are skipped, and no
                            // notification is sent for them.
                            input = new ObservableInputChannel(_mappingsService.Get(channel.InputStreamChannel.Id));
                        }
                        else if (channel.Inputs[0] is not ObservableInputChannelBundle)
                        {
                            input = new ObservableInputChannel((ObservableInputChannelBundle) channel.ConnectedChannel.AsQualifiedId<InputStreamChannelBundleId>().ToObservable(_controllerService));
                        }

                        if (input != null)
                        {
                            if (channel.Inputs.Count == 0)
                                channel.Inputs.Add(input);
                            else
                                channel.Inputs[0] = input;
                            NotifyOfChannelMappingUpdated((QualifiedId<InputStreamChannelBundleId>)input.Id, MappingAction.Added);
                        }
                    }

                    break;
                }
                case ConnectedInputStreamChannel channel:
                {
                    ObservableInputChannel input = null;

                    // try to promote single to cluster
                    if (channel.Inputs.Count == 0)
                    {
                        input = new ObservableInputChannel(_mappingsService.Get(channel.ConnectedChannel.Id));
                    }
                    else if (channel.Inputs[0] is not ObservableInputChannelBundle)
                    {
                        input = new ObservableInputChannel((ObservableInputChannelBundle) channel.ConnectedChannel.AsQualifiedId<InputStreamChannelBundleId>().ToObservable(_controllerService));
                    }

                    if (input != null)
                    {
                        if (channel.Inputs.Count == 0)
                            channel.Inputs.Add(input);
                        else
                            channel.Inputs[0] = input;
                        NotifyOfChannelMappingUpdated((QualifiedId<InputStreamChannelBundleId>)input.Id, MappingAction.Added);
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Removals are collected first and applied after the loop, because removing from an
    /// ObservableCollection while enumerating it throws InvalidOperationException.
    /// </summary>
    public void OnChannelRemoved(object sender, ObservableMappingArgs e)
    {
        var removedStreams = new List<IStreamItem>();
        foreach (ConnectedInputStream stream in ConnectedStreamInputs.Where(x => x as ConnectedInputStream != null))
        {
            if (stream.Id == e.Mapping.InputStreamId)
            {
                // A matching parent row is removed only when its id is not a stream id.
                if (!stream.Id.IsStream)
                {
                    removedStreams.Add(stream);
                }
            }
            // Children matching Mappings[0] are marked disconnected when their id is a stream id,
            // and queued for removal otherwise.
            foreach (IStreamItem stream1 in stream.Children.Where(x => x != null && x as ConnectedInputStreamChannel != null))
            {
                if (((ConnectedInputStreamChannel)stream1).ConnectedChannel.Id == e.Mapping.Mappings[0].Id)
                {
                    if (stream1.Id.IsStream)
                        stream1.IsConnected = false;
                    else
                    {
                        removedStreams.Add(stream1);
                    }
                }
            }
        }
        foreach (IStreamItem removedStream in removedStreams)
        {
            ConnectedStreamInputs.Remove(removedStream);
        }
        // Every channel of the mapping, not only the first, is reported as removed.
        for (var i = 0; i < e.Mapping.Mappings.Length; i++)
        {
            NotifyOfChannelMappingUpdated(e.Mapping.Mappings[i].Id.AsQualifiedId<InputStreamChannelBundleId>(), MappingAction.Removed);
        }
    }

    /// <summary>
    /// Handles removal of an output stream's mappings. Mappings with no output stream id are
    /// ignored.
    /// </summary>
    private void OnOutputStreamMappingRemoved(object sender, ObservableMappingsArgs e)
    {
        if (e.Mapping.OutputStreamId == null)
        {
            return;
        }
        // Rebuilds the observable output list for the matrix device to find the affected stream. A
        // missing stream, or one with no input stream channels, ends the call.
        var targetOutputStreamItem = Lists.ToList<DeviceId, OutputStreamId, ObservableOutputStream>(_mappingsService, _matrixStateContainer.DeviceId.Value, _mappingsService.Get(_matrixStateContainer.DeviceId.Value).OutputStreamIds).FirstOrDefault(x => x.Id == e.Mapping.OutputStreamId);
        if (targetOutputStreamItem == null || targetOutputStreamItem.InputStreamChannels.Count <= 0)
        {
            return;
        }

        // Each input channel the stream was mapped to is reported as removed, and the published
        // list is refreshed afterwards.
        foreach (var targetInputStreamChannelItem in targetOutputStreamItem.OutputStream.ChannelMappings)
        {
            NotifyOfChannelMappingUpdated(targetInputStreamChannelItem, MappingAction.Removed);
        }
        UpdateBindableStreamOutputs();
    }

    /// <summary>
    /// Updates mapped counts and connected channels on every output stream that references the
    /// given input channel. It needs the device id in _matrixStateContainer to resolve the channel.
    /// </summary>
    private void NotifyOfChannelMappingUpdated<T>(QualifiedId<T> inputStreamChannelId, MappingAction action)
        where T : InputStreamChannelId
    {
        var inputStreamChannel = _controllerService.Get(_matrixStateContainer.DeviceId.Value, inputStreamChannelId);
        // Runs only when published outputs exist; otherwise the list is republished instead.
        void NotifyConnectedOutputStreamChanges()
        {
            // Start set: the published outputs whose InputStreamChannels contain the channel.
            var streams = BindableStreamOutputs.Where<ObservableOutputStream>(talkerModel => talkerModel.InputStreamChannels.Any<InputStreamChannel>(x => x.Id == inputStreamChannel.Id)).ToArray<ObservableOutputStream>();
            switch (action)
            {
                case MappingAction.Added:
                    // On Added, matching streams from the working list that are not yet in the set
                    // are placed in front of it, so newly mapped streams are updated too.
                    var newStreams = _streamOutputs.Except(streams).Where(talkerModel => talkerModel.InputStreamChannels.Any(mappedStreamChannel => mappedStreamChannel.Id == inputStreamChannel.Id));
                    streams = newStreams.Concat(streams).ToArray();
                    break;
            }

            foreach (var stream in streams)
            {
                switch (action)
                {
                    case MappingAction.Added:
                        // Adds one connected channel, positioned by the channel's last index in
                        // ChannelMappings. Example: with MappedCount 2 and two connected channels,
                        // adding makes both 3, and the stream becomes connected.
                        stream.MappedCount = stream.MappedCount + 1;
                        stream.ConnectedChannels.Add(new ConnectedOutputStreamChannel((OutputStreamChannel)stream.Children.FirstOrDefault(c => c.Id == inputStreamChannel.Id), ((OutputStream)stream.Item).ChannelMappings.LastIndexOf(inputStreamChannel), inputStreamChannel.Id));
                        if (stream.MappedCount == stream.ConnectedChannels.Count)
                        {
                            stream.IsConnected = true;
                            break;
                        }
                        break;
                    case MappingAction.Removed:
                        // On Removed, the connected channel is found either by a bundle whose
                        // ConnectionIndices contain the channel's Index or by an exact id match.
                        // If several match, the last one wins.
                        ConnectedOutputStreamChannel connectedOutputStreamChannel = null;
                        foreach (var connectedChannel in stream.ConnectedChannels)
                        {
                            if (connectedChannel == null)
                                continue;
                            var inputStreamChannelBundle = connectedChannel.InputStreamChannelId;
                            if (inputStreamChannelBundle is InputStreamChannelBundleId bundle)
                            {
                                if (bundle.ConnectionIndices.Contains(inputStreamChannel.Index))
                                {
                                    connectedOutputStreamChannel = connectedChannel;
                                }
                            }
                            else if (connectedChannel.InputStreamChannelId == inputStreamChannel.Id)
                            {
                                connectedOutputStreamChannel = connectedChannel;
                            }
                        }
                        // If no connected channel matches, the stream is left unchanged.
                        if (connectedOutputStreamChannel == null)
                        {
                            break;
                        }
                        stream.MappedCount = stream.MappedCount - 1;
                        stream.ConnectedChannels.Remove(connectedOutputStreamChannel);

                        // Reaching zero marks the stream disconnected. Otherwise the remaining
                        // connected channels are reordered to follow ChannelMappings.
                        if (stream.MappedCount == 0)
                        {
                            stream.IsConnected = false;
                        }
                        else
                        {
                            // The upper bound is the mapping count minus the value RemoveValue
                            // returns for the bundle id or the plain id.
                            var mappedChannelsCount = stream.OutputStream.ChannelMappings.Count - stream.OutputStream.ChannelMappings.RemoveValue(inputStreamChannelId.IsBundle ? inputStreamChannelId.AsQualifiedId<InputStreamChannelBundleId>() : inputStreamChannel.Id);

                            for (var i = 0; i < mappedChannelsCount; i++)
                            {
                                var updatedChannel = stream.OutputStream.ChannelMappings[i];
                                // The first connected channel's id is read as a bundle. A
                                // non-bundle id, or an empty list, stops the reordering pass.
                                var expectedId = Lists.First<ConnectedOutputStreamChannel, InputStreamChannelId>(stream.ConnectedChannels, x => x.InputStreamChannelId).AsQualifiedId<InputStreamChannelBundleId>();

                                if (!expectedId.IsBundle || stream.ConnectedChannels.Count == 0)
                                    break;

                                // When position i does not hold that bundle, the first connected
                                // channel is moved to the position j where the bundle's
                                // ConnectionIndices equal the removed channel's Index.
                                if (!expectedId.Equals(updatedChannel))
                                {
                                    var temp = stream.ConnectedChannels[0];
                                    stream.ConnectedChannels.RemoveAt(0);
                                    for (var j = 0; j < expectedId.ConnectionIndices.Count; j++)
                                    {
                                        if (expectedId.ConnectionIndices[j] == inputStreamChannel.Index)
                                        {
                                            stream.ConnectedChannels.Insert(j, temp);
                                            break;
                                        }
                                    }
                                }
                            }
                            // Second pass: every connected channel that does not line up with
                            // ChannelMappings at its position is logged (unless running as a local
                            // service) and moved to the index whose mapping equals its id.
                            for (var k = 0; k < stream.ConnectedChannels.Count; k++)
                            {
                                var expectedInputStreamId = stream.OutputStream.ChannelMappings[k].ConnectedChannelId;
                                var actualInputStreamId = stream.ConnectedChannels[k].InputStreamChannelId;

                                if (expectedInputStreamId == actualInputStreamId)
                                    continue;

                                if (!_settingsService.GetIsLocalService())
                                    Logger.LogError(
                                                    new ModelEventId(StandardEventId.Routing,
                                                                     "OnChannelUnmapped-Bundles"),
                                                    $"Unmapped: Some weirdness going on with our bundled InputStreamChannelIds. Why is {expectedInputStreamId} not the same as {actualInputStreamId}?");

                                var connectedOutputStreamsChannel = stream.ConnectedChannels[k];
                                for (var o = 0; (o < stream.OutputStream.ChannelMappings.Count); o++)
                                {
                                    if (stream.OutputStream.ChannelMappings[o].Equals(connectedOutputStreamsChannel.InputStreamChannelId))
                                    {
                                        stream.ConnectedChannels.Remove(connectedOutputStreamsChannel);
                                        stream.ConnectedChannels.Insert(o, connectedOutputStreamsChannel);
                                    }
                                }
                            }
                            // Final check: only the first remaining mismatch is logged, then the
                            // pass stops.
                            for (var m = 0; m < stream.ConnectedChannels.Count; m++)
                            {
                                var expectedInputStreamId = stream.OutputStream.ChannelMappings[m].ConnectedChannelId;
                                var actualInputStreamId = stream.ConnectedChannels[m].InputStreamChannelId;

                                if (expectedInputStreamId == actualInputStreamId)
                                    continue;

                                if (!_settingsService.GetIsLocalService())
                                    Logger.LogError(
                                                    new ModelEventId(StandardEventId.Routing,
                                                                     "OnChannelUnmapped-Bundles"),
                                                    $"Unmapped: Some weirdness going on with our bundled InputStreamChannelIds. Why is {expectedInputStreamId} not the same as {actualInputStreamId}?");
                                break;
                            }
                        }
                        break;
                }
                // If the updated stream is the selected output stream, the connected inputs are
                // refreshed for it.
                if (stream == SelectedStreamOutput)
                {
                    UpdateConnectedStreamInputs();
                }
            }
        }
        if (BindableStreamOutputs is {Count: > 0})
        {
            NotifyConnectedOutputStreamChanges();
        }
        else
        {
            UpdateBindableStreamOutputs();
        }
    }

    /// <summary>
    /// When buffering completes, the output list is republished.
    /// </summary>
    private void OnBufferingCompleted(object sender, EventArgs e)
    {
        UpdateBindableStreamOutputs();
    }

    /// <summary>
    /// After a system reset, the output list is republished.
    /// </summary>
    private void OnSystemWasReset(object sender, EventArgs e)
    {
        UpdateBindableStreamOutputs();
    }

    /// <summary>
    /// Only the start of a mode change resets the matrix state; the notification that ends it is
    /// ignored.
    /// </summary>
    private void OnAppModeChanging(object sender, AppModeChangingEventArgs e)
    {
        if (e.IsChanging)
        {
            _matrixStateContainer.Reset();
        }
    }

    /// <summary>
    /// Any device buffering clears the current selection group.
    /// </summary>
    private void OnDevicesBuffered(object sender, EventArgs e)
    {
        SelectedSelectionGroup = null;
    }

    #region Properties

    /// <summary>
    /// False for a null or empty selection.
    /// </summary>
    public bool IsAnyDeviceSelected => SelectedDevices?.Any() == true;

    /// <summary>
    /// True only for more devices than MinimumNumberOfDevices, the count InitializeProperties
    /// treats as a single listener; false for a null selection.
    /// </summary>
    public bool IsMultipleDevicesSelected => SelectedDevices?.Count > AudioClusterReference.MinimumNumberOfDevices;

    #endregion

    /// <summary>
    /// Must run before Load(selectedDevices), which clears InputChannelMappings. Returns this so
    /// calls can be chained.
    /// </summary>
    public IListenersRoutingMatrixViewModel Load()
    {
        IsConnectStreamFlyoutOpen = false;
        // Clears the queued-refresh flag, so the next InvalidateStreamInputs call queues a refresh
        // again.
        _invalidateStreamInputs = false;
        InputChannelMappings = _mappingsService.GetChannelMappingMultiSet();
        SelectedSelectionGroup = null;
        // Set after the multiset is assigned, so a change of the flag subscribes on the new
        // instance.
        ShowPreviewFeatures = _settingsService.GetShowPreviewFeatures();

        return this;
    }

    public void UnLoad()
    {
        SelectedSelectionGroup = null;
    }
        
    /// <summary>
    /// Publishes _streamOutputs to BindableStreamOutputs. A null working list publishes as empty.
    /// </summary>
    private void UpdateBindableStreamOutputs()
    {
        var streamOutputs = _streamOutputs ?? [];

        // Equal count and equal element order skip the assignment, avoiding a change notification.
        // The same three streams in a different order do trigger a new copy.
        if (BindableStreamOutputs?.Count == streamOutputs.Count && BindableStreamOutputs.SequenceEqual(streamOutputs))
        {
            return;
        }

        // The collection expression creates a new list, so later edits to _streamOutputs do not
        // show through until the next call.
        BindableStreamOutputs = [.. streamOutputs];
    }
}
