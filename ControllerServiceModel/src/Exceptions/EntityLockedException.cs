/*
 * Holds the id of the locked entity and the controller that holds the lock, and formats both ids
 * as sixteen hex digits in the message.
 */
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// The entity is locked by another controller, which is given.
    /// </summary>
    public class EntityLockedException : AvdeccControllerException
    {
        /// <summary>
        /// owningController must not be null, because its EntityId is read while the message is
        /// built.
        /// </summary>
        public EntityLockedException(ulong entityId, AvdeccController owningController)
            : base($"Entity 0x{entityId:X16} is locked by controller 0x{owningController.EntityId:X16}.")
        {
            EntityId = entityId;
            OwningController = owningController;
        }

        public ulong EntityId { get; }

        public AvdeccController OwningController { get; }
    }
}
