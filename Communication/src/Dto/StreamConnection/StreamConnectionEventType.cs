namespace Communication.Dto.StreamConnection;

/// <summary>An enum of the different event types.</summary>
public enum StreamConnectionEventType
{
	/// <summary>No event.</summary>
	Unknown,

	/// <summary>The stream is connected.</summary>
	Connected,

	/// <summary>The talker stopped talking.</summary>
	TalkerOffline,

	/// <summary>The configured format is incompatible.</summary>
	FormatError,

	/// <summary>There's no compatible AVB interfaces on the talker and listener.</summary>
	DifferentAvbInterfacesError,

	/// <summary>The selected AVB interface for the stream is down.</summary>
	AvbInterfaceDownError,

	/// <summary>Talker and Listener have different grandmasters. The stream might be connected but the media clock won't be synchronized.</summary>
	DifferentGrandmastersError,

	/// <summary>Both the talker and listener AVB interfaces are down.</summary>
	TalkerAndListenerAvbInterfaceDown,

	/// <summary>The talker AVB interface is down.</summary>
	TalkerAvbInterfaceDown,

	/// <summary>The listener AVB interface is down.</summary>
	ListenerAvbInterfaceDown,

	/// <summary>Listener stopped seeing packets from talker.</summary>
	PacketsStoppedArrivingToListener,

	/// <summary>Listener never saw a packet from talker.</summary>
	NoPacketArrivedToListener,

	/// <summary>The stream is connected but the AVB MSRP max latency for the Traffic Class associated with the stream is lower than the Stream Presentation Time.</summary>
	PresentationTimeOverMsrpLatencyError,

	/// <summary>An ACMP error occurred.</summary>
	AcmpError,

	/// <summary>MSRP error unknown.</summary>
	MsrpErrorUnknown,

	/// <summary>MSRP Talker Failed, Insufficient bandwidth.</summary>
	MsrpErrorInsufficientBandwidth,

	/// <summary>MSRP Talker Failed, Insufficient resources.</summary>
	MsrpErrorInsufficientResources,

	/// <summary>MSRP Talker Failed, Insufficient bandwidth for Traffic Class.</summary>
	MsrpErrorInsufficientTrafficClassBandwidth,

	/// <summary>IEEE 802.1Q-2018 Table 35-6 MSRP StreamID in Use by another Talker: "indicates that another Talker has advertised the same StreamID".</summary>
	MsrpErrorStreamIdInUse,

	/// <summary>IEEE 802.1Q-2018 Table 35-6 MSRP Stream Destination Address already in Use: "indicates that the destination address in the Talker advertisement is already an address currently registered by a different Stream source".</summary>
	MsrpErrorStreamDestinationAddressInUse,

	/// <summary>IEEE 802.1Q-2018 Table 35-6 MSRP Stream Preempted by higher rank: "A Talker intentionally preempted an existing stream with a higher rank or priority".</summary>
	MsrpErrormStreamPreemptedByHigherRank,

	/// <summary>If 'MSRP Latency has changed' is not used, then the definition of this status value is unchanged from IEEE802.1Q-2018. This error indicates that a Talker has not met the latency commitment for a stream. The Talker may consider that the stream can no longer be supported by the network.</summary>
	MsrpErrorLatencyHasChanged,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 MSRP Egress Port is not AVB capable: "This status indicates that the Listener Declaration cannot be propagated because one or more egress ports in the spanning tree from the Talker to the Listener are configured to not transmit AVB frames (see 35.2.2.15.7)".</summary>
	MsrpErrorEgressPortNotAvbCapable,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 MSRP Use a different destination address: "This value is applicable only when the value of 'what (SR PVID || vlan identifier)' is 'SR PVID'. Prior to the introduction of this value, if a Talker failed with the value 'MSRP Stream Destination address already in use', the Talker could not determine whether this indicated that a) the discontinuous range contained no free destination addresses for the SR Class or b) the destination address encoded in the failed Talker Advertise was in use, but there was at least one free address in the discontinuous range that could have been allocated to the failed Talker".</summary>
	MsrpErrorUseDifferentDestinationAddress,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 MSRP Out of MSRP Resources: "This status value indicates that the Registrar had exhausted the dynamic registration resources for MSRP Declarations"</summary>
	MsrpErrorOutOfMsrpResources,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 Out of MMRP Resources: "This status value indicates that the Registrar had exhausted the dynamic registration resources for MMRP Declarations".</summary>
	MsrpErrorOutOfMmrpResources,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 Cannot store destination address: "This status value indicates that the Registrar had exhausted the dynamic registration resources for MAC Addresses that are reserved for Streams using an SR Class".</summary>
	MsrpErrorCannotStoreDestinationAddress,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 mxPriorityIsNotAnSrClass: "This status value indicates that the priority (I.e., Class Of Service) used in the TSpec is not Class A or Class B".</summary>
	MsrpErrorPriorityIsNotAnSrClass,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 mxMaxFrameSizeTooLarge: "This status value indicates that the MaxFrameSize in the TSpec is too large for any Egress Port that is part of the configured Stream".</summary>
	MsrpErrorMaxFrameSizeTooLarge,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 MaxFanInPortsLimitReached: "This status value indicates that a Bridge has reached its limit of the maximum number of different ingress ports of active streams at any point in a Stream's path".</summary>
	MsrpErrorMaxFanInPortsLimitReached,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 Firstvalue Changed for an existing Stream ID: "This status value indicates that a Talker has advertised a Stream ID that is currently in use starting with a different MAC address in the FirstValue field".</summary>
	MsrpErrorFirstValueChangedForStreamId,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 VLAN is blocked on the Egress Port(s): "indicates that the VLAN is blocked on the EgressPort(s)".</summary>
	MsrpErrorVlanBlockedOnEgress,

	/// <summary>IEEE 802.1Q-2018 Table 35-7 VLAN tagging is Disabled on the Egress Port(s): "indicates that the VLAN tagging is disabled on the EgressPort(s)".</summary>
	MsrpErrorVlanTaggingDisabledOnEgress,

	/// <summary>SR Class priority mismatch.</summary>
	MsrpErrorSrClassPriorityMismatch,

	/// <summary>The stream was disconnected.</summary>
	Disconnected,
}
