/*
 * Presentation time as unsigned nanoseconds, with all four ordering operators delegating to
 * CompareTo on the raw count.
 */
namespace Model.StreamInfo;

public readonly record struct PresentationTime(uint Nanoseconds) : IComparable<PresentationTime>, IEquatable<PresentationTime>
{
	/// <summary>
	/// Carries the latency's nanoseconds over unchanged, so an MSRP latency of 2000000 ns becomes a
	/// presentation time of 2000000 ns.
	/// </summary>
	public static PresentationTime FromMsrpLatency(MsrpLatency latency) => new(latency.Nanoseconds);

	public int CompareTo(PresentationTime other) => Nanoseconds.CompareTo(other.Nanoseconds);

	public static bool operator <(PresentationTime left, PresentationTime right) => left.CompareTo(right) < 0;

	public static bool operator >(PresentationTime left, PresentationTime right) => left.CompareTo(right) > 0;

	public static bool operator <=(PresentationTime left, PresentationTime right) => left.CompareTo(right) <= 0;

	public static bool operator >=(PresentationTime left, PresentationTime right) => left.CompareTo(right) >= 0;
}
