using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// The about dialog: its pages and the licence links.
/// </summary>
public interface IAboutDialogViewModel
{
   ObservableCollection<AboutDialogLinkItem> LicenseLinkItems { get; }
   string NavigationButtonText { get; }

   IRelayCommand CloseCommand { get; }
   IRelayCommand NextPageCommand { get; }
   IRelayCommand<AboutDialogLinkItem> LinkInvokedCommand { get; }
}
