/*
 * Menu bar contract: it reads the shared app state and the message center state, and exposes
 * commands for online mode, import, export, feedback, about, help, exit and removing all stream
 * connections. Import, export, help and the message center toggle take hot key arguments, which
 * may be null. Three teaching tips each pair a visibility flag with remind-later and accept
 * commands. The offline switch tip also has a dismiss command, and its accept command is
 * asynchronous.
 */
using CommunityToolkit.Mvvm.Input;
using ViewModels.AutoUpdate;
using ViewModels.MessageCenter;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;
using ColorMode = ViewModels.Services.Interfaces.ColorMode;

namespace ViewModels.MainWindow;

public interface IAppMenuBarViewModel
{
   IMainAppStateService AppState { get; }

   bool HasAnyAudioStreamConnection { get; }
   bool IsMessageCenterOpened { get; set; }
   EventLogLevel? MessageCenterHighestMessageLevel { get; }
   int MessageCenterMessageCounter { get; }
   IAsyncRelayCommand ToggleOnlineModeCommand { get; }
   IUpdateSectionViewModel UpdateSectionVM { get; }

   bool TeachingTipSaveLoadGeneralIsVisible { get; }
   IRelayCommand TeachingTipSaveLoadGeneralRemindLaterCommand { get; }
   IRelayCommand TeachingTipSaveLoadGeneralAcceptCommand { get; }

   bool TeachingTipCbrModeIsVisible { get; }
   IRelayCommand TeachingTipCbrModeRemindLaterCommand { get; }
   IRelayCommand TeachingTipCbrModeAcceptCommand { get; }

   bool TeachingTipOfflineSwitchModeIsVisible { get; }
   IRelayCommand TeachingTipOfflineSwitchModeRemindLaterCommand { get; }
   IRelayCommand TeachingTipOfflineSwitchModeDismissCommand { get; }
   IAsyncRelayCommand TeachingTipOfflineSwitchModeAcceptCommand { get; }

   IRelayCommand DebugCommand { get; }
   IAsyncRelayCommand<HotKeyCommandArgs?> ImportCommand { get; }
   IAsyncRelayCommand<HotKeyCommandArgs?> ImportOfflineCommand { get; }
   IAsyncRelayCommand<HotKeyCommandArgs?> ExportCommand { get; }
   IAsyncRelayCommand SendFeedbackCommand { get; }
   IAsyncRelayCommand AboutCommand { get; }
   IAsyncRelayCommand RemoveAllAudioStreamConnectionsCommand { get; }
   IRelayCommand<HotKeyCommandArgs?> HelpCommand { get; }
   IRelayCommand ExitApplicationCommand { get; }
   IRelayCommand<HotKeyCommandArgs?> ToggleIsMessageCenterOpenedHotKeyCommand { get; }

   ColorMode ColorMode { get; }
}
