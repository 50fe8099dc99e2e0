/*
 * Asks the user how to leave online mode and returns their choice through the dialog base class.
 * The constructor fills the shared title, the button-list content and the cancel slot with
 * localized text. It binds each button to a command that the toolkit generates from one of the
 * private methods below. Every command ends the dialog by passing one DialogResult value to
 * CloseDialog, and the caller reads the chosen action from that result.
 */
using ViewModels.Services.Interfaces.Dialogs;
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.Services.Interfaces;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;

namespace ViewModels.DialogsAndWindows;

public partial class OnlineModeExitDialogViewModel : NavigliDialogViewModel, IOnlineModeExitDialogViewModel
{
    public static String TAG = "OnlineModeExitDialogViewModel";

    /// <summary>
    /// The generic dialog shows the question, a button for each way out and the cancel button.
    /// </summary>
    public OnlineModeExitDialogViewModel(INavigliDialogService navigliDialogService, ILocalizationService localizationService)
        : base(navigliDialogService, localizationService)
    {
        Title = localizationService.ResolveLocalization("OnlineModeExitDialog_Title");
        Content = new NavigliDialogButtonListContent
        {
            Content = localizationService.ResolveLocalization("OnlineModeExitDialog_Content"),
            Buttons =
            [
                new(localizationService.ResolveLocalization("OnlineModeExitDialog_Save"), SaveFileCommand, true, null),
                new(localizationService.ResolveLocalization("OnlineModeExitDialog_Copy"), CopyCommand, false, null),
                new(localizationService.ResolveLocalization("OnlineModeExitDialog_Discard"), DiscardCommand, false, null),
            ],
        };
        CancelButtonContent = localizationService.ResolveLocalization("Dialog_Cancel");
        CancelButtonCommand = CancelDialogCommand;
    }
    /// <summary>
    /// This enum is nested in this class, so it is a separate type from the unsaved-changes
    /// dialog's DialogResult; callers must compare against this one, where CANCEL is the zero
    /// value.
    /// </summary>
    public enum DialogResult
    {
        CANCEL,
        SAVE,
        COPY,
        DISCARD
    }

    /// <summary>
    /// The toolkit turns SaveFile into SaveFileCommand, which is the command the first button in
    /// the constructor uses.
    /// </summary>
    [RelayCommand]
    private void SaveFile()
    {
        CloseDialog(DialogResult.SAVE);
    }

    [RelayCommand]
    private void Copy()
    {
        CloseDialog(DialogResult.COPY);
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
