/*
 * Static helpers of ChannelBasedRoutingService each carry out one step of a longer routine (the
 * routing update, the mappings update, the redundant-connections loop, construction, a listener
 * lookup) and hand control on by writing the shared state, exitKind and resumeState parameters,
 * all passed by ref. Branching steps turn a 0/1 outcome into the next step number as outcome *
 * stride + base, so step numbers, strides and bases depend on each other and must change together.
 * Lock steps pair a lockTaken check with Monitor.Exit, and enumerator steps pair a null check with
 * a dispose step, matching the finally blocks of lock and foreach. Every non-default result
 * returned here comes with exitKind 0. Helpers that return default leave the result null and pass
 * their real output through ref parameters.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Communication;
using Model.Controller;
using Model.DynamicMappings;
using Model;
using NLog;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using IService = Model.DynamicMappings.IDynamicMappingsService;


namespace ViewModels.Services
{
    public partial class ChannelBasedRoutingService : ViewModels.Services.Interfaces.IChannelBasedRoutingService
    {
        /// <summary>
        /// Decides whether the routing update's cleanup must dispose secondMappingEnumerator. It
        /// reads only that argument and writes only state. Every other parameter is unused here;
        /// the list is the same one taken by ExitToCleanup, RaiseChannelConnectionsChanged,
        /// CheckLockTaken, ExitToFinally and JumpToMappingsLoop.
        /// </summary>
        private static void CheckSecondMappingEnumerator(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.az updateClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.ba mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref System.Collections.Generic.Dictionary<Model.Controller.EntityId, System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection>>.ValueCollection.Enumerator listenerSetEnumerator, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Func<ViewModels.Services.Interfaces.ChannelConnection, bool> connectionFilter, ref System.Predicate<ViewModels.Services.Interfaces.ChannelConnection> removalPredicate, ref System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ConnectionData> affectedConnectionData, ref ChannelBasedRoutingService.bb connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Func<ViewModels.CommonObservables.ConnectionData, bool> connectionDataFilter, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ChannelBasedRoutingService.bc listenerClosure, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> secondMappingEnumerator, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs, ChannelBasedRoutingService 
service)
        {
            // branch holds 0 or 1, and the stride of 1 below maps those two outcomes to adjacent
            // step numbers.
            int branch;
            // A null enumerator means iteration never started, so there is nothing to dispose in
            // cleanup.
            if (secondMappingEnumerator != null) branch = 0; else
            {
// This else arm is the null case; adding 1 to the base moves the next step past the dispose step.
branch = 1;}
            // Non-null gives 51, the dispose step; null gives 52, which skips disposal.
            int next = branch * 1 + 51;
            // state is the only output. exitKind and resumeState keep whatever values they had
            // when this step was entered.
            state = next;


        }

        /// <summary>
        /// Ends the locked section of the connections lookup for entityId. It accepts lockTaken,
        /// connections and connectionsResult but reads none of them. Its only effects are the
        /// Monitor.Exit and the exitKind value. Monitor.Exit has to run on the thread that entered
        /// lockObject, so this step must stay on the same thread as the matching Enter.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<ViewModels.Services.Interfaces.ChannelConnection> ReleaseConnectionsLock(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connections, ref System.Collections.Generic.IReadOnlyList<ViewModels.Services.Interfaces.ChannelConnection> connectionsResult, ChannelBasedRoutingService service, Model.Controller.EntityId entityId)
        {
            // Releases the monitor taken around the connections lookup. The default return value
            // is only a placeholder; exitKind 4 sends control to the cleanup path, which supplies
            // the real outcome.
            System.Threading.Monitor.Exit(lockObject);
            // exitKind 4 means leaving through the cleanup path, not returning normally (0).
            // Callers read this value to pick where to go next.
            exitKind = 4;
            // default for this interface type is null. Neither connections nor connectionsResult
            // is copied into it, so any caller that wants the looked-up connections must read them
            // through the ref parameters.
            System.Collections.Generic.IReadOnlyList<ViewModels.Services.Interfaces.ChannelConnection> result = default;
            return result;

        }

        /// <summary>
        /// Sets only exitKind and resumeState and leaves state as it was. The resume point 66 comes
        /// right after the pair 64 (release) and 65 (skip) that CheckLockTaken chooses between, so
        /// either branch of the lock check can reach it.
        /// </summary>
        private static void ExitToCleanup(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.az updateClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.ba mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref System.Collections.Generic.Dictionary<Model.Controller.EntityId, System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection>>.ValueCollection.Enumerator listenerSetEnumerator, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Func<ViewModels.Services.Interfaces.ChannelConnection, bool> connectionFilter, ref System.Predicate<ViewModels.Services.Interfaces.ChannelConnection> removalPredicate, ref System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ConnectionData> affectedConnectionData, ref ChannelBasedRoutingService.bb connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Func<ViewModels.CommonObservables.ConnectionData, bool> connectionDataFilter, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ChannelBasedRoutingService.bc listenerClosure, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> secondMappingEnumerator, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs, ChannelBasedRoutingService 
service)
        {
            // Records that cleanup is pending. Cleanup resumes at step 66 once the finally work is
            // done.
            exitKind = 4;
            // Step 66 must remain the point after this finally block. Changing it would skip or
            // repeat the lock release.
            resumeState = 66;

        }

        /// <summary>
        /// Looks up the channel connection set tracked for the listener of the connection in
        /// connectionClosure and writes it into listenerConnections through the out argument. On a
        /// miss, Dictionary.TryGetValue leaves listenerConnections null. The connectionData
        /// parameter is not read.
        /// </summary>
        private static System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> LookUpListenerConnections(ref int state, ref int exitKind, ref int resumeState, ref ChannelBasedRoutingService.bf connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object lockObject, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref ViewModels.CommonObservables.ConnectionData currentData, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref ChannelBasedRoutingService.bg predicateClosure, ViewModels.CommonObservables.ConnectionData connectionData, ChannelBasedRoutingService service)
        {
            // 0 for a listener with a tracked set, 1 for one without.
            int branch;
            // The listener is looked up by the EntityId of the connection held in the closure.
            // Found gives 125 and goes on to the removal; missing gives 126, where there is
            // nothing to remove for that listener.
            if (service._channelConnectionsForListeners.TryGetValue(connectionClosure.conn.Listener.EntityId, out listenerConnections)) branch = 0; else
            {
// A listener without an entry is not an error here; the only effect is a different next step.
branch = 1;}
            // branch is 0 or 1, so the next step is 125 or 126. If a step is inserted, this offset
            // has to be updated too.
            int next = branch * 1 + 125;
            // exitKind is not set, so this lookup never ends the routine by itself.
            state = next;
            // The result is null. The removed connections are collected by
            // RemoveMatchingListenerConnections, which takes the same parameter list, and not by
            // this lookup.
            System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> result = default;
            return result;

        }

        /// <summary>
        /// Passes the routine's own list objects to OnChannelConnectionsChanged, not copies. A
        /// subscriber that keeps the lists would see any later change made to addedConnections or
        /// removedConnections. state and resumeState are not written.
        /// </summary>
        private static void RaiseChannelConnectionsChanged(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.az updateClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.ba mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref System.Collections.Generic.Dictionary<Model.Controller.EntityId, System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection>>.ValueCollection.Enumerator listenerSetEnumerator, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Func<ViewModels.Services.Interfaces.ChannelConnection, bool> connectionFilter, ref System.Predicate<ViewModels.Services.Interfaces.ChannelConnection> removalPredicate, ref System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ConnectionData> affectedConnectionData, ref ChannelBasedRoutingService.bb connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Func<ViewModels.CommonObservables.ConnectionData, bool> connectionDataFilter, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ChannelBasedRoutingService.bc listenerClosure, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> secondMappingEnumerator, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs, ChannelBasedRoutingService 
service)
        {
            // Raised after the lists are filled. Subscribers receive both lists in one call, added
            // first and removed second.
            service.OnChannelConnectionsChanged(addedConnections, removedConnections);
            // exitKind 0 is a normal completion, so the update ends after notifying.
            exitKind = 0;

        }

        /// <summary>
        /// Reads only lockTaken. lockObject is passed but untouched; the lock is released by the
        /// step that the taken branch selects.
        /// </summary>
        private static void CheckLockTaken(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.az updateClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.ba mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref System.Collections.Generic.Dictionary<Model.Controller.EntityId, System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection>>.ValueCollection.Enumerator listenerSetEnumerator, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Func<ViewModels.Services.Interfaces.ChannelConnection, bool> connectionFilter, ref System.Predicate<ViewModels.Services.Interfaces.ChannelConnection> removalPredicate, ref System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ConnectionData> affectedConnectionData, ref ChannelBasedRoutingService.bb connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Func<ViewModels.CommonObservables.ConnectionData, bool> connectionDataFilter, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ChannelBasedRoutingService.bc listenerClosure, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> secondMappingEnumerator, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs, ChannelBasedRoutingService 
service)
        {
            // 0 when the lock is held, 1 when it is not.
            int branch;
            // The finally block releases the lock only when Monitor.Enter set lockTaken. If Enter
            // failed, there is nothing to release.
            if (lockTaken) branch = 0; else
            {
// The else arm covers a lock that was never acquired.
branch = 1;}
            // Taken gives 64, the step that releases the lock; not taken gives 65, which skips it.
            int next = branch * 1 + 64;
            // As in the other guards, state is the only value written.
            state = next;


        }

        /// <summary>
        /// Releases the lock of the mappings update. Unlike ReleaseConnectionsLock, it returns
        /// nothing and sets no resume point, only exitKind 3. state is left for the caller, so the
        /// step that follows does not depend on this helper.
        /// </summary>
        private static void ReleaseMappingsLock(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> previousConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> newConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.bd mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref ChannelBasedRoutingService.be entityClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Collections.Generic.Dictionary<uint, ViewModels.CommonObservables.ConnectionData> connectionDataByIndex, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping> mappings, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, ChannelBasedRoutingService service, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs)
        {
            // Exit must come only after confirming the lock was taken (see
            // CheckMappingsLockTaken). Calling Monitor.Exit on a lock this thread does not own
            // throws SynchronizationLockException.
            System.Threading.Monitor.Exit(lockObject);
            // exitKind 3 marks the mappings-update path as finished after the lock is released. It
            // is a different value from the 4 used by the routing-update cleanup.
            exitKind = 3;
        }

        /// <summary>
        /// Unconditional jump. It reads nothing and writes only state, leaving exitKind and
        /// resumeState untouched. Its parameter list matches JumpToRedundantLoopEnd.
        /// </summary>
        private static void JumpToRedundantLoopStart(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ViewModels.CommonObservables.ConnectionData currentData, ref ViewModels.CommonObservables.ConnectionData previousData, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> connectionsForData, ChannelBasedRoutingService service, ViewModels.Services.Interfaces.RedundantConnectionsConnectionsListChangedEventArgs eventArgs)
        {
            // Step 106 starts the redundant connections loop; 114 is its end.
            state = 106;

        }

        /// <summary>
        /// Like JumpToRedundantLoopStart, this reads nothing and writes only state. The targets 106
        /// and 114 bracket the loop, and the steps of the loop body lie between them.
        /// </summary>
        private static void JumpToRedundantLoopEnd(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ViewModels.CommonObservables.ConnectionData currentData, ref ViewModels.CommonObservables.ConnectionData previousData, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> connectionsForData, ChannelBasedRoutingService service, ViewModels.Services.Interfaces.RedundantConnectionsConnectionsListChangedEventArgs eventArgs)
        {
            // Leaves the redundant connections loop at step 114.
            state = 114;

        }

        /// <summary>
        /// Takes the constructor's three services and the enumerator over tracked connections but
        /// reads none of them. Its only job is to mark the constructor's routine as complete.
        /// </summary>
        private static void FinishConstruction(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ViewModels.CommonObservables.ConnectionData connectionData, ChannelBasedRoutingService service, Model.Controller.IControllerService controllerService, ViewModels.Services.Interfaces.IRedundantConnectionsService redundantConnectionsService, Model.DynamicMappings.IDynamicMappingsService dynamicMappingsService)
        {
            // Construction ends normally with exitKind 0. Nothing here sets a step.
            exitKind = 0;
        }

        /// <summary>
        /// Differs from ExitToCleanup only in the resume point: 58 here and 66 there, both with
        /// exitKind 4. One exit kind is routed to two different finally steps of the routing
        /// update, depending on which helper runs.
        /// </summary>
        private static void ExitToFinally(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.az updateClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.ba mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref System.Collections.Generic.Dictionary<Model.Controller.EntityId, System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection>>.ValueCollection.Enumerator listenerSetEnumerator, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Func<ViewModels.Services.Interfaces.ChannelConnection, bool> connectionFilter, ref System.Predicate<ViewModels.Services.Interfaces.ChannelConnection> removalPredicate, ref System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ConnectionData> affectedConnectionData, ref ChannelBasedRoutingService.bb connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Func<ViewModels.CommonObservables.ConnectionData, bool> connectionDataFilter, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ChannelBasedRoutingService.bc listenerClosure, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> secondMappingEnumerator, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs, ChannelBasedRoutingService 
service)
        {
            // Same cleanup exit, but it resumes at step 58, the earlier finally in the routing
            // update.
            exitKind = 4;
            // 58 lies between the enumerator dispose choice (51/52) and the lock release choice
            // (64/65). Renumbering either range means checking this constant as well.
            resumeState = 58;

        }

        /// <summary>
        /// Mirrors CheckLockTaken with base 95 instead of 64. It reads only lockTaken and writes
        /// only state.
        /// </summary>
        private static void CheckMappingsLockTaken(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> previousConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> newConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.bd mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref ChannelBasedRoutingService.be entityClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Collections.Generic.Dictionary<uint, ViewModels.CommonObservables.ConnectionData> connectionDataByIndex, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping> mappings, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, ChannelBasedRoutingService service, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs)
        {
            // 0 when the mappings lock is held, 1 otherwise.
            int branch;
            // Same guard as CheckLockTaken, for the mappings update path.
            if (lockTaken) branch = 0; else
            {
// The else arm covers the case where the lock was never taken, which skips the release step.
branch = 1;}
            // Taken gives 95 and goes on to ReleaseMappingsLock; not taken gives 96.
            int next = branch * 1 + 95;
            // Only state changes. exitKind stays as it was, so an exit already recorded is still
            // pending afterwards.
            state = next;


        }

        /// <summary>
        /// Final step of a yes/no test over a connection, an entity and a mapping. It ignores all
        /// three and always answers false. mapping is passed by ref but not written.
        /// </summary>
        private static bool ReturnNoMatch(ref int state, ref int exitKind, ref int resumeState, ViewModels.Services.Interfaces.ChannelConnection connection, Model.Controller.EntityId entityId, ref Model.DynamicMappings.ChannelMapping mapping)
        {
            // No matching mapping was found for this connection and entity, so the answer is false
            // and the call ends normally.
            bool result = false;
            // exitKind 0 lets the false result stand as the answer, rather than sending control
            // into a cleanup step.
            exitKind = 0;
            return result;

        }

        /// <summary>
        /// Counterpart of CheckSecondMappingEnumerator for the mappings update, choosing between 92
        /// and 93. mappingEnumerator has the interface type IEnumerator&lt;ChannelMapping&gt;, so
        /// it can be null. The List and Dictionary value enumerators elsewhere in this file are
        /// structs and cannot be null.
        /// </summary>
        private static void CheckMappingEnumerator(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> previousConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> newConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.bd mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref ChannelBasedRoutingService.be entityClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Collections.Generic.Dictionary<uint, ViewModels.CommonObservables.ConnectionData> connectionDataByIndex, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping> mappings, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, ChannelBasedRoutingService service, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs)
        {
            // 0 for an enumerator that exists, 1 for none.
            int branch;
            // Same dispose guard, for the enumerator of the mappings update.
            if (mappingEnumerator != null) branch = 0; else
            {
// The else arm covers a loop that never obtained its enumerator.
branch = 1;}
            // Non-null gives 92 and disposes; null gives 93.
            int next = branch * 1 + 92;
            // Only state is written; the dispose itself is not done in this helper.
            state = next;


        }

        /// <summary>
        /// Sends the routing update back to step 32, the re-entry point of its mappings loop. Only
        /// state is written, so exitKind is not reset by this jump.
        /// </summary>
        private static void JumpToMappingsLoop(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.az updateClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.ba mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref System.Collections.Generic.Dictionary<Model.Controller.EntityId, System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection>>.ValueCollection.Enumerator listenerSetEnumerator, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Func<ViewModels.Services.Interfaces.ChannelConnection, bool> connectionFilter, ref System.Predicate<ViewModels.Services.Interfaces.ChannelConnection> removalPredicate, ref System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ConnectionData> affectedConnectionData, ref ChannelBasedRoutingService.bb connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Func<ViewModels.CommonObservables.ConnectionData, bool> connectionDataFilter, ref System.Collections.Generic.IEnumerator<ViewModels.CommonObservables.ConnectionData> connectionDataEnumerator, ref ChannelBasedRoutingService.bc listenerClosure, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> secondMappingEnumerator, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs, ChannelBasedRoutingService 
service)
        {
            // Re-enters the mappings loop at step 32.
            state = 32;

        }

        /// <summary>
        /// Advances the List enumerator and chooses between the loop body and the step after the
        /// loop. Because connectionEnumerator is a ref to a struct, MoveNext moves the caller's
        /// stored enumerator and its position is kept. List enumerators throw
        /// InvalidOperationException from MoveNext if their list was changed after GetEnumerator,
        /// so the list being walked must stay unchanged until the loop ends.
        /// </summary>
        private static void MoveToNextConnection(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection>.Enumerator connectionEnumerator, ref ViewModels.Services.Interfaces.ChannelConnection currentConnection, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object lockObject, ref ViewModels.Services.Interfaces.ChannelConnection otherConnection, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ChannelBasedRoutingService service)
        {
            // MoveNext true gives 1 * -2 + 148 = 146, so another connection is waiting at step
            // 146; false gives 148, the step after the loop. Keep the -2 and 148 in step with
            // those step numbers.
            int next = (connectionEnumerator.MoveNext() ? 1 : 0) * -2 + 148;
            // Only state is written. The current element is not copied into currentConnection in
            // this step.
            state = next;


        }

        /// <summary>
        /// Removes from listenerConnections every channel connection the captured predicate
        /// accepts, appends those same items to removedConnections, and returns that list with
        /// exitKind 0. Example: the set holds A, B and C and the predicate accepts A and C;
        /// removedConnections gains A and C, and the set keeps only B. It appends rather than
        /// replaces, so items from earlier entries stay. Enumerable.Where throws on a null source,
        /// so this needs the non-null set that LookUpListenerConnections yields on a hit.
        /// </summary>
        private static System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> RemoveMatchingListenerConnections(ref int state, ref int exitKind, ref int resumeState, ref ChannelBasedRoutingService.bf connectionClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object lockObject, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ref ViewModels.CommonObservables.ConnectionData currentData, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref ChannelBasedRoutingService.bg predicateClosure, ViewModels.CommonObservables.ConnectionData connectionData, ChannelBasedRoutingService service)
        {
            // A new closure is made on every call, so each connection data entry gets its own
            // predicate.
            ChannelBasedRoutingService.bg closure = new ChannelBasedRoutingService.bg();
            // The new closure is stored through the ref parameter, so the caller's
            // predicateClosure refers to it after this step.
            predicateClosure = closure;
            // The filter wraps the connection closure's method. Its test therefore depends on the
            // connection captured in connectionClosure, not on currentData.
            predicateClosure.predicate = new System.Func<ViewModels.Services.Interfaces.ChannelConnection, bool>(connectionClosure.aaw);
            // Matches must be copied into removedConnections before RemoveWhere runs, because they
            // are gone from the set after it. The removal predicate comes from the same closure,
            // so the reported list should match what is removed.
            removedConnections.AddRange(System.Linq.Enumerable.Where<ViewModels.Services.Interfaces.ChannelConnection>((System.Collections.Generic.IEnumerable<ViewModels.Services.Interfaces.ChannelConnection>)listenerConnections, predicateClosure.predicate));
            // Removes in place from the set held in _channelConnectionsForListeners. Other readers
            // of that set see the change at once, so this should run under the lock the caller
            // holds.
            listenerConnections.RemoveWhere(new System.Predicate<ViewModels.Services.Interfaces.ChannelConnection>(predicateClosure.aax));
            // result is the same list object as removedConnections, not a copy.
            System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> result = removedConnections;
            // exitKind 0 marks the removal as finished normally, so the returned list is the
            // outcome of this step.
            exitKind = 0;
            return result;

        }

        /// <summary>
        /// Adds to the end of newConnections without checking for duplicates, so the list keeps the
        /// order in which mappings are visited. connection is read as it stands; this step does not
        /// build or change it.
        /// </summary>
        private static void AddConnectionAndAdvance(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> previousConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> newConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.bd mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref ChannelBasedRoutingService.be entityClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Collections.Generic.Dictionary<uint, ViewModels.CommonObservables.ConnectionData> connectionDataByIndex, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping> mappings, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, ChannelBasedRoutingService service, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs)
        {
            // connection was built from the current mapping before this step. It is added to
            // newConnections, which is later compared with previousConnections.
            newConnections.Add(connection);
            // Advancing right after the add means every mapping contributes at most one connection
            // per pass. True gives 1 * -8 + 90 = 82, back to the loop body; false gives 90, past
            // the loop.
            int next = (mappingEnumerator.MoveNext() ? 1 : 0) * -8 + 90;
            // Example: the enumerator is on m1 of mappings m1, m2 and m3. MoveNext moves to m2 and
            // state becomes 82; a later call moves to m3 and again gives 82; the call after that
            // returns false and gives 90.
            state = next;


        }

        /// <summary>
        /// Begins a walk over addedConnections. removedConnections, currentConnection,
        /// otherConnection and the log handlers are passed but untouched.
        /// </summary>
        private static void StartConnectionEnumeration(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection>.Enumerator connectionEnumerator, ref ViewModels.Services.Interfaces.ChannelConnection currentConnection, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object lockObject, ref ViewModels.Services.Interfaces.ChannelConnection otherConnection, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> addedConnections, System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> removedConnections, ChannelBasedRoutingService service)
        {
            // This is a List enumerator (a struct), stored through the ref so MoveNext keeps its
            // position between steps. Copying it would restart or freeze the iteration.
            System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection>.Enumerator enumerator = addedConnections.GetEnumerator();
            // Assigning to the ref parameter writes the struct into the caller's storage. From
            // here on MoveNext must be called on connectionEnumerator, not on the local copy, or
            // the caller's position stays before the first element.
            connectionEnumerator = enumerator;
            // Step 151 is the first MoveNext of this loop. An empty addedConnections falls
            // straight through to 148.
            state = 151;

        }

        /// <summary>
        /// Resolves the output side of a channel connection. It takes the output clusters from
        /// dataClosure.c.Talker, copies outputMapping into mapping, and looks up the cluster under
        /// mapping.ClusterIndex. ImmutableDictionary.TryGetValue sets outputCluster to null on a
        /// miss, so later steps must not use it on the miss branch.
        /// </summary>
        private static System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> LookUpOutputCluster(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.bh dataClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> connections, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object lockObject, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping> mappings, ref Model.StreamInfo.StreamingFormat streamingFormat, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.bi mappingClosure, ref System.Nullable<Model.DynamicMappings.ChannelMapping> inputMapping, ref System.Nullable<Model.DynamicMappings.ChannelMapping> outputMapping, ref ViewModels.CommonObservables.ObservableInputCluster inputCluster, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.CommonObservables.ObservableOutputCluster outputCluster, ref ViewModels.Services.Interfaces.ChannelConnection connection, ViewModels.CommonObservables.ConnectionData connectionData, ChannelBasedRoutingService service)
        {
            // Output clusters are read from the talker in the data closure, and input clusters
            // from the listener. A channel connection pairs one output cluster with one input
            // cluster.
            System.Collections.Immutable.ImmutableDictionary<uint, ViewModels.CommonObservables.ObservableOutputCluster> outputClusters = dataClosure.c.Talker.OutputClusters;
            // outputMapping.Value throws if the nullable is empty, so this step must be reached
            // only after outputMapping has been set.
            Model.DynamicMappings.ChannelMapping value = outputMapping.Value;
            // mapping is a ref parameter, so this overwrites the caller's current mapping.
            // LookUpInputCluster reads its index from mappingClosure.input instead, so this write
            // does not affect the input lookup.
            mapping = value;
            // 0 when the talker has the cluster, 1 when it does not.
            int branch;
            // The lookup is by cluster index. A missing index means the talker has no such output
            // cluster.
            if (outputClusters.TryGetValue(mapping.ClusterIndex, out 
outputCluster)) branch = 0; else
            {
// The else arm covers a talker without an output cluster at that index.
branch = 1;}
            // Found gives 134; missing gives 1 * 2 + 134 = 136, skipping past the step that uses
            // the cluster.
            int next = branch * 2 + 134;
            state = next;
            // The result is null. The cluster that was found reaches later steps through the
            // outputCluster ref parameter, not through the return value.
            System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> result = default;
            return result;


        }

        /// <summary>
        /// Unconditional jump to 89, one step before 90, where AddConnectionAndAdvance sends the
        /// loop once MoveNext returns false. Only state is written.
        /// </summary>
        private static void JumpToMappingsLoopEnd(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> previousConnections, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> newConnections, ref object lockObject, ref bool lockTaken, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> connectionSet, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.bd mappingClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object secondLock, ref ChannelBasedRoutingService.be entityClosure, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondLogMessage, ref System.Collections.Generic.Dictionary<uint, ViewModels.CommonObservables.ConnectionData> connectionDataByIndex, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping> mappings, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.Services.Interfaces.ChannelConnection connection, ChannelBasedRoutingService service, Model.DynamicMappings.DynamicMappingsUpdatedEventArgs eventArgs)
        {
            // Step 89 ends the mappings loop of the mappings update.
            state = 89;

        }

        /// <summary>
        /// Resolves the input side from dataClosure.c.Listener, keyed by the cluster index in
        /// mappingClosure.input. Unlike LookUpOutputCluster, it does not read inputMapping and does
        /// not write mapping. On a miss, TryGetValue leaves inputCluster null.
        /// </summary>
        private static System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> LookUpInputCluster(ref int state, ref int exitKind, ref int resumeState, System.Exception exception, ref ChannelBasedRoutingService.bh dataClosure, ref System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> connections, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler logMessage, ref object lockObject, ref System.ReadOnlySpan<Model.DynamicMappings.ChannelMapping> mappingSpan, ref System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping> mappings, ref Model.StreamInfo.StreamingFormat streamingFormat, ref System.Collections.Generic.HashSet<ViewModels.Services.Interfaces.ChannelConnection> listenerConnections, ref System.Collections.Generic.IEnumerator<Model.DynamicMappings.ChannelMapping> mappingEnumerator, ref ChannelBasedRoutingService.bi mappingClosure, ref System.Nullable<Model.DynamicMappings.ChannelMapping> inputMapping, ref System.Nullable<Model.DynamicMappings.ChannelMapping> outputMapping, ref ViewModels.CommonObservables.ObservableInputCluster inputCluster, ref Model.DynamicMappings.ChannelMapping mapping, ref ViewModels.CommonObservables.ObservableOutputCluster outputCluster, ref ViewModels.Services.Interfaces.ChannelConnection connection, ViewModels.CommonObservables.ConnectionData connectionData, ChannelBasedRoutingService service)
        {
            // 0 when the listener has the input cluster, 1 when it does not.
            int branch;
            // The input side uses the cluster index from the mapping held in mappingClosure.input.
            if (dataClosure.c.Listener.InputClusters.TryGetValue(mappingClosure.input.ClusterIndex, out 
inputCluster)) branch = 0; else
            {
// The else arm covers a listener without an input cluster at that index.
branch = 1;}
            // Found gives 133; missing gives 1 * 3 + 133 = 136, the same step the missing output
            // cluster reaches. Either missing side leaves out the connection.
            int next = branch * 3 + 133;
            // With strides 3 here and 2 in LookUpOutputCluster, the two lookups share the miss
            // target 136 while their hit targets 133 and 134 differ. Changing one stride or base
            // means re-checking the other.
            state = next;
            // The result is null; inputCluster carries the found cluster through its ref
            // parameter.
            System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> result = default;
            return result;


        }
    }
}
