using ControllerGrpc.grpc;
using ElleLio.GRPC;
using Grpc.Core;

namespace ControllerGrpc.grpc
{
    /// <summary>
    /// Binds the shared observer context to message center notifications, so subscribers receive
    /// only that type.
    /// </summary>
    public class MessageCenterObserverContext(IServerStreamWriter<MessageCenterNotification> stream, ServerCallContext serverCallContext)
        : ObserverContext<MessageCenterNotification>(stream, serverCallContext)
    {
        /// <summary>
        /// Off until the client asks for debug logs.
        /// </summary>
        public bool DebugLogsEnabled { get; set; }
    }
}
