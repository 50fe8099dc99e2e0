/*
 * Backs a two-button dialog whose commands close it through the injected dialog service, passing
 * true for Confirm or false for Cancel, along with the current don't-show-again checkbox state.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows {
    public partial class DifferentClockDomainsDialogViewModel : ObservableObject, IDifferentClockDomainsDialogViewModel {
        private readonly IDifferentClockDomainsDialogService _dialogService;
        /// <summary>
        /// The source generator turns this field into the IsDontShowAgainChecked property, which
        /// both commands read when they run.
        /// </summary>
        [ObservableProperty] private bool _isDontShowAgainChecked;

        public DifferentClockDomainsDialogViewModel(IDifferentClockDomainsDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        [RelayCommand]
        private void Cancel() => _dialogService.Close(false, IsDontShowAgainChecked);

        [RelayCommand]
        private void Confirm() => _dialogService.Close(true, IsDontShowAgainChecked);
    }
}
