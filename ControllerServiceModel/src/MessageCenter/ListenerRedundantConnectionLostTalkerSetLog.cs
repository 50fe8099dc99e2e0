/*
 * A remembered entry for a lost connection on a redundant listener stream. The AVB interface index
 * is read from listenerStream before it is stored, so that argument can't be null.
 */
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.MessageCenter
{
    public class ListenerRedundantConnectionLostTalkerSetLog : MessageCenterLogWithConnection
    {
        readonly IAvdeccStream _stream;

        public IAvdeccStream ListenerStream => _stream;

        public ListenerRedundantConnectionLostTalkerSetLog(IAvdeccConnection connection, IAvdeccStream listenerStream)
            : base(connection, listenerStream.AvbInterfaceIndex)
        {
            _stream = listenerStream;
        }

        public override bool IsRemembered => true;
    }
}
