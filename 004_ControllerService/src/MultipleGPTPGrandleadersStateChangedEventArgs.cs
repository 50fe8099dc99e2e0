namespace ControllerService
{
    using System;

    public partial class MultipleGPTPGrandleadersStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly count of leading clocks, kept as a 16-bit value, so it cannot exceed 65535.
        /// </summary>
        private readonly ushort grandleaderCount;

        private readonly bool isActive;

        private static nint[] handles;

        public MultipleGPTPGrandleadersStateChangedEventArgs(ushort avbInterfaceIndex, bool hasMultipleGrandleaders)
        {
            grandleaderCount = avbInterfaceIndex;
            isActive = hasMultipleGrandleaders;
        }

        public ushort AvbInterfaceIndex => grandleaderCount;

        public bool HasMultipleGrandleaders => isActive;

        private static bool GetIsActive(ref int a, ref int b, ref int c, MultipleGPTPGrandleadersStateChangedEventArgs d)
        {
            bool res = d.isActive;
            // Callers passing b by reference always get zero back; a and c stay untouched.
            b = 0;
            return res;
        }

        private static ushort GetGrandleaderCount(ref int a, ref int b, ref int c, MultipleGPTPGrandleadersStateChangedEventArgs d)
        {
            ushort res = d.grandleaderCount;
            b = 0;
            return res;
        }
    }
}
