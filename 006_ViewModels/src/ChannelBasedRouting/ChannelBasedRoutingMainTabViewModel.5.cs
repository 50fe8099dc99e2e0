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
		/// The command responsible for toggling the filter popup flyout.
		/// </summary>
		private IRelayCommand<HotKeyCommandArgs?>? toggleFilterOpenCommand;

		/// <summary>
		/// The command responsible for sorting the listeners in the overview table.
		/// </summary>
		private IRelayCommand<int>? sortListenersCommand;

		/// <summary>
		/// The source generator turns each underscore-prefixed field below into a public property
		/// that raises change notifications, so bindings must use the generated names.
		/// </summary>
		[ObservableProperty]
		private bool _canPasteConnections;

		[ObservableProperty]
		private ListSortDirection _listenerColumnSortDirection;

		[ObservableProperty]
		private ListSortDirection _talkerColumnSortDirection;

		[ObservableProperty]
		private bool _isTabSelectable;

		[ObservableProperty]
		private bool _isTabSelected;

		[ObservableProperty]
		private bool _isTabVisible;

		[ObservableProperty]
		private bool _isAddSelectionGroupFlyoutOpen;

		[ObservableProperty]
		private bool _isProcessing;

		[ObservableProperty]
		private bool _hasMilanDevicesInOtherSystems;

		[ObservableProperty]
		private int _nonMilanDevicesCount;

		[ObservableProperty]
		private string _talkersVendorAndTypeFilter;

		[ObservableProperty]
		private string _listenersNameFilter;

		[ObservableProperty]
		private string _emptyContentNonMilan;

		[ObservableProperty]
		private string _pasteConnectionsToolTip;

		[ObservableProperty]
		private ObservableDevice? _selectedTalker;

		/// <summary>
		/// The full lists are kept apart from the filtered views, so filters and sorts rebuild the
		/// views without changing the source collections.
		/// </summary>
		[ObservableProperty]
		private NavigliObservableCollection<ObservableDevice> _talkers;

		[ObservableProperty]
		private NavigliObservableCollection<ObservableDevice> _filteredTalkers;

		[ObservableProperty]
		private NavigliObservableCollection<ObservableCBRListener> _listeners;

		[ObservableProperty]
		private NavigliObservableCollection<ObservableCBRListener> _filteredListeners;

		[ObservableProperty]
		private NavigliObservableCollection<ConnectionData> _connections;

		/// <summary>
		/// Toggles the filter popup flyout.
		/// </summary>
		public IRelayCommand<HotKeyCommandArgs?> ToggleFilterOpenCommand =>
			toggleFilterOpenCommand ??= new RelayCommand<HotKeyCommandArgs?>(ToggleFilterOpen);

		/// <summary>
		/// Sorts the listeners in the overview table by the given column.
		/// </summary>
		public IRelayCommand<int> SortListenersCommand =>
			sortListenersCommand ??= new RelayCommand<int>(SortListeners);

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
