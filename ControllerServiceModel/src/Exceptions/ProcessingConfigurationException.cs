/*
 * Carries the details of a failed attempt to apply a saved entity configuration: which entity, at
 * which stage, and whichever talker, listener, channel mapping or connection was involved. Any of
 * those four may be null. The message and the inner exception go to ControllerException.
 */
using System;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// A saved entity configuration could not be applied at the given stage.
    /// </summary>
    public class ProcessingConfigurationException : ControllerException
    {
        /// <summary>
        /// The stage at which applying failed. ListenerStreams is the only stage defined so far.
        /// </summary>
        public enum ProcessingState
        {
            ListenerStreams,
        }

        /// <summary>
        /// Stores each argument unchanged. Callers pass null for the parts that do not apply to the
        /// failing stage.
        /// </summary>
        public ProcessingConfigurationException(string message, ulong entityId, ProcessingState state,
            ITalkerConfiguration? talkerConfiguration, IListenerConfiguration? listenerConfiguration,
            ChannelMapping? channelMapping, Exception? innerException, IAvdeccConnection? connection)
            : base(message, innerException)
        {
            EntityId = entityId;
            State = state;
            TalkerConfiguration = talkerConfiguration;
            ListenerConfiguration = listenerConfiguration;
            ChannelMapping = channelMapping;
            Connection = connection;
        }

        public ulong EntityId { get; }

        public ProcessingState State { get; }

        public ITalkerConfiguration? TalkerConfiguration { get; }

        public IListenerConfiguration? ListenerConfiguration { get; }

        public ChannelMapping? ChannelMapping { get; }

        public IAvdeccConnection? Connection { get; }
    }
}
