/*
 * A remembered entry recording a listener stream's lost talker connection; its clear entry later
 * finds it by listener entity and stream index.
 */
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.MessageCenter
{
    public class ListenerConnectionLostTalkerSetLog : MessageCenterLogWithConnection
    {
        public ListenerConnectionLostTalkerSetLog(IAvdeccConnection connection, ushort? avbInterfaceIndex)
            : base(connection, avbInterfaceIndex)
        {
        }

        public override bool IsRemembered => true;
    }
}
