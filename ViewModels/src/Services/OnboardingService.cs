/*
 * Shows the interface selection dialog at most once per service instance, and only if the network
 * interface view model has no usable primary or secondary interface. The check runs on the UI
 * thread through the dispatcher service.
 */
using System.Threading.Tasks;
using ViewModels.DialogsAndWindows;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.Services;

public class OnboardingService : IOnboardingService
{
    private readonly IGenericDialogService<InterfaceSelectionDialogViewModel> _interfaceSelectionDialogService;
    private readonly IDispatcherService _dispatcherService;
    /// <summary>
    /// Set to true on the first dispatched check, whether or not the dialog is then shown, so later
    /// calls return at once.
    /// </summary>
    private bool _interfaceSelectionOnboardingHandled;

    public OnboardingService(IGenericDialogService<InterfaceSelectionDialogViewModel> interfaceSelectionDialogService, IDispatcherService dispatcherService)
    {
        _interfaceSelectionDialogService = interfaceSelectionDialogService;
        _dispatcherService = dispatcherService;
    }

    public Task HandleOnboardingForInterfaceSelectionDialog(INetworkInterfaceStatusViewModel networkInterfacesVM)
    {
        // Fast path: after the first check no work is sent to the UI thread.
        if (_interfaceSelectionOnboardingHandled)
        {
            return Task.CompletedTask;
        }

        return _dispatcherService.RunOnUiThreadAsync(async () =>
        {
            // Checked again on the UI thread because several calls can pass the outer check before
            // the first callback sets the flag.
            if (_interfaceSelectionOnboardingHandled)
            {
                return;
            }

            // The flag is set before the dialog is awaited, so a call made while the dialog is
            // open does not open a second one.
            _interfaceSelectionOnboardingHandled = true;
            if (IsNullOrEmpty(networkInterfacesVM.PrimaryInterface) ||
                IsNullOrEmpty(networkInterfacesVM.SecondaryInterface))
            {
                await _interfaceSelectionDialogService.ShowDialog();
                return;
            }
        });
    }

    /// <summary>
    /// An interface counts as missing when it is null or marked as the empty placeholder.
    /// </summary>
    private bool IsNullOrEmpty(ObservableNetworkInterface? networkInterface)
        => networkInterface is null || networkInterface.IsEmptyInterface;
}
