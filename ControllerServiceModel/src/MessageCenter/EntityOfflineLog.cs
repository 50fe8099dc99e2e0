using System;

namespace ControllerServiceModel.MessageCenter
{
    /// <summary>
    /// Marks a device going offline; the two flags record whether it was streaming audio or CRF as
    /// a talker.
    /// </summary>
    public class EntityOfflineLog : MessageCenterLogWithEntity
    {
        public EntityOfflineLog(ulong entityId)
            : base(entityId)
        {
        }

        readonly Boolean _redundantEntityFailover;
        readonly Boolean _redundantEntityTakeover;

        public Boolean WasStreamingAudio
        {
            get => _redundantEntityFailover;
            init => _redundantEntityFailover = value;
        }

        public Boolean WasStreamingCRF
        {
            get => _redundantEntityTakeover;
            init => _redundantEntityTakeover = value;
        }

        public override bool IsRemembered => false;
    }
}
