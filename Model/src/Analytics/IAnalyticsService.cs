/*
 * Contract for recording user interactions, app state and network metrics as analytics events. It
 * is grouped into general session calls, user interactions, metrics and custom inputs, followed by
 * per-screen edit, copy-paste and channel-based routing calls. Methods are named by prefix, mainly
 * Report and Collect, with one Notify. Many of them take an ApplicationPlaceAnalytics, so one kind
 * of event can be told apart by the screen it came from. Arguments are mostly counts, flags or
 * members of the small enums in this namespace, plus a few data records and model types such as
 * IDevice and EntityId.
 */
using System.Collections.Generic;
using Communication.Interfaces.MessageCenter;
using Model.Controller;
using Model.OnlineMode;
using Model.StreamInfo;
using NotificationType = Communication.Interfaces.MessageCenter.NotificationType;

namespace Model.Analytics;

public interface IAnalyticsService
{
	#region General

	void Initialize();

	void EndSession();

	#endregion

	#region UserInteractions

	void ReportClearMessageLogs();

	void ReportSaveMessageLogs();

	void ReportConnectStreamOverviewTab();

	void ReportConnectStreamRoutingTab(int listenersCount);

	/// <summary>
	/// This uses the same record as the two mapping calls below but adds an isAdvancedView flag, so
	/// a connect can be split by which view it came from.
	/// </summary>
	void ReportConnectChannelChannelsOverview(bool isAdvancedView, ChannelOverviewInputEventAnalyticsData args);

	void ReportChangeTalkerMappingsChannelsOverview(ChannelOverviewInputEventAnalyticsData args);

	void ReportChangeListenerMappingsChannelsOverview(ChannelOverviewInputEventAnalyticsData args);

	void ReportConnectStreamChannelsOverview(int listenersCount);

	void ReportDisconnectChannelChannelsOverview(bool isGroup, int listenersCount);

	void ReportClearTalkerMappingChannelsOverview(bool isGroup);

	void ReportClearListenerMappingChannelsOverview(bool isGroup, int listenersCount);

	void ReportRemoveStreamConnectionChannelsOverview(int listenersCount);

	void ReportButtonActionChannelsOverview(ChannelsOverviewButtonAnalytics button);
	
	void ReportEditTalkerMappings();

	void ReportChangeListenerMappings(int selectedDeviceCount);

	void ReportChangeListenerMappingsDiagonal(int selectedDeviceCount);
	
	void ReportSelectionGroupCreated(int groupSize);
	void ReportSelectionGroupDeleted(int groupSize);
	/// <summary>
	/// Selection reports the group size and a separate count of missing devices; the group created
	/// and deleted calls pass only the size.
	/// </summary>
	void ReportSelectionGroupSelected(int groupSize, int missingDevicesCount);

	void CollectSelectedColorMode(ColorModeAnalytics colorMode);
	void CollectSelectedAppViewMode(AppViewModeAnalytics viewMode);
	
	void CollectCbrState(CbrStateAnalyticts state);

	void CollectSelectedNetworkDiagramMeasurementMode(NetworkDiagramMeasurementModeAnalytics measurementMode);

	/// <summary>
	/// The primary and secondary networks each get their own method taking a single int, rather
	/// than one call with a pair of values.
	/// </summary>
	void CollectPrimaryNetworkDiameter(int primaryNetworkDiameter);
	void CollectSecondaryNetworkDiameter(int secondaryNetworkDiameter);

	void CollectPrimaryNetworkTalkerStreamCount(int primaryNetworkTalkerStreamCount);
	
	void CollectSecondaryNetworkTalkerStreamCount(int secondaryNetworkTalkerStreamCount);
	
	void CollectPrimaryNetworkConnectionsPerPort(int primaryNetworkConnectionsPerPort);
	
	void CollectSecondaryNetworkConnectionsPerPort(int secondaryNetworkConnectionsPerPort);

	/// <summary>
	/// This takes an IReadOnlyList, while ReportCurrentSamplingRate takes an ICollection of the
	/// same device type.
	/// </summary>
	void CollectDevices(IReadOnlyList<IDevice> devices);

	/// <summary>
	/// count defaults to 1, so identifying a single item can omit it.
	/// </summary>
	void ReportIdentify(ApplicationPlaceAnalytics identifyPlace, int count = 1);

	void ReportUpdateNewVersionAvailable();
	void ReportUpdateNewVersionAvailableClicked();
	void ReportUpdateInstallClicked();
	void ReportUpdateCheckUpdate();
	void ReportUpdatePromptButtonClick(UpdatePromptButton buttonClicked);

	void ReportOpenAboutDialog();

	/// <summary>
	/// The help section is passed as a free-form string, not as an enum.
	/// </summary>
	void ReportOpenHelpDialog(string section);

	void ReportOpenEntityModelPickerDialog();

	void ReportEventLogCounterResetClicked();

	void ReportFeedbackClose(int characters);

	void ReportView(ApplicationPlaceAnalytics place);

	void ReportSelectClockDomainLeaderFailed();

	void ReportNpcapVersion(string npcapVersion, bool serviceRunning);

	void ReportInvalidImportFile();

	void ReportImport(ImportAnalyticsData analyticsData);

	void ReportImportCanceled();

	void ReportImportAutoMatch(ImportAutoMatchAnalyticsData analyticsData);

	void ReportImportCreatedMatchStrategy(ImportDialogDeviceMatchStrategy strategy);

	void ReportExport(int deviceNumber, bool isOnline);

	void ReportAddEntityModel(bool isFromDatabase, int amount);

	/// <summary>
	/// reason defaults to null, so a navigation without a stated reason passes null.
	/// </summary>
	void ReportNavigation(ApplicationPlaceAnalytics origin, ApplicationPlaceAnalytics target, string reason = null);

	void ReportDeviceFirmwareUpgradeCount(int numberOfDevicesBeingUpdated);
	void ReportDeviceFirmwareUpgrade(FirmwareUpgradeAnalyticsEvent analyticsEvent);

	void ReportConfigurationChangeCount(int count);

	void ReportMessageCenterNavigation(NotificationType notificationType);

	/// <summary>
	/// The teaching tip is named by a string, and what the user did with it is an enum member.
	/// </summary>
	void ReportTeachingTipAction(string teachingTip, TeachingTipActionAnalytics action);
	
	void ReportOverviewSortingChange(string sortingName, bool isAscending);

	void ReportLossUnsol(bool unregisteredByController);

	void ReportDeviceReenumerated();

	void ReportLoadOfflineNetworkStateApplied(int deviceCount);

	void ReportLoadOfflineNetworkStateCancel();

	#endregion

	#region Metrics

	void ReportCurrentSamplingRate(ICollection<IDevice> devices);

	void NotifyOperationModeChanged(OperationMode mode);

	void CollectRemoteControllers(ICollection<RemoteController> remoteControllersOnline);

	/// <summary>
	/// Being keyed by EntityId, the dictionary holds at most one PropagationDelay per entity.
	/// </summary>
	void CollectPropagationDelays(IDictionary<EntityId, PropagationDelay> deviceDelayPairs);

	void ReportNetworkAreInterconnected();

	void ReportFormatWithUnknownBandwidth(StreamingFormat currentFormat);

	void CollectSystemIds(int numberOfSystemIds);

	#endregion

	#region Custom Inputs

	/// <summary>
	/// With params, callers may pass one name, several names or an array, and a call with no
	/// arguments receives an empty array.
	/// </summary>
	void ReportDeviceNameCharactersDetails(params string[] names);
	
	void ReportStreamNameCharactersDetails(params string[] names);
	
	void ReportClusterNameCharactersDetails(params string[] names);
	
	void ReportNetworkDiagramMeasurementModeChanged(NetworkDiagramMeasurementModeAnalytics selectedMode);

	#endregion
	
	/// <summary>
	/// The same HotkeyAction can be reported with hotkeyUsed set to either true or false.
	/// </summary>
	void ReportHotkeyInteraction(HotkeyAction action, bool hotkeyUsed);
	
	/// <summary>
	/// The six name and presentation-time change calls share a trailing place argument, so each
	/// edit is tagged with the screen it was made on.
	/// </summary>
	void ReportPresentationTimeChanged(PresentationTime presentationTime, ApplicationPlaceAnalytics place);
	void ReportInputClusterNameChanged(int deviceCount, ApplicationPlaceAnalytics place);
	void ReportOutputClusterNameChanged(int deviceCount, ApplicationPlaceAnalytics place);
	void ReportDeviceNameChanged(ApplicationPlaceAnalytics place);
	void ReportInputStreamNameChanged(int deviceCount, ApplicationPlaceAnalytics place);
	void ReportOutputStreamNameChanged(int deviceCount, ApplicationPlaceAnalytics place);

	void ReportCopyDeviceConnections(ApplicationPlaceAnalytics place);
	/// <summary>
	/// Paste carries a device count, while copy reports only the place.
	/// </summary>
	void ReportPasteDeviceConnections(ApplicationPlaceAnalytics place, int deviceCount);

	/// <summary>
	/// Sorting is reported as a column name plus direction, the same shape as
	/// ReportOverviewSortingChange.
	/// </summary>
	void ReportCBRListenersSortingChange(string columnName, bool isAscending);
	void ReportCBRTalkersSortingChange(string columnName, bool isAscending);
	
	void ReportCBRFilterChanged(CbrFilterType filterType);
	
	void ReportCBRTalkerEnlightened();
	void ReportCBRListenerEnlightened();
}
