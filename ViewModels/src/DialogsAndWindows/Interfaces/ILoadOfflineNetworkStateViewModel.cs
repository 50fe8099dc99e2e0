/*
 * Dialog listing saved devices in sortable columns; applying runs asynchronously, while closing is
 * a plain command.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.Import;

namespace ViewModels.DialogsAndWindows.Interfaces;

public interface ILoadOfflineNetworkStateViewModel
{
   int SortingIndex { get; set; }
   ListSortDirection SortingDirection { get; set; }
   List<SavedDevice> Devices { get; }

   IAsyncRelayCommand ApplyCommand { get; }
   IRelayCommand CloseCommand { get; }
}
