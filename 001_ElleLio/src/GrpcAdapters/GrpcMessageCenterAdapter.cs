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
        // The client must not be swapped while a stream is running, since the active call belongs
        // to the old channel.
        AssertNotRunning();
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
        // Any exception while mapping a notification is swallowed, so one malformed message (bad
        // Guid text, wrong packed parameter type, unknown log level) is dropped without raising an
        // event or stopping the stream.
        try
        {
            // Each notification type selects the parameter message its Parameters field is
            // unpacked as; Unpack throws when the packed type does not match, which the catch
            // below absorbs.
            var args = notification.Type switch
            {
                MessageCenterNotificationType.ACL =>
                    this.CreateMessageCenterParametersEntity(notification, NotificationType.ACL),
                MessageCenterNotificationType.Adl =>
                    this.CreateMessageCenterParametersEntity(notification, NotificationType.Adl),
                MessageCenterNotificationType.BcsCertainty =>
                    this.CreateMessageCenterParametersEntity(notification, NotificationType.BcsCertainty),
                MessageCenterNotificationType.Channel =>
                    this.CreateMessageCenterParametersEntity(notification, NotificationType.Channel),
                MessageCenterNotificationType.ControllerIdentify =>
                    this.CreateMessageCenterParametersEntity(notification, NotificationType.ControllerIdentify),
                MessageCenterNotificationType.Partition =>
                    this.CreateMessageCenterParametersEntity(notification, NotificationType.Partition),
                MessageCenterNotificationType.Propagation =>
                    this.CreateMessageCenterParametersEntity(notification, NotificationType.Propagation),
                MessageCenterNotificationType.Resource =>
                    this.CreateMessageCenterEntityWithOptionalId(notification),
                MessageCenterNotificationType.RunningStreams =>
                    this.CreateMessageCenterParametersStreams(notification, NotificationType.RunningStreams),
                MessageCenterNotificationType.BcsSoftware =>
                    this.CreateMessageCenterParametersAvbInterface(notification, NotificationType.BcsSoftware),
                MessageCenterNotificationType.BcsHardware =>
                    this.CreateMessageCenterParametersAvbInterface(notification, NotificationType.BcsHardware),
                MessageCenterNotificationType.MediaClock =>
                    this.CreateMessageCenterParametersAvbInterface(notification, NotificationType.MediaClock),
                MessageCenterNotificationType.MilanMcs =>
                    this.CreateMessageCenterParametersAvbInterface(notification, NotificationType.MilanMcs),
                MessageCenterNotificationType.StreamConnect =>
                    this.CreateMessageCenterParameterConnection(notification, NotificationType.StreamConnect),
                MessageCenterNotificationType.StreamDisconnect =>
                    this.CreateMessageCenterParameterConnection(notification, NotificationType.StreamDisconnect),
                MessageCenterNotificationType.SendStreamData =>
                    this.CreateMessageCenterParameterConnection(notification, NotificationType.SendStreamData),
                MessageCenterNotificationType.StreamProperties =>
                    this.CreateMessageCenterParameterConnection(notification, NotificationType.StreamProperties),
                MessageCenterNotificationType.StreamData =>
                    this.CreateMessageCenterParameterConnection(notification, NotificationType.StreamData),
                MessageCenterNotificationType.DeviceUniqueId =>
                    this.CreateMessageCenterParameterConnection(notification, NotificationType.DeviceUniqueId),
                MessageCenterNotificationType.Connection =>
                    this.CreateMessageCenterParameterConnection(notification, NotificationType.Connection),
                MessageCenterNotificationType.MasterConfigCode =>
                    this.CreateMessageCenterParameterText(notification, NotificationType.MasterConfigCode),
                MessageCenterNotificationType.Identification =>
                    this.CreateMessageCenterParameterText(notification, NotificationType.Identification),
                MessageCenterNotificationType.TrComAutonomy =>
                    this.CreateMessageCenterParametersStream(notification, NotificationType.TrComAutonomy),
                MessageCenterNotificationType.Stream =>
                    this.CreateMessageCenterParametersStream(notification, NotificationType.Stream),
                MessageCenterNotificationType.MilanVersion =>
                    this.CreateMessageCenterParameterController(notification, NotificationType.MilanVersion),
                MessageCenterNotificationType.DualNode =>
                    this.CreateMessageCenterParameterController(notification, NotificationType.DualNode),
                MessageCenterNotificationType.SystemIdAvailable =>
                    this.CreateMessageCenterWithSystemIdParameters(notification, NotificationType.SystemIdAvailable),
                MessageCenterNotificationType.SystemIdMismatch =>
                    this.CreateMessageCenterWithSystemIdParameters(notification, NotificationType.SystemIdMismatch),
                MessageCenterNotificationType.DebugSystemLog => this.CreateDebugSystemLog(notification),
                _ => null
            };

            // Types with no mapping yield null and raise no event.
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
    /// Maps the wire severity onto the application severity. Any value outside the five known
    /// levels, including an unset or newer one, throws, so that notification is dropped.
    /// </summary>
    private NotificationLogLevel MapLogLevel(MessageCenterNotificationLogLevel logLevel)
    {
        return logLevel switch
        {
            MessageCenterNotificationLogLevel.Debug => NotificationLogLevel.Debug,
            MessageCenterNotificationLogLevel.Info => NotificationLogLevel.Info,
            MessageCenterNotificationLogLevel.Warning => NotificationLogLevel.Warning,
            MessageCenterNotificationLogLevel.Error => NotificationLogLevel.Error,
            MessageCenterNotificationLogLevel.Critical => NotificationLogLevel.Critical,
            _ => throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null)
        };
    }

    /// <summary>
    /// Debug log entries carry only id, time and severity; their Parameters are not read, so they
    /// may be empty.
    /// </summary>
    private NotificationReceivedEventArgs CreateDebugSystemLog(MessageCenterNotification notification)
    {
        // MessageId must be Guid text; Guid.Parse throws otherwise and the message is dropped.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), NotificationType.DebugSystemLog, MapLogLevel(notification.LogLevel));
    }

    /// <summary>
    /// Single-stream parameters are wrapped into a one-element list so consumers read StreamIndexes
    /// the same way as for multi-stream notifications.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParametersStream(MessageCenterNotification notification,
        NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersStream>();
        // Every factory parses each cleared id as a Guid; one malformed entry fails the whole
        // notification.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            EntityId = parameters.EntityId,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
            StreamIndexes = [parameters.StreamIndex]
        };
    }

    /// <summary>
    /// Used for notifications that name several streams of one entity; an empty index list gives an
    /// empty StreamIndexes.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParametersStreams(MessageCenterNotification notification,
        NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersStreams>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            EntityId = parameters.EntityId,
            StreamIndexes = parameters.StreamIndexes.ToList(),
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList()
        };
    }

    /// <summary>
    /// Interface-level notifications identify the device through UniqueIdentifier rather than
    /// EntityId.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParametersAvbInterface(
        MessageCenterNotification notification, NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterPerametersAvbIndex>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            EntityId = parameters.UniqueIdentifier,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
            AvbInterfaceIndex = parameters.AvbInterfaceIndex
        };
    }

    private NotificationReceivedEventArgs CreateMessageCenterParametersEntity(MessageCenterNotification notification,
        NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersEntity>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            EntityId = parameters.EntityId,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// Connection notifications are reported from the listener side: EntityId and AvbInterfaceIndex
    /// are the listener's, while the talker appears only inside Connection.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParameterConnection(MessageCenterNotification notification,
        NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersConnection>();
        // Stream indexes are cast to ushort without a check, so wider values are truncated, for
        // example 65537 becomes 1.
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            EntityId = parameters.ListenerEntityId,
            Connection = new StreamConnectionDto(
                parameters.ListenerEntityId,
                (ushort)parameters.ListenerStreamIndex,
                parameters.TalkerEntityId,
                (ushort)parameters.TalkerStreamIndex,
                StreamConnectionTypeDto.AVB),
            AvbInterfaceIndex = parameters.ListenerAvbIndex,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// System id notifications carry no entity id; the id and name are reported together as one
    /// available system id.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterWithSystemIdParameters(MessageCenterNotification notification, NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersSystemId>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            SystemId = new AvailableSystemIdDto(parameters.SystemId, parameters.SystemName),
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// Controller notifications add the controller's name, group and the total number of
    /// controllers the server reports.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParameterController(MessageCenterNotification notification, NotificationType type)
    {
        var parameters = notification.Parameters.Unpack<MessageCenterParametersController>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            EntityId = parameters.EntityId,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
            ControllerName = parameters.Name,
            ControllerGroup = parameters.Group,
            ControllerCount = parameters.TotalControllersCount
        };
    }

    /// <summary>
    /// Text notifications carry only free text and no entity id.
    /// </summary>
    private NotificationReceivedEventArgs CreateMessageCenterParameterText(MessageCenterNotification notification, NotificationType type)
    {
        var content = notification.Parameters.Unpack<MessageCenterParametersText>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), type, MapLogLevel(notification.LogLevel))
        {
            Text = content.Text,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList(),
        };
    }

    /// <summary>
    /// Always returns an event; the nullable return only matches the switch's other null arm.
    /// </summary>
    private NotificationReceivedEventArgs?
        CreateMessageCenterEntityWithOptionalId(MessageCenterNotification notification)
    {
        var content = notification.Parameters.Unpack<MessageCenterParametersEntityWithText>();
        return new NotificationReceivedEventArgs(Guid.Parse(notification.MessageId),
            notification.Timestamp.ToDateTimeOffset(), NotificationType.Resource, MapLogLevel(notification.LogLevel))
        {
            Text = content.Text,
            EntityId = content.EntityId != default ? content.EntityId : null,
            ClearedMessageIds = notification.ClearedMessagesId.Select(Guid.Parse).ToList()
        };
    }
}
