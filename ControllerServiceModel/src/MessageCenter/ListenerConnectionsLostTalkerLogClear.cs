/*
 * Marks the end of lost-connection reporting for an entity with a one-off entry whose only lasting
 * effect is removing earlier summaries through FindLogsToClear.
 */
using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter
{
    public class ListenerConnectionsLostTalkerLogClear : MessageCenterLogWithEntity
    {
        public ListenerConnectionsLostTalkerLogClear(ulong entityId)
            : base(entityId)
        {
        }

        /// <summary>
        /// Removes every summary of lost connections, whichever entity raised it.
        /// </summary>
        public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
        {
            // The cast test also matches subclasses of the summary type.
            return list.Where(item => ((item as ListenerConnectionsLostTalkerLog) != null));
        }

        public override bool IsRemembered => false;
    }
}
