/*
 * Names the numeric results of ACMP connection operations. Values 15 and 18 through 30 have no
 * member, so casting those raw numbers gives an unnamed enum value.
 */
namespace ControllerServiceModel.Datastore
{
	public enum AcmpStatus
	{
		Success = 0,
		ListenerUnknownId = 1,
		TalkerUnknownId = 2,
		TalkerDestMacFail = 3,
		TalkerNoStreamIndex = 4,
		TalkerNoBandwidth = 5,
		TalkerExclusive = 6,
		ListenerTalkerTimeout = 7,
		ListenerExclusive = 8,
		StateUnavailable = 9,
		NotConnected = 10,
		NoSuchConnection = 11,
		CouldNotSendMessage = 12,
		TalkerMisbehaving = 13,
		ListenerMisbehaving = 14,
		ControllerNotAuthorized = 16,
		IncompatibleRequest = 17,
		NotSupported = 31,
	}
}
