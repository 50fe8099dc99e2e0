using ControllerGrpc.grpc;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    /// <summary>
    /// Binds the shared observer context to message center notifications, so subscribers receive
    /// only that type.
    /// </summary>
    public class MessageCenterObserverContext : ObserverContext<MessageCenterNotification> {}
}
