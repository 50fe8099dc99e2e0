/*
 * Identifies one listener stream by entity and stream index; value equality lets it serve as a
 * key.
 */
namespace Model.Controller {
    public readonly record struct ListenerStreamId(EntityId EntityId, int StreamIndex);
}
