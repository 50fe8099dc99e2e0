/*
 * Pairs a live stream connection with the kind of update that happened to it, for event handlers.
 * Both values are fixed at construction and cannot change afterwards. The two private static
 * getters return them and set exitState to 0.
 */
namespace Model.StreamConnections;
public class OnlineStreamConnectionUpdatedEventArgs : EventArgs {
    private readonly OnlineStreamConnection connection;
    private readonly StreamConnectionUpdatedType updateType;
    public OnlineStreamConnectionUpdatedEventArgs(OnlineStreamConnection connection, StreamConnectionUpdatedType updateType) {
        this.connection = connection;
        this.updateType = updateType;
    }
    public OnlineStreamConnection Connection => connection;
    public StreamConnectionUpdatedType Type => updateType;
    private static StreamConnectionUpdatedType GetUpdateType(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnectionUpdatedEventArgs args) {
        StreamConnectionUpdatedType value = args.updateType;
        exitState = 0;
        return value;
    }
    private static OnlineStreamConnection GetConnection(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnectionUpdatedEventArgs args) {
        OnlineStreamConnection value = args.connection;
        exitState = 0;
        return value;
    }
}
