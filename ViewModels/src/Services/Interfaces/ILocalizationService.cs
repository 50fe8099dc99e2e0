/*
 * Turns identifiers and model values into localized text. This covers file extension names, event
 * log messages with arguments or a fallback for unknown types, network error names and
 * descriptions, raw strings by id, formatted strings, firmware update progress, stream connection
 * errors whose detail may be null, and copy-paste failure reasons.
 */
using Communication;
using Communication.Interfaces.Controller;
using Communication.Interfaces.MessageCenter;
using Model;
using Model.Counters;
using ViewModels.ChannelBasedRouting;

namespace ViewModels.Services.Interfaces;

public interface ILocalizationService
{
    string ResolveFileExtensionName(string extension);
    string ResolveEventLogMessageLocalization(NotificationType type, params object?[] args);
    string ResolveUnknownEventLogMessageLocalization(NotificationType type);
    string ResolveNetworkErrorNameLocalization(ErrorType errorType);
    string ResolveNetworkErrorDescriptionLocalization(ErrorType errorType);
    string RetrieveLocalizedRawString(string id);
    string ResolveLocalization(string id, params object?[] args);
    string ResolveFirmwareUpdateProgressDataLocalization(FirmwareUpdateProgressData data);
    string ResolveStreamConnectionErrorLocalization(StreamConnectionErrorType? errorDetails);
    string ResolveCopyPasteFailureReasonLocalization(DeviceSnapshotApplyFailureReason reason);
}
