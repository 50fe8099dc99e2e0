using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Windows.Input;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows
{
    /// <summary>
    /// Die Viewmodel-Klasse des NavigliDialog-Dialogs.
    /// Isoliert zu verwenden. Muss des Interface des in verwendeten Dialogs implementieren.
    /// </summary>
    public partial class NavigliDialogViewModel : ObservableObject, INavigliDialogViewModel
    {
        // Services:

        protected readonly INavigliDialogService _navigliDialogService;
        protected readonly ILocalizationService _localizationService;

        // Properties:

        /// <summary>
        /// Alle View Properties sind mit dem ObservableProperty Attribut gekennzeichnet.
        /// </summary>
        [ObservableProperty]
        private string _textBoxContent;

        /// <summary>
        /// These plain auto-properties raise no PropertyChanged, so a view sees only the values
        /// present when it binds; set them before the dialog is shown.
        /// </summary>
        public object? Title { get; set; }

        public object? Content { get; set; }

        public object? PrimaryButtonContent { get; set; }

        public object? SecondaryButtonContent { get; set; }

        public object? CancelButtonContent { get; set; }

        public object? Footer { get; set; }

        public ICommand PrimaryButtonCommand { get; set; }

        public ICommand SecondaryButtonCommand { get; set; }

        public ICommand CancelButtonCommand { get; set; }

        public bool IsPrimaryButtonVisible { get; set; }

        public bool IsSecondaryButtonVisible { get; set; }

        public bool IsCancelButtonVisible { get; set; }

        /// <summary>
        /// The enabled flags use ObservableProperty, so toggling them while the dialog is open
        /// updates the buttons, unlike the visibility flags above.
        /// </summary>
        [ObservableProperty]
        private bool _isPrimaryButtonEnabled;

        [ObservableProperty]
        private bool _isSecondaryButtonEnabled;

        [ObservableProperty]
        private bool _isCancelButtonEnabled;

        // Mixed Variables:

        public bool HasTextBox { get; set; }

        /// <summary>
        /// Normaler Input Parameter des <see cref="INavigliDialogService"/>.
        /// Wird von der View für in den Dialog kommende Daten verwendet.
        /// </summary>
        public object? Parameter { get; private set; }

        /// <summary>
        /// Normaler Output Parameter des <see cref="INavigliDialogService"/>.
        /// Kann von der View gesetzt werden. Der Caller kann das Dialogergebnis mit dieser holen.
        /// </summary>
        public object? Result { get; set; }

        /// <summary>
        /// ViewModel-Instanz muss Wissen, ob der Button gedrückt wurde oder der Dialog geschlossen wurde.
        /// </summary>
        public bool DialogClosedByCloseButtonClick { get; set; }

        /// <summary>
        /// Custom event callbacks:
        /// </summary>
        public Action<NavigliDialogViewModel, string> TextBoxTextChangedHandler { get; init; }

        public double Width { get; init; } = INavigliDialogViewModel.DefaultWidth;

        public double DialogHeight { get; init; }

        public double DialogMinWidth { get; init; }

        public double MinHeight { get; init; } = INavigliDialogViewModel.DefaultMinHeight;

        public double MaxWidth { get; init; } = INavigliDialogViewModel.DefaultMaxWidth;

        public double MaxHeight { get; init; } = INavigliDialogViewModel.DefaultMaxHeight;

        public bool PrimaryButtonHotkeyEnabled { get; set; } = true;

        public bool CancelButtonHotkeyEnabled { get; set; } = true;

        public bool IsClosingAllowed { get; set; } = true;

        public object? DebugContent { get; set; }

        public bool ForceDisplayDebugContent { get; set; }

        public object? Tag { get; set; }

        /// <inheritdoc/>
        public NavigliDialogViewModel(INavigliDialogService navigliDialogService, ILocalizationService localizationService) : base()
        {
            // Assigned before SetButtonCommands runs, because that call may read strings through
            // GetLocalizedString, which uses this field.
            _localizationService = localizationService;
            _navigliDialogService = navigliDialogService;

            // Plain Developer-defined:

            this.SetButtonCommands();
        }

        /// <summary>
        /// Erste Methode, die von der <see cref="INavigliDialogService"/> aufgerufen wird.
        /// </summary>
        public void Setup(object? parameter)
        {
            // Setup is the first call from the dialog service, so every button starts enabled
            // whatever state an earlier use left behind.
            this.Parameter = parameter;

            IsPrimaryButtonEnabled = true;
            IsSecondaryButtonEnabled = true;
            IsCancelButtonEnabled = true;

            // Lustige Anzeige des Inputs:
            TextBoxContent = $"[Developer-Defined Input]:\n\t\"{parameter}\"";
        }

        /// <summary>
        /// Called by the generated TextBoxContent setter only when the value actually changes, so
        /// assigning the same text does not reach the handler.
        /// </summary>
        partial void OnTextBoxContentChanged(string value)
        {
            // The handler is optional; with none set, text changes, including the one made in
            // Setup, are ignored.
            TextBoxTextChangedHandler?.Invoke(this, value);
        }

        protected string? GetLocalizedString(string key)
        {
            // Yields null when no localization service was supplied or the key gives nothing, so
            // callers must accept a null string.
            return _localizationService?.RetrieveLocalizedRawString(key);
        }

        /// <summary>
        /// The result is captured once when the command is built; every execution closes with that
        /// same value.
        /// </summary>
        protected RelayCommand CreateCloseDialogCommand(object? result)
        {
            return new RelayCommand(() => CloseDialog(result));
        }

        /// <summary>
        /// Primary closes with true, secondary with false and cancel with null, so a caller reading
        /// Result as bool? can tell all three apart.
        /// </summary>
        private void PrimaryButton()
        {
            CloseDialogWithResult(true);
        }

        private void SecondaryButton()
        {
            CloseDialogWithResult(false);
        }

        private void CancelButton()
        {
            CloseDialogWithResult(null);
        }

        /// <summary>
        /// Diese Methode zeigt, wie der Dialog in Abhängigkeit des eigenen ViewModels sein Ergebnis setzen kann.
        /// Im Caller-Code z.B. evaluiert werden.
        /// </summary>
        /// <param name="result">bool? oder jedes beliebige Object.</param>
        public void CloseDialogWithResult(object? result)
        {
            // Result is set before CloseDialog, so the service and the caller already see the
            // outcome when the dialog is closed.
            this.Result = result;

            this._navigliDialogService.CloseDialog(this);
        }

        protected void CloseDialog(object? result)
        {
            this.Result = result;

            this._navigliDialogService.CloseDialog(this);
        }
    }
}
