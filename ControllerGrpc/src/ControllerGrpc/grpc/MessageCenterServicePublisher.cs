/*
 * Filters message-center notifications per subscriber before handing them to the base publisher.
 * Debug system-log notifications are dropped for any observer context whose debug logs are off;
 * everything else passes through unchanged.
 */
#region Using Directives

using System.Linq;
using ControllerGrpc.grpc;
using ControllerServiceModel;
using Google.Protobuf;
using Grpc.Core;
using ElleLio.GRPC;

#endregion

namespace ControllerGrpc.grpc;
public class MessageCenterServicePublisher : Publisher<MessageCenterNotification>
{
    public MessageCenterObserverContext? GetObserverContext(ServerCallContext baseContext)
    {
        // Matches on the gRPC peer string, so the first registered observer from that peer wins.
        // The result is null if none matches or if the match is not a
        // MessageCenterObserverContext.
        MessageCenterObserverContext? observerContext = _observers.FirstOrDefault(observer => observer.ServerCallContext.Peer == baseContext.Peer) as MessageCenterObserverContext;
        return observerContext;
    }

    public override void Publish(PublishEvent<MessageCenterNotification> message)
    {
        if(message.observerContext is MessageCenterObserverContext observerContext)
        {
            // Contexts of any other type skip this check and receive debug messages too.
            if(IsDebugMessage(message.@event) && !observerContext.DebugLogsEnabled)
            {
                return;
            }
        }
        base.Publish(message);
    }

    private static bool IsDebugMessage(MessageCenterNotification notification)
    {
        return notification.Type == MessageCenterNotificationType.DebugSystemLog;
    }
}
