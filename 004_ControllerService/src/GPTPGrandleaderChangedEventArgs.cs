namespace ControllerService
{
    using System;

    public partial class GPTPGrandleaderChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so the clock identity is fixed once the instance exists; the getter below only
        /// reads it.
        /// </summary>
        private readonly ulong clockIdentity;

        private readonly ushort portNumber;

        private static nint[] handles;

        public GPTPGrandleaderChangedEventArgs(ulong entityId, ushort avbInterfaceIndex)
        {
            clockIdentity = entityId;
            portNumber = avbInterfaceIndex;
        }

        /// <summary>
        /// The entity that owns the grand leader clock, or the clock identity when no entity has it.
        /// </summary>
        public ulong EntityId => clockIdentity;

        public ushort AvbInterfaceIndex => portNumber;

        private static ushort GetPortNumber(ref int a, ref int b, ref int c, GPTPGrandleaderChangedEventArgs d)
        {
            ushort res = d.portNumber;
            // Every getter sets b to zero after reading the field; a and c are never read or
            // written.
            b = 0;
            return res;
        }

        private static ulong GetClockIdentity(ref int a, ref int b, ref int c, GPTPGrandleaderChangedEventArgs d)
        {
            ulong res = d.clockIdentity;
            b = 0;
            return res;
        }
    }
}
