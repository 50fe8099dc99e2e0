using ViewModels.Navigation;

namespace ViewModels.Routing;

/// <summary>
/// The routing tab: the device lists on one side and the routing matrix of the selected
/// listeners on the other.
/// </summary>
public interface IRoutingMainTabViewModel : IAppTab, INavigationAware
{
    IRoutingDevicesSectionViewModel DevicesSectionViewModel { get; }

    IRoutingMatrixSectionViewModel MatrixSectionViewModel { get; }
}
