/*
 * Exposes the network interface status and, on disposal, calls Unsubscribe before disposing the
 * online devices service.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.NetworkInterface;

namespace ViewModels.DialogsAndWindows;

public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable {
  /// <summary>
  /// Reads the backing field on each access, not a stored copy.
  /// </summary>
  public INetworkInterfaceStatusViewModel NetworkInterfaceStatus => _networkInterfaceStatusViewModel;

  public void Dispose() {
    Unsubscribe();
    _onlineMilanDevicesService.Dispose();
  }
}
