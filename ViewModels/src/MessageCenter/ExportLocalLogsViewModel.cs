/*
 * A view model for a dialog that exports local logs to a zip file, with options for which log
 * categories to include and how far back to go. The user's choices are held in observable flags
 * bound to the view. ExportLogs asks for a save path, converts the selected period to a TimeSpan
 * and passes it, with a snapshot of the flags, to the logs service. The service reports progress
 * through ExportingStateChanged, and that event drives IsExporting and therefore CanExport.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Logging;
using Sentry;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.MessageCenter;

public partial class ExportLocalLogsViewModel : ObservableObject, IExportLocalLogsViewModel
{
    /// <summary>
    /// Set only by the service's ExportingStateChanged handler, never by the command itself; each
    /// change re-raises CanExport.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanExport))]
    private bool _isExporting;

    [ObservableProperty] private LogsExportingPeriod _selectedPeriodValue;
    /// <summary>
    /// Not part of CanExport or the export details; it only switches the four category flags on
    /// through OnShouldExportAllChanged.
    /// </summary>
    [ObservableProperty] private bool _shouldExportAll;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanExport))]
    private bool _shouldExportAppLogs;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanExport))]
    private bool _shouldExportEventLogs;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanExport))]
    private bool _shouldExportNetworkDump;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanExport))]
    private bool _shouldExportSystemInfo;

    private readonly IFilePickerDialogService _filePickerDialogService;
    private readonly ILocalLogsService _localLogsService;
    private readonly INavigliDialogService _dialogService;

    public ExportLocalLogsViewModel(
        IFilePickerDialogService filePickerDialogService,
        ILocalLogsService localLogsService,
        INavigliDialogService dialogService,
        IDispatcherService dispatcherService)
    {
        _filePickerDialogService = filePickerDialogService;
        _localLogsService = localLogsService;
        _dialogService = dialogService;
        // The update goes through the dispatcher so that IsExporting, and the CanExport
        // notification it raises, change on the UI thread.
        _localLogsService.ExportingStateChanged += (_, e) =>
            dispatcherService.EnqueueOnUiThread(() => { IsExporting = e.IsExporting; });
    }

    public IReadOnlyList<LogsExportingPeriod> ExportingPeriods => Enum.GetValues<LogsExportingPeriod>();

    /// <summary>
    /// For example, when no export is running and only ShouldExportNetworkDump is set, this is
    /// true; with all four category flags false, it is false whatever ShouldExportAll holds.
    /// </summary>
    public bool CanExport =>
        !IsExporting && (ShouldExportAppLogs || ShouldExportEventLogs || ShouldExportNetworkDump || ShouldExportSystemInfo);

    [RelayCommand]
    private async Task ExportLogs(string windowTag)
    {
        try
        {
            var filePickResult = await _filePickerDialogService.ShowSaveDialog(
                ["zip"],
                null,
                windowTag
            );

            // A null result means the picker returned no file, so the method exits without
            // exporting or showing any message.
            if (filePickResult is null) return;
            await _localLogsService.ExportToZipFile(filePickResult.LocalPath,
                    MapExportingPeriodToTimeSpan(SelectedPeriodValue), CreateExportDetails());
        }
        catch (Exception ex)
        {
            // Any failure is reported to Sentry and then shown in a failure dialog on the window
            // named by windowTag. This includes a period that MapExportingPeriodToTimeSpan cannot
            // map, because that call runs inside the try.
            SentrySdk.CaptureException(ex);
            await _dialogService.ShowDialog(
                builder => builder
                    .UseOperationFailedDialogTemplate(ex, false)
                    .Build()
                    , windowTag
            );
        }
    }

    partial void OnShouldExportAllChanged(bool value)
    {
        // Clearing the switch leaves the four category flags as they are; it can only turn them
        // all on.
        if (!value) return;

        ShouldExportAppLogs = true;
        ShouldExportEventLogs = true;
        ShouldExportNetworkDump = true;
        ShouldExportSystemInfo = true;
    }

    private Model.Logging.ExportLocalLogsDetails CreateExportDetails()
    {
        return new ExportLocalLogsDetails
        {
            ShouldExportAppLogs = ShouldExportAppLogs,
            ShouldExportEventLogs = ShouldExportEventLogs,
            ShouldExportNetworkDump = ShouldExportNetworkDump,
            ShouldExportSystemInfo = ShouldExportSystemInfo
        };
    }

    /// <summary>
    /// Month is a fixed 30 days, and AllTimes maps to TimeSpan.MaxValue. Any enum value not listed
    /// here throws ArgumentOutOfRangeException.
    /// </summary>
    private static TimeSpan MapExportingPeriodToTimeSpan(LogsExportingPeriod logsExportingPeriod)
    {
        return logsExportingPeriod switch
        {
            LogsExportingPeriod.Day => TimeSpan.FromDays(1),
            LogsExportingPeriod.Week => TimeSpan.FromDays(7),
            LogsExportingPeriod.Month => TimeSpan.FromDays(30),
            LogsExportingPeriod.AllTimes => TimeSpan.MaxValue,
            _ => throw new ArgumentOutOfRangeException(nameof(logsExportingPeriod), logsExportingPeriod, null)
        };
    }
}
