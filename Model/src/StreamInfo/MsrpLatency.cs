/*
 * Wraps an MSRP latency as unsigned nanoseconds and orders values by that raw count, so 500 ns <
 * 2000 ns; equality comes from the record struct.
 */
namespace Model.StreamInfo;

public readonly record struct MsrpLatency(uint Nanoseconds) : IComparable<MsrpLatency>, IEquatable<MsrpLatency>
{
    public int CompareTo(MsrpLatency other) => Nanoseconds.CompareTo(other.Nanoseconds);

    public static bool operator <(MsrpLatency left, MsrpLatency right) => left.CompareTo(right) < 0;

    public static bool operator >(MsrpLatency left, MsrpLatency right) => left.CompareTo(right) > 0;
}
