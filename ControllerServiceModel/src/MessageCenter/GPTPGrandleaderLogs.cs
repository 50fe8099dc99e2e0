using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter
{
    /// <summary>
    /// The gPTP grandleader seen on an AVB interface of the entity changed.
    /// </summary>
    public class GPTPGrandleaderChanged(ulong entityId, ushort avbInterfaceIndex) : MessageCenterLogWithEntity(entityId)
    {
        public ushort AvbInterfaceIndex { get; } = avbInterfaceIndex;

        public override bool IsRemembered => false;
    }

    /// <summary>
    /// The gPTP grandleader seen on an AVB interface of the entity changes too often.
    /// </summary>
    public class GPTPGrandleaderIsNotStable(ulong entityId, ushort avbInterfaceIndex) : MessageCenterLogWithEntity(entityId)
    {
        public ushort AvbInterfaceIndex { get; } = avbInterfaceIndex;

        public override bool IsRemembered => false;
    }

    /// <summary>
    /// Entities on the network see more than one gPTP grandleader through the AVB interface index;
    /// remembered until a MultipleGPTPGrandleadersClear for the same index.
    /// </summary>
    public class MultipleGPTPGrandleadersSet(ushort avbInterfaceIndex) : MessageCenterLog
    {
        public ushort AvbInterfaceIndex { get; } = avbInterfaceIndex;

        public override bool IsRemembered => true;
    }

    public class MultipleGPTPGrandleadersClear(ushort avbInterfaceIndex) : MessageCenterLog
    {
        public ushort AvbInterfaceIndex { get; } = avbInterfaceIndex;

        public override bool IsRemembered => false;

        public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
        {
            return list.Where(item => item is MultipleGPTPGrandleadersSet set && set.AvbInterfaceIndex == AvbInterfaceIndex);
        }
    }
}
