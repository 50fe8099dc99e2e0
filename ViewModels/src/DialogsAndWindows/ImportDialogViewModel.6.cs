/*
 * Drives the import dialog's analytics reporting, saving and auto-matching. Cancel reports import
 * counts and the last auto-match result. SaveChanges submits the current config file with a
 * destination-to-source id map. AutoMatch runs three matching passes (device id, model id, name)
 * over origin and target items, first asking for confirmation if matchings already exist.
 */
using Communication;
using Communication.Exceptions;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using Model.SamplingRate;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Import;

namespace ViewModels.DialogsAndWindows;

public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable
{
    public void Cancel()
    {
        _analyticsService.ReportImport(new ImportAnalyticsData(
            OriginItems.Count,
            TargetItems.Count(t => t.Type == DeviceType.Focuser),
            TargetItems.Count(t => t.Type == DeviceType.Wheel),
            Matchings.Count(c => c.SaveConnection),
            Matchings.Count(c => c.IgnoreConnection),
            Matchings.Count(c => c.List),
            _importAnalytics.ClearConnectionsUsed,
            _importAnalytics.AutomatchUsed,
            _importAnalytics.ClickAddConnectionCount,
            _importAnalytics.ClickRemoveConnectionCount));
        if (_lastAutoMatch is not null)
        {
            _analyticsService.ReportAutoMatch(_lastAutoMatch);
        }
    }

    public async Task SaveChanges()
    {
        // CurrentConfigFile must already be set, and each matching needs a distinct DestinationId,
        // since ToDictionary throws on a duplicate key.
        await _controllerService.SubmitLoadNetworkState(_importHandler.CurrentConfigFile!,
            Matchings.ToDictionary(
                c => c.DestinationId,
                c => c.SourceId));
    }

    [RelayCommand]
    private async Task AutoMatch()
    {
        _importAnalytics.AutomatchUsed = true;
        await AutoMatchCore();
    }

    private async Task AutoMatchCore()
    {
        // Copies are taken so the confirmation branch can swap in filtered subsets.
        var originItems = OriginItems.ToList();
        var targetItems = TargetItems.ToList();

        if (Matchings.Any())
        {
            var result = await DisplayAutomatchConfirmationDialog();
            if (result is AutomatchConfirmationResult.Cancel)
            {
                return;
            }

            if (result is AutomatchConfirmationResult.MatchUnassigned)
            {
                // Existing matchings are kept; only origin items flagged AutoMatch and still
                // unmatched targets take part.
                originItems = OriginItems.Where(i => i.AutoMatch).ToList();
                targetItems = TargetItems.Where(i => !i.Matched)
                                         .ToList();
            }
            else
            {
                // Any other confirmation result drops all matchings and rematches the full lists.
                ClearMatchesCore();
            }
        }

        var autoMatchData = new AutoMatchData(
            originItems.GroupBy(i => i.DeviceId),
            targetItems.Where(t => t.DeviceId != uint.MaxValue)
                       .GroupBy(t => t.DeviceId));
        var analyticsData = new ImportAutoMatchAnalyticsData();

        // All three passes share one AutoMatchData and one analytics object, in this order.
        AutoMatchByDeviceId(autoMatchData, analyticsData);
        AutoMatchByModelId(autoMatchData, analyticsData);
        AutoMatchByName(autoMatchData, analyticsData);

        // Counts against all OriginItems, not the filtered subset: 10 origin items with 7 matched
        // saved devices adds 3.
        analyticsData.NotMatched += OriginItems.Count - autoMatchData.MatchedSavedDevices.Count;

        _lastAutoMatch = analyticsData;
        UpdateCounters();
    }
}
