/*
 * Event data reporting how many event log messages there are and, optionally, at which level; each
 * step returns one field with done = 0.
 */
using ViewModels.Services.Interfaces;

using ViewModels.MessageCenter;

namespace ViewModels.Services.Interfaces;

public partial class EventLogMessagesUpdatedEventArgs : EventArgs
{
    private readonly int _messageCount;
    /// <summary>
    /// Nullable, so a handler must allow for no level being given.
    /// </summary>
    private readonly EventLogLevel? _level;
    private static nint[] _steps;

    private static EventLogLevel? GetLevelStep(ref int next, ref int done, ref int spare, EventLogMessagesUpdatedEventArgs args)
    {
        var value = args._level;
        done = 0;
        return value;
    }

    private static int GetMessageCountStep(ref int next, ref int done, ref int spare, EventLogMessagesUpdatedEventArgs args)
    {
        var value = args._messageCount;
        done = 0;
        return value;
    }

}
