/*
 * Identifies one talker stream by entity and stream index, compared by value as a struct.
 */
namespace Model.Controller {
    public readonly record struct TalkerStreamId(EntityId EntityId, int StreamIndex);
}
