/*
 * Builds navigation requests in two steps: a static From overload records where a request comes
 * from (an application place, an optional message-center notification type and origin info) and
 * returns a factory, and a factory method then picks the target. The target is either an abstract
 * place, with optional stream, channel or network-interface details, or an explicit application
 * tab. Each request carries one of the two target kinds, and ToString picks its format from which
 * one is set. NavigationRequestedEventArgs wraps a built request together with a separate target
 * place and exposes the request's target details.
 */
using System;
using System.Text;

using Communication.Interfaces.MessageCenter;

using Model.Controller;
using Model.StreamConnections;

namespace ViewModels.Navigation;

public sealed class NavigationRequest
{
    /// <summary>
    /// Shared origin info for callers that pass none or pass null. Its flag keeps the bool default
    /// of false, so persisted decisions are not ignored.
    /// </summary>
    private static readonly NavigationRequestOriginInfo _defaultOriginInfo = new();

    /// <summary>
    /// The origin place given to From, not the target. The message-center overload always sets it
    /// to MessageCenter.
    /// </summary>
    private readonly ApplicationPlace                   _place;
    private readonly NotificationType?                  _originMessageCenterMessageType;
    private readonly NavigationRequestOriginInfo        _originInfo;
    /// <summary>
    /// Set only by the explicit-tab constructor and left null otherwise, so it tells ToString which
    /// format to use.
    /// </summary>
    private readonly ApplicationPlace?                  _applicationPlace;
    private readonly AbstractPlace?                     _abstractPlace;
    private readonly TalkerStreamId?                    _targetTalkerStream;
    private readonly uint?                              _targetTalkerChannel;
    private readonly ListenerStreamId?                  _targetListenerStream;
    private readonly uint?                              _targetListenerChannel;
    /// <summary>
    /// Non-nullable, so "not set" is the enum's default value. ToString compares against that
    /// default.
    /// </summary>
    private readonly NetworkTabInterface                _networkTabInterface;

    /// <summary>
    /// Constructor for abstract targets. The optional stream, channel and interface fields are
    /// filled afterwards through the private init setters in FactoryImpl's object initializers.
    /// </summary>
    private NavigationRequest(ApplicationPlace place, NotificationType? originMessageCenterMessageType,
        NavigationRequestOriginInfo originInfo, AbstractPlace abstractPlace)
    {
        _place                          = place;
        _originMessageCenterMessageType = originMessageCenterMessageType;
        _originInfo                     = originInfo;
        _abstractPlace                  = abstractPlace;
    }

    /// <summary>
    /// Constructor for explicit-tab targets. It leaves every stream and channel field null and the
    /// network interface at its default.
    /// </summary>
    private NavigationRequest(ApplicationPlace place, NotificationType? originMessageCenterMessageType,
        NavigationRequestOriginInfo originInfo, ApplicationPlace applicationPlace)
    {
        _place                          = place;
        _originMessageCenterMessageType = originMessageCenterMessageType;
        _originInfo                     = originInfo;
        _applicationPlace               = applicationPlace;
    }

    public ApplicationPlace Place => _place;

    public NotificationType? OriginMessageCenterMessageType => _originMessageCenterMessageType;

    public NavigationRequestOriginInfo OriginInfo => _originInfo;

    public ApplicationPlace? TargetApplicationPlace => _applicationPlace;

    public AbstractPlace? TargetAbstractPlace => _abstractPlace;

    public NetworkTabInterface NetworkTabInterface
    {
        get => _networkTabInterface;
        // A private init means only code inside NavigationRequest, including the nested factory,
        // can set this, and only while the object is being initialized.
        private init => _networkTabInterface = value;
    }

    public TalkerStreamId? TargetTalkerStream
    {
        get => _targetTalkerStream;
        private init => _targetTalkerStream = value;
    }

    public uint? TargetTalkerChannel
    {
        get => _targetTalkerChannel;
        private init => _targetTalkerChannel = value;
    }

    public ListenerStreamId? TargetListenerStream
    {
        get => _targetListenerStream;
        private init => _targetListenerStream = value;
    }

    public uint? TargetListenerChannel
    {
        get => _targetListenerChannel;
        private init => _targetListenerChannel = value;
    }

    public enum AbstractPlace
    {
        Overview,
        Routing,
        ListenerStream,
        TalkerStream,
        ListenerChannel,
        TalkerChannel,
        DevicesTab,
        NetworkTab
    }

    public static INavigationRequestFactory From(ApplicationPlace place)
        => new FactoryImpl(place, null, _defaultOriginInfo);

    public static INavigationRequestFactory From(ApplicationPlace place, NavigationRequestOriginInfo? originInfo)
        => new FactoryImpl(place, null, originInfo ?? _defaultOriginInfo);

    /// <summary>
    /// Converts the tab to an application place via ApplicationPlaceUtils.FromTab, so it records
    /// the same origin as the place overloads.
    /// </summary>
    public static INavigationRequestFactory From(IAppTab appTab)
        => new FactoryImpl(ApplicationPlaceUtils.FromTab(appTab), null, _defaultOriginInfo);

    public static INavigationRequestFactory From(IAppTab appTab, NavigationRequestOriginInfo? originInfo)
        => new FactoryImpl(ApplicationPlaceUtils.FromTab(appTab), null, originInfo ?? _defaultOriginInfo);

    /// <summary>
    /// The origin place is fixed to MessageCenter, and the notification type is kept so the request
    /// records which message started it.
    /// </summary>
    public static INavigationRequestFactory From(NotificationType messageCenterMessageType,
        NavigationRequestOriginInfo? originInfo)
        => new FactoryImpl(ApplicationPlace.MessageCenter, messageCenterMessageType, originInfo ?? _defaultOriginInfo);

    /// <summary>
    /// With an explicit tab set, the result is "Request for X tab". Otherwise it names the abstract
    /// place and appends each target that is present. For example, a request built with
    /// ToTalkerChannel(id, 3) gives "Request for TalkerChannel talker stream &lt;id&gt; talker
    /// channel 3." with a closing period.
    /// </summary>
    public override string ToString()
    {
        if (_applicationPlace.HasValue)
        {
            return $"Request for {_applicationPlace} tab";
        }
        else
        {
            var sb = new StringBuilder()
                .Append($"Request for {_abstractPlace}");
            if (_targetTalkerStream.HasValue)
            {
                sb = sb.Append($" talker stream {_targetTalkerStream.ToString()}");
            }
            if (_targetTalkerChannel.HasValue)
            {
                sb = sb.Append($" talker channel {_targetTalkerChannel.ToString()}");
            }
            if (_targetListenerStream.HasValue)
            {
                sb = sb.Append($" listener stream {_targetListenerStream.ToString()}");
            }
            if (_targetListenerChannel.HasValue)
            {
                sb = sb.Append($" listener channel {_targetListenerChannel.ToString()}");
            }
            // Skipped when the interface equals the enum's default value, so only a non-default
            // interface adds the " on ..." part.
            if (NetworkTabInterface != default)
            {
                sb = sb.Append($" on {NetworkTabInterface.ToString()}");
            }
            return sb.Append('.').ToString();
        }
    }

    /// <summary>
    /// Holds the origin data captured by From and stamps it onto every request it builds. None of
    /// its methods change these fields, so one factory can build several requests that share the
    /// same origin.
    /// </summary>
    private sealed class FactoryImpl : INavigationRequestFactory
    {
        private         ApplicationPlace             _place;
        private         NotificationType?            _originMessageCenterMessageType;
        private         NavigationRequestOriginInfo  _originInfo;

        public FactoryImpl(ApplicationPlace place, NotificationType? originMessageCenterMessageType,
            NavigationRequestOriginInfo originInfo)
        {
            _place                          = place;
            _originMessageCenterMessageType = originMessageCenterMessageType;
            _originInfo                     = originInfo;
        }

        public NavigationRequest ToListenerStream(ListenerStreamId listenerStreamId)
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.ListenerStream)
                { TargetListenerStream = listenerStreamId };

        public NavigationRequest ToTalkerStream(TalkerStreamId talkerStreamId )
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.TalkerStream)
                { TargetTalkerStream = talkerStreamId };

        /// <summary>
        /// The abstract place is TalkerStream, yet both the talker and listener stream ids are
        /// taken from the connection id. This is the only factory method that sets the listener
        /// stream without choosing a listener place.
        /// </summary>
        public NavigationRequest ToTalkerConnection(StreamConnectionId streamConnectionId)
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.TalkerStream)
                { TargetTalkerStream = streamConnectionId.Talker
                , TargetListenerStream = streamConnectionId.Listener };

        /// <summary>
        /// With the default argument, the interface is NetworkTabInterface.None.
        /// </summary>
        public NavigationRequest ToNetworkTab(NetworkTabInterface networkTabInterface = NetworkTabInterface.None)
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.NetworkTab)
                { NetworkTabInterface = networkTabInterface };

        /// <summary>
        /// Channel requests always carry the owning stream id as well as the channel index, so a
        /// consumer reading the channel also has its stream.
        /// </summary>
        public NavigationRequest ToTalkerChannel(TalkerStreamId talkerStreamId, uint index)
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.TalkerChannel)
                { TargetTalkerStream = talkerStreamId, TargetTalkerChannel = index };

        public NavigationRequest ToDevicesTab()
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.DevicesTab);

        public NavigationRequest ToListenerChannel(ListenerStreamId listenerStreamId, uint index)
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.ListenerChannel)
                { TargetListenerStream = listenerStreamId, TargetListenerChannel = index };

        public NavigationRequest ToOverview()
            => new(_place, _originMessageCenterMessageType, _originInfo, AbstractPlace.Overview);

        /// <summary>
        /// Uses the application-place constructor, so the request has a target tab and no abstract
        /// place, stream or channel.
        /// </summary>
        public NavigationRequest ToExplicitTab(IAppTab appTab)
            => new(_place, _originMessageCenterMessageType, _originInfo, ApplicationPlaceUtils.FromTab(appTab));
    }
}

/// <summary>
/// A record, so two instances with the same flag compare equal. The flag can be set only in an
/// initializer.
/// </summary>
public record NavigationRequestOriginInfo
{
    private readonly bool _ignorePersistedDecision;

    public bool IgnorePersistedDecision
    {
        get => _ignorePersistedDecision;
        init => _ignorePersistedDecision = value;
    }
}

/// <summary>
/// RequestedTab is copied from request.Place (the origin place) when the args are created, while
/// TargetPlace is the separate constructor argument. The other properties read through to the
/// request each time they are accessed.
/// </summary>
public class NavigationRequestedEventArgs(NavigationRequest request, ApplicationPlace targetPlace) : EventArgs
{
    private readonly NavigationRequest _request = request;
    private readonly ApplicationPlace  _requestedTab = request.Place;

    public ApplicationPlace      RequestedTab                => _requestedTab;
    public ApplicationPlace      TargetPlace                 => targetPlace;
    public NetworkTabInterface   NetworkTabInterface         => _request.NetworkTabInterface;
    public TalkerStreamId?       TargetTalkerStream          => _request.TargetTalkerStream;
    public uint?                 TargetTalkerChannel         => _request.TargetTalkerChannel;
    public ListenerStreamId?     TargetListenerStream        => _request.TargetListenerStream;
    public uint?                 TargetListenerChannel       => _request.TargetListenerChannel;
}
