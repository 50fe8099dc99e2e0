/*
 * Sorting and filter members of the overview tab view model: exposes the sort options and a
 * trimmed listener filter, flips the sort direction (reporting it to analytics and rebuilding the
 * talker and listener lists), and clears either filter.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Communication;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Model.Analytics;
using Model.Controller;
using Model.SystemId;
using NLog;
using Sentry;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;

namespace ViewModels.Overview;

public partial class OverviewMainTabViewModel : ObservableObject, IOverviewMainTabViewModel, IAppTab
{
    public IReadOnlyCollection<OverviewMainTabSorting> SortingOptions => _sortingOptions;

    /// <summary>
    /// A null raw filter stays null rather than becoming empty, and "  mic " becomes "mic".
    /// </summary>
    public string ListenerFilterTrimmed => ListenerFilterRaw?.Trim();

    [RelayCommand]
    private void ChangeSortingOrder()
    {
        SortingAscending = !SortingAscending;
        // Runs after the toggle, so analytics receives the new direction.
        _analyticsService.ReportOverviewSortingChange(SelectedSorting.LogName, SortingAscending);
        UpdateTalkersAndListeners();
    }

    [RelayCommand]
    private void ClearListenerFilter()
    {
        ListenerFilterRaw = null;
    }

    [RelayCommand]
    private void ClearTalkerFilter()
    {
        TalkerFilterRaw = null;
    }
}
