/*
 * Mirrors the model's message center into a collection the UI binds to. Existing messages are
 * added at construction, and new messages and clears from the model are applied on the UI thread.
 * Countable entries are also kept in a separate list, so ResetMessageCounter can zero the count
 * and level without removing anything from Logs. Every change raises StateUpdated with the current
 * count and highest level.
 */
using System.Collections.ObjectModel;
using Model.Controller;
using Model.MessageCenter;
using ViewModels.MessageCenter;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

/// <summary>
/// The message center's entries: one for each message of the model's message center, newest
/// first, with the count of messages since the last reset and the highest level among them.
/// </summary>
public class EventLogMessagesService : IEventLogMessagesService
{
    private readonly IMessageCenterService _messageCenterService;
    private readonly ILocalizationService _localizationService;
    private readonly IDevicesService _devicesService;
    private readonly IDispatcherService _dispatcherService;
    private readonly List<EventLogMessage> _counted = new();

    public EventLogMessagesService(IMessageCenterService messageCenterService, ILocalizationService localizationService,
        IDevicesService devicesService, IDispatcherService dispatcherService)
    {
        _messageCenterService = messageCenterService;
        _localizationService = localizationService;
        _devicesService = devicesService;
        _dispatcherService = dispatcherService;

        // Each message is inserted at the top, so the last one in Messages ends up first.
        foreach (var message in messageCenterService.Messages)
        {
            Add(message);
        }

        // The model reports from its own threads; the bound collection changes on the UI thread.
        messageCenterService.MessageReceived += (_, e) => _dispatcherService.EnqueueOnUiThread(() => Add(e.Message));
        messageCenterService.MessagesCleared += (_, _) => _dispatcherService.EnqueueOnUiThread(ClearEntries);
    }

    public event EventHandler<EventLogMessagesUpdatedEventArgs>? StateUpdated;

    public ObservableCollection<EventLogMessage> Logs { get; } = new();

    public int MessageCounter => _counted.Count;

    /// <summary>
    /// Gives the smallest LogLevel value among the counted entries, or null when none are counted,
    /// as right after a reset.
    /// </summary>
    public EventLogLevel? HighestMessageLevel => _counted.Count == 0 ? null : _counted.Min(entry => entry.LogLevel);

    public void ResetMessageCounter()
    {
        _counted.Clear();
        RaiseStateUpdated();
    }

    public void ClearLogs()
    {
        _messageCenterService.ClearMessages();
        // Local entries are cleared at once instead of waiting for the model's clear event.
        ClearEntries();
    }

    private void Add(LogMessage message)
    {
        var entry = EventLogMessage.Create(message, _localizationService, _devicesService);
        Logs.Insert(0, entry);
        // Entries that are not countable are shown but add nothing to the counter or the level.
        if (entry.IsCountable)
        {
            _counted.Add(entry);
        }

        RaiseStateUpdated();
    }

    private void ClearEntries()
    {
        // Entries are disposed before they leave the collection.
        foreach (var entry in Logs)
        {
            entry.Dispose();
        }

        Logs.Clear();
        _counted.Clear();
        RaiseStateUpdated();
    }

    private void RaiseStateUpdated() => StateUpdated?.Invoke(this, new EventLogMessagesUpdatedEventArgs(MessageCounter, HighestMessageLevel));
}
