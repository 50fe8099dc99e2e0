/*
 * A remembered per-entity entry that holds a collection of connection counts, stored as the
 * reference passed in and not copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.MessageCenter
{
    public class ListenerConnectionsLostTalkerLog : MessageCenterLogWithEntity
    {
        readonly ICollection<UInt32> _connectionCounts;

        public ICollection<UInt32> ConnectionCounts => _connectionCounts;

        public ListenerConnectionsLostTalkerLog(ulong entityId, ICollection<UInt32> connectionCounts)
            : base(entityId)
        {
            _connectionCounts = connectionCounts;
        }

        /// <summary>
        /// Selects every entry of this type in the list for clearing, whatever its entity id, so a
        /// new one clears all earlier ones.
        /// </summary>
        public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
        {
            return list.Where(item => ((item as ListenerConnectionsLostTalkerLog) != null));
        }

        public override bool IsRemembered => true;
    }
}
