/*
 * Holds a hardware address in the low bits of a ulong. It parses three text layouts into that
 * value, derives it from a clock identity, and prints it as six colon-separated uppercase hex
 * pairs.
 */
using System.Text;

namespace Model.Controller;

public readonly record struct MacAddress(ulong RawAddress)
{
    private const char SHORT_SEPARATOR = ':';

    /// <summary>
    /// Accepts 12 bare hex digits, 14 characters with a two-character prefix that is dropped
    /// unchecked, or 17 characters with ':' or '-' separators.
    /// </summary>
    /// <summary>
    /// As Parse, but an interface without a hardware address (empty text, e.g. loopback) gives
    /// the zero address.
    /// </summary>
    public static MacAddress FromString(string? str) => string.IsNullOrEmpty(str) ? default : Parse(str);

    public static MacAddress Parse(string str)
    {
        string hex;

        if (str.Length == 12)
        {
            hex = str;
        }
        else if (str.Length == 14)
        {
            hex = str.Substring(2);
        }
        else if (str.Length == 17)
        {
            // The separator at index 2 fixes the one every later position must match, so
            // "AA:BB-CC:DD:EE:FF" is rejected.
            char separator = str[2];

            if (separator != ':' && separator != '-')
            {
                throw new ArgumentOutOfRangeException(nameof(str), str, $"{nameof(str)} has a wrong format.");
            }

            StringBuilder macAddressStringBuilder = new(12);

            // i runs 0, 3, …, 15 and copies each two-digit pair. The i < 15 test skips the check
            // after the last pair, which has no trailing separator.
            for (int i = 0; i < 17; i += 3)
            {
                _ = macAddressStringBuilder.Append(str.AsSpan(i, 2));

                if (i < 15 && str[i + 2] != separator)
                {
                    throw new ArgumentOutOfRangeException(nameof(str), str, $"{nameof(str)} has a wrong format.");
                }
            }

            hex = macAddressStringBuilder.ToString();
        }
        else
        {
            throw new ArgumentOutOfRangeException(nameof(str), str, $"{nameof(str)} has a wrong format.");
        }

        // Digits that are not hex make the conversion throw, so only the length and separators are
        // checked before this.
        return new(System.Convert.ToUInt64(hex, 16));
    }

    /// <summary>
    /// Keeps bits 0–23, moves bits 40–63 down to 24–47 and drops bits 24–39. For example,
    /// 0x1122334455667788 gives 0x667788 + 0x112233000000 = 0x112233667788.
    /// </summary>
    public static MacAddress FromClockIdentity(ulong clockIdentity) =>
        new((clockIdentity & 0xFF_FFFF) + ((clockIdentity >> 40) << 24));

    public static MacAddress FromClockId(in ClockId clockId) => FromClockIdentity(clockId.Value);

    public override string ToString()
    {
        // X12 pads to twelve digits, so 0x1A2B prints as "00:00:00:00:1A:2B".
        string hex = RawAddress.ToString("X12");

        StringBuilder macAddressStringBuilder = new();

        int i = 0;
        while (i < hex.Length)
        {
            _ = macAddressStringBuilder.Append(hex.AsSpan(i, 2)).Append(SHORT_SEPARATOR);
            i += 2;
        }

        // Drops the separator appended after the final pair.
        _ = macAddressStringBuilder.Remove(macAddressStringBuilder.Length - 1, 1);

        return macAddressStringBuilder.ToString();
    }
}
