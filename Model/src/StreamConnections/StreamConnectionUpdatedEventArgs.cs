/*
 * Carries the updated connection and the kind of update, both set once in the constructor and only
 * readable afterwards, as the payload handed to update event handlers.
 */
using System;

namespace Model.StreamConnections
{
    /// <summary>
    ///     Class that encapsulates the fact that a stream connection was updated.
    /// </summary>
    public class StreamConnectionUpdatedEventArgs : EventArgs
    {
        private readonly StreamConnection _streamConnection;
        private readonly StreamConnectionUpdatedType _updatedPropertyType;

        /// <summary>
        /// Neither argument is checked, so a null connection is stored and handed on to handlers as
        /// is.
        /// </summary>
        public StreamConnectionUpdatedEventArgs(StreamConnection streamConnection, StreamConnectionUpdatedType updatedPropertyType)
        {
            StreamConnection = streamConnection;
            UpdatedPropertyType = updatedPropertyType;
        }

        public StreamConnection StreamConnection
        {
            get => _streamConnection;
            private init => _streamConnection = value;
        }

        public StreamConnectionUpdatedType UpdatedPropertyType
        {
            get => _updatedPropertyType;
            private init => _updatedPropertyType = value;
        }
    }
}
