namespace ControllerService
{
    public partial class ConnectChannelBasedOperation
    {
    }
}
