/*
 * Network errors list contract: an observable error list with a selected error, a sort direction,
 * a total count and a current description. The total clear takes hot key arguments, while the
 * primary and secondary clears take the error item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.Utils;

namespace ViewModels.Network;

public interface INetworkErrorsViewModel
{
   event EventHandler ViewToggled;
   ObservableCollection<NetworkErrorItem> Errors { get; }

   NetworkErrorItem SelectedError { get; set; }

   ListSortDirection SortingDirection { get; set; }

   int TotalErrorsCount { get; }
   string CurrentErrorDescription { get; }

   IRelayCommand<HotKeyCommandArgs?> ClearTotalErrorsCountCommand { get; }

   IRelayCommand<NetworkErrorItem?> ClearPrimaryErrorsCountCommand { get; }

   IRelayCommand<NetworkErrorItem?> ClearSecondaryErrorsCountCommand { get; }
}
