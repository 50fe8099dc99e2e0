namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// A command was refused because another controller holds the entity's lock.
    /// </summary>
    public class EntityLockedByOtherControllerException : AvdeccControllerException
    {
        public EntityLockedByOtherControllerException(ulong entityId)
            : base($"Entity 0x{entityId:X16} is locked by another controller.")
        {
            EntityId = entityId;
        }

        public ulong EntityId { get; }
    }
}
