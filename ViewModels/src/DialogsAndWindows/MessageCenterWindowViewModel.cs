/*
 * Backs the floating message center window. It wraps the docked message center in a floating view
 * model that it creates, exposes and disposes. Its hotkey command reports analytics and then sends
 * the user back to the main window.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Model.Analytics;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MessageCenter;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.DialogsAndWindows;

public sealed partial class MessageCenterWindowViewModel : IMessageCenterWindowViewModel
{
  private readonly IMessageCenterWindowService _windowService;
  private readonly IAnalyticsService _analyticsService;
  private readonly IFloatingMessageCenterViewModel _messageCenterVM;

  public MessageCenterWindowViewModel(IMessageCenterWindowService windowService, IAnalyticsService analyticsService, IMessageCenterViewModel dockedMessageCenter)
  {
    _windowService = windowService;
    _analyticsService = analyticsService;
    // The window shows the docked message center's state with column widths of its own.
    _messageCenterVM = new FloatingMessageCenterViewModel(dockedMessageCenter);
  }

  public IFloatingMessageCenterViewModel MessageCenterVM => _messageCenterVM;

  [RelayCommand]
  private void ToggleCloseHotkey(HotKeyCommandArgs? e)
  {
    // The analytics flag records only whether hotkey arguments were supplied, and it is reported
    // before the window closes.
    _analyticsService.ReportHotkeyInteraction(HotkeyAction.Main_EventLogToggle, e != null);

    _windowService.CloseAndReturnToMainWindow();
  }

  public void Dispose()
  {
    // Only the floating view model built in the constructor is disposed; the docked message center
    // passed in is left alone.
    MessageCenterVM.Dispose();
  }
}
