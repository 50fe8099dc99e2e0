/*
 * Drives a MessageCenterService through a faked message-center adapter, raising controller
 * notifications and checking the messages the service keeps in Messages. The tests cover how
 * connection losses and redundant-connection errors are grouped and cleared, the debug-log switch
 * and the CSV export. The service is started in the constructor, so every notification raised
 * afterwards reaches it.
 */
using Communication.Dto.StreamConnection;
using Communication.Interfaces.MessageCenter;
using Model.Analytics;
using Model.Controller;
using Model.MessageCenter;
using Xunit;

namespace Tests.Model;

/// <summary>
/// The event log: notifications from the controller become messages; connection losses are
/// grouped per listener and talker; trace messages only with debug logs on.
/// </summary>
public class MessageCenterServiceTests
{
    private readonly Fake<IMessageCenterAdapter> _adapter = Fake<IMessageCenterAdapter>.Create();
    private readonly MessageCenterService _service;

    public MessageCenterServiceTests()
    {
        _service = new MessageCenterService(_adapter.Object, new LogAnalyticsService());
        _service.Start();
    }

    /// <summary>
    /// Every notification names the same pair, listener 0x1 and talker 0x2 on talker stream 0; only
    /// the listener stream varies, which lets a test tell losses of one pair apart. The returned id
    /// is the notification's, for matching against the message.
    /// </summary>
    private Guid Notify(NotificationType type, NotificationLogLevel level = NotificationLogLevel.Info, ushort listenerStream = 0,
        ulong? entity = null, string? text = null)
    {
        var id = Guid.NewGuid();
        _adapter.Raise("EventReceived", new NotificationReceivedEventArgs(id, DateTimeOffset.Now, type, level)
        {
            MasterKey = entity,
            Message = text,
            StreamConnection = new StreamConnectionDto(0x1, listenerStream, 0x2, 0, StreamConnectionTypeDto.Audio),
        });
        return id;
    }

    [Fact]
    public void NotificationBecomesAMessage()
    {
        var received = new List<LogMessage>();
        _service.MessageReceived += (_, e) => received.Add(e.Message);

        var id = Notify(NotificationType.StreamConnect, entity: 0x5, text: "connected");

        var message = Assert.Single(_service.Messages);
        // The MessageReceived event hands out the very message that is stored.
        Assert.Same(message, Assert.Single(received));
        Assert.Equal(id, message.MessageId);
        Assert.Equal(new EntityId(0x5), message.EntityId);
        Assert.Equal("connected", message.Text);
        Assert.Equal(new EntityId(0x2), message.Connection!.TalkerEntityId);

        _service.ClearMessages();
        Assert.Empty(_service.Messages);
    }

    [Fact]
    public void LostConnectionsOfOnePairAreLoggedOnceAndRestoredOnceAllAreBack()
    {
        Notify(NotificationType.StreamListenerConnectionLost, listenerStream: 0);
        Notify(NotificationType.StreamListenerConnectionLost, listenerStream: 1);
        // Two losses of one listener and talker pair on different listener streams yield a single
        // message.
        Assert.Single(_service.Messages);

        Notify(NotificationType.StreamListenerConnectionRestored, listenerStream: 0);
        // One stream restored while the other is still lost adds nothing.
        Assert.Single(_service.Messages);

        Notify(NotificationType.StreamListenerConnectionRestored, listenerStream: 1);
        Assert.Equal(NotificationType.StreamListenerConnectionRestored, _service.Messages[^1].Type);
        // Only once the last lost stream is restored is the restore logged, making two messages.
        Assert.Equal(2, _service.Messages.Count);
    }

    [Fact]
    public void RedundantConnectionErrorIsLoggedAndItsRestoreClearsIt()
    {
        var error = Notify(NotificationType.ListenerTalkerRedundantConnectionError, listenerStream: 0);
        var secondError = Notify(NotificationType.ListenerTalkerRedundantConnectionError, listenerStream: 1);
        // The second error is grouped with the first: only the first error's id appears as a
        // message.
        Assert.Equal(error, Assert.Single(_service.Messages).MessageId);

        Notify(NotificationType.ListenerTalkerRedundantConnectionRestored);

        var restore = _service.Messages[^1];
        Assert.Equal(NotificationType.ListenerTalkerRedundantConnectionRestored, restore.Type);
        // The restore lists both error ids as cleared, including the one that was never shown as a
        // message of its own.
        Assert.Equal(new HashSet<Guid> { error, secondError }, restore.ClearedMessagesId);
    }

    [Fact]
    public async Task TraceMessagesAreKeptOnlyWithDebugLogsOn()
    {
        Notify(NotificationType.Log, NotificationLogLevel.Trace);
        // With debug logs off, a Trace-level notification is dropped.
        Assert.Empty(_service.Messages);

        await _service.SetupDebugLogs(true);
        Notify(NotificationType.Log, NotificationLogLevel.Trace);

        Assert.Single(_service.Messages);
        // The switch is also passed on to the adapter once, with true as its argument.
        Assert.Equal(true, Assert.Single(_adapter.CallsTo(nameof(IMessageCenterAdapter.SetupDebugLogs)))[0]);
    }

    [Fact]
    public async Task MessagesAreSavedAsCsv()
    {
        Notify(NotificationType.StreamConnect, entity: 0x5, text: "connected");
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.csv");
        try
        {
            await _service.SaveMessages(new Uri(path));

            var lines = await File.ReadAllLinesAsync(path);
            // One header row naming the columns and one row for the single message.
            Assert.Equal(2, lines.Length);
            Assert.Contains("Text", lines[0]);
            Assert.Contains("connected", lines[1]);
            Assert.Contains(new EntityId(0x5).ToString(), lines[1]);
        }
        finally
        {
            // The temporary file is removed even when an assertion fails.
            File.Delete(path);
        }
    }
}
