/*
 * Keeps an update panel in step with an update service and turns user clicks into update actions.
 * On load it reads the service's state and starts background checks. A manual check asks the
 * service for updates, then shows an "up to date" or a connection error prompt. The update command
 * does one of two things: if an installer is ready, it shows the install dialog; otherwise it
 * downloads the new version and reports progress into the button text. UpdateState is the one
 * place that copies service state into the observable flags and clears IsBusy, so each command
 * calls it after awaiting the service.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.AutoUpdate;
using Model.Analytics;
using ViewModels.Services.Interfaces;

namespace ViewModels.AutoUpdate
{
    public partial class UpdateSectionViewModel : ObservableObject, IUpdateSectionViewModel
    {
        /// <summary>
        /// Each of these strings is a localization key, not display text; it is resolved through
        /// the localization service each time it is shown.
        /// </summary>
        private readonly string _buttonDownloadingKey;
        private readonly string _buttonInstallKey;
        private readonly string _buttonAvailablekKey;
        private readonly string _dialogUpToDateTitleKey;
        private readonly string _dialogErrorTitleKey;
        private readonly string _dialogUpToDateContentKey;
        private readonly string _dialogCouldntConnectContentKey;
        private readonly string _dialogDownloadFailedContentKey;
        private readonly string _dialogOkKey;
        private readonly string _appNameKey;

        private readonly IUpdateService _updateService;
        private readonly IAppLifecycleService _appLifecycleService;
        private readonly IDispatcherService _dispatcherService;
        private readonly Services.Interfaces.Dialogs.IGenericDialogService<DialogsAndWindows.Interfaces.IAppUpdateDialogViewModel, object?, DialogsAndWindows.AppUpdateDialogResponse?> _updateDialogService;
        private readonly Services.Interfaces.Dialogs.INavigliDialogService _navigliDialogService;
        private readonly Services.Interfaces.ILocalizationService _localizationService;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Label of the update button; it changes between the available, downloading (with
        /// percentage) and install texts.
        /// </summary>
        [ObservableProperty]
        private string _updateStateText = null!;

        [ObservableProperty]
        private bool _isNewVersionAvailable;

        [ObservableProperty]
        private bool _isReadyToInstall;

        /// <summary>
        /// IsUpdateCheckAvailable depends on this flag, so a change must also notify that property.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsUpdateCheckAvailable))]
        private bool _isBusy;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsUpdateCheckAvailable))]
        private bool _isUpdateButtonVisible;

        public UpdateSectionViewModel(
            string buttonDownloadingKey,
            string buttonInstallKey,
            string buttonAvailablekKey,
            string dialogUpToDateTitleKey,
            string dialogErrorTitleKey,
            string dialogUpToDateContentKey,
            string dialogCouldntConnectContentKey,
            string dialogDownloadFailedContentKey,
            string dialogOkKey,
            string appNameKey,
            IUpdateService updateService,
            IAppLifecycleService appLifecycleService,
            IDispatcherService dispatcherService,
            Services.Interfaces.Dialogs.IGenericDialogService<DialogsAndWindows.Interfaces.IAppUpdateDialogViewModel, object?, DialogsAndWindows.AppUpdateDialogResponse?> updateDialogService,
            Services.Interfaces.Dialogs.INavigliDialogService navigliDialogService,
            Services.Interfaces.ILocalizationService localizationService,
            IAnalyticsService analyticsService)
        {
            _buttonDownloadingKey = buttonDownloadingKey;
            _buttonInstallKey = buttonInstallKey;
            _buttonAvailablekKey = buttonAvailablekKey;
            _dialogUpToDateTitleKey = dialogUpToDateTitleKey;
            _dialogErrorTitleKey = dialogErrorTitleKey;
            _dialogUpToDateContentKey = dialogUpToDateContentKey;
            _dialogCouldntConnectContentKey = dialogCouldntConnectContentKey;
            _dialogDownloadFailedContentKey = dialogDownloadFailedContentKey;
            _dialogOkKey = dialogOkKey;
            _appNameKey = appNameKey;
            _updateService = updateService;
            _appLifecycleService = appLifecycleService;
            _dispatcherService = dispatcherService;
            _updateDialogService = updateDialogService;
            _navigliDialogService = navigliDialogService;
            _localizationService = localizationService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// The state is refreshed before background checking starts, so a version or installer the
        /// service already knows about shows at once.
        /// </summary>
        [RelayCommand]
        private void Loaded()
        {
            UpdateState();
            _updateService.StartBackgroundCheck();
        }

        [RelayCommand]
        private async Task CheckForUpdate()
        {
            _analyticsService.ReportUpdateCheckUpdate();

            // Setting IsBusy hides the check option until UpdateState clears it after the await.
            IsBusy = true;
            var result = await _updateService.CheckUpdates();
            UpdateState();

            // Only a successful check that found no version shows the up-to-date prompt; a found
            // version needs no prompt because UpdateState has already shown the update button.
            if (!result.AnyError)
            {
                if (_updateService.AvailableVersion == null)
                {
                    PromptAppIsUpToDate();
                }
            }
            else
            {
                PromptCouldntReachTheServer();
            }
        }

        /// <summary>
        /// An installer that is ready takes priority; if there is none but a version is known, the
        /// update is downloaded instead.
        /// </summary>
        [RelayCommand]
        private async Task Update()
        {
            if (IsReadyToInstall)
            {
                _analyticsService.ReportUpdateNewVersionAvailableClicked();
                var result = await _updateDialogService.ShowDialog();

                // Every dialog outcome is reported before acting on it, including a null result.
                _analyticsService.ReportUpdatePromptButtonClick(MapPromptButtonResponse(result));

                if (result == DialogsAndWindows.AppUpdateDialogResponse.Download)
                {
                    _analyticsService.ReportUpdateInstallClicked();
                    // The update is scheduled before the app exits, so the service can apply it at
                    // close.
                    _updateService.ScheduleUpdateOnClose();
                    _appLifecycleService.Exit();
                }
                else if (result == DialogsAndWindows.AppUpdateDialogResponse.RemindMeLater)
                {
                    // Hiding the button while not busy makes IsUpdateCheckAvailable true again,
                    // and background checks stop.
                    IsUpdateButtonVisible = false;
                    _updateService.StopBackgroundCheck();
                }
                else if (result == DialogsAndWindows.AppUpdateDialogResponse.Skip)
                {
                    _updateService.SkipAvailableVersion();
                    IsUpdateButtonVisible = false;
                }
            }
            else if (IsNewVersionAvailable)
            {
                IsBusy = true;
                // This is the initial label; DownloadProgress then replaces it with the same key's
                // text formatted with the percentage.
                UpdateStateText = _localizationService.RetrieveLocalizedRawString(_buttonDownloadingKey);
                var progressRecorder = new DownloadProgress(this);
                await _updateService.TryDownloadUpdate(progressRecorder);

                // UpdateState clears IsBusy and, if the download produced an installer, switches
                // the button to the install label.
                UpdateState();

                if (!_updateService.IsInstallerAvailable)
                {
                    PromptDownloadError();
                }
            }
        }

        /// <summary>
        /// A null response is reported as Close, meaning no dialog button was chosen.
        /// </summary>
        private static UpdatePromptButton MapPromptButtonResponse(DialogsAndWindows.AppUpdateDialogResponse? response) =>
            response switch
            {
                DialogsAndWindows.AppUpdateDialogResponse.RemindMeLater => UpdatePromptButton.RemindMeLater,
                DialogsAndWindows.AppUpdateDialogResponse.Download => UpdatePromptButton.Download,
                DialogsAndWindows.AppUpdateDialogResponse.Skip => UpdatePromptButton.Skip,
                null => UpdatePromptButton.Close,
            };

        /// <summary>
        /// The installer state is checked before the available version, so when both hold, the
        /// install label wins. These branches only set flags to true; clearing them happens
        /// elsewhere, for example when Update hides the button.
        /// </summary>
        private void UpdateState()
        {
            if (_updateService.IsInstallerAvailable)
            {
                UpdateStateText = _localizationService.RetrieveLocalizedRawString(_buttonInstallKey);
                IsReadyToInstall = true;
                IsUpdateButtonVisible = true;

                // When an installer is ready there is nothing left to poll for, so background
                // checks stop here.
                _updateService.StopBackgroundCheck();
            }
            else if (_updateService.AvailableVersion != null)
            {
                UpdateStateText = _localizationService.RetrieveLocalizedRawString(_buttonAvailablekKey);
                IsNewVersionAvailable = true;
                IsUpdateButtonVisible = true;

                // This is reported on every refresh that finds a version without an installer, so
                // the same version may be reported several times.
                _analyticsService.ReportUpdateNewVersionAvailable();
            }

            // IsBusy is cleared on every path, including when the service reports neither a
            // version nor an installer.
            IsBusy = false;
        }

        /// <summary>
        /// Example: with IsBusy false and the update button visible, this is false, so a manual
        /// check is offered only when no update is pending or being handled.
        /// </summary>
        public bool IsUpdateCheckAvailable => !IsBusy && !IsUpdateButtonVisible;

        private void PromptAppIsUpToDate()
        {
            var appName = _localizationService.RetrieveLocalizedRawString(_appNameKey);
            // The up-to-date message is resolved with the localized app name as its argument,
            // while the title is taken as raw text.
            SchedulePrompt(_localizationService.RetrieveLocalizedRawString(_dialogUpToDateTitleKey), _localizationService.ResolveLocalization(_dialogUpToDateContentKey, appName));
        }

        private void PromptCouldntReachTheServer()
        {
            SchedulePrompt(_localizationService.RetrieveLocalizedRawString(_dialogErrorTitleKey), _localizationService.RetrieveLocalizedRawString(_dialogCouldntConnectContentKey));
        }

        private void PromptDownloadError()
        {
            SchedulePrompt(_localizationService.RetrieveLocalizedRawString(_dialogErrorTitleKey), _localizationService.RetrieveLocalizedRawString(_dialogDownloadFailedContentKey));
        }

        /// <summary>
        /// The dialog is queued onto the UI thread and not awaited, so callers return before the
        /// user dismisses it.
        /// </summary>
        private void SchedulePrompt(string title, string content)
        {
            _dispatcherService.EnqueueOnUiThread(async () =>
            {
                // Each prompt builds a new dialog view model with the given title and content and
                // the shared OK button key.
                var viewModel = _navigliDialogService.GetViewModelBuilder()
                    .SetTitle(title)
                    .SetContent(content)
                    .SetPrimaryButtonResourceKey(_dialogOkKey)
                    .Build();
                await _navigliDialogService.ShowDialog(viewModel);
            });
        }

        /// <summary>
        /// Passed to TryDownloadUpdate so that each progress report rewrites the owning view
        /// model's button text.
        /// </summary>
        private sealed class DownloadProgress : IProgress<UpdateDownloadProgress>
        {
            private readonly string _progressKey;
            private readonly UpdateSectionViewModel _vm;

            public DownloadProgress(UpdateSectionViewModel vm)
            {
                // The same key as the initial downloading label is used here, so its localized
                // text must work as a format string.
                _progressKey = vm._buttonDownloadingKey;
                _vm = vm;
            }

            public void Report(UpdateDownloadProgress value)
            {
                // The localized text is used as a composite format string, with value.Percentage
                // as argument 0; for example, a percentage of 42 fills the {0} placeholder with
                // 42.
                _vm.UpdateStateText = string.Format(_vm._localizationService.RetrieveLocalizedRawString(_progressKey), value.Percentage);
            }
        }
    }
}
