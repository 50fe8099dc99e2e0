/*
 * Wraps an existing output stream for the routing tab by copying its base values and adding the
 * listener streams it currently feeds. The constructor seeds ListenerStreamPairs from the
 * connections service, keeping each connection whose talker is this device's entity and whose
 * talker index matches this stream. ConnectionUpdated then adds or removes pairs on the UI thread
 * and raises IsConnected when it flips. StreamChannels is rebuilt from the current format, and
 * only a Milan-supported format yields channels, so only such a stream can expand. Dispose
 * unsubscribes from the service and disposes the presentation time view model and every pair.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Model;
using Model.Controller;
using Model.StreamConnections;
using Model.StreamInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;

namespace ViewModels.Routing;

public sealed partial class RoutingOutputStream : ObservableOutputStream, IStreamItem, IDisposable
{
    private readonly IDispatcherService _dispatcherService;
    private readonly IDevicesService _devicesService;
    private readonly Model.SystemId.IDeviceSystemService _deviceSystemService;
    private readonly Model.StreamConnections.IStreamConnectionsService _connectionsService;
    private readonly ILocalizationService _localizationService;
    /// <summary>
    /// Backing field for IsExpanded, whose setter keeps it false whenever CanExpand is false.
    /// </summary>
    private bool _isExpanded;

    [ObservableProperty]
    private bool _isDistincted;

    [ObservableProperty]
    private IReadOnlyList<StreamChannel> _streamChannels;

    [ObservableProperty]
    private string _streamFormatDescription;
	/// <summary>
	/// Created through the factory for this stream with ApplicationPlace.RoutingTab and disposed in
	/// Dispose.
	/// </summary>
	private readonly PresentationTimeControlViewModel _presentationTimeViewModel;
	/// <summary>
	/// One entry per listener entity and listener stream; both the constructor and
	/// ConnectionUpdated skip a connection whose listener stream already has a pair.
	/// </summary>
	private readonly ObservableCollection<RoutingListenerStreamPair> _listenerStreamPairs;

    public PresentationTimeControlViewModel PresentationTimeViewModel => _presentationTimeViewModel;

    public ObservableCollection<RoutingListenerStreamPair> ListenerStreamPairs => _listenerStreamPairs;

    /// <summary>
    /// All streams of one parent device share this id, so connections are matched on it together
    /// with HasIndex on the talker stream index.
    /// </summary>
    public EntityId EntityId => ParentDevice.CoreDevice.EntityId;

    public RoutingOutputStream(ObservableOutputStream stream, IDispatcherService dispatcherService,
        IStreamConnectionsService connectionsService, IDevicesService devicesService,
        Model.SystemId.IDeviceSystemService deviceSystemService, ILocalizationService localizationService,
        IPresentationTimeControlViewModelFactory presentationTimeControlVMFactory)
        : base(stream.ParentDevice, stream.Interface, stream.Index, stream.RedundantIndex, stream.IdxInGroup,
            stream.SupportedFormats, stream.Name, stream.CurrentFormat, stream.CoreStream)
    {
        _dispatcherService = dispatcherService;
        _connectionsService = connectionsService;
        _devicesService = devicesService;
        _deviceSystemService = deviceSystemService;
        _localizationService = localizationService;
        _presentationTimeViewModel = presentationTimeControlVMFactory.CreateForStream(this, ApplicationPlace.RoutingTab);
        _listenerStreamPairs = new ObservableCollection<RoutingListenerStreamPair>();
        // The pairs of the connections that exist already; later ones come through ConnectionUpdated.
        foreach (var connection in _connectionsService.GetAvailableConnections()
                     .Where(connection => connection.TalkerEntityId == EntityId && HasIndex(connection.TalkerStreamIndex)))
        {
            // A second connection that resolves to a listener stream already paired adds no second
            // pair.
            if (_listenerStreamPairs.Any(pair => pair.Listener.EntityId == connection.ListenerEntityId
                                                 && pair.ListenerStream.HasIndex(connection.ListenerStreamIndex)))
            {
                continue;
            }

            // Null when the listener is not an online Milan device or has no matching input
            // stream, and such a connection is then left out.
            var pair = TryCreateRoutingListenerStreamPair(connection.ListenerEntityId, connection.ListenerStreamIndex);
            if (pair != null)
            {
                _listenerStreamPairs.Add(pair);
            }
        }
        // Runs before StreamPropertyChanged is attached, and the description below is assigned
        // through the field, so the initial setup raises no handler work.
        UpdateStreamChannels();
        _streamFormatDescription = ResolveFormatDescription(CurrentFormat);
        PropertyChanged += StreamPropertyChanged;
        _connectionsService.StreamConnectionUpdated += ConnectionUpdated;
    }

    /// <summary>
    /// Derived from the collection, so it has no change notification of its own; ConnectionUpdated
    /// raises it when the value changes.
    /// </summary>
    public bool IsConnected => ListenerStreamPairs.Any();

    public bool CanExpand => StreamChannels.Count > 0;

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (value == _isExpanded)
            {
                return;
            }

            // Expanding is refused when there are no channels, but collapsing is always allowed.
            if (!CanExpand && value)
            {
                return;
            }

            _isExpanded = value;
            OnPropertyChanged();
        }
    }

    public void SetDistinction()
    {
        // Channel indexes start at 0, so -1 matches no channel and every channel flag is cleared
        // while the stream itself is marked.
        SetDistinction(true, -1);
    }

    public void SetDistinction(int channelIndex)
    {
        // Clears the stream flag and marks only the channel with this index.
        SetDistinction(false, channelIndex);
    }

    public void ClearDistinction()
    {
        SetDistinction(false, -1);
    }

    public void Dispose()
    {
        PresentationTimeViewModel.Dispose();

        if (_connectionsService != null)
        {
            _connectionsService.StreamConnectionUpdated -= ConnectionUpdated;
        }

        foreach (var pair in ListenerStreamPairs)
        {
            pair.Dispose();
        }
    }

    private void SetDistinction(bool isDistincted, int channelIndex)
    {
        IsDistincted = isDistincted;

        // With four channels, SetDistinction(2) sets channel 2 true and channels 0, 1 and 3 false.
        foreach (var channel in StreamChannels)
        {
            channel.IsDistincted = channel.Index == channelIndex;
        }
    }

    private static string ResolveFormatDescription(StreamingFormat streamingFormat)
    {
        // A Milan-supported format is described by its CommonName; any other format falls back to
        // FormatName.
        return streamingFormat.IsMilanSupported ? streamingFormat.CommonName : $"{streamingFormat.FormatName}";
    }

    private void UpdateSignalValues()
    {
        foreach (var channel in StreamChannels)
        {
            // Updates the existing channel objects in place from SetSignalingProperty by channel
            // index, so StreamChannels itself raises no change.
            channel.SignalingValue = SetSignalingProperty(channel.Index);
        }
    }

    private void UpdateStreamChannels()
    {
        var channels = new List<StreamChannel>();

        // A non-Milan format leaves the list empty, which makes CanExpand false.
        if (CurrentFormat.IsMilanSupported)
        {
            var channelsCount = CurrentFormat.ChannelsCount;
            for (var index = 0; index < channelsCount; index++)
            {
                // An eight-channel Milan format yields channels 0 to 7, each with an empty name.
                var channel = new StreamChannel(string.Empty, index)
                {
                    SignalingValue = SetSignalingProperty(index)
                };
                channels.Add(channel);
            }
        }

        // A new list is assigned rather than the old one changed, so the generated setter raises
        // the StreamChannels change.
        StreamChannels = channels;
    }

    private void StreamPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(CurrentFormat):
                StreamFormatDescription = ResolveFormatDescription(CurrentFormat);
                UpdateStreamChannels();
                // CanExpand depends on the rebuilt channel count, so its change is raised here.
                OnPropertyChanged(nameof(CanExpand));
                break;
            case "SignalingValues":
                UpdateSignalValues();
                break;
        }
    }

    private void ConnectionUpdated(object sender, StreamConnectionUpdatedEventArgs e)
    {
        // The update is queued onto the UI thread, so ListenerStreamPairs and the IsConnected
        // notification are only changed there.
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            // Captured before any change so the comparison at the end detects a flip in either
            // direction.
            var wasConnected = IsConnected;

            if (e.StreamConnection.TalkerEntityId != EntityId)
            {
                return;
            }

            if (!HasIndex(e.StreamConnection.TalkerStreamIndex))
            {
                return;
            }

            if (e.UpdatedPropertyType == StreamConnectionUpdatedType.Added)
            {
                if (ListenerStreamPairs.Any(pair => pair.Listener.EntityId == e.StreamConnection.ListenerEntityId
                                                    && pair.ListenerStream.HasIndex(e.StreamConnection.ListenerStreamIndex)))
                {
                    return;
                }

                var newPair = TryCreateRoutingListenerStreamPair(e.StreamConnection.ListenerEntityId, e.StreamConnection.ListenerStreamIndex);
                if (newPair != null)
                {
                    ListenerStreamPairs.Add(newPair);
                }
            }
            else if (e.UpdatedPropertyType == StreamConnectionUpdatedType.Removed)
            {
                var existingPair = ListenerStreamPairs.FirstOrDefault(pair => pair.Listener.EntityId == e.StreamConnection.ListenerEntityId
                                                                              && pair.ListenerStream.HasIndex(e.StreamConnection.ListenerStreamIndex));
                if (existingPair != null)
                {
                    // With Index 0 and RedundantIndex 1 this gives [0, 1]; without a redundant
                    // index it gives [0].
                    List<int> talkerIndexes = RedundantIndex.HasValue
                        ? [Index, RedundantIndex.Value]
                        : [Index];

                    List<int> listenerIndexes = existingPair.ListenerStream.RedundantIndex.HasValue
                        ? [existingPair.ListenerStream.RedundantIndex.Value, existingPair.ListenerStream.Index]
                        : [existingPair.ListenerStream.Index];

                    // The pair is kept while the service still reports a connection between any
                    // talker index and any listener index, so dropping one of several redundant
                    // connections does not remove it.
                    if (!_connectionsService.HasAnyConnection(EntityId, talkerIndexes, existingPair.Listener.EntityId, listenerIndexes))
                    {
                        ListenerStreamPairs.Remove(existingPair);
                        // Disposed only after it has left the collection.
                        existingPair.Dispose();
                    }
                }
            }

            if (wasConnected != IsConnected)
            {
                OnPropertyChanged(nameof(IsConnected));
            }
        });
    }

    private RoutingListenerStreamPair TryCreateRoutingListenerStreamPair(EntityId listenerEntityId, int streamIndex)
    {
        var device = _devicesService.GetDevice(DevicesFilter.OnlineMilan, listenerEntityId);
        if (device == null)
        {
            return null;
        }

        // Each pair gets its own ObservableDevice, built from the device returned by the service.
        var observableDevice = new ObservableDevice(device);
        var inputStream = observableDevice.InputStreams.FirstOrDefault(stream => stream.HasIndex(streamIndex));
        if (inputStream == null)
        {
            return null;
        }

        var pair = new RoutingListenerStreamPair(observableDevice, inputStream, _deviceSystemService);
        // The pair is subscribed before it is returned, and it is disposed when removed or when
        // this stream is disposed.
        pair.Subscribe();
        return pair;
    }
}
