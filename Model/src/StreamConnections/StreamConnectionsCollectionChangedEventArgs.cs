/*
 * Works like the online variant but for core StreamConnection objects. The given collection
 * reference is stored as is, without a copy, and is exposed through Connections and through a
 * private getter that sets exitState to 0.
 */
namespace Model.StreamConnections;
public class StreamConnectionsCollectionChangedEventArgs : EventArgs {
    private readonly IReadOnlyCollection<StreamConnection> connections;
    public StreamConnectionsCollectionChangedEventArgs(IReadOnlyCollection<StreamConnection> connections) {
        this.connections = connections;
    }
    public IReadOnlyCollection<StreamConnection> Connections => connections;
    private static IReadOnlyCollection<StreamConnection> GetConnections(ref int nextState, ref int exitState, ref int finallyState, StreamConnectionsCollectionChangedEventArgs args) {
        IReadOnlyCollection<StreamConnection> value = args.connections;
        exitState = 0;
        return value;
    }
}
