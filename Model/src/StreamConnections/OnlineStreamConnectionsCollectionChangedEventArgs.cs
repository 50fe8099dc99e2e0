/*
 * Hands event handlers the live stream connections after a collection change. The constructor
 * keeps the reference it is given without copying, so if the caller later changes that collection,
 * handlers see the change through Connections.
 */
namespace Model.StreamConnections;
public class OnlineStreamConnectionsCollectionChangedEventArgs : EventArgs {
    private readonly IReadOnlyCollection<OnlineStreamConnection> connections;
    public OnlineStreamConnectionsCollectionChangedEventArgs(IReadOnlyCollection<OnlineStreamConnection> connections) {
        this.connections = connections;
    }
    public IReadOnlyCollection<OnlineStreamConnection> Connections => connections;
    private static IReadOnlyCollection<OnlineStreamConnection> GetConnections(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnectionsCollectionChangedEventArgs args) {
        IReadOnlyCollection<OnlineStreamConnection> value = args.connections;
        exitState = 0;
        return value;
    }
}
