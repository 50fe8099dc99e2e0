using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.MessageCenter
{
    /// <summary>
    /// Remembered entry for a lost redundant connection, also holding the affected stream.
    /// </summary>
    public class ListenerRedundantConnectionLostTalkerSetLog : MessageCenterLogWithConnection
    {
        readonly IAvdeccStream _stream;

        public IAvdeccStream Stream => _stream;

        public override bool IsRemembered => true;
    }
}
