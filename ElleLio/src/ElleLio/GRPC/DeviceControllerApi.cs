#pragma warning disable 1591, 0612
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  #region Enums
  /// <summary>
  /// Reason why an entity failed to load
  /// </summary>
  public enum EntityLoadErrorType {
    /// <summary>
    /// Zero means success; protobuf decodes an unset field as zero, so a reply that carries no
    /// error reads as NoError.
    /// </summary>
    [pbr::OriginalName("NO_ERROR")] NoError = 0,
    /// <summary>
    /// Failure erorrs
    /// </summary>
    [pbr::OriginalName("ACCESS_DENIED")] AccessDenied = 1,
    /// <summary>
    /// Values 1 to 15 are load failures; numbers are fixed on the wire, so a renamed member must
    /// keep its number.
    /// </summary>
    [pbr::OriginalName("FILE_READ_ERROR")] FileReadError = 2,
    [pbr::OriginalName("INCOMPATIBLE_DUMP_VERSION")] IncompatibleDumpVersion = 3,
    [pbr::OriginalName("PARSE_ERROR")] ParseError = 4,
    [pbr::OriginalName("MISSING_KEY")] MissingKey = 5,
    [pbr::OriginalName("INVALID_KEY")] InvalidKey = 6,
    [pbr::OriginalName("INVALID_VALUE")] InvalidValue = 7,
    [pbr::OriginalName("OTHER_ERROR")] OtherError = 8,
    /// <summary>
    /// Two entities in the same file share one identifier, so the second one cannot be loaded.
    /// </summary>
    [pbr::OriginalName("DUPLICATE_ENTITY_ID")] DuplicateEntityId = 9,
    [pbr::OriginalName("NOT_COMPLIANT")] NotCompliant = 10,
    [pbr::OriginalName("INCOMPLETE")] Incomplete = 11,
    [pbr::OriginalName("MISSING_INFORMATION")] MissingInformation = 12,
    /// <summary>
    /// Differs from IncompatibleDumpVersion, which concerns the file format rather than the entity
    /// model.
    /// </summary>
    [pbr::OriginalName("INCOMPATIBLE_ENTITY_MODEL_VERSION")] IncompatibleEntityModelVersion = 13,
    [pbr::OriginalName("NOT_SUPPORTED")] NotSupported = 14,
    [pbr::OriginalName("INTERNAL_ERROR")] InternalError = 15,
    /// <summary>
    /// Controller state errors. These errors indicate a failure to read the file due the controller being in an invalid state.
    /// </summary>
    [pbr::OriginalName("CONTROLLER_NOT_ONLINE")] ControllerNotOnline = 16,
  }

  /// <summary>
  /// Preconditions for an API call failing
  /// </summary>
  public enum FailedPreconditionType {
    /// <summary>
    /// Zero is the default for an unset field, so a receiver should treat it as "no specific
    /// reason" rather than a real precondition.
    /// </summary>
    [pbr::OriginalName("UNKNOWN_FAILED_PRECONDITION_TYPE")] UnknownFailedPreconditionType = 0,
    /// <summary>
    /// The Controller could not start the offline virtual endpoint based on user selection
    /// </summary>
    [pbr::OriginalName("COULD_NOT_START_OFFLINE_ENDPOINT")] CouldNotStartOfflineEndpoint = 1,
  }

  /// <summary>
  /// Flag names
  /// </summary>
  public enum FeatureFlagKind {
    /// <summary>
    /// If device identification should send commands to all virtual endpoints in a loop, workaround for an Audinate bug
    /// </summary>
    [pbr::OriginalName("SYSTEM_ID")] SystemId = 0,
    /// <summary>
    /// Whether to perform GET_DYNAMIC_INFO queries on zeroconf announce messages, workaround for a common Milan bug
    /// </summary>
    [pbr::OriginalName("SIGNALING")] Signaling = 1,
    /// <summary>
    /// Whether to use a faster but more aggressive scan method
    /// </summary>
    [pbr::OriginalName("FAST_ENUMERATION")] FastEnumeration = 2,
    /// <summary>
    /// Caches the AEM model in the controller to improve performance
    /// </summary>
    [pbr::OriginalName("AEM_CACHE")] AemCache = 3,
    /// <summary>
    /// Redundant controller implementation
    /// </summary>
    [pbr::OriginalName("REDUNDANT_CONTROLLER")] RedundantController = 4,
  }

  /// <summary>
  /// Each step has a paired error value just after it (Starting/StartError, Uploading/UploadError,
  /// Storing/StoreError); Complete is the only success end state. A receiver that sees zero on an
  /// unset field reads it as Starting.
  /// </summary>
  public enum FirmwareUpgradeState {
    /// <summary>
    /// Firmware update process is starting
    /// </summary>
    [pbr::OriginalName("STARTING")] Starting = 0,
    /// <summary>
    /// Error occured while starting the firmware update process
    /// </summary>
    [pbr::OriginalName("START_ERROR")] StartError = 1,
    /// <summary>
    /// Uploading firmware to temporary location
    /// </summary>
    [pbr::OriginalName("UPLOADING")] Uploading = 2,
    /// <summary>
    /// Error occured while uploading the firmware
    /// </summary>
    [pbr::OriginalName("UPLOAD_ERROR")] UploadError = 3,
    /// <summary>
    /// Storing firmware to final location
    /// </summary>
    [pbr::OriginalName("STORING")] Storing = 4,
    /// <summary>
    /// Error occured while storing the firmware
    /// </summary>
    [pbr::OriginalName("STORE_ERROR")] StoreError = 5,
    /// <summary>
    /// Firmware update process is complete
    /// </summary>
    [pbr::OriginalName("COMPLETE")] Complete = 6,
  }

  /// <summary>
  /// Identifies counters associated with an input stream
  /// </summary>
  public enum InputStreamCounterKey {
    /// <summary>
    /// Zero is a placeholder key, so a counter entry with no key set decodes to it rather than to a
    /// real counter.
    /// </summary>
    [pbr::OriginalName("EmptyInputStreamCounterKey")] EmptyInputStreamCounterKey = 0,
    /// <summary>
    /// Milan counters
    /// Stream interrupted event
    /// </summary>
    [pbr::OriginalName("StreamInterrupted")] StreamInterrupted = 1,
    /// <summary>
    /// Sequence number mismatch counter, grouped with the Milan counters above.
    /// </summary>
    [pbr::OriginalName("SeqNumMismatch")] SeqNumMismatch = 2,
    [pbr::OriginalName("UnsupportedFormat")] UnsupportedFormat = 3,
    /// <summary>
    /// Media delivery failure events
    /// Too late (past presentation time)
    /// </summary>
    [pbr::OriginalName("LateTimestamp")] LateTimestamp = 4,
    /// <summary>
    /// Too early, the counterpart of LateTimestamp.
    /// </summary>
    [pbr::OriginalName("EarlyTimestamp")] EarlyTimestamp = 5,
  }

  /// <summary>
  /// Severity of the notificaton
  /// </summary>
  public enum MessageCenterNotificationLogLevel {
    /// <summary>
    /// Error is zero, so a notification with no level set decodes as Error. Lower numbers are more
    /// severe.
    /// </summary>
    [pbr::OriginalName("Error")] Error = 0,
    [pbr::OriginalName("Warning")] Warning = 1,
    [pbr::OriginalName("Info")] Info = 2,
    [pbr::OriginalName("Debug")] Debug = 3,
    [pbr::OriginalName("Trace")] Trace = 4,
  }

  /// <summary>
  /// Unique notification types
  /// </summary>
  public enum MessageCenterNotificationType {
    /// <summary>
    /// Zero here is a real event, so an unset type decodes as EntityDiscovered; senders must always
    /// set it.
    /// </summary>
    [pbr::OriginalName("EntityDiscovered")] EntityDiscovered = 0,
    [pbr::OriginalName("EntityOffline")] EntityOffline = 1,
    [pbr::OriginalName("RedundancySameGptpGrandleader")] RedundancySameGptpGrandleader = 2,
    /// <summary>
    /// Numbers 3 and 5 are absent; they must not be reused for new members, or older peers would
    /// misread them.
    /// </summary>
    [pbr::OriginalName("RedundancySameGptpGrandleaderCleared")] RedundancySameGptpGrandleaderCleared = 4,
    /// <summary>
    /// The C# name lower-cases "MSRP" while the wire name keeps it; lookups by wire name must use
    /// the OriginalName.
    /// </summary>
    [pbr::OriginalName("StreamInputMSRPErrorSet")] StreamInputMsrperrorSet = 6,
    [pbr::OriginalName("StreamInputMSRPErrorCleared")] StreamInputMsrperrorCleared = 7,
    [pbr::OriginalName("StreamInputNotLockedSet")] StreamInputNotLockedSet = 8,
    [pbr::OriginalName("StreamInputNotLockedCleared")] StreamInputNotLockedCleared = 9,
    /// Talker went offline while listener was running
    [pbr::OriginalName("ListenerConnectionTalkerOfflineSet")] ListenerConnectionTalkerOfflineSet = 10,
    /// Talker came back online
    [pbr::OriginalName("ListenerConnectionTalkerOfflineCleared")] ListenerConnectionTalkerOfflineCleared = 11,
    [pbr::OriginalName("CaptureLibraryVersion")] CaptureLibraryVersion = 12,
    [pbr::OriginalName("NetworkInterfaceDiscovered")] NetworkInterfaceDiscovered = 13,
    [pbr::OriginalName("DebugSystemLog")] DebugSystemLog = 14,
    [pbr::OriginalName("EntityWithActiveAudioListenersOffline")] EntityWithActiveAudioListenersOffline = 15,
    [pbr::OriginalName("EntityWithActiveCRFListenersOffline")] EntityWithActiveCrflistenersOffline = 16,
    [pbr::OriginalName("MultipleClockDomainsErrorSet")] MultipleClockDomainsErrorSet = 17,
    [pbr::OriginalName("MultipleClockDomainsErrorCleared")] MultipleClockDomainsErrorCleared = 18,
    /// <summary>
    /// The misspelling is part of the wire name and must stay as written, because peers match on
    /// it.
    /// </summary>
    [pbr::OriginalName("EntityConfigurationNonMilanCompilant")] EntityConfigurationNonMilanCompilant = 19,
    /// Change to the statistics: "last Changed" event
    [pbr::OriginalName("GPTPGrandleaderChanged")] GptpgrandleaderChanged = 20,
    /// Change to the statistics: "multiple grandleaders" event
    [pbr::OriginalName("GPTPMultipleGrandleadersSet")] GptpmultipleGrandleadersSet = 21,
    /// Change to the statistics: "Multiple grandleaders" cleared
    [pbr::OriginalName("GPTPMultipleGrandleadersClear")] GptpmultipleGrandleadersClear = 22,
    /// Grandleader is not sufficiently stable
    [pbr::OriginalName("GPTPGrandleaderIsNotStable")] GptpgrandleaderIsNotStable = 23,
    /// <summary>
    /// Unlike the other Set events, no matching Clear member is defined here.
    /// </summary>
    [pbr::OriginalName("PacketsStoppedArrivingSet")] PacketsStoppedArrivingSet = 24,
    [pbr::OriginalName("ControllerOnline")] ControllerOnline = 25,
    [pbr::OriginalName("ControllerOffline")] ControllerOffline = 26,
    [pbr::OriginalName("ListenerRedundantConnectionLostTalkerSet")] ListenerRedundantConnectionLostTalkerSet = 27,
    [pbr::OriginalName("ListenerRedundantConnectionLostTalkerClear")] ListenerRedundantConnectionLostTalkerClear = 28,
  }

  /// <summary>
  /// Supported Milan Compliance levels
  /// </summary>
  public enum MilanCompliance {
    /// <summary>
    /// Levels rise with the number, so a numeric comparison ranks compliance.
    /// </summary>
    [pbr::OriginalName("NotMilan")] NotMilan = 0,
    [pbr::OriginalName("NotCertified")] NotCertified = 1,
    [pbr::OriginalName("Certified")] Certified = 2,
  }

  /// <summary>
  /// What type of event happened to the network interface
  /// </summary>
  public enum NetworkInterfacesEventType {
    /// <summary>
    /// Zero is Added, so an event with an unset type decodes as Added.
    /// </summary>
    [pbr::OriginalName("ADDED")] Added = 0,
    [pbr::OriginalName("REMOVED")] Removed = 1,
    [pbr::OriginalName("UPDATED")] Updated = 2,
  }

  /// <summary>
  /// The two unregistered states tell which side ended the registration; zero means no registration
  /// ever took place.
  /// </summary>
  public enum UnsolicitedRegisterState {
    [pbr::OriginalName("NeverRegistered")] NeverRegistered = 0,
    [pbr::OriginalName("Registered")] Registered = 1,
    [pbr::OriginalName("UnregisteredByController")] UnregisteredByController = 2,
    [pbr::OriginalName("UnregisteredByEntity")] UnregisteredByEntity = 3,
  }

  #endregion
}

#endregion Designer generated code
