/*
 * Drives the app update dialog. When it loads, it fetches release notes for the update service's
 * available version and sets the busy, error or empty-notes flags for the view. The Download,
 * Remind Me Later and Skip commands store a response and then close the dialog through the dialog
 * service. Close shuts it without storing one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.AutoUpdate;
using System;
using System.Threading.Tasks;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;

public partial class AppUpdateDialogViewModel : ObservableObject, IAppUpdateDialogViewModel, IDialogResult<AppUpdateDialogResponse?>, IParametrizedDialogViewModel<object>
{
    /// <summary>
    /// When the dialog parameter equals this string, the release notes request is made with its
    /// second argument set to true.
    /// </summary>
    public static readonly string DebugParameter = "_debug";

    private readonly IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> _dialogService;
    private readonly Model.AutoUpdate.IUpdateService _updateService;
    private AppUpdateDialogResponse? _response;
    private object? _parameter;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private bool _hasError;

    [ObservableProperty]
    private bool _hasEmptyReleaseNotes;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasReleaseNotes))]
    private string? _releaseNotesText;

    public AppUpdateDialogViewModel(IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> dialogService,
        Model.AutoUpdate.IUpdateService updateService)
    {
        _dialogService = dialogService;
        _updateService = updateService;
    }

    public bool HasReleaseNotes => !string.IsNullOrEmpty(ReleaseNotesText);

    /// <summary>
    /// Stays null until Download, RemindMeLater or SkipVersion runs, so a caller can tell a plain
    /// close from a choice.
    /// </summary>
    public AppUpdateDialogResponse? DialogResult => _response;

    public void SetParameter(object parameter) => _parameter = parameter;

    public object? Parameter
    {
        get => _parameter;
        set => _parameter = value;
    }

    [RelayCommand]
    private async Task Loaded()
    {
        await DownloadReleaseNotes();
    }

    [RelayCommand]
    private void Close()
    {
        // No response is stored, so DialogResult stays null after this close.
        _dialogService.CloseDialog();
    }

    [RelayCommand]
    private void RemindMeLater()
    {
        _response = AppUpdateDialogResponse.RemindMeLater;
        _dialogService.CloseDialog();
    }

    [RelayCommand]
    private void Download()
    {
        _response = AppUpdateDialogResponse.Download;
        _dialogService.CloseDialog();
    }

    [RelayCommand]
    private void SkipVersion()
    {
        _response = AppUpdateDialogResponse.Skip;
        _dialogService.CloseDialog();
    }


    private async Task DownloadReleaseNotes()
    {
        IsBusy = true;
        // A null parameter makes the comparison null, and null == true is false, so a missing
        // parameter counts as non-debug.
        var releaseNotes = await _updateService.TryDownloadReleaseNotes(
            _updateService.AvailableVersion,
            _parameter?.Equals(DebugParameter) == true
        );
        // The exception is checked first, so an error is shown even if some notes text also came
        // back.
        if (releaseNotes.Exception != null)
        {
            IsBusy = false;
            HasError = true;
        }
        else if (!string.IsNullOrEmpty(releaseNotes.ReleaseNotes))
        {
            // Setting this also raises a change for HasReleaseNotes, through its
            // NotifyPropertyChangedFor attribute.
            ReleaseNotesText = releaseNotes.ReleaseNotes;
        }
        else
        {
            IsBusy = false;
            HasEmptyReleaseNotes = true;
        }
    }
}
