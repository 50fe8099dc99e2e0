using System.Collections.Immutable;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;
using Microsoft.Extensions.DependencyInjection;
using NLog;

namespace ViewModels.ChannelBasedRouting
{
	public partial class ChannelBasedRoutingMainTabViewModel
	{
		/// <summary>
		/// Stores the current listener sorting, refreshes the filtered listeners and reports the change.
		/// </summary>
		private void SaveAndApplyListenersSorting()
		{
			// The column and direction are persisted together as one option, so a restored sort
			// pairs them as they were when last applied.
			_settingsService.SetChannelBasedOverviewListenersSortingSettings(new SortColumnOption(ListenersSortColumnIndex, ListenerColumnSortDirection));
			// The filtered view is rebuilt only after the setting is stored, so the list shows the
			// sort that was just saved.
			UpdateFilteredListeners();
			// Reporting comes last, after the sort has been stored and applied, so analytics only
			// records a sort the table already shows.
			ReportListenersSortingChanged();
		}

		/// <summary>
		/// Reports the current talker sorting to the analytics service.
		/// </summary>
		private void ReportTalkersSortingChanged()
		{
			// The direction is sent as a flag that is true only for ascending, so descending is
			// reported as false.
			_analyticsService.ReportCBRTalkersSortingChange(GetColumnName(TalkersSortColumnIndex), TalkerColumnSortDirection == ListSortDirection.Ascending);
		}

		/// <summary>
		/// Postpones the teaching tip for the listener selection groups.
		/// </summary>
		private void RemindLaterSelectionGroupsTeachingTip()
		{
			// The default analytics behavior is used, so postponing the tip is reported the same
			// way as for other teaching tips.
			_teachingTipsService.RemindLater(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Default);
		}
	}
}
