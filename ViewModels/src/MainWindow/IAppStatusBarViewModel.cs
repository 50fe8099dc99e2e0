/*
 * Status bar contract: network interface status, app state, whether the import dialog is open, and
 * an applying text with its visibility.
 */
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;

namespace ViewModels.MainWindow;

public interface IAppStatusBarViewModel
{
   INetworkInterfaceStatusViewModel NetworkInterfaceStatusVM { get; }
   IMainAppStateService AppState { get; }

   // import
   bool IsImportDialogOpen { get; }

   // applying
   string ApplyingText { get; }
   bool IsApplyingVisible { get; }
}
