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

        private static ushort GetPortNumber(ref int nextState, ref int exitState, ref int finallyState, GPTPGrandleaderChangedEventArgs args)
        {
            ushort res = args.portNumber;
            // Every getter sets exitState to zero after reading the field; nextState and finallyState are never read or
            // written.
            exitState = 0;
            return res;
        }

        private static ulong GetClockIdentity(ref int nextState, ref int exitState, ref int finallyState, GPTPGrandleaderChangedEventArgs args)
        {
            ulong res = args.clockIdentity;
            exitState = 0;
            return res;
        }
    }
}
