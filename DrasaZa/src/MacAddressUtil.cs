#pragma warning disable SA1402
using la.avdecc;

namespace DrasaZa
{
	/// <summary>
	/// Helpers for MAC addresses.
	/// </summary>
	public static class MacAddressUtil
	{
		/// <summary>
		/// Converts a MAC address to its numeric value, most significant byte first.
		/// </summary>
		/// <param name="macAddress">The MAC address.</param>
		/// <returns>The numeric value of the address.</returns>
		public static ulong MacAddressToUInt64(MacAddress macAddress)
		{
			ulong value = 0ul;
			for (int index = 0; index < macAddress.Count; index++)
			{
				// Each byte is shifted by its distance from the end, so for six bytes the first
				// lands in bits 40-47. Addresses longer than eight bytes would overflow the shift.
				value += (ulong)macAddress[index] << (8 * (macAddress.Count - 1 - index));
			}

			return value;
		}
	}
}
