/*
 * Immutable event data recording the operation mode before and after a transition, both set once
 * at construction.
 */
using System;

namespace Model.OnlineMode
{
    public class OperationModeChangedEventArgs : EventArgs
    {
        private readonly OperationMode _oldState;
        private readonly OperationMode _newState;

        /// <summary>
        /// The two values may be equal, for example Indeterminate to Indeterminate.
        /// </summary>
        public OperationModeChangedEventArgs(OperationMode oldState, OperationMode newState)
        {
            _oldState = oldState;
            _newState = newState;
        }

        public OperationMode OldState
        {
            get { return _oldState; }
        }

        public OperationMode NewState
        {
            get { return _newState; }
        }
    }
}
