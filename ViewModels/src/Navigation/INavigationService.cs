/*
 * Navigates by request and tracks the selected tab, raising events when a tab changes or
 * navigation is requested.
 */
using System;

namespace ViewModels.Navigation;

public interface INavigationService
{
   IAppTab? SelectedTab { get; }

   event EventHandler<TabChangedEventArgs>? TabChanged;

   void Navigate(NavigationRequest request);
   void NotifyTabChanged(IAppTab appTab);

   event EventHandler<NavigationRequestedEventArgs>? NavigationRequested;
}
