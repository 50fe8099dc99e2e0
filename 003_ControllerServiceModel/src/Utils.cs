using System;

namespace ControllerServiceModel
{
    public static class Utils
    {
        /// <summary>
        /// Forty-eight-bit identifier prefix held in the low bits of a sixty-four-bit value.
        /// </summary>
        public static readonly UInt64 AvnuOUI = 0x001BC50AC000L;
    }
}
