using System;

namespace ViewModels.Services.Interfaces;

/// <summary>
/// Carries summary flags for the message center, not the messages themselves.
/// </summary>
public class MessageCenterStateChangedEventArgs : EventArgs
{
    private readonly bool _anyUnread;
    private readonly bool _anyWarning;

    public bool AnyUnread => _anyUnread;
    public bool AnyWarning => _anyWarning;
}
