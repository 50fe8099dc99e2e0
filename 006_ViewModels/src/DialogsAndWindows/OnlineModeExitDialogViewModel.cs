using ViewModels.Services.Interfaces.Dialogs;
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.Services.Interfaces;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;

namespace ViewModels.DialogsAndWindows;

public partial class OnlineModeExitDialogViewModel : NavigliDialogViewModel, IOnlineModeExitDialogViewModel
{
    public static String TAG = "OnlineModeExitDialogViewModel";

    public OnlineModeExitDialogViewModel(INavigliDialogService navigliDialogService, ILocalizationService localizationService)
        : base(navigliDialogService, localizationService)
    {
    }
    /// <summary>
    /// The dialog closes with one of these values. CANCEL is first, so it is the enum's default
    /// value of zero.
    /// </summary>
    public enum DialogResult
    {
        CANCEL,
        SAVE,
        COPY,
        DISCARD
    }

    /// <summary>
    /// CommunityToolkit generates SaveFileCommand from this method. The view binds to that name, so
    /// renaming the method renames the command.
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
