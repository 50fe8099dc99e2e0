/*
 * The base for entries that clear remembered connection entries of type T. A clear matches earlier
 * T entries by listener entity and stream index only, ignoring the talker and the interface index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter
{
    public abstract class MessageCenterLogWithConnectionClear<T> : MessageCenterLogWithConnection
        where T : MessageCenterLogWithConnection
    {
        protected MessageCenterLogWithConnectionClear(UInt64 listenerEntityId, UInt16 listenerStreamIndex, UInt64 talkerEntityId, UInt16 talkerStreamIndex, UInt16 avbInterfaceIndex)
            : base(listenerEntityId, listenerStreamIndex, talkerEntityId, talkerStreamIndex, avbInterfaceIndex)
        {
        }

        public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
        {
            return MessageCenterLogWithConnectionClear<T>
                .FindLogsMatchingListener(list, ListenerEntityId, new List<UInt16> { ListenerStreamIndex });
        }

        /// <summary>
        /// Keeps entries of type T that have the same listener entity id and a stream index in the
        /// given list. For entity 0x10 and indexes {2}, a T entry for entity 0x10, stream 3 is
        /// skipped. Filtering is deferred until the result is enumerated.
        /// </summary>
        protected static IEnumerable<T> FindLogsMatchingListener(IEnumerable<MessageCenterLog> list, UInt64 listenerEntityId, List<UInt16> listenerStreamIndexes)
        {
            return list.Where(item =>
                {
                    var talkerLostLog = item as T;
                    if (talkerLostLog == null)
                        return false;
                    if (talkerLostLog.ListenerEntityId != listenerEntityId)
                        return false;
                    return listenerStreamIndexes.Contains(talkerLostLog.ListenerStreamIndex);
                })
                .Select(item => item as T);
        }

        public override bool IsRemembered => false;
    }
}
