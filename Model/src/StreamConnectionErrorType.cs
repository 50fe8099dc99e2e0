/*
 * Reasons a stream connection can be in error: talker or interface availability, format or
 * grandmaster mismatches, packet arrival, ACMP, and a long run of MSRP reservation errors.
 */
namespace Model;

public enum StreamConnectionErrorType
{
	/// <summary>
	/// Values are implicit from 0, so TalkerOffline is 0, MsrpErrorInsufficientBandwidth is 31 and
	/// Unknown is 32; inserting a member shifts every later value.
	/// </summary>
	TalkerOffline,
	FormatError,
	AvbInterfaceDownError,
	DifferentAvbInterfacesError,
	DifferentGrandmastersError,
	TalkerAndListenerAvbInterfaceDown,
	TalkerAvbInterfaceDown,
	ListenerAvbInterfaceDown,
	PacketsStoppedArrivingToListener,
	NoPacketArrivedToListener,
	PresentationTimeOverMsrpLatencyError,
	AcmpError,
	/// <summary>
	/// The MSRP members occupy values 12 through 31, and MsrpErrorUnknown is a separate value from
	/// the final Unknown member.
	/// </summary>
	MsrpErrorUnknown,
	MsrpErrorInsufficientResources,
	MsrpErrorInsufficientTrafficClassBandwidth,
	MsrpErrorStreamIdInUse,
	MsrpErrorStreamDestinationAddressInUse,
	MsrpErrormStreamPreemptedByHigherRank,
	MsrpErrorLatencyHasChanged,
	MsrpErrorEgressPortNotAvbCapable,
	MsrpErrorUseDifferentDestinationAddress,
	MsrpErrorOutOfMsrpResources,
	MsrpErrorOutOfMmrpResources,
	MsrpErrorCannotStoreDestinationAddress,
	MsrpErrorPriorityIsNotAnSrClass,
	MsrpErrorMaxFrameSizeTooLarge,
	MsrpErrorMaxFanInPortsLimitReached,
	MsrpErrorFirstValueChangedForStreamId,
	MsrpErrorVlanBlockedOnEgress,
	MsrpErrorVlanTaggingDisabledOnEgress,
	MsrpErrorSrClassPriorityMismatch,
	MsrpErrorInsufficientBandwidth,
	
	// viable only for memorandum compatibility
	Unknown
}
