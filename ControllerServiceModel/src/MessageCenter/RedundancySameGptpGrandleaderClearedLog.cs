/*
 * Records that an entity's redundancy grandleader fault has ended, as a one-off entry that removes
 * earlier fault entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter
{
    public class RedundancySameGptpGrandleaderClearedLog : MessageCenterLogWithEntity
    {
        public RedundancySameGptpGrandleaderClearedLog(ulong entityId)
            : base(entityId)
        {
        }

        /// <summary>
        /// Clears the grandleader fault entries of the same entity.
        /// </summary>
        public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
        {
            // Matching EntityId leaves other entities' faults listed; with no match the sequence
            // is empty.
            return list.Where(item => item is RedundancySameGptpGrandleaderLog log && log.EntityId == EntityId);
        }
        public override bool IsRemembered => false;
    }
}
