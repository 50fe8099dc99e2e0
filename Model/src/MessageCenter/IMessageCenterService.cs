/*
 * Startable service keeping a read-only list of log messages, with events for received and cleared
 * messages. It has methods to add, clear and save messages to a file URI, and requests earlier
 * logs either since a time or by count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Model.MessageCenter
{
    public interface IMessageCenterService : IStartableService
    {
        IReadOnlyList<LogMessage> Messages { get; }
        event EventHandler<MessageCenterMessageReceivedEventArgs> MessageReceived;
        event EventHandler<EventArgs> MessagesCleared;
        void RequestPrecedentLogs(DateTimeOffset allLogsSince);
        void RequestPrecedentLogs(int numberOfRequestingLogs);
        void AddMessage(LogMessage message);
        void ClearMessages();
        Task SaveMessages(Uri filePath);
        void AddSelectedNetworkInterfaceMessage(INetworkInterface networkInterface);
        Task SetupDebugLogs(bool enabled);
    }
}
