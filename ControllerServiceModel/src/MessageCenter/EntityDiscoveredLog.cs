/*
 * Logs an entity's discovery as a one-off entry that never stays listed.
 */
namespace ControllerServiceModel.MessageCenter
{
    public class EntityDiscoveredLog : MessageCenterLogWithEntity
    {
        public EntityDiscoveredLog(ulong entityId)
            : base(entityId)
        {
        }

        public override bool IsRemembered => false;
    }
}
