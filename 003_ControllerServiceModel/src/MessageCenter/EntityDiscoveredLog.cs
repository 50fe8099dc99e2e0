namespace ControllerServiceModel.MessageCenter
{
    public class EntityDiscoveredLog : MessageCenterLogWithEntity
    {
        public override bool IsRemembered => false;
    }
}
