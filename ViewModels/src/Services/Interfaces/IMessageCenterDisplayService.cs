/*
 * Tracks whether the message center is open and floating, opens or closes it, toggles detaching,
 * and reports state changes.
 */
using System;

namespace ViewModels.Services.Interfaces;

public interface IMessageCenterDisplayService
{
    public event EventHandler<MessageCenterStateChangedEventArgs>? StateChanged;

    bool IsOpen { get; }
    bool IsFloating { get; }

    void OpenMessageCenter();
    void CloseMessageCenter();
    void DetachOrAttach();
}
