/*
 * Asks whether unsaved changes should be saved before going on, and returns the answer as a
 * DialogResult. The constructor fills the base dialog's title, the localized message, the save and
 * discard buttons and the cancel button. Each button runs a toolkit-generated command that passes
 * one result to CloseDialog. The cancel button is bound to a command that returns CANCEL, so the
 * caller can tell a cancel apart from a discard.
 */
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using CommunityToolkit.Mvvm.Input;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;

namespace ViewModels.DialogsAndWindows;

public partial class UnsavedChangesConfirmationDialogViewModel : NavigliDialogViewModel, IUnsavedChangesConfirmationDialogViewModel
{
    public static string TAG= "UnsavedChangesConfirmationDialogViewModel";

    public UnsavedChangesConfirmationDialogViewModel(INavigliDialogService navigliDialogService, ILocalizationService localizationService)
        : base(navigliDialogService, localizationService)
    {
        // The generic dialog shows the question, a button for each way out and the cancel button.
        Title = localizationService.ResolveLocalization("UnsavedChangesConfirmationDialog_Title");
        Content = new NavigliDialogButtonListContent
        {
            Content = localizationService.ResolveLocalization("UnsavedChangesConfirmationDialog_Content"),
            Buttons =
            [
                new(localizationService.ResolveLocalization("UnsavedChangesConfirmationDialog_Save"), SaveFileCommand, true, null),
                new(localizationService.ResolveLocalization("UnsavedChangesConfirmationDialog_Discard"), DiscardCommand, false, null),
            ],
        };
        CancelButtonContent = localizationService.ResolveLocalization("Dialog_Cancel");
        CancelButtonCommand = CancelCommand;
    }
    /// <summary>
    /// This is a different type from the online-mode exit dialog's DialogResult and has no COPY
    /// value; CANCEL is the zero value.
    /// </summary>
    public enum DialogResult
    {
        CANCEL,
        SAVE,
        DISCARD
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

    /// <summary>
    /// Generates CancelCommand, which the constructor assigns as the cancel button's command.
    /// </summary>
    [RelayCommand]
    private void Cancel()
    {
        CloseDialog(DialogResult.CANCEL);
    }
}
