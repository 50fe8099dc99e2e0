namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// An operation on the entity got no answer in time.
    /// </summary>
    public class AvdeccOperationTimeoutException : AvdeccControllerException
    {
        public AvdeccOperationTimeoutException(ulong entityId)
            : base($"Operation on entity 0x{entityId:X16} timed out.")
        {
            EntityId = entityId;
        }

        public ulong EntityId { get; }
    }
}
