/*
 * Pairs the connection states of a primary and a secondary interface, each with an optional error
 * type.
 */
using Model;
using Model.Controller;
using Model.StreamConnections;

namespace ViewModels.CommonObservables
{
    public struct RedundantConnectionState
    {
        public ConnectionState Primary { get; }

        /// <summary>
        /// Primary and Secondary are fixed at construction, while both error properties stay
        /// settable afterwards.
        /// </summary>
        public StreamConnectionErrorType? PrimaryError { get; set; }

        public ConnectionState Secondary { get; }

        public StreamConnectionErrorType? SecondaryError { get; set; }

        public RedundantConnectionState(ConnectionState primary, StreamConnectionErrorType? primaryError, ConnectionState secondary, StreamConnectionErrorType? secondaryError)
        {
            Primary = primary;

            PrimaryError = primaryError;

            Secondary = secondary;

            SecondaryError = secondaryError;
        }
    }
}
