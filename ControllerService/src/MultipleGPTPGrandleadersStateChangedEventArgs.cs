/*
 * Carries an AVB interface index and a flag for whether several gPTP grandleaders are present,
 * both fixed in the constructor and read through properties. Two private static getters read the
 * same fields.
 */
namespace ControllerService
{
    using System;

    public partial class MultipleGPTPGrandleadersStateChangedEventArgs : EventArgs
    {
        private readonly ushort grandleaderCount;

        private readonly bool isActive;

        private static nint[] handles;

        public MultipleGPTPGrandleadersStateChangedEventArgs(ushort avbInterfaceIndex, bool hasMultipleGrandleaders)
        {
            // The interface index lands in grandleaderCount, so AvbInterfaceIndex and
            // GetGrandleaderCount both return that value.
            grandleaderCount = avbInterfaceIndex;
            isActive = hasMultipleGrandleaders;
        }

        public ushort AvbInterfaceIndex => grandleaderCount;

        public bool HasMultipleGrandleaders => isActive;

        private static bool GetIsActive(ref int nextState, ref int exitState, ref int finallyState, MultipleGPTPGrandleadersStateChangedEventArgs args)
        {
            bool res = args.isActive;
            // Callers passing exitState by reference always get zero back; nextState and finallyState stay untouched.
            exitState = 0;
            return res;
        }

        private static ushort GetGrandleaderCount(ref int nextState, ref int exitState, ref int finallyState, MultipleGPTPGrandleadersStateChangedEventArgs args)
        {
            // For an instance built with (2, true), this returns 2.
            ushort res = args.grandleaderCount;
            exitState = 0;
            return res;
        }
    }
}
