/*
 * Represents one talker-to-listener stream connection for the view models, holding both streams,
 * their parent devices and a primary/secondary connection state. The constructor derives the
 * devices and the redundant state from the streams. The identifiers are rebuilt from the device
 * entity IDs and stream indexes on each access. Default equality counts the state, so the same
 * link in a different state is unequal, while StatelessComparer matches on endpoints only.
 */
using System.Diagnostics;
using Model.Controller;
using Model.StreamConnections;

namespace ViewModels.CommonObservables;

[DebuggerDisplay("{Talker.Name} : {TalkerStream.Name} [{TalkerStream.Index}] --> {ListenerStream.Name} [{ListenerStream.Index}] : {Listener.Name}")]
public class ConnectionData
{
    private readonly ObservableDevice _talker;
    private readonly ObservableOutputStream _talkerStream;
    private readonly ObservableDevice _listener;
    private readonly ObservableInputStream _listenerStream;
    private readonly RedundantConnectionState _state;
        
    /// <summary>
    /// One shared comparer instance, exposed through StatelessComparer.
    /// </summary>
    private static readonly IEqualityComparer<ConnectionData> Comparer = new ConnectionDataStatelessComparer();

    /// <summary>
    /// The devices are the streams' parents. A listener stream with no redundant partner has no
    /// secondary path, which shows as unavailable.
    /// </summary>
    public ConnectionData(ObservableOutputStream talkerStream, ObservableInputStream listenerStream, ConnectionState state, Model.StreamConnectionErrorType? error = null)
    {
        _talker = talkerStream.ParentDevice;
        _talkerStream = talkerStream;
        _listener = listenerStream.ParentDevice;
        _listenerStream = listenerStream;
        // The secondary half copies the primary only when the listener stream has a redundant
        // index: for state S and error E that gives (S, E, S, E), otherwise (S, E, Unavailable,
        // null).
        _state = new RedundantConnectionState(state, error,
            listenerStream.RedundantIndex.HasValue ? state : ConnectionState.Unavailable, listenerStream.RedundantIndex.HasValue ? error : null);
    }

    public ObservableDevice Talker => _talker;

    public ObservableOutputStream TalkerStream => _talkerStream;

    public ObservableDevice Listener => _listener;

    public ObservableInputStream ListenerStream => _listenerStream;

    public RedundantConnectionState State => _state;

    /// <summary>
    /// Built from the streams' parent devices, which the constructor also stored as Talker and
    /// Listener, so it names the same devices as AsHeaderConnectionId.
    /// </summary>
    public StreamConnectionId AsStreamConnectionId => new StreamConnectionId(
        new ListenerStreamId(ListenerStream.ParentDevice.EntityId, ListenerStream.Index),
        new TalkerStreamId(TalkerStream.ParentDevice.EntityId, TalkerStream.Index));

    public HeaderConnectionId AsHeaderConnectionId => new HeaderConnectionId(Talker.EntityId, Listener.EntityId);

    public static IEqualityComparer<ConnectionData> StatelessComparer => Comparer;

    public override bool Equals(object? obj)
    {
        if (obj is not ConnectionData other)
            return false;

        // Both the connection identity and all four redundant state values must match.
        return AsStreamConnectionId.Equals(other.AsStreamConnectionId)
               && State.Equals(other.State);
    }

    /// <summary>
    /// Hashes the same two values Equals compares, so equal objects get equal hashes.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(AsStreamConnectionId, State);

    private sealed class ConnectionDataStatelessComparer : IEqualityComparer<ConnectionData>
    {
        public bool Equals(ConnectionData? x, ConnectionData? y) => x?.Talker == y?.Talker
                                                                    && x?.TalkerStream == y?.TalkerStream
                                                                    && x?.Listener == y?.Listener
                                                                    && x?.ListenerStream == y?.ListenerStream
                                                                    && x?.AsStreamConnectionId == y?.AsStreamConnectionId;

        /// <summary>
        /// Hashes only the connection identity, which this comparer's Equals also requires to
        /// match, so items it treats as equal share a hash.
        /// </summary>
        public int GetHashCode(ConnectionData obj) => HashCode.Combine(obj.AsStreamConnectionId);
    }
}
