/*
 * Builds a clearing entry for a listener stream that lost its talker connection. It copies the
 * talker endpoints from an earlier remembered set entry, so the clear names the same connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter
{
    public partial class ListenerConnectionLostTalkerClearLog : MessageCenterLogWithConnectionClear<ListenerConnectionLostTalkerSetLog>
    {
        public ListenerConnectionLostTalkerClearLog(UInt64 listenerEntityId, UInt16 listenerStreamIndex, UInt64 talkerEntityId, UInt16 talkerStreamIndex, UInt16 avbInterfaceIndex)
            : base(listenerEntityId, listenerStreamIndex, talkerEntityId, talkerStreamIndex, avbInterfaceIndex)
        {
        }

        /// <summary>
        /// Returns null when the list is null or holds no set entry for this listener entity and
        /// stream index. When several entries match, the first in list order supplies the talker
        /// entity, talker stream and AVB interface index.
        /// </summary>
        public static ListenerConnectionLostTalkerClearLog Init(IEnumerable<MessageCenterLog> list, UInt64 listenerEntityId, UInt16 listenerStreamIndex)
        {
            if (list == null)
                return null;

            var listenerStreamIndexes = new List<UInt16> { listenerStreamIndex };

            var matchingLog = MessageCenterLogWithConnectionClear<ListenerConnectionLostTalkerSetLog>
                .FindLogsMatchingListener(list, listenerEntityId, listenerStreamIndexes).FirstOrDefault();

            if (matchingLog == null)
                return null;

            return new ListenerConnectionLostTalkerClearLog(listenerEntityId, listenerStreamIndex,
                matchingLog.TalkerEntityId, matchingLog.TalkerStreamIndex, matchingLog.AvbInterfaceIndex);
        }
    }
}
