namespace ControllerService
{
    using System;

    public partial class GPTPGrandleaderQuickChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly 64-bit clock identity, paired with portNumber below; neither can change after
        /// construction.
        /// </summary>
        private readonly ulong clockIdentity;

        private readonly ushort portNumber;

        private static nint[] handles;

        public GPTPGrandleaderQuickChangeEventArgs(ulong entityId, ushort avbInterfaceIndex)
        {
            clockIdentity = entityId;
            portNumber = avbInterfaceIndex;
        }

        /// <summary>
        /// The entity that owns the grand leader clock, or the clock identity when no entity has it.
        /// </summary>
        public ulong EntityId => clockIdentity;

        public ushort AvbInterfaceIndex => portNumber;

        private static ulong GetClockIdentity(ref int a, ref int b, ref int c, GPTPGrandleaderQuickChangeEventArgs d)
        {
            ulong res = d.clockIdentity;
            // b is always reset to zero after the read, while a and c are left unchanged.
            b = 0;
            return res;
        }

        private static ushort GetPortNumber(ref int a, ref int b, ref int c, GPTPGrandleaderQuickChangeEventArgs d)
        {
            ushort res = d.portNumber;
            b = 0;
            return res;
        }
    }
}
