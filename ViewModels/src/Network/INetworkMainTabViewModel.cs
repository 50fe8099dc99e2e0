/*
 * The network tab, which also handles navigation and exposes a status visibility flag.
 */
using ViewModels.Navigation;

namespace ViewModels.Network;

public interface INetworkMainTabViewModel : IAppTab, INavigationAware
{
   bool IsStatusVisible { get; }
}
