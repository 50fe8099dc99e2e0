/*
 * Analytics identifiers for channel-based routing filters, split into talker and listener sides.
 */
namespace Model.Analytics;

public enum CbrFilterType
{
	TalkersName,
	TalkersVendorAndType,
	TalkersChannel,
	TalkersStream,
	ListenersName,
	ListenersVendorAndType,
	ListenersChannel,
	ListenersStream
}
