namespace ControllerServiceModel.MessageCenter
{
    /// <summary>
    /// A redundant entity whose number of AVB ports does not fit redundancy.
    /// </summary>
    public class EntityRedundancyNumberOfPortMismatchLog(ulong entityId) : MessageCenterLogWithEntity(entityId)
    {
        public override bool IsRemembered => false;
    }

    /// <summary>
    /// The entity refused the controller's registration for unsolicited notifications.
    /// </summary>
    public class EntitySubscribeToUnsolicitedResponsesFailedLog(ulong entityId) : MessageCenterLogWithEntity(entityId)
    {
        public override bool IsRemembered => false;
    }

    /// <summary>
    /// The entity is no longer handled as a Milan entity.
    /// </summary>
    public class EntityDowngradedToNonMilanLog(ulong entityId) : MessageCenterLogWithEntity(entityId)
    {
        public override bool IsRemembered => false;
    }
}
