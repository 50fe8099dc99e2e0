using System;

namespace ControllerServiceModel.MessageCenter
{
    /// <summary>
    /// Marks a device going offline; the two flags record whether redundancy failover or takeover
    /// was involved.
    /// </summary>
    public class EntityOfflineLog : MessageCenterLogWithEntity
    {
        readonly Boolean _redundantEntityFailover;
        readonly Boolean _redundantEntityTakeover;

        public Boolean RedundantEntityFailover
        {
            get => _redundantEntityFailover;
            init => _redundantEntityFailover = value;
        }

        public Boolean RedundantEntityTakeover
        {
            get => _redundantEntityTakeover;
            init => _redundantEntityTakeover = value;
        }

        public override bool IsRemembered => false;
    }
}
