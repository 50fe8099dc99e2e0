/*
 * Turns the message center's gRPC notification stream into NotificationReceivedEventArgs events.
 * SetChannel builds the client that CreateEventStream and SetupDebugLogs both use, so it has to
 * run before either of them. HandleEvent maps each incoming notification's type onto
 * NotificationType, then picks a builder by the message packed in Parameters. Every builder
 * carries over the message id, timestamp and log level, then adds the fields its parameter message
 * holds. A notification that cannot be mapped, or that fails while being read, is dropped without
 * raising an event.
 */
using System.Diagnostics.CodeAnalysis;
using Communication.Dto.StreamConnection;
using Communication.Interfaces;
using Communication.Interfaces.MessageCenter;
using Communication.Interfaces.SystemId;
using Grpc.Core;
using Grpc.Net.Client;
using ElleLio.GRPC;
using MessageCenter = ElleLio.GRPC.MessageCenter;
using NotificationType = Communication.Interfaces.MessageCenter.NotificationType;

namespace GrpcAdapters;

/// <summary>
/// Defines a class that implements grpc message center adapter.
/// </summary>
public class GrpcMessageCenterAdapter : GrpcBaseAdapter<MessageCenterNotification,
    NotificationReceivedEventArgs>, IMessageCenterAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// Assigned only in SetChannel; SetupDebugLogs and CreateEventStream dereference it, so both
    /// require the channel to be set up first.
    /// </summary>
    private MessageCenter.MessageCenterClient _client;

    /// <inheritdoc />
    public void SetChannel(GrpcChannel channel)
    {
        // The check runs before the client is replaced, so if it throws, the existing client stays
        // in place.
        AssertNotRunning();
        // Every later call goes through this client, whether it opens the stream or sends a debug
        // log request.
        this._client = new MessageCenter.MessageCenterClient(channel);
    }

    /// <inheritdoc />
    protected override AsyncServerStreamingCall<MessageCenterNotification> CreateEventStream(CancellationToken token)
    {
        // An empty subscription asks for every message; the stream ends only on cancellation or
        // server close.
        return this._client.ObserveMessages(new MessageCenterSubscription(), cancellationToken: token);
    }

    /// <inheritdoc />
    protected override void HandleEvent(MessageCenterNotification notification)
    {
        // The catch below handles every failure in this handler by dropping the notification, so
        // no event is raised for it. Such failures include a MessageId or cleared id that
        // Guid.Parse rejects, an unknown log level in MapLogLevel, or an Unpack failure.
        try
        {
            // The parameter message packed in Parameters selects how the notification is read;
            // the notification type keeps its name, except the two connection-lost pairs that the
            // message center aggregates under its own names.
            var type = notification.Type switch
            {
                MessageCenterNotificationType.ListenerConnectionTalkerOfflineSet => NotificationType.StreamListenerConnectionLost,
                MessageCenterNotificationType.ListenerConnectionTalkerOfflineCleared => NotificationType.StreamListenerConnectionRestored,
                MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet => NotificationType.ListenerTalkerRedundantConnectionError,
                MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerClear => NotificationType.ListenerTalkerRedundantConnectionRestored,
                _ => Enum.TryParse(notification.Type.ToString(), out NotificationType sameName) ? sameName : (NotificationType?)null
            };
            // A missing Parameters message is only allowed for debug logs, which the next switch
            // handles before it checks for null.
            var parameters = notification.Parameters;
            // The arms are tried in order and the first match wins. A null type from the name
            // lookup yields no event. DebugSystemLog is built without reading Parameters. The
            // remaining types need a Parameters message whose packed type is one of the listed
            // descriptors, and any other packed message also yields no event. For example, a
            // notification whose type name has no NotificationType counterpart ends at the null
            // arm.
            var args = type switch
            {
                null => null,
                NotificationType.DebugSystemLog => this.CreateDebugSystemLog(notification),
                _ when parameters is null => null,
                _ when parameters.Is(MessageCenterParametersEntity.Descriptor) =>
                    this.CreateMessageCenterParametersEntity(notification, type.Value),
                _ when parameters.Is(MessageCenterParametersEntityWithText.Descriptor) =>
                    this.CreateMessageCenterEntityWithOptionalId(notification, type.Value),
                _ when parameters.Is(MessageCenterParametersStreams.Descriptor) =>
                    this.CreateMessageCenterParametersStreams(notification, type.Value),
                _ when parameters.Is(MessageCenterParametersStream.Descriptor) =>
                    this.CreateMessageCenterParametersStream(notification, type.Value),
                _ when parameters.Is(MessageCenterPerametersAvbIndex.Descriptor) =>
                    this.CreateMessageCenterParametersAvbInterface(notification, type.Value),
                _ when parameters.Is(MessageCenterParametersConnection.Descriptor) =>
                    this.CreateMessageCenterParameterConnection(notification, type.Value),
                _ when parameters.Is(MessageCenterParametersText.Descriptor) =>
                    this.CreateMessageCenterParameterText(notification, type.Value),
                _ when parameters.Is(MessageCenterParametersController.Descriptor) =>
                    this.CreateMessageCenterParameterController(notification, type.Value),
                _ when parameters.Is(MessageCenterParametersSystemId.Descriptor) =>
                    this.CreateMessageCenterWithSystemIdParameters(notification, type.Value),
                _ => null
            };

            // A null here means the type or parameter message was not recognised, so nothing is
            // raised.
            if (args != null)
            {
                this.OnEventReceived(args);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <inheritdoc />
    public Task SetupDebugLogs(bool enable)
        => this._client.SetupDebugLogsAsync(new SetupDebugLogsRequest {Enable = enable})
            .ResponseAsync;

    /// <summary>
    /// Each of the five known levels maps to the level of the same name. Any other value throws
    /// ArgumentOutOfRangeException, which HandleEvent's catch absorbs, so that notification is
    /// dropped.
    /// </summary>
    private NotificationLogLevel MapLogLevel(MessageCenterNotificationLogLevel logLevel)
    {
        return logLevel switch
        {
            MessageCenterNotificationLogLevel.Debug => NotificationLogLevel.Debug,
            MessageCenterNotificationLogLevel.Info => NotificationLogLevel.Info,
            MessageCenterNotificationLogLevel.Warning => NotificationLogLevel.Warning,
            MessageCenterNotificationLogLevel.Error => NotificationLogLevel.Error,
            MessageCenterNotificationLogLevel.Trace => NotificationLogLevel.Trace,
            _ => throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null)
        };
    }

    /// <summary>
    /// Debug log notifications carry only the id, timestamp, type and level. Parameters and cleared
    /// message ids are not read here.
    /// </summary>
    private NotificationReceivedEventArgs CreateDebugSystemLog(MessageCenterNotification notification)
    {
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), NotificationType.DebugSystemLog, MapLogLevel(notification.LogLevel));
    }

    /// <summary>
    /// Builds an event for a notification about one stream of one entity.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParametersStream(MessageCenterNotification notification,
        NotificationType type)
    {
        // HandleEvent has already checked the packed type with Is before calling any builder, so
        // this Unpack is reading the matching message.
        var parameters = notification.Parameters.Unpack<MessageCenterParametersStream>();
        // The single stream index is wrapped in a one-element list, so consumers read StreamIds
        // the same way as in the multi-stream case. Every cleared id is parsed as a Guid, and one
        // malformed entry throws and drops the whole notification.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            MasterKey = parameters.EntityId,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
            StreamIds = [parameters.StreamIndex]
        };
    }

    /// <summary>
    /// Builds an event for a notification about several streams of one entity.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParametersStreams(MessageCenterNotification notification,
        NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersStreams>();
        // The repeated stream indexes are copied into a new list, which is empty when the message
        // lists none.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            MasterKey = parameters.EntityId,
            StreamIds = parameters.StreamIndexes.ToList(),
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList()
        };
    }

    /// <summary>
    /// Builds an event for a notification about an AVB interface.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParametersAvbInterface(
        MessageCenterNotification notification, NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterPerametersAvbIndex>();
        // Here the MasterKey comes from the message's UniqueIdentifier field rather than an
        // EntityId field.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            MasterKey = parameters.UniqueIdentifier,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
            AvbInterfaceIndex = parameters.AvbInterfaceIndex
        };
    }

    /// <summary>
    /// Builds an event for a notification that names only an entity.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParametersEntity(MessageCenterNotification notification,
        NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersEntity>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            MasterKey = parameters.EntityId,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// Builds an event for a notification about a connection between a listener and a talker.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParameterConnection(MessageCenterNotification notification,
        NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersConnection>();
        // The listener side is the MasterKey and supplies the AVB interface index. In the default
        // unchecked context, the ushort casts keep only the low 16 bits of each stream index, so
        // 70000 would become 4464. The connection type is set to Unknown because the parameter
        // message does not carry one.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            MasterKey = parameters.ListenerEntityId,
            StreamConnection = new StreamConnectionDto(
                parameters.ListenerEntityId,
                (ushort)parameters.ListenerStreamIndex,
                parameters.TalkerEntityId,
                (ushort)parameters.TalkerStreamIndex,
                StreamConnectionTypeDto.Unknown),
            AvbInterfaceIndex = parameters.ListenerAvbIndex,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// Builds an event for a notification about a system id.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterWithSystemIdParameters(MessageCenterNotification notification, NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersSystemId>();
        // Only the system id and its name are set, and MasterKey is left unset because this
        // parameter message has no entity.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            SystemId = new AvailableSystemIdDto(parameters.SystemId, parameters.SystemName),
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// Builds an event for a notification about a controller.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParameterController(MessageCenterNotification notification, NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersController>();
        // The controller's name, group and total controller count are copied directly next to the
        // entity key.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            MasterKey = parameters.EntityId,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
            ControllerName = parameters.Name,
            ControllerGroup = parameters.Group,
            ControllerCount = parameters.TotalControllersCount
        };
    }

    /// <summary>
    /// Builds an event for a notification that carries only text.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParameterText(MessageCenterNotification notification, NotificationType type)
    {
        var content = notification.Parameters.Unpack<MessageCenterParametersText>();
        // The event has text and cleared ids but no MasterKey, because a plain text message names
        // no entity.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            Message = content.Text,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// Builds an event for a notification with text and an entity id that may be absent.
    /// </summary>
    private NotificationReceivedEventArgs?
        CreateMessageCenterEntityWithOptionalId(MessageCenterNotification notification, NotificationType type)
    {
        var content = notification.Parameters.Unpack<MessageCenterParametersEntityWithText>();
        // An EntityId equal to its type's default, which is what protobuf yields for an unset
        // scalar field, is treated as absent and gives a null MasterKey. In that case only the
        // text identifies what the notification concerns.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            Message = content.Text,
            MasterKey = content.EntityId != default ? content.EntityId : null,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList()
        };
    }
}
