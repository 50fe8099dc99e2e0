/*
 * Turns resource keys into localized text, mostly by joining a fixed key prefix to an enum member
 * name or a file extension. Nearly every public method ends in ResolveLocalization. It fetches the
 * raw resource string through RetrieveLocalizedRawString. If the key has a resource, it formats
 * that string with the caller's arguments; if not, it returns a visible missing-translation marker
 * naming the key. Language lookups read the separate SupportedLanguages resource, keyed by a
 * culture name. The class keeps no state between calls; its fields are static readonly key parts.
 */
using System;
using System.Linq;
using System.Resources;
using System.Threading;
using Communication.Interfaces.Controller;
using Communication.Interfaces.MessageCenter;
using Model;
using Model.Counters;
using ViewModels.ChannelBasedRouting;
using ViewModels.Services.Interfaces;

namespace TelbeVo.Services
{
    public class LocalizationService : ILocalizationService
    {
        /// <summary>
        /// The {0} placeholder receives the missing key, and the trailing space is part of the
        /// returned text.
        /// </summary>
        private static readonly string _missingLocalizationMessage = "!! MISSING TRANSLATION for key {0} !! ";
        private static readonly string _eventLogMessageUnknownId = "EventLog_Message_Unknown";
        private static readonly string _eventLogMessageResourcePrefix = "EventLog_Message_";
        private static readonly string _networkErrorTypeResourcePrefix = "NetworkError_";
        private static readonly string _networkErrorDescriptionResourcePrefix = "NetworkErrorDesc_";
        private static readonly string _fileExtensionNamePrefix = "FileExtension_";
        private static readonly string _streamConnectionErrorResourcePrefix = "StreamConnectionError_";

        /// <summary>
        /// The key is EventLog_Message_ plus the enum member's name, so a member whose ToString
        /// gives Foo resolves EventLog_Message_Foo, with replaceables filling that resource's
        /// placeholders.
        /// </summary>
        public string ResolveEventLogMessageLocalization(NotificationType notificationType, params object?[] replaceables)
        {
            string id = ResolveIdFromNotificationType(notificationType);
            return ResolveLocalization(id, replaceables);
        }

        /// <summary>
        /// The notification type is ignored, so every call resolves the same unknown-message key
        /// with no format arguments.
        /// </summary>
        public string ResolveUnknownEventLogMessageLocalization(NotificationType notificationType)
        {
            string id = _eventLogMessageUnknownId;
            return ResolveLocalization(id);
        }

        /// <summary>
        /// The raw string always goes through string.Format, even with no replaceables, so literal
        /// braces in a resource must be doubled, and a placeholder index beyond the supplied
        /// arguments makes string.Format throw.
        /// </summary>
        public string ResolveLocalization(string id, params object?[] replaceables)
        {
            var rawString = RetrieveLocalizedRawString(id);

            // GetString returns null when no resource set holds the key, which is what selects the
            // marker branch.
            if (rawString == null)
            {
                return string.Format(_missingLocalizationMessage, id);
            }

            return string.Format(rawString, replaceables);
        }

        public string ResolveSingleComponentKey(string key)
        {
            return ResolveLocalization(key);
        }

        public string RetrieveLocalizedRawString(string key)
        {
            // ResourceManager.GetString looks up the current UI culture and falls back to the
            // neutral resources before giving null.
            return Properties.Resources.ResourceManager.GetString(key);
        }

        /// <summary>
        /// A multi-line resource becomes its non-empty lines, e.g. "A\r\nB\r\n\r\nC" with
        /// Environment.NewLine as \r\n gives A, B and C; a missing key gives a one-element array
        /// holding the marker.
        /// </summary>
        public string[] GetLocalizationArray(string resourceKey)
        {
            string resourceValue = ResolveLocalization(resourceKey);
            string[] values = resourceValue.Split(new string[] { Environment.NewLine },
                StringSplitOptions.RemoveEmptyEntries);

            return values;
        }

        public string ResolveIdFromNotificationType(NotificationType notificationType)
        {
            return _eventLogMessageResourcePrefix + notificationType.ToString();
        }

        public string EventLogMessageUnknownId => _eventLogMessageUnknownId;

        public string ResolveNetworkErrorNameLocalization(ErrorType networkErrorType)
        {
            return ResolveLocalization(_networkErrorTypeResourcePrefix + networkErrorType.ToString());
        }

        public string ResolveNetworkErrorDescriptionLocalization(ErrorType networkErrorDescriptionType)
        {
            return ResolveLocalization(_networkErrorDescriptionResourcePrefix + networkErrorDescriptionType.ToString());
        }

        public string GetSupportedLanguage(string languageCode)
        {
            // A code such as de-DE becomes the key _de-DE; the found text is trimmed, and when the
            // lookup gives null the code itself is returned.
            return Properties.Resources.SupportedLanguages.GetString($"_{languageCode}")?.Trim() ?? languageCode;
        }

        public string GetLanguageCode()
        {
            // This reads CurrentCulture, not the CurrentUICulture that GetString uses, so the
            // reported language can differ from the one the texts come from.
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        public string GetLanguageValue()
        {
            var languageCode = GetLanguageCode();
            // Same lookup and fallback as GetSupportedLanguage, applied to the current thread's
            // culture name.
            return Properties.Resources.SupportedLanguages.GetString($"_{languageCode}")?.Trim() ?? languageCode;
        }

        /// <summary>
        /// A stream connection's error under the stream-connection-error prefix; no error gives an
        /// empty text.
        /// </summary>
        public string ResolveStreamConnectionErrorLocalization(StreamConnectionErrorType? errorType)
        {
            // Concatenating the nullable enum appends its member name, so the key ends in that
            // name just as with ToString.
            return errorType == null ? string.Empty : ResolveLocalization(_streamConnectionErrorResourcePrefix + errorType);
        }

        public string ResolveFileExtensionName(string fileExtension)
        {
            // Unlike ResolveLocalization, a missing key gives no marker: an extension xyz with no
            // FileExtension_xyz resource comes back as xyz unchanged.
            string key = _fileExtensionNamePrefix + fileExtension;
            string localization = RetrieveLocalizedRawString(key);

            if (localization == null)
            {
                localization = fileExtension;
            }

            return localization;
        }

        public string ResolveFirmwareUpdateProgressDataLocalization(FirmwareUpdateProgressData firmwareUpgradeProgress)
        {
            FirmwareUpdateProgressState state = firmwareUpgradeProgress.State;
            string result;
            // Only Uploading and Storing pass Progress as a format argument, so only their
            // resources can use {0}; states not listed, error states included, give an empty
            // string.
            switch (state)
            {
                case FirmwareUpdateProgressState.Starting:
                    return ResolveLocalization("FirmwareUpgrade_Starting");
                case FirmwareUpdateProgressState.Uploading:
                    return ResolveLocalization("FirmwareUpgrade_Uploading", firmwareUpgradeProgress.Progress);
                case FirmwareUpdateProgressState.Storing:
                    return ResolveLocalization("FirmwareUpgrade_Storing", firmwareUpgradeProgress.Progress);
                case FirmwareUpdateProgressState.Complete:
                    return ResolveLocalization("FirmwareUpgrade_Complete");
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        public string ResolveLocalizationForFirmwareUpdateError(FirmwareUpdateProgressData firmwareUpgradeProgress)
        {
            FirmwareUpdateProgressState state = firmwareUpgradeProgress.State;
            string result;
            // Only the three error states map to text; any other state, including the progress
            // states, gives an empty string.
            switch (state)
            {
                case FirmwareUpdateProgressState.StartError:
                    return ResolveLocalization("FirmwareUpgrade_StartError");
                case FirmwareUpdateProgressState.UploadError:
                    return ResolveLocalization("FirmwareUpgrade_UploadError");
                case FirmwareUpdateProgressState.StoreError:
                    return ResolveLocalization("FirmwareUpgrade_StoreError");
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        public string ResolveCopyPasteFailureReasonLocalization(DeviceSnapshotApplyFailureReason failureReason)
        {
            string result;
            // An unlisted reason gives null here, not the empty string the firmware methods
            // return, so callers must handle null.
            switch (failureReason)
            {
                case DeviceSnapshotApplyFailureReason.DeviceLocked:
                    result = ResolveLocalization("CopyPasteConnections_FailureReason_DeviceLocked");
                    break;
                case DeviceSnapshotApplyFailureReason.HasFeedbackLoop:
                    result = ResolveLocalization("CopyPasteConnections_FailureReason_HasFeedbackLoop");
                    break;
                case DeviceSnapshotApplyFailureReason.SameState:
                    result = ResolveLocalization("CopyPasteConnections_FailureReason_SameState");
                    break;
                case DeviceSnapshotApplyFailureReason.DifferentCapabilities:
                    result = ResolveLocalization("CopyPasteConnections_FailureReason_DifferentCapabilities");
                    break;
                case DeviceSnapshotApplyFailureReason.FormatMismatch:
                    result = ResolveLocalization("CopyPasteConnections_FailureReason_FormatMismatch");
                    break;
                default:
                    result = null;
                    break;
            }
            return result;
        }

        public string ResolveNameIdFromErrorType(ErrorType errorType)
        {
            // The id is the bare member name with no prefix, unlike the network-error methods,
            // which add NetworkError_ or NetworkErrorDesc_.
            return errorType.ToString();
        }

        public string ResolveDescriptionIdFromErrorType(ErrorType errorType)
        {
            // The description id equals the name id, so ResolveNameFromErrorType and
            // ResolveDescriptionFromErrorType resolve the same resource and return the same text.
            return ResolveNameIdFromErrorType(errorType);
        }

        public string ResolveNameFromErrorType(ErrorType errorType)
        {
            string id = ResolveNameIdFromErrorType(errorType);
            return ResolveLocalization(id);
        }

        public string ResolveDescriptionFromErrorType(ErrorType errorType)
        {
            string id = ResolveDescriptionIdFromErrorType(errorType);
            return ResolveLocalization(id);
        }
    }
}
