/*
 * Byte-backed MSRP failure codes from 0 to 19. AvdeccConnectionStatus has matching MSRP_ERROR_*
 * members at 200 plus the code, for example StreamIDInUse 4 and MSRP_ERROR_STREAM_ID_IN_USE 204.
 */
namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// Specified in 802.1-2011 Clause 35.2.2.8.6 Table 35-6
	/// </summary>
	public enum MsrpFailureCode : byte
	{
		NoFailure = 0,
		InsufficientBandwidth = 1,
		InsufficientResources = 2,
		InsufficientTrafficClassBandwidth = 3,
		StreamIDInUse = 4,
		StreamDestinationAddressInUse = 5,
		StreamPreemptedByHigherRank = 6,
		LatencyHasChanged = 7,
		EgressPortNotAVBCapable = 8,
		UseDifferentDestinationAddress = 9,
		OutOfMSRPResources = 10,
		OutOfMMRPResources = 11,
		CannotStoreDestinationAddress = 12,
		PriorityIsNotAnSRClass = 13,
		MaxFrameSizeTooLarge = 14,
		MaxFanInPortsLimitReached = 15,
		FirstValueChangedForStreamID = 16,
		VlanBlockedOnEgress = 17,
		VlanTaggingDisabledOnEgress = 18,
		SrClassPriorityMismatch = 19
	}
}
