/*
 * Turns capture-library-version and debug-system log entries into message center notifications:
 * the first becomes a one-item list at Info level, the second a single notification at Trace
 * level.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using ControllerServiceModel.MessageCenter;

namespace ControllerGrpc.grpc;

public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
		private List<MessageCenterNotification> ConvertCaptureLibraryVersionLog(CaptureLibraryVersionLog captureLibraryVersionLog)
		{
			var notifications = new List<MessageCenterNotification>(1);
			// SetCount gives the list its single slot so the span below has length one; without
			// it, indexing destination[0] would throw.
			CollectionsMarshal.SetCount(notifications, 1);
			var destination = CollectionsMarshal.AsSpan(notifications);
			destination[0] = CreateMessageCenterLogWithText(captureLibraryVersionLog, MessageCenterNotificationType.CaptureLibraryVersion, MessageCenterNotificationLogLevel.Info);
			return notifications;
		}

		private MessageCenterNotification ConvertDebugSystemLogToNotification(DebugSystemLog debugSystemLog, MessageCenterParametersEntityWithText parameters)
		{
			// Any.Pack wraps the parameters together with their protobuf type URL before handing
			// them to Build.
			return Build(debugSystemLog, MessageCenterNotificationType.DebugSystemLog, MessageCenterNotificationLogLevel.Trace, Any.Pack(parameters));
		}
}
