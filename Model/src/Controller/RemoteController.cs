/*
 * Represents a remote controller solely by its entity id, compared by value.
 */
namespace Model.Controller { 
    public record RemoteController(EntityId EntityId);
}
