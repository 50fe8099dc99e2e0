/*
 * Implemented by view models that handle a navigation request passed to them.
 */
namespace ViewModels.Navigation;

public interface INavigationAware
{
   void ProcessNavigation(NavigationRequestedEventArgs args);
}
