// The program's own usage analytics: the analytics server can't be had, so each report is
// written to the program's log (NLog) and nothing more.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model.Controller;
using Model.OnlineMode;
using Model.StreamInfo;
using NLog;
using NotificationType = Communication.Interfaces.MessageCenter.NotificationType;

namespace Model.Analytics;

/// <summary>
/// Writes every analytics report to the log, one line a report with its values.
/// </summary>
public class LogAnalyticsService : IAnalyticsService
{
    /// <summary>
    /// One logger for the whole class, named after it by NLog. Whether these Info lines show up,
    /// and where, depends on the NLog rules configured for that name.
    /// </summary>
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Each report passes nameof of its own method as the report name, so renaming a method changes
    /// the name written to the log. A report with no values passes an empty array, which joins to
    /// an empty string, giving "Analytics Initialize: " with nothing after the colon.
    /// </summary>
    public void Initialize() => Report(nameof(Initialize));
    public void EndSession() => Report(nameof(EndSession));
    public void ReportClearMessageLogs() => Report(nameof(ReportClearMessageLogs));
    public void ReportSaveMessageLogs() => Report(nameof(ReportSaveMessageLogs));
    public void ReportConnectStreamOverviewTab() => Report(nameof(ReportConnectStreamOverviewTab));
    /// <summary>
    /// Numbers go through the fallback ToString in Describe, so ReportConnectStreamRoutingTab(3)
    /// logs the value list "3".
    /// </summary>
    public void ReportConnectStreamRoutingTab(int listenersCount) => Report(nameof(ReportConnectStreamRoutingTab), listenersCount);
    /// <summary>
    /// The analytics data object is neither a string, a device nor a collection. It is written by
    /// its own ToString, so what appears depends on that type's override; without one, the type
    /// name appears.
    /// </summary>
    public void ReportConnectChannelChannelsOverview(bool isAdvancedView, ChannelOverviewInputEventAnalyticsData args) => Report(nameof(ReportConnectChannelChannelsOverview), isAdvancedView, args);
    public void ReportChangeTalkerMappingsChannelsOverview(ChannelOverviewInputEventAnalyticsData args) => Report(nameof(ReportChangeTalkerMappingsChannelsOverview), args);
    public void ReportChangeListenerMappingsChannelsOverview(ChannelOverviewInputEventAnalyticsData args) => Report(nameof(ReportChangeListenerMappingsChannelsOverview), args);
    public void ReportConnectStreamChannelsOverview(int listenersCount) => Report(nameof(ReportConnectStreamChannelsOverview), listenersCount);
    /// <summary>
    /// Values are joined in argument order with ", ". For example,
    /// ReportDisconnectChannelChannelsOverview(true, 2) gives "True, 2", since bool.ToString yields
    /// True or False.
    /// </summary>
    public void ReportDisconnectChannelChannelsOverview(bool isGroup, int listenersCount) => Report(nameof(ReportDisconnectChannelChannelsOverview), isGroup, listenersCount);
    public void ReportClearTalkerMappingChannelsOverview(bool isGroup) => Report(nameof(ReportClearTalkerMappingChannelsOverview), isGroup);
    public void ReportClearListenerMappingChannelsOverview(bool isGroup, int listenersCount) => Report(nameof(ReportClearListenerMappingChannelsOverview), isGroup, listenersCount);
    public void ReportRemoveStreamConnectionChannelsOverview(int listenersCount) => Report(nameof(ReportRemoveStreamConnectionChannelsOverview), listenersCount);
    /// <summary>
    /// Enum values are written as their member name through ToString, or as the number when it
    /// matches no member.
    /// </summary>
    public void ReportButtonActionChannelsOverview(ChannelsOverviewButtonAnalytics button) => Report(nameof(ReportButtonActionChannelsOverview), button);
    public void ReportEditTalkerMappings() => Report(nameof(ReportEditTalkerMappings));
    public void ReportChangeListenerMappings(int selectedDeviceCount) => Report(nameof(ReportChangeListenerMappings), selectedDeviceCount);
    public void ReportChangeListenerMappingsDiagonal(int selectedDeviceCount) => Report(nameof(ReportChangeListenerMappingsDiagonal), selectedDeviceCount);
    public void ReportSelectionGroupCreated(int groupSize) => Report(nameof(ReportSelectionGroupCreated), groupSize);
    public void ReportSelectionGroupDeleted(int groupSize) => Report(nameof(ReportSelectionGroupDeleted), groupSize);
    /// <summary>
    /// Two counts give two values, so ReportSelectionGroupSelected(4, 1) logs "4, 1". The line
    /// alone does not say which is the group size; that comes from the parameter order here.
    /// </summary>
    public void ReportSelectionGroupSelected(int groupSize, int missingDevicesCount) => Report(nameof(ReportSelectionGroupSelected), groupSize, missingDevicesCount);
    public void CollectSelectedColorMode(ColorModeAnalytics colorMode) => Report(nameof(CollectSelectedColorMode), colorMode);
    public void CollectSelectedAppViewMode(AppViewModeAnalytics viewMode) => Report(nameof(CollectSelectedAppViewMode), viewMode);
    public void CollectCbrState(CbrStateAnalyticts state) => Report(nameof(CollectCbrState), state);
    public void CollectSelectedNetworkDiagramMeasurementMode(NetworkDiagramMeasurementModeAnalytics measurementMode) => Report(nameof(CollectSelectedNetworkDiagramMeasurementMode), measurementMode);
    public void CollectPrimaryNetworkDiameter(int primaryNetworkDiameter) => Report(nameof(CollectPrimaryNetworkDiameter), primaryNetworkDiameter);
    public void CollectSecondaryNetworkDiameter(int secondaryNetworkDiameter) => Report(nameof(CollectSecondaryNetworkDiameter), secondaryNetworkDiameter);
    public void CollectPrimaryNetworkTalkerStreamCount(int primaryNetworkTalkerStreamCount) => Report(nameof(CollectPrimaryNetworkTalkerStreamCount), primaryNetworkTalkerStreamCount);
    public void CollectSecondaryNetworkTalkerStreamCount(int secondaryNetworkTalkerStreamCount) => Report(nameof(CollectSecondaryNetworkTalkerStreamCount), secondaryNetworkTalkerStreamCount);
    public void CollectPrimaryNetworkConnectionsPerPort(int primaryNetworkConnectionsPerPort) => Report(nameof(CollectPrimaryNetworkConnectionsPerPort), primaryNetworkConnectionsPerPort);
    public void CollectSecondaryNetworkConnectionsPerPort(int secondaryNetworkConnectionsPerPort) => Report(nameof(CollectSecondaryNetworkConnectionsPerPort), secondaryNetworkConnectionsPerPort);
    /// <summary>
    /// The list is written as its item count only, e.g. three devices give "3 items". The IDevice
    /// case in Describe applies only to a single device passed as a value, never to the items of a
    /// list.
    /// </summary>
    public void CollectDevices(IReadOnlyList<IDevice> devices) => Report(nameof(CollectDevices), devices);
    /// <summary>
    /// When the caller leaves out count, its default of 1 is still passed and written, so the line
    /// always carries two values.
    /// </summary>
    public void ReportIdentify(ApplicationPlaceAnalytics identifyPlace, int count = 1) => Report(nameof(ReportIdentify), identifyPlace, count);
    public void ReportUpdateNewVersionAvailable() => Report(nameof(ReportUpdateNewVersionAvailable));
    public void ReportUpdateNewVersionAvailableClicked() => Report(nameof(ReportUpdateNewVersionAvailableClicked));
    public void ReportUpdateInstallClicked() => Report(nameof(ReportUpdateInstallClicked));
    public void ReportUpdateCheckUpdate() => Report(nameof(ReportUpdateCheckUpdate));
    public void ReportUpdatePromptButtonClick(UpdatePromptButton buttonClicked) => Report(nameof(ReportUpdatePromptButtonClick), buttonClicked);
    public void ReportOpenAboutDialog() => Report(nameof(ReportOpenAboutDialog));
    /// <summary>
    /// The section text is written as is, because the string case in Describe comes before the
    /// IEnumerable case. Without that order, a string would be counted as its characters.
    /// </summary>
    public void ReportOpenHelpDialog(string section) => Report(nameof(ReportOpenHelpDialog), section);
    public void ReportOpenEntityModelPickerDialog() => Report(nameof(ReportOpenEntityModelPickerDialog));
    public void ReportEventLogCounterResetClicked() => Report(nameof(ReportEventLogCounterResetClicked));
    public void ReportFeedbackClose(int characters) => Report(nameof(ReportFeedbackClose), characters);
    public void ReportView(ApplicationPlaceAnalytics place) => Report(nameof(ReportView), place);
    public void ReportSelectClockDomainLeaderFailed() => Report(nameof(ReportSelectClockDomainLeaderFailed));
    /// <summary>
    /// The version string is written as its text and the flag as True or False, e.g. "4.1, True"
    /// for a running service.
    /// </summary>
    public void ReportNpcapVersion(string npcapVersion, bool serviceRunning) => Report(nameof(ReportNpcapVersion), npcapVersion, serviceRunning);
    public void ReportInvalidImportFile() => Report(nameof(ReportInvalidImportFile));
    public void ReportImport(ImportAnalyticsData analyticsData) => Report(nameof(ReportImport), analyticsData);
    public void ReportImportCanceled() => Report(nameof(ReportImportCanceled));
    public void ReportImportAutoMatch(ImportAutoMatchAnalyticsData analyticsData) => Report(nameof(ReportImportAutoMatch), analyticsData);
    public void ReportImportCreatedMatchStrategy(ImportDialogDeviceMatchStrategy strategy) => Report(nameof(ReportImportCreatedMatchStrategy), strategy);
    public void ReportExport(int deviceNumber, bool isOnline) => Report(nameof(ReportExport), deviceNumber, isOnline);
    public void ReportAddEntityModel(bool isFromDatabase, int amount) => Report(nameof(ReportAddEntityModel), isFromDatabase, amount);
    /// <summary>
    /// When no reason is given, the null default still takes its place in the values and is written
    /// as the word null.
    /// </summary>
    public void ReportNavigation(ApplicationPlaceAnalytics origin, ApplicationPlaceAnalytics target, string reason = null) => Report(nameof(ReportNavigation), origin, target, reason);
    public void ReportDeviceFirmwareUpgradeCount(int numberOfDevicesBeingUpdated) => Report(nameof(ReportDeviceFirmwareUpgradeCount), numberOfDevicesBeingUpdated);
    public void ReportDeviceFirmwareUpgrade(FirmwareUpgradeAnalyticsEvent analyticsEvent) => Report(nameof(ReportDeviceFirmwareUpgrade), analyticsEvent);
    public void ReportConfigurationChangeCount(int count) => Report(nameof(ReportConfigurationChangeCount), count);
    public void ReportMessageCenterNavigation(NotificationType notificationType) => Report(nameof(ReportMessageCenterNavigation), notificationType);
    public void ReportTeachingTipAction(string teachingTip, TeachingTipActionAnalytics action) => Report(nameof(ReportTeachingTipAction), teachingTip, action);
    public void ReportOverviewSortingChange(string sortingName, bool isAscending) => Report(nameof(ReportOverviewSortingChange), sortingName, isAscending);
    public void ReportLossUnsol(bool unregisteredByController) => Report(nameof(ReportLossUnsol), unregisteredByController);
    public void ReportDeviceReenumerated() => Report(nameof(ReportDeviceReenumerated));
    public void ReportLoadOfflineNetworkStateApplied(int deviceCount) => Report(nameof(ReportLoadOfflineNetworkStateApplied), deviceCount);
    public void ReportLoadOfflineNetworkStateCancel() => Report(nameof(ReportLoadOfflineNetworkStateCancel));
    /// <summary>
    /// The generic ICollection does not imply the non-generic one that Describe tests for. A
    /// collection lacking it falls to the IEnumerable case and is enumerated to count it; the count
    /// is the same either way.
    /// </summary>
    public void ReportCurrentSamplingRate(ICollection<IDevice> devices) => Report(nameof(ReportCurrentSamplingRate), devices);
    public void NotifyOperationModeChanged(OperationMode mode) => Report(nameof(NotifyOperationModeChanged), mode);
    public void CollectRemoteControllers(ICollection<RemoteController> remoteControllersOnline) => Report(nameof(CollectRemoteControllers), remoteControllersOnline);
    /// <summary>
    /// A dictionary is counted by its pairs, so the delays themselves never reach the log, only how
    /// many devices had one.
    /// </summary>
    public void CollectPropagationDelays(IDictionary<EntityId, PropagationDelay> deviceDelayPairs) => Report(nameof(CollectPropagationDelays), deviceDelayPairs);
    public void ReportNetworkAreInterconnected() => Report(nameof(ReportNetworkAreInterconnected));
    public void ReportFormatWithUnknownBandwidth(StreamingFormat currentFormat) => Report(nameof(ReportFormatWithUnknownBandwidth), currentFormat);
    public void CollectSystemIds(int numberOfSystemIds) => Report(nameof(CollectSystemIds), numberOfSystemIds);
    /// <summary>
    /// The string array converts to the params object array directly rather than being wrapped as
    /// one value. Each name is therefore written in full, e.g. "Mixer, Stage", instead of "2
    /// items". A null name among them is written as null.
    /// </summary>
    public void ReportDeviceNameCharactersDetails(params string[] names) => Report(nameof(ReportDeviceNameCharactersDetails), names);
    public void ReportStreamNameCharactersDetails(params string[] names) => Report(nameof(ReportStreamNameCharactersDetails), names);
    public void ReportClusterNameCharactersDetails(params string[] names) => Report(nameof(ReportClusterNameCharactersDetails), names);
    public void ReportNetworkDiagramMeasurementModeChanged(NetworkDiagramMeasurementModeAnalytics selectedMode) => Report(nameof(ReportNetworkDiagramMeasurementModeChanged), selectedMode);
    public void ReportHotkeyInteraction(HotkeyAction action, bool hotkeyUsed) => Report(nameof(ReportHotkeyInteraction), action, hotkeyUsed);
    /// <summary>
    /// Both values go through Describe. The presentation time is written by its ToString, the place
    /// by its enum member name.
    /// </summary>
    public void ReportPresentationTimeChanged(PresentationTime presentationTime, ApplicationPlaceAnalytics place) => Report(nameof(ReportPresentationTimeChanged), presentationTime, place);
    public void ReportInputClusterNameChanged(int deviceCount, ApplicationPlaceAnalytics place) => Report(nameof(ReportInputClusterNameChanged), deviceCount, place);
    public void ReportOutputClusterNameChanged(int deviceCount, ApplicationPlaceAnalytics place) => Report(nameof(ReportOutputClusterNameChanged), deviceCount, place);
    public void ReportDeviceNameChanged(ApplicationPlaceAnalytics place) => Report(nameof(ReportDeviceNameChanged), place);
    public void ReportInputStreamNameChanged(int deviceCount, ApplicationPlaceAnalytics place) => Report(nameof(ReportInputStreamNameChanged), deviceCount, place);
    public void ReportOutputStreamNameChanged(int deviceCount, ApplicationPlaceAnalytics place) => Report(nameof(ReportOutputStreamNameChanged), deviceCount, place);
    public void ReportCopyDeviceConnections(ApplicationPlaceAnalytics place) => Report(nameof(ReportCopyDeviceConnections), place);
    public void ReportPasteDeviceConnections(ApplicationPlaceAnalytics place, int deviceCount) => Report(nameof(ReportPasteDeviceConnections), place, deviceCount);
    public void ReportCBRListenersSortingChange(string columnName, bool isAscending) => Report(nameof(ReportCBRListenersSortingChange), columnName, isAscending);
    public void ReportCBRTalkersSortingChange(string columnName, bool isAscending) => Report(nameof(ReportCBRTalkersSortingChange), columnName, isAscending);
    public void ReportCBRFilterChanged(CbrFilterType filterType) => Report(nameof(ReportCBRFilterChanged), filterType);
    public void ReportCBRTalkerEnlightened() => Report(nameof(ReportCBRTalkerEnlightened));
    public void ReportCBRListenerEnlightened() => Report(nameof(ReportCBRListenerEnlightened));

    /// <summary>
    /// The params array lets each report pass any number of values of any type. The order they are
    /// passed in is the order they appear in the line.
    /// </summary>
    private static void Report(string name, params object?[] values)
    {
        // Each value is turned into text by Describe, whose cases are tried top to bottom: null,
        // then string, then IDevice as its entity id, then ICollection count, then enumerated
        // count, then ToString. The joined text is passed as a single template value next to the
        // report name, so a log sink sees two named properties, Report and Values.
        _logger.Info("Analytics {Report}: {Values}", name, string.Join(", ", values.Select(Describe)));
    }

    /// <summary>
    /// Collections are written as their item count; devices and other values as their text.
    /// </summary>
    private static string Describe(object? value) => value switch
    {
        null => "null",
        string text => text,
        IDevice device => device.EntityId.ToString(),
        ICollection collection => $"{collection.Count} items",
        IEnumerable enumerable => $"{enumerable.Cast<object>().Count()} items",
        _ => value.ToString() ?? string.Empty,
    };
}
