/*
 * Builds the dialog shown when entering online mode, on top of the generic dialog view model. The
 * constructor fills the inherited title, content and cancel button with localized text and wires
 * Save, Discard and Cancel to generated commands. Each command hands one DialogResult value to the
 * base CloseDialog, which stores it in Result and asks the dialog service to close, so the caller
 * reads that enum from Result afterwards.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows
{
    /// <summary>
    /// Die ViewModel-Klasse des <see cref="NavigliDialog"/>.
    /// </summary>
    public partial class OnlineModeEnterDialogViewModel : NavigliDialogViewModel, IOnlineModeEnterDialogViewModel, INavigliDialogViewModel
    {
        /// <summary>
        /// Values placed in Result when this dialog closes; callers compare Result against these.
        /// </summary>
        public enum DialogResult
        {
            /// <summary>
            /// BT Action wurde abgebrochen.
            /// </summary>
            CANCEL,

            /// <summary>
            /// Eine Datei wurde gespeichert.
            /// </summary>
            SAVE,

            /// <summary>
            /// Nutzer verlässt den Modus ohne zu speichern.
            /// </summary>
            DISCARD
        }

        public static string TAG = nameof(OnlineModeEnterDialogViewModel);
        public OnlineModeEnterDialogViewModel(INavigliDialogService navigliDialogService, ILocalizationService localizationService)
            : base(navigliDialogService, localizationService)
        {
            // The generic dialog shows the question, a button for each way out and the cancel button.
            Title = localizationService.ResolveLocalization("OnlineModeEnterDialog_Title");
            // Save and Discard are shown as buttons inside the content, not as the inherited
            // primary and secondary buttons.
            Content = new NavigliDialogButtonListContent
            {
                Content = localizationService.ResolveLocalization("OnlineModeEnterDialog_Content"),
                Buttons =
                [
                    new(localizationService.ResolveLocalization("OnlineModeEnterDialog_Save"), SaveFileCommand, true, null),
                    new(localizationService.ResolveLocalization("OnlineModeEnterDialog_Discard"), DiscardCommand, false, null),
                ],
            };
            CancelButtonContent = localizationService.ResolveLocalization("Dialog_Cancel");
            // Cancel closes with DialogResult.CANCEL, so Result holds an enum value on this way
            // out too.
            CancelButtonCommand = CancelDialogCommand;
        }

        [RelayCommand]
        private void SaveFile()
        {
            CloseDialog(DialogResult.SAVE);
        }

        [RelayCommand]
        private void Discard()
        {
            CloseDialog(DialogResult.DISCARD);
        }

        [RelayCommand]
        private void CancelDialog()
        {
            CloseDialog(DialogResult.CANCEL);
        }
    }
}
