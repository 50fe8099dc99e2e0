namespace ControllerServiceModel.MessageCenter
{
    /// <summary>
    /// A debug message of the controller service, about an entity or about none.
    /// </summary>
    public class DebugSystemLog : MessageCenterLogWithText
    {
        public DebugSystemLog(string message)
            : base(message)
        {
        }

        public DebugSystemLog(ulong entityId, string message)
            : base(message)
        {
            EntityId = entityId;
        }

        public ulong? EntityId { get; }

        public override bool IsRemembered => false;
    }

    /// <summary>
    /// The version of the capture library in use.
    /// </summary>
    public class CaptureLibraryVersionLog(string version) : MessageCenterLogWithText(version)
    {
        public override bool IsRemembered => false;
    }

    /// <summary>
    /// A message about the network interfaces of the controller.
    /// </summary>
    public class NetworkInterfaceLog(string text) : MessageCenterLogWithText(text)
    {
        public override bool IsRemembered => false;
    }
}
