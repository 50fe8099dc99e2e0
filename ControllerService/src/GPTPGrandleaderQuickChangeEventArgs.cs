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

        private static ulong GetClockIdentity(ref int nextState, ref int exitState, ref int finallyState, GPTPGrandleaderQuickChangeEventArgs args)
        {
            ulong res = args.clockIdentity;
            // exitState is always reset to zero after the read, while nextState and finallyState are left unchanged.
            exitState = 0;
            return res;
        }

        private static ushort GetPortNumber(ref int nextState, ref int exitState, ref int finallyState, GPTPGrandleaderQuickChangeEventArgs args)
        {
            ushort res = args.portNumber;
            exitState = 0;
            return res;
        }
    }
}
