/*
 * C# forms of protobuf enums used by the gRPC messages; each member's number is its wire value,
 * and OriginalName keeps the proto spelling, which Google.Protobuf uses for JSON and reflection.
 * In proto3 an unset enum field reads as zero, so each zero member doubles as the default, and
 * unlisted numbers still parse as plain integer casts.
 */
using Google.Protobuf.Reflection;

namespace ElleLio.GRPC
{
    /// <summary>
    /// Unknown is zero, so a message whose reason was never set reports Unknown rather than a
    /// specific cause.
    /// </summary>
    public enum AbortedReason
    {
        [OriginalName("UNKNOWN")] Unknown = 0,
        [OriginalName("LOCKED")] Locked = 1,
        [OriginalName("NOT_DISCOVERED")] NotDiscovered = 2,
        [OriginalName("STREAM_IS_RUNNING")] StreamIsRunning = 3,
    }

    /// <summary>
    /// The C# names lowercase the L in IsOneOfAleader, CanBeAleader and CannotBeAleader, but JSON
    /// uses the attribute spellings such as IsOneOfALeader, so text matching must use those.
    /// </summary>
    public enum ClockDomainLeaderState
    {
        [OriginalName("UnknownLeaderState")] UnknownLeaderState = 0,
        [OriginalName("IsGlobalLeader")] IsGlobalLeader = 1,
        [OriginalName("IsOneOfALeader")] IsOneOfAleader = 2,
        [OriginalName("CanBeALeader")] CanBeAleader = 3,
        [OriginalName("CannotBeALeader")] CannotBeAleader = 4,
    }

    /// <summary>
    /// Because Crf480KHz is zero, a field left unset cannot be told apart from one explicitly set
    /// to it.
    /// </summary>
    public enum ClockDomainReferenceClock
    {
        [OriginalName("CRF48_0kHz")] Crf480KHz = 0,
        [OriginalName("CRF44_1kHz")] Crf441KHz = 1,
    }

    /// <summary>
    /// Internal is zero and therefore the default for an unset source type.
    /// </summary>
    public enum ClockSourceType
    {
        [OriginalName("INTERNAL")] Internal = 0,
        [OriginalName("EXTERNAL")] External = 1,
        [OriginalName("CLOCK_INPUT_STREAM")] ClockInputStream = 2,
        [OriginalName("AUDIO_INPUT_STREAM")] AudioInputStream = 3,
    }

    /// <summary>
    /// Connected is zero, so a status never set reads as Connected rather than as an error. Values
    /// sit in separate ranges, 0 to 11, 200 to 219 for MSRP errors, then 901, 903 and 999, so
    /// switches and range checks must respect the gaps.
    /// </summary>
    public enum ConnectionStatus
    {
        [OriginalName("CONNECTED")] Connected = 0,
        [OriginalName("TALKER_OFFLINE")] TalkerOffline = 1,
        [OriginalName("FORMAT_ERROR")] FormatError = 2,
        [OriginalName("DIFFERENT_AVB_INTERFACES_ERROR")] DifferentAvbInterfacesError = 3,
        [OriginalName("AVB_INTERFACE_DOWN_ERROR")] AvbInterfaceDownError = 4,
        [OriginalName("DIFFERENT_GRANDMASTERS_ERROR")] DifferentGrandmastersError = 5,
        [OriginalName("TALKER_AND_LISTENER_AVB_INTERFACE_DOWN")] TalkerAndListenerAvbInterfaceDown = 6,
        [OriginalName("TALKER_AVB_INTERFACE_DOWN")] TalkerAvbInterfaceDown = 7,
        [OriginalName("LISTENER_AVB_INTERFACE_DOWN")] ListenerAvbInterfaceDown = 8,
        [OriginalName("PACKETS_STOPPED_ARRIVING_TO_LISTENER")] PacketsStoppedArrivingToListener = 9,
        [OriginalName("NO_PACKET_ARRIVED_TO_LISTENER")] NoPacketArrivedToListener = 10,
        [OriginalName("PRESENTATION_TIME_OVER_MSRP_LATENCY_ERROR")] PresentationTimeOverMsrpLatencyError = 11,
        [OriginalName("MSRP_ERROR_UNKNOWN")] MsrpErrorUnknown = 200,
        [OriginalName("MSRP_ERROR_INSUFFICIENT_BANDWIDTH")] MsrpErrorInsufficientBandwidth = 201,
        [OriginalName("MSRP_ERROR_INSUFFICIENT_RESOURCES")] MsrpErrorInsufficientResources = 202,
        [OriginalName("MSRP_ERROR_INSUFFICIENT_TRAFFIC_CLASS_BANDWIDTH")] MsrpErrorInsufficientTrafficClassBandwidth = 203,
        [OriginalName("MSRP_ERROR_STREAM_ID_IN_USE")] MsrpErrorStreamIdInUse = 204,
        [OriginalName("MSRP_ERROR_STREAM_DESTINATION_ADDRESS_IN_USE")] MsrpErrorStreamDestinationAddressInUse = 205,
        [OriginalName("MSRP_ERROR_STREAM_PREEMPTED_BY_HIGHER_RANK")] MsrpErrorStreamPreemptedByHigherRank = 206,
        [OriginalName("MSRP_ERROR_LATENCY_HAS_CHANGED")] MsrpErrorLatencyHasChanged = 207,
        [OriginalName("MSRP_ERROR_EGRESS_PORT_NOT_AVB_CAPABLE")] MsrpErrorEgressPortNotAvbCapable = 208,
        [OriginalName("MSRP_ERROR_USE_DIFFERENT_DESTINATION_ADDRESS")] MsrpErrorUseDifferentDestinationAddress = 209,
        [OriginalName("MSRP_ERROR_OUT_OF_MSRP_RESOURCES")] MsrpErrorOutOfMsrpResources = 210,
        [OriginalName("MSRP_ERROR_OUT_OF_MMRP_RESOURCES")] MsrpErrorOutOfMmrpResources = 211,
        [OriginalName("MSRP_ERROR_CANNOT_STORE_DESTINATION_ADDRESS")] MsrpErrorCannotStoreDestinationAddress = 212,
        [OriginalName("MSRP_ERROR_PRIORITY_IS_NOT_AN_SR_CLASS")] MsrpErrorPriorityIsNotAnSrClass = 213,
        [OriginalName("MSRP_ERROR_MAX_FRAME_SIZE_TOO_LARGE")] MsrpErrorMaxFrameSizeTooLarge = 214,
        [OriginalName("MSRP_ERROR_MAX_FAN_IN_PORTS_LIMIT_REACHED")] MsrpErrorMaxFanInPortsLimitReached = 215,
        [OriginalName("MSRP_ERROR_FIRST_VALUE_CHANGED_FOR_STREAM_ID")] MsrpErrorFirstValueChangedForStreamId = 216,
        [OriginalName("MSRP_ERROR_VLAN_BLOCKED_ON_EGRESS")] MsrpErrorVlanBlockedOnEgress = 217,
        [OriginalName("MSRP_ERROR_VLAN_TAGGING_DISABLED_ON_EGRESS")] MsrpErrorVlanTaggingDisabledOnEgress = 218,
        [OriginalName("MSRP_ERROR_SR_CLASS_PRIORITY_MISMATCH")] MsrpErrorSrClassPriorityMismatch = 219,
        [OriginalName("ACMP_ERROR")] AcmpError = 901,
        [OriginalName("UNKNOWN_ERROR")] UnknownError = 903,
        [OriginalName("DISCONNECTED")] Disconnected = 999,
    }

    /// <summary>
    /// Unknown at zero is what an unset connection type yields.
    /// </summary>
    public enum ConnectionType
    {
        [OriginalName("Unknown")] Unknown = 0,
        [OriginalName("CRF")] Crf = 1,
        [OriginalName("Audio")] Audio = 2,
    }

    /// <summary>
    /// SelectedInterfacesChanged is zero, so an unset event type is indistinguishable from it.
    /// </summary>
    public enum ControllerEventType
    {
        [OriginalName("SELECTED_INTERFACES_CHANGED")] SelectedInterfacesChanged = 0,
        [OriginalName("ONLINE_STATUS_CHANGED")] OnlineStatusChanged = 1,
    }

    /// <summary>
    /// EmptyEntityCounterKey at zero marks an unset key, leaving 1 and 2 for the two counters.
    /// </summary>
    public enum EntityCounterKey
    {
        [OriginalName("EmptyEntityCounterKey")] EmptyEntityCounterKey = 0,
        [OriginalName("AecpTimeout")] AecpTimeout = 1,
        [OriginalName("AecpRetry")] AecpRetry = 2,
    }

    /// <summary>
    /// EntityOnline is zero, so a discovery event whose type was never set reads as an entity
    /// coming online.
    /// </summary>
    public enum EntityDiscoverEventType
    {
        [OriginalName("ENTITY_ONLINE")] EntityOnline = 0,
        [OriginalName("ENTITY_UPDATED")] EntityUpdated = 1,
        [OriginalName("ENTITY_OFFLINE")] EntityOffline = 2,
    }
}
