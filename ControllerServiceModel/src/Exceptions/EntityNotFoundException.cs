namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// The entity is not discovered (by any controller, or by the one given).
    /// </summary>
    public class EntityNotFoundException : AvdeccControllerException
    {
        public EntityNotFoundException(ulong entityId, ulong? controllerId = null)
            : base(controllerId is null
                ? $"Entity 0x{entityId:X16} not found."
                : $"Entity 0x{entityId:X16} not found on controller 0x{controllerId:X16}.")
        {
            EntityId = entityId;
            ControllerId = controllerId;
        }

        public ulong EntityId { get; }

        public ulong? ControllerId { get; }
    }
}
