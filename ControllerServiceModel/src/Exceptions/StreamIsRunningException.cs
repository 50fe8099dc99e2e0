namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// The entity refused the command because the stream is running.
    /// </summary>
    public class StreamIsRunningException : AvdeccControllerException
    {
        public StreamIsRunningException(ulong entityId)
            : base($"A stream of entity 0x{entityId:X16} is running.")
        {
            EntityId = entityId;
        }

        public ulong EntityId { get; }
    }
}
