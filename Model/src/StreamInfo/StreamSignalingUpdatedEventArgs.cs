/*
 * Carries a signaling update for one stream: the entity id as a raw ulong rather than an EntityId,
 * a ushort stream index, and a read-only map from ushort keys to bool flags. The fields can be
 * read only through the private static getters, each of which sets exitState to 0.
 */
namespace Model.StreamInfo;
public class StreamSignalingUpdatedEventArgs : EventArgs {
    private readonly ulong entityId;
    private readonly ushort streamIndex;
    private readonly IReadOnlyDictionary<ushort, bool> signals;
    private static ushort GetStreamIndex(ref int nextState, ref int exitState, ref int finallyState, StreamSignalingUpdatedEventArgs args) {
        ushort value = args.streamIndex;
        exitState = 0;
        return value;
    }
    private static IReadOnlyDictionary<ushort, bool> GetSignals(ref int nextState, ref int exitState, ref int finallyState, StreamSignalingUpdatedEventArgs args) {
        IReadOnlyDictionary<ushort, bool> value = args.signals;
        exitState = 0;
        return value;
    }
    private static ulong GetEntityId(ref int nextState, ref int exitState, ref int finallyState, StreamSignalingUpdatedEventArgs args) {
        ulong value = args.entityId;
        exitState = 0;
        return value;
    }
}
