/*
 * A remembered per-entity entry; the sealed override stops subclasses changing that.
 */
namespace ControllerServiceModel.MessageCenter
{
    public class RedundancySameGptpGrandleaderLog : MessageCenterLogWithEntity
    {
        public RedundancySameGptpGrandleaderLog(ulong entityId)
            : base(entityId)
        {
        }

        public sealed override bool IsRemembered => true;
    }
}
