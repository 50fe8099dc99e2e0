/*
 * Event data exposing two flags, IsOpen and IsFloating, each read from a readonly boolean field.
 */
using System;

namespace ViewModels.Services.Interfaces;

public partial class MessageCenterStateChangedEventArgs : EventArgs
{
    private readonly bool _anyUnread;
    private readonly bool _anyWarning;

    public bool IsOpen => _anyUnread;
    public bool IsFloating => _anyWarning;
}
