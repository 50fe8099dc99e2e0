using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.MainWindow
{
    /// <summary>
    /// Event whenever an application is busy doing work such as uploading, deleting, etc.
    /// </summary>
    public partial class AppStatusBarViewModel : ObservableObject, IAppStatusBarViewModel
    {
        private readonly IMainAppStateService _mainAppStateService;
        private readonly IImportDialogService _importDialogService;
        private readonly INetworkInterfaceStatusViewModel _networkInterfaceStatusVM;

        /// <summary>
        /// Generated IsApplyingVisible raises change notifications so the busy notice updates when
        /// this is reassigned.
        /// </summary>
        [ObservableProperty]
        private bool _isApplyingVisible;

        private readonly string _applyingText;

        /// <summary>
        /// Fixed at construction, so the notice text never changes for the life of this view model.
        /// </summary>
        public string ApplyingText => _applyingText;

        public IMainAppStateService AppState => _mainAppStateService;

        public INetworkInterfaceStatusViewModel NetworkInterfaceStatusVM => _networkInterfaceStatusVM;

        /// <summary>
        /// Read through on each access rather than cached, so it reflects the dialog's current
        /// state without a change notification.
        /// </summary>
        public bool IsImportDialogOpen => _importDialogService.IsShown;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainAppStateService"></param>
        /// <param name="importDialogService"></param>
        public AppStatusBarViewModel(
            IMainAppStateService mainAppStateService,
            IImportDialogService importDialogService,
            INetworkInterfaceStatusViewModel networkInterfaceStatusVM)
        {
            _mainAppStateService = mainAppStateService;
            _importDialogService = importDialogService;
            _networkInterfaceStatusVM = networkInterfaceStatusVM;

            _applyingText = "Importing the device configuration...";
        }

        /// <summary>
        /// Facilitates interface selection onboarding:
        /// After the import dialog has been closed by the user.
        /// </summary>
        /// <param name="onboardingService"></param>
        public async void HandlePostImportDialog(IOnboardingService onboardingService)
        {
            // Recomputed before awaiting onboarding so the busy notice reflects the state after
            // the dialog closed, not while onboarding runs.
            InvalidateIsApplyingVisible();
            // Being async void, an exception thrown here reaches the synchronization context
            // instead of the caller, which cannot await completion.
            await onboardingService.HandleOnboardingForInterfaceSelectionDialog(
                _networkInterfaceStatusVM);
        }

        /// <summary>
        /// Controls visibility of the applying alert.
        /// </summary>
        private void InvalidateIsApplyingVisible()
        {
            // Shown only while processing and not during an operation mode change, so a mode
            // switch never displays the import notice.
            IsApplyingVisible = _mainAppStateService.IsProcessing
                                && !_mainAppStateService.IsOperationModeChangeInProgress;
        }
    }
}
