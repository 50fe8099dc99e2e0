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
        /// Clears every grandleader fault entry in the list, whatever entity raised it.
        /// </summary>
        public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
        {
            return list.Where(item => ((item as RedundancySameGptpGrandleaderLog) != null));
        }
        public override bool IsRemembered => false;
    }
}
