/*
 * Runs onboarding for the interface selection dialog of the given interface status view model.
 */
using System.Threading.Tasks;
using ViewModels.NetworkInterface;

namespace ViewModels.Services.Interfaces;

public interface IOnboardingService
{
    Task HandleOnboardingForInterfaceSelectionDialog(INetworkInterfaceStatusViewModel networkInterfacesVM);
}
