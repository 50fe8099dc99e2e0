/*
 * Firmware upgrade dialog contract: a list of update items, running and abort flags with their
 * commands, and a start command. OnClosing takes a CancelEventArgs, so it can cancel the closing
 * of the window.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows.Interfaces;

public interface IFirmwareUpgradeDialogViewModel
{
   IList<FirmwareUpgradeDialogViewModel.DeviceFirmwareUpdateItem> UpdateItems { get; }
   bool IsRunning { get; }
   bool CanAbort { get; }
   IAsyncRelayCommand CloseCommand { get; }
   IAsyncRelayCommand AbortCommand { get; }
   IAsyncRelayCommand<object?> StartCommand { get; }
   void OnClosing(object? sender, CancelEventArgs e);
}
