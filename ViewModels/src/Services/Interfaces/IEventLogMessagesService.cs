/*
 * Keeps the observable event log with a message counter and the highest message level. Callers can
 * reset the counter or clear the logs, and an event signals updates.
 */
using System;
using System.Collections.ObjectModel;
using ViewModels.MessageCenter;

namespace ViewModels.Services.Interfaces;

public interface IEventLogMessagesService
{
    event EventHandler<EventLogMessagesUpdatedEventArgs> StateUpdated;

    ObservableCollection<EventLogMessage> Logs { get; }
    int MessageCounter { get; }
    EventLogLevel? HighestMessageLevel { get; }

    void ResetMessageCounter();
    void ClearLogs();
}
