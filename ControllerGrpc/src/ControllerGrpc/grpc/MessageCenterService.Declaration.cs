using Google.Protobuf;
using Grpc.Core;
using ElleLio.GRPC;

using System.Runtime.CompilerServices;

using ControllerServiceModel.MessageCenter;

namespace ControllerGrpc.grpc;

public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
}
