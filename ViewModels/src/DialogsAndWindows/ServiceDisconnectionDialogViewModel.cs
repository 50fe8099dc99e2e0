/*
 * Offers cancel, restart and support actions after the service connection is lost. Only Cancel
 * ends the dialog, and it closes with null rather than an enum result, so callers must treat null
 * as the cancel outcome.
 */
using ViewModels.Services.Interfaces.Dialogs;
using CommunityToolkit.Mvvm.Input;
using ViewModels.Services.Interfaces;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;

namespace ViewModels.DialogsAndWindows;

public partial class ServiceDisconnectionDialogViewModel : NavigliDialogViewModel, IServiceDisconnectionDialogViewModel
{
    private readonly IAppLifecycleService _appLifecycleService;
    private readonly IProcessLaunchService _processLaunchService;
    private readonly string _contactAddress;

    public ServiceDisconnectionDialogViewModel(INavigliDialogService navigliDialogService, ILocalizationService localizationService,
        IAppLifecycleService appLifecycleService, IProcessLaunchService processLaunchService)
        : base(navigliDialogService, localizationService)
    {
        _appLifecycleService = appLifecycleService;
        _processLaunchService = processLaunchService;
    }

    [RelayCommand]
    private void Cancel()
    {
        CloseDialog(null);
    }

    /// <summary>
    /// Asks the lifecycle service to restart the app; this method does not call CloseDialog itself.
    /// </summary>
    [RelayCommand]
    private void Restart()
    {
        _appLifecycleService.Restart();
    }

    /// <summary>
    /// Sends feedback through the Sentry SDK with a fixed message and a fixed contact string.
    /// </summary>
    [RelayCommand]
    private void ContactSupport()
    {
        Sentry.SentrySdk.CaptureFeedback(
            "This is a test feedback bla bla bla.",
            "User Email");
    }
}
