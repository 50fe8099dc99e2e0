using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.MainWindow;
using ViewModels.MessageCenter;
using ViewModels.Services.Interfaces;

namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Root view model for the main window: menu and status bars, message center and tabs.
/// </summary>
public interface IMainWindowViewModel
{
   IAppMenuBarViewModel AppMenuBarVM { get; }
   IAppStatusBarViewModel AppStatusBarVM { get; }
   IMessageCenterViewModel MessageCenterVM { get; }
   bool IsMessageCenterSectionVisible { get; }
   ObservableCollection<IAppTab> Tabs { get; }

   AppTabErrors TabErrors { get; }


   /// <summary>
   /// The only settable member here, so tab selection is written through this property.
   /// </summary>
   IAppTab SelectedTab { get; set; }

   bool TeachingTipOfflineOpenDevicesTabIsVisible { get; }
   IRelayCommand TeachingTipOfflineOpenDevicesTabDismissCommand { get; }
   IRelayCommand TeachingTipOfflineOpenDevicesTabRemindLaterCommand { get; }
   IRelayCommand TeachingTipOfflineOpenDevicesTabAcceptCommand { get; }

   bool TeachingTipDiagonalConnectionsIsVisible { get; }
   IRelayCommand TeachingTipDiagonalConnectionsRemindLaterCommand { get; }
   IRelayCommand TeachingTipDiagonalConnectionsAcceptCommand { get; }
}
