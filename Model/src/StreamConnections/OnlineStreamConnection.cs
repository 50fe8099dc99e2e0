/*
 * Binds a core StreamConnection to the listener and talker devices at its two ends and answers
 * questions about it. Identity, error, stream type and streaming state pass straight through to
 * the core. The stream objects are looked up on the devices at each access. Each private static
 * Get helper reads one of the same values for the connection passed in, sets exitState to 0 and
 * returns the value; the helpers only read the instance's fields and change none of them.
 */
using Model.Controller;
namespace Model.StreamConnections;
public partial class OnlineStreamConnection {
    private readonly StreamConnection core;
    private readonly IDevice listener;
    private readonly IDevice talker;
    /// <summary>
    /// Copied from the core's ListenerStreamIndex once, in the constructor, and returned by Index.
    /// ListenerStream reads Core.ListenerStreamIndex again at each access, so the two can differ if
    /// the core's index changes later.
    /// </summary>
    private readonly uint index;

    public OnlineStreamConnection(StreamConnection coreConnection, IDevice listenerDevice, IDevice talkerDevice) {
        core = coreConnection;
        listener = listenerDevice;
        talker = talkerDevice;
        index = coreConnection.ListenerStreamIndex;
    }

    public StreamConnection Core => core;
    public IDevice Listener => listener;
    public IDevice Talker => talker;
    public uint Index => index;
    public StreamConnectionId Id => Core.Id;
    public StreamConnectionErrorType? Error => Core.Error;
    public StreamConnectionType StreamType => Core.StreamType;
    public bool IsStreaming => Core.IsConnected;
    /// <summary>
    /// Nothing is cached: each read asks the listener device for its input stream at the core's
    /// current listener index, and TalkerStream does the same on the talker device with the talker
    /// index. When this lookup yields null, AvbInterface falls back to 0.
    /// </summary>
    public IAvbInputStream ListenerStream => Listener.GetInputStream(Core.ListenerStreamIndex);
    public IAvbOutputStream TalkerStream => Talker.GetOutputStream(Core.TalkerStreamIndex);

    /// <summary>
    /// The AVB interface of the listener stream: 0 is the primary network, 1 the secondary one.
    /// </summary>
    public uint AvbInterface => ListenerStream?.AvbInterface ?? 0;
    /// <summary>
    /// Reads one value from the connection passed in and sets exitState to 0 before returning it;
    /// nextState and finallyState are left untouched. The Get helpers below work the same way.
    /// </summary>
    private static StreamConnectionErrorType? GetError(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        StreamConnectionErrorType? value = connection.Core.Error;
        exitState = 0;
        return value;
    }
    private static StreamConnectionType GetStreamType(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        StreamConnectionType value = connection.Core.StreamType;
        exitState = 0;
        return value;
    }
    private static StreamConnection GetCore(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        StreamConnection value = connection.core;
        exitState = 0;
        return value;
    }
    private static StreamConnectionId GetId(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        StreamConnectionId value = connection.Core.Id;
        exitState = 0;
        return value;
    }
    private static IDevice GetTalker(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        IDevice value = connection.talker;
        exitState = 0;
        return value;
    }
    private static uint GetIndex(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        uint value = connection.index;
        exitState = 0;
        return value;
    }
    private static IDevice GetListener(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        IDevice value = connection.listener;
        exitState = 0;
        return value;
    }
    private static IAvbInputStream GetListenerStream(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        IAvbInputStream value = connection.Listener.GetInputStream(connection.Core.ListenerStreamIndex);
        exitState = 0;
        return value;
    }
    private static bool GetIsStreaming(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        bool value = connection.Core.IsConnected;
        exitState = 0;
        return value;
    }
    private static IAvbOutputStream GetTalkerStream(ref int nextState, ref int exitState, ref int finallyState, OnlineStreamConnection connection) {
        IAvbOutputStream value = connection.Talker.GetOutputStream(connection.Core.TalkerStreamIndex);
        exitState = 0;
        return value;
    }
    /// <summary>
    /// Only sets exitState to 3 and assigns no fields; the public constructor sets them.
    /// </summary>
    private static void Construct(ref int nextState, ref int exitState, ref int finallyState, ref object state, OnlineStreamConnection connection, StreamConnection coreConnection, IDevice listenerDevice, IDevice talkerDevice) {
        exitState = 3;
    }
}
