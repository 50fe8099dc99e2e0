/*
 * Builds the arguments that the app mode, processing, event-log, teaching-tip and message-center
 * notices carry. Each constructor stores its values once and the properties only read them back,
 * so an args object never changes after it is made.
 */
using Model.OnlineMode;
using ViewModels.MessageCenter;
using ViewModels.Teaching;

namespace ViewModels.Services.Interfaces;

// The constructors and properties of the event args whose other pieces hold only their fields.

public partial class AppModeChangingEventArgs
{
    public AppModeChangingEventArgs(OperationMode currentState, OperationMode desiredState)
    {
        _currentState = currentState;
        _desiredState = desiredState;
    }

    public OperationMode CurrentState => _currentState;

    public OperationMode DesiredState => _desiredState;

    /// <summary>
    /// True only when the two modes differ, so a request for the mode already in force gives false.
    /// </summary>
    public bool IsChanging => CurrentState != DesiredState;
}

public partial class AppProcessingChangedEventArgs
{
    public AppProcessingChangedEventArgs(bool isProcessing)
    {
        _isProcessing = isProcessing;
    }

    public bool IsProcessing => _isProcessing;
}

public partial class EventLogMessagesUpdatedEventArgs
{
    /// <summary>
    /// messageCount is stored as given, and nothing checks that it is zero or more.
    /// </summary>
    public EventLogMessagesUpdatedEventArgs(int messageCount, EventLogLevel? level)
    {
        _messageCount = messageCount;
        _level = level;
    }

    public int MessageCounter => _messageCount;

    /// <summary>
    /// Null when there is no message to rank.
    /// </summary>
    public EventLogLevel? HighestMessageLevel => _level;
}

public partial class ShownTipsChangedEventArgs
{
    public ShownTipsChangedEventArgs(IReadOnlyDictionary<TeachingTip, bool> changes)
    {
        _changes = changes;
    }
}

public partial class MessageCenterStateChangedEventArgs
{
    public MessageCenterStateChangedEventArgs(bool isOpen, bool isFloating)
    {
        _anyUnread = isOpen;
        _anyWarning = isFloating;
    }
}
