using System;

namespace ControllerServiceModel
{
    public static class Utils
    {
        /// <summary>
        /// Forty-eight-bit identifier prefix held in the low bits of a sixty-four-bit value.
        /// </summary>
        public static readonly UInt64 AvnuOUI = 0x001BC50AC000L;

        /// <summary>
        /// "0x" and sixteen upper-case hex digits, e.g. 0x001BC50AC0000001.
        /// </summary>
        public static string UInt64ToHex(UInt64 value)
        {
            return $"0x{value:X16}";
        }

        public static string EntityIdToHex(UInt64 entityId)
        {
            return UInt64ToHex(entityId);
        }
    }
}
