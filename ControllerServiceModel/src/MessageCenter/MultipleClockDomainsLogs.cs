using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter
{
    /// <summary>
    /// The devices of a device system are in more than one clock domain; remembered until a
    /// MultipleClockDomainsErrorCleared for the same system.
    /// </summary>
    public class MultipleClockDomainsError(ulong systemId, string systemName) : MessageCenterLog
    {
        public ulong SystemId { get; } = systemId;

        public string SystemName { get; } = systemName;

        public override bool IsRemembered => true;
    }

    public class MultipleClockDomainsErrorCleared(ulong systemId, string systemName) : MessageCenterLog
    {
        public ulong SystemId { get; } = systemId;

        public string SystemName { get; } = systemName;

        public override bool IsRemembered => false;

        public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
        {
            return list.Where(item => item is MultipleClockDomainsError error && error.SystemId == SystemId);
        }
    }
}
