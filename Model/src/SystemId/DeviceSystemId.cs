/*
 * 64-bit device system id: zero by default, random non-negative from NewId.
 */
namespace Model.SystemId;

public readonly record struct DeviceSystemId(ulong Value) : IEquatable<DeviceSystemId>
{
	public static DeviceSystemId DefaultId => new(0ul);

	public static DeviceSystemId NewId() => new((ulong)Math.Abs(Random.Shared.NextInt64()));
}
