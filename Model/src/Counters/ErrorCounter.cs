using Model.Controller;
using Model.Utils;
using System;
using System.Linq;

namespace Model.Counters
{
    /// <summary>
    /// Tells whether a counter belongs to the entity as a whole or to one of its two network
    /// interfaces.
    /// </summary>
    public enum ErrorContext
    {
        /// <summary>
        /// The error counter is for an entity
        /// </summary>
        Device,

        /// <summary>
        /// The error counter is for the primary network interface.
        /// </summary>
        PrimaryInterface,

        /// <summary>
        /// The error counter is for the secondary network interface.
        /// </summary>
        SecondaryInterface
    }

    /// <summary>
    /// Defines the different kinds of supported error types
    /// </summary>
    public enum ErrorType
    {
        // Entity Related Errors

        /// <summary>
        /// The aem command timed out consistently and the Entity Model could not be checked
        /// </summary>
        AecpTimeout = 1,

        /// <summary>
        /// The aem command did timed out and had a retry sucesfully
        /// </summary>
        AecpRetry = 2,


        // StreamInput Errors

        /// <summary>
        /// There were errors with the unsolicited response from the device.
        /// </summary>
        InputStreamInterrupted = 103,

        /// <summary>
        /// The sequence number of the packets is not increased by one
        /// </summary>
        InputStreamSeqNumMismatch = 104,

        /// <summary>
        /// The discovery did not complete correctly so one stream has an incorrect format.
        /// </summary>
        InputStreamUnsupportedFormat = 105,

        /// <summary>
        /// Media clock (Timestamp) with packets received later than the current device time minus some tolerance value
        /// </summary>
        InputStreamLateTimestamp = 106,

        /// <summary>
        /// Media clock (Timestamp) with packets received earlier than the current device time plus some tolerance value
        /// </summary>
        InputStreamEarlyTimestamp = 107,

        /// <summary>
        /// Accusations about errors in multiple entities
        /// </summary>
        InterconnectedNetwork = 200
    }


    /// <summary>
    /// Keeps error counters for each entity, error type and context until they are confirmed.
    /// </summary>
    public interface IErrorCountersService : IStartableService
    {
        /// <summary>
        /// Fired when a new error counter is incremented on an entity
        /// </summary>
        public event EventHandler<ErrorForEntityChangedEventArgs> ErrorForEntityChanged;
        /// <summary>
        /// Gives the count for one combination, including 0 when nothing has been recorded.
        /// </summary>
        public ulong GetErrorCounterForEntity(EntityId entityId, ErrorType errorType, ErrorContext errorContext);

        /// <summary>
        /// Gets the tota number of entities with error where at least one has the ErrorType
        /// </summary>
        public int GetNumberOfEntitiesWithError(ErrorType errorType);

        /// <summary>
        /// Gets the tota number of entities with error where at least one has the ErrorType and the errorContext
        /// The aggregation is at ErrorContext level. E.g. (1,4) on this and (3,4) in other device will count as 2 entities, since Device 2 and Device 3 are both at least with one errors for the given ErrorType and ErrorContext (combined together).
        /// </summary>
        public int GetNumberOfEntitiesWithError(ErrorType errorType, ErrorContext errorContext);

        /// <summary>
        /// Gets the tota number of entities with error where at least one has the ErrorType and any of the errorContexts given
        /// The aggregation is at ErrorContext level. E.g. (1,4) on this and (3,4) in other device will count as 2 entities, since Device 2 and Device 3 are both at least with one errors for the given ErrorType and ErrorContexts (combined together).
        /// </summary>
        public int GetNumberOfEntitiesWithError(ErrorType errorType, ErrorContext errorContext, ErrorContext altErrorContext);

        /// <summary>
        /// Confirms the error, resetting the counter of the given errortype for the whole entity.
        /// This will also confirm it at interface levels.
        /// </summary>
        public void ConfirmError(EntityId entityId, ErrorType errorType, ErrorContext errorContext);
        /// <summary>
        /// Confirms the error, resetting the counter of the given errortype for all entities matching the context.
        /// This will also confirm it at interface levels.
        /// </summary>
        public void ConfirmErrorType(ErrorType errorType, ErrorContext errorContext);
        /// <summary>
        /// Confirms all errors, resetting all errors from all entities.
        /// This will also confirm it at interface levels.
        /// </summary>
        public void ConfirmAllErrors();

        /// <summary>
        /// Returns true if there is error on any context on any entity.
        /// </summary>
        public bool HasAnyError();
    }

    /// <summary>
    /// Lets tests create connection errors for a stream without real devices.
    /// </summary>
    public interface IErrorCountersServiceTestHelper
    {
        /// <summary>
        /// Adds made-up errors to the counters of the given listener stream.
        /// </summary>
        void EmitMockConnectionErrors(ListenerStreamId streamId);
    }
}
