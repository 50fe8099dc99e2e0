/*
 * Reports a new name for one stream of one entity, identified by entity id and a ushort stream
 * index. The two sealed subclasses add no data and only forward their primary-constructor
 * arguments to the base. A handler therefore tells an input-stream rename from an output-stream
 * rename by the runtime type alone.
 */
using Model.Controller;
using Model.StreamInfo;
namespace Model.StreamInfo;
public class StreamNameUpdatedEventArgs : EventArgs {
    private readonly EntityId entityId;
    private readonly ushort streamIndex;
    private readonly string name;
    public StreamNameUpdatedEventArgs(EntityId entityId, ushort streamIndex, string name) {
        this.entityId = entityId;
        this.streamIndex = streamIndex;
        this.name = name;
    }
    public EntityId EntityId => entityId;
    public ushort StreamIndex => streamIndex;
    public string Name => name;
    /// <summary>
    /// Each private getter returns one field and sets exitState to 0.
    /// </summary>
    private static ushort GetStreamIndex(ref int nextState, ref int exitState, ref int finallyState, StreamNameUpdatedEventArgs args) {
        ushort value = args.streamIndex;
        exitState = 0;
        return value;
    }
    private static EntityId GetEntityId(ref int nextState, ref int exitState, ref int finallyState, StreamNameUpdatedEventArgs args) {
        EntityId value = args.entityId;
        exitState = 0;
        return value;
    }
    private static string GetName(ref int nextState, ref int exitState, ref int finallyState, StreamNameUpdatedEventArgs args) {
        string value = args.name;
        exitState = 0;
        return value;
    }
}
public sealed class InputStreamNameUpdatedEventArgs(EntityId entityId, ushort streamIndex, string name)
    : StreamNameUpdatedEventArgs(entityId, streamIndex, name) {
}
public sealed class OutputStreamNameUpdatedEventArgs(EntityId entityId, ushort streamIndex, string name)
    : StreamNameUpdatedEventArgs(entityId, streamIndex, name) {
}
