/*
 * Main window contract: it holds the menu bar, status bar and message center view models, the
 * observable tab list with its errors and the selected tab, plus two teaching tips with their
 * commands.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.MainWindow;
using ViewModels.MessageCenter;
using ViewModels.Services.Interfaces;

namespace ViewModels.DialogsAndWindows.Interfaces;

public interface IMainWindowViewModel
{
   IAppMenuBarViewModel AppMenuBarVM { get; }
   IAppStatusBarViewModel AppStatusBarVM { get; }
   IMessageCenterViewModel MessageCenterVM { get; }
   bool IsMessageCenterSectionVisible { get; }
   ObservableCollection<IAppTab> Tabs { get; }

   AppTabErrors TabErrors { get; }


   IAppTab SelectedTab { get; set; }

   bool IsOfflineModeTipVisible { get; }
   IRelayCommand DismissOfflineModeTipCommand { get; }
   IRelayCommand RemindLaterOfflineModeTipCommand { get; }
   IRelayCommand AcceptOfflineModeTipCommand { get; }

   /// <summary>
   /// Unlike the offline mode tip, this tip has no dismiss command.
   /// </summary>
   bool IsDiagonalConnectionTipVisible { get; }
   IRelayCommand RemindLaterDiagonalConnectionTipCommand { get; }
   IRelayCommand AcceptDiagonalConnectionTipCommand { get; }
}
