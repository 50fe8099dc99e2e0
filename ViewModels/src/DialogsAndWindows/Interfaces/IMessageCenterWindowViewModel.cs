/*
 * Window hosting a floating message center, with a hot key command that toggles it closed;
 * disposable.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using ViewModels.MessageCenter;
using ViewModels.Utils;

namespace ViewModels.DialogsAndWindows.Interfaces;

public interface IMessageCenterWindowViewModel : IDisposable
{
   IFloatingMessageCenterViewModel MessageCenterVM { get; }
   IRelayCommand<HotKeyCommandArgs?> ToggleCloseHotkeyCommand { get; }
}
