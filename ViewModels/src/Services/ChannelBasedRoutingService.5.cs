/*
 * Each method here does one small step of a longer ChannelBasedRoutingService routine. The
 * routine's locals arrive as ref parameters, so lists, enumerators, the lock object and flags keep
 * their values from one step to the next. Most steps end by writing an int into one of the leading
 * ref parameters, often computed from a condition such as whether an enumerator has another
 * element or whether a compare-exchange succeeded. The steps cover several jobs: collecting new
 * and old channel connections, walking the Added items of a redundant-connections change, adding
 * and removing handlers on the zo event field without a lock, disposing enumerators, and raising
 * OnChannelConnectionsChanged with the collected lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;

namespace ViewModels.Services;

public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
{
    /// <summary>
    /// Appends the current connection to newConnections, then advances enumerator4 and records the
    /// outcome in u1. If another mapping is available, MoveNext gives 1 and u1 becomes 1 * -3 + 49
    /// = 46. If the sequence is exhausted, u1 becomes 0 * -3 + 49 = 49. The add happens before
    /// MoveNext, so the connection built from the current mapping is kept even when it is the last
    /// one. No other parameter is read or changed.
    /// </summary>
    private static void DeserializeMethodResponseReleaseBoundObjects(ref int u1, ref int argsNullsI, ref int argsIsProducedPos, Exception e, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections, ref List<ChannelConnection> newConnections, ref object _lock, ref bool isExitable, ref IEnumerator<ChannelMapping> enumerator, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object obj, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2, ref HashSet<ChannelConnection> hashSet, ref Func<ChannelConnection, bool>? predicate, ref Predicate<ChannelConnection> match, ref IEnumerable<ConnectionData> source, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2, ref Func<ConnectionData, bool>? predicate2, ref IEnumerator<ConnectionData> enumerator3, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2, ref ReadOnlySpan<ChannelMapping> readOnlySpan, ref IEnumerator<ChannelMapping> enumerator4, ref ChannelMapping channel, ref ChannelConnection connection, DynamicMappingsUpdatedEventArgs e2, ChannelBasedRoutingService self)
    {
        newConnections.Add(connection);
        // MoveNext is called here, so the enumerator's position moves forward as a side effect,
        // whichever value u1 ends up with.
        int x = (enumerator4.MoveNext() ? 1 : 0) * -3 + 49;
        u1 = x;
    }

    /// <summary>
    /// Advances enumerator_1 and encodes the outcome in u2. If another ChannelMapping exists, the
    /// value is 1 * -17 + 59 = 42; at the end of the sequence it is 59. This method only moves the
    /// enumerator. It neither reads nor copies Current, so whatever consumes the element must read
    /// it afterward.
    /// </summary>
    private static void DefaultInterfaceFormKD(ref int u2, ref int argsNullsI_1, ref int argsIsProducedPos_1, Exception e3, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections_1, ref List<ChannelConnection> newConnections_1, ref object _lock_1, ref bool isExitable_1, ref IEnumerator<ChannelMapping> enumerator_1, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_1, ref object obj_1, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2_1, ref HashSet<ChannelConnection> hashSet_1, ref Func<ChannelConnection, bool>? predicate_1, ref Predicate<ChannelConnection> match_1, ref IEnumerable<ConnectionData> source_1, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_1, ref Func<ConnectionData, bool>? predicate2_1, ref IEnumerator<ConnectionData> enumerator3_1, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2_1, ref ReadOnlySpan<ChannelMapping> readOnlySpan_1, ref IEnumerator<ChannelMapping> enumerator4_1, ref ChannelMapping channel_1, ref ChannelConnection connection_1, DynamicMappingsUpdatedEventArgs e4, ChannelBasedRoutingService self_1)
    {
        int x = (enumerator_1.MoveNext() ? 1 : 0) * -17 + 59;
        u2 = x;
    }

    /// <summary>
    /// Writes the constant 2 into argsNullsI_2 and touches nothing else. The large parameter list
    /// matches the other dynamic-mappings steps, so each step can be called with the same set of
    /// shared locals.
    /// </summary>
    private static void CMSSECTIONIDCOUNTERSECTIONgetTypeToken(ref int u3, ref int argsNullsI_2, ref int argsIsProducedPos_2, Exception e5, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections_2, ref List<ChannelConnection> newConnections_2, ref object _lock_2, ref bool isExitable_2, ref IEnumerator<ChannelMapping> enumerator_2, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_2, ref object obj_2, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2_2, ref HashSet<ChannelConnection> hashSet_2, ref Func<ChannelConnection, bool>? predicate_2, ref Predicate<ChannelConnection> match_2, ref IEnumerable<ConnectionData> source_2, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_2, ref Func<ConnectionData, bool>? predicate2_2, ref IEnumerator<ConnectionData> enumerator3_2, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2_2, ref ReadOnlySpan<ChannelMapping> readOnlySpan_2, ref IEnumerator<ChannelMapping> enumerator4_2, ref ChannelMapping channel_2, ref ChannelConnection connection_2, DynamicMappingsUpdatedEventArgs e6, ChannelBasedRoutingService self_2)
    {
        argsNullsI_2 = 2;
    }

    /// <summary>
    /// Adds value2 to the handler list stored in the instance's zo field without taking a lock. It
    /// reads the current delegate, builds a combined delegate, and publishes it with
    /// Interlocked.CompareExchange only if zo still holds the delegate that was read. If another
    /// thread changed zo in between, the exchange does nothing and the attempt must be repeated
    /// against the newer delegate.
    /// </summary>
    private static void PerformPOLICYSETDEFAULTQUOTALIMITS(ref int u5, ref int u8, ref int args_EndIndex, ref EventHandler<ChannelConnectionsChangedEventArgs>? value, ref EventHandler<ChannelConnectionsChangedEventArgs>? handler, ref EventHandler<ChannelConnectionsChangedEventArgs>? handler2, ChannelBasedRoutingService _args0_s, EventHandler<ChannelConnectionsChangedEventArgs>? value2)
    {
        // This local copy is a snapshot of the delegate as last seen. Comparing against this
        // snapshot is what detects a concurrent change.
        EventHandler<ChannelConnectionsChangedEventArgs>? obj = value;
        handler = obj;
        // Delegate.Combine returns a new delegate and leaves the snapshot unchanged, so a failed
        // exchange loses nothing. If the snapshot is null, the result is just value2.
        handler2 = (EventHandler<ChannelConnectionsChangedEventArgs>?)(object?)Delegate.Combine(handler, value2);
        // CompareExchange returns whatever zo held at the moment of the call. That return value is
        // stored back into value, so a retry starts from the current field contents.
        EventHandler<ChannelConnectionsChangedEventArgs>? obj2 = Interlocked.CompareExchange(ref _args0_s.zo, handler2, handler);
        value = obj2;
        // Reduces to (matched ? 1 : 0) - 1 + 2. A successful exchange, where the returned delegate
        // is the snapshot, gives u5 = 2. A lost race gives u5 = 1.
        int x = (((object?)value == (object?)handler ? 1 : 0) + -1) * -1 * -1 + 2;
        u5 = x;
    }

    /// <summary>
    /// Acts as a match test between a mapping and an existing connection. It returns true when both
    /// refer to the same StreamChannel and ignores every other field. It also clears u18 to 0.
    /// Because the channel is passed by ref, the caller's mapping is read in place rather than
    /// through a copy of the parameter.
    /// </summary>
    private static bool setSignedFileTypeContainingContracts(ref int u17, ref int u18, ref int args_EndIndex_1, ref ChannelMapping channel, ChannelConnection existing)
    {
        bool result = channel.StreamChannel == existing.StreamChannel;
        u18 = 0;
        return result;
    }

    /// <summary>
    /// Prepares the state for handling a redundant-connections list change. It creates fresh, empty
    /// oldConnections and newConnections lists and reads the instance's _lock object into _lock_3.
    /// It then sets isExitable_3 to false and u12 to 103. Because both lists are new for each
    /// change, connections gathered by an earlier change cannot leak into the lists reported for
    /// this one. They are only filled by later steps.
    /// </summary>
    private static void PARAMFLAGFOPTIClrStrongNameUsingIntPtr(ref int u12, ref int argsNullsI_3, ref int argsIsProducedPos_3, Exception e7, ref List<ChannelConnection> oldConnections_3, ref List<ChannelConnection> newConnections_3, ref object _lock_3, ref bool isExitable_3, ref IEnumerator<ConnectionData> enumerator5, ref ConnectionData existing_2, ref ConnectionData added, ref List<ChannelConnection> connections, ChannelBasedRoutingService self_3, RedundantConnectionsConnectionsListChangedEventArgs e8)
    {
        List<ChannelConnection> list = new List<ChannelConnection>();
        oldConnections_3 = list;
        List<ChannelConnection> list2 = new List<ChannelConnection>();
        newConnections_3 = list2;
        // Only the reference is read here. No lock is acquired in this step, so the shared object
        // must be taken by a later step before the service's collections are touched.
        object obj = self_3._lock;
        _lock_3 = obj;
        bool flag = false;
        isExitable_3 = flag;
        u12 = 103;
    }

    /// <summary>
    /// Only writes constants, 4 into u16 and 53 into args_Last. None of the shared locals or the
    /// event args are read.
    /// </summary>
    private static void CompareTogetIsArray(ref int u4, ref int u16, ref int args_Last, Exception e9, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections_4, ref List<ChannelConnection> newConnections_4, ref object _lock_4, ref bool isExitable_4, ref IEnumerator<ChannelMapping> enumerator_3, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_3, ref object obj_3, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2_3, ref HashSet<ChannelConnection> hashSet_3, ref Func<ChannelConnection, bool>? predicate_3, ref Predicate<ChannelConnection> match_3, ref IEnumerable<ConnectionData> source_3, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_3, ref Func<ConnectionData, bool>? predicate2_3, ref IEnumerator<ConnectionData> enumerator3_3, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2_3, ref ReadOnlySpan<ChannelMapping> spanMappingsToRemove, ref IEnumerator<ChannelMapping> enumerator4_3, ref ChannelMapping channel_3, ref ChannelConnection connection_3, DynamicMappingsUpdatedEventArgs e10, ChannelBasedRoutingService self_4)
    {
        u16 = 4;
        args_Last = 53;
    }

    /// <summary>
    /// Releases the enumerator over the dictionary's HashSet&lt;ChannelConnection&gt; values, then
    /// sets u6 to 2. The enumerator is a struct passed by ref, so Dispose acts on the caller's own
    /// copy rather than a duplicate.
    /// </summary>
    private static void TOKENPRIVILEGEVarEnum(ref int u6, ref int u10, ref int args_Last_1, Exception e11, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections_5, ref List<ChannelConnection> newConnections_5, ref object _lock_5, ref bool isExitable_5, ref IEnumerator<ChannelMapping> enumerator_4, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_4, ref object obj_4, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2_4, ref HashSet<ChannelConnection> hashSet_4, ref Func<ChannelConnection, bool>? predicate_4, ref Predicate<ChannelConnection> match_4, ref IEnumerable<ConnectionData> source_4, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_4, ref Func<ConnectionData, bool>? predicate2_4, ref IEnumerator<ConnectionData> enumerator3_4, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2_4, ref ReadOnlySpan<ChannelMapping> readOnlySpan_4, ref IEnumerator<ChannelMapping> enumerator4_4, ref ChannelMapping channel_4, ref ChannelConnection connection_4, DynamicMappingsUpdatedEventArgs e12, ChannelBasedRoutingService self_5)
    {
        enumerator2_4.Dispose();
        u6 = 2;
    }

    /// <summary>
    /// Returns the shared empty ChannelConnection array through the IReadOnlyList interface and
    /// sets u19 to 0. The id, the lock and the connections set are not consulted. Array.Empty hands
    /// out one cached instance per element type, so repeated calls allocate nothing, and callers
    /// cannot add to the result.
    /// </summary>
    private static IReadOnlyList<ChannelConnection> InvalidOperationEnumFailedVersionsetLabel(ref int u15, ref int u19, ref int args_Last_2, Exception e13, ref object _lock_6, ref bool isExitable_6, ref HashSet<ChannelConnection> connections_2, ref IReadOnlyList<ChannelConnection> value3, ChannelBasedRoutingService _args0_s_2, EntityId id)
    {
        ChannelConnection[] array = Array.Empty<ChannelConnection>();
        u19 = 0;
        return array;
    }

    /// <summary>
    /// Disposes the enumerator over ConnectionData items and marks argsNullsI_4 as 1. This finishes
    /// the walk begun when the Added enumerator was obtained.
    /// </summary>
    private static void SetOpaqueFormatWithParameter(ref int u13, ref int argsNullsI_4, ref int argsIsProducedPos_4, Exception e14, ref List<ChannelConnection> oldConnections_6, ref List<ChannelConnection> newConnections_6, ref object _lock_7, ref bool isExitable_7, ref IEnumerator<ConnectionData> enumerator6, ref ConnectionData existing_3, ref ConnectionData added_2, ref List<ChannelConnection> connections_3, ChannelBasedRoutingService self_6, RedundantConnectionsConnectionsListChangedEventArgs e15)
    {
        enumerator6.Dispose();
        argsNullsI_4 = 1;
    }

    /// <summary>
    /// Obtains a fresh enumerator over the change's Added sequence and stores it in enumerator7,
    /// setting u14 to 112. The enumerator starts before the first element, so MoveNext must be
    /// called before Current is read. It must later be disposed, as the step that calls
    /// enumerator6.Dispose does.
    /// </summary>
    private static void MetadataSectionCdfIdentitysetEncoderFallback(ref int u14, ref int argsNullsI_5, ref int argsIsProducedPos_5, Exception e16, ref List<ChannelConnection> oldConnections_7, ref List<ChannelConnection> newConnections_7, ref object _lock_8, ref bool isExitable_8, ref IEnumerator<ConnectionData> enumerator7, ref ConnectionData existing_4, ref ConnectionData added_3, ref List<ChannelConnection> connections_4, ChannelBasedRoutingService self_7, RedundantConnectionsConnectionsListChangedEventArgs e17)
    {
        IEnumerator<ConnectionData> enumerator8 = e17.Added.GetEnumerator();
        enumerator7 = enumerator8;
        u14 = 112;
    }

    /// <summary>
    /// Sets u7 to the constant 58 with no condition. None of the other parameters are read.
    /// </summary>
    private static void DPsetPercentDecimalSeparator(ref int u7, ref int argsNullsI_6, ref int argsIsProducedPos_6, Exception e18, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections_8, ref List<ChannelConnection> newConnections_8, ref object _lock_9, ref bool isExitable_9, ref IEnumerator<ChannelMapping> enumerator_5, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_5, ref object obj_5, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2_5, ref HashSet<ChannelConnection> hashSet_5, ref Func<ChannelConnection, bool>? predicate_5, ref Predicate<ChannelConnection> match_5, ref IEnumerable<ConnectionData> source_5, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_5, ref Func<ConnectionData, bool>? predicate2_5, ref IEnumerator<ConnectionData> enumerator3_5, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2_5, ref ReadOnlySpan<ChannelMapping> readOnlySpan_5, ref IEnumerator<ChannelMapping> enumerator4_5, ref ChannelMapping channel_5, ref ChannelConnection connection_5, DynamicMappingsUpdatedEventArgs e19, ChannelBasedRoutingService self_8)
    {
        int x = 58;
        u7 = x;
    }

    /// <summary>
    /// Writes 4 into u21 and 40 into args_Last_3. It has no other effect.
    /// </summary>
    private static void CasterTraceStackTracingInfo(ref int u9, ref int u21, ref int args_Last_3, Exception e20, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections_9, ref List<ChannelConnection> newConnections_9, ref object _lock_10, ref bool isExitable_10, ref IEnumerator<ChannelMapping> enumerator_6, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_6, ref object obj_6, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2_6, ref HashSet<ChannelConnection> hashSet_6, ref Func<ChannelConnection, bool>? predicate_6, ref Predicate<ChannelConnection> match_6, ref IEnumerable<ConnectionData> source_6, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_6, ref Func<ConnectionData, bool>? predicate2_6, ref IEnumerator<ConnectionData> enumerator3_6, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2_6, ref ReadOnlySpan<ChannelMapping> readOnlySpan_6, ref IEnumerator<ChannelMapping> enumerator4_6, ref ChannelMapping channel_6, ref ChannelConnection connection_6, DynamicMappingsUpdatedEventArgs e21, ChannelBasedRoutingService self_9)
    {
        u21 = 4;
        args_Last_3 = 40;
    }

    /// <summary>
    /// Writes 5 into u26 and 80 into args_Last_4. The mapping, connection and
    /// existingStreamInputsByPort parameters are left untouched.
    /// </summary>
    private static void GFParsingInfo(ref int u23, ref int u26, ref int args_Last_4, Exception e22, ref List<ChannelConnection> oldConnections_10, ref List<ChannelConnection> newConnections_10, ref object _lock_11, ref bool isExitable_11, ref HashSet<ChannelConnection> connections_5, ref IEnumerator<ChannelMapping> enumerator9, ref ChannelBasedRoutingService.bd closureA, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_7, ref object obj_8, ref ChannelBasedRoutingService.be closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_7, ref Dictionary<uint, ConnectionData> existingStreamInputsByPort, ref ReadOnlySpan<ChannelMapping> source_7, ref IEnumerable<ChannelMapping> enumerable, ref ChannelMapping mapping, ref ChannelConnection connection_7, ChannelBasedRoutingService self_10, DynamicMappingsUpdatedEventArgs e23)
    {
        u26 = 5;
        args_Last_4 = 80;
    }

    /// <summary>
    /// Removes value5 from the zo handler list using the same lock-free compare-exchange pattern as
    /// the add step above. Delegate.Remove builds a new delegate without value5, and it returns
    /// null when value5 was the only handler. The result is published only if zo still equals the
    /// snapshot. Otherwise value4 receives the newer field contents for another attempt.
    /// </summary>
    private static void SetSetMethodCgt(ref int u25, ref int u29, ref int args_Last_5, ref EventHandler<ChannelConnectionsChangedEventArgs>? value4, ref EventHandler<ChannelConnectionsChangedEventArgs>? handler3, ref EventHandler<ChannelConnectionsChangedEventArgs>? handler4, ChannelBasedRoutingService _args0_s_3, EventHandler<ChannelConnectionsChangedEventArgs>? value5)
    {
        EventHandler<ChannelConnectionsChangedEventArgs>? obj = value4;
        handler3 = obj;
        handler4 = (EventHandler<ChannelConnectionsChangedEventArgs>?)(object?)Delegate.Remove(handler3, value5);
        EventHandler<ChannelConnectionsChangedEventArgs>? obj2 = Interlocked.CompareExchange(ref _args0_s_3.zo, handler4, handler3);
        value4 = obj2;
        // Reduces to (matched ? 1 : 0) - 1 + 5. When the exchange succeeded, u25 = 5. When another
        // thread changed zo first, u25 = 4.
        int x = (((object?)value4 == (object?)handler3 ? 1 : 0) + -1) * -1 * -1 + 5;
        u25 = x;
    }

    /// <summary>
    /// Raises the connections-changed notification from the lists collected during the
    /// redundant-connections update, then sets u11 to 0. New connections are passed first and old
    /// ones second. Either list can be empty, because both are created empty at the start of the
    /// update and only filled when something changes.
    /// </summary>
    private static void ReservedMaskConstArray(ref int u11, ref int argsNullsI_7, ref int argsIsProducedPos_7, Exception e24, ref List<ChannelConnection> oldConnections_11, ref List<ChannelConnection> newConnections_11, ref object _lock_12, ref bool isExitable_12, ref IEnumerator<ConnectionData> enumerator10, ref ConnectionData existing_5, ref ConnectionData added_4, ref List<ChannelConnection> connections_6, ChannelBasedRoutingService self_11, RedundantConnectionsConnectionsListChangedEventArgs e25)
    {
        self_11.OnChannelConnectionsChanged(newConnections_11, oldConnections_11);
        u11 = 0;
    }

    /// <summary>
    /// Hands back the connections list built up for this ConnectionData and sets u24 to 0. The list
    /// is returned by reference, not copied, so the caller receives the same instance the earlier
    /// steps filled.
    /// </summary>
    private static List<ChannelConnection> OffThisOrganizationSid(ref int u20, ref int u24, ref int args_Last_6, Exception e26, ref ChannelBasedRoutingService.bh closureA, ref List<ChannelConnection> connections_7, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_8, ref object obj_11, ref ReadOnlySpan<ChannelMapping> source_8, ref IEnumerable<ChannelMapping> enumerable_4, ref StreamingFormat format_1, ref HashSet<ChannelConnection> array, ref IEnumerator<ChannelMapping> enumerator11, ref ChannelBasedRoutingService.bi closureB, ref ChannelMapping? hDRVideoMapping_1, ref ChannelMapping? hDRVideoMapping, ref ObservableInputCluster inputCluster_1, ref ChannelMapping mapping_2, ref ObservableOutputCluster outputCluster_1, ref ChannelConnection connection_8, ConnectionData connectionData, ChannelBasedRoutingService self_12)
    {
        List<ChannelConnection> list = connections_7;
        u24 = 0;
        return list;
    }

    /// <summary>
    /// Sets argsNullsI_8 to 2 and changes nothing else, in the same way as the other argsNullsI = 2
    /// step in this set.
    /// </summary>
    private static void CMSHASHTRANSFORMMANIFESTINVARIANTgetAsDispatch(ref int u22, ref int argsNullsI_8, ref int argsIsProducedPos_8, Exception e27, ref ChannelBasedRoutingService.az closureA, ref List<ChannelConnection> oldConnections_12, ref List<ChannelConnection> newConnections_12, ref object _lock_13, ref bool isExitable_13, ref IEnumerator<ChannelMapping> enumerator_7, ref ChannelBasedRoutingService.ba closureB, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_9, ref object obj_12, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator enumerator2_7, ref HashSet<ChannelConnection> hashSet_7, ref Func<ChannelConnection, bool>? predicate_7, ref Predicate<ChannelConnection> match_7, ref IEnumerable<ConnectionData> source_9, ref ChannelBasedRoutingService.bb closureC, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler2_8, ref Func<ConnectionData, bool>? predicate2_8, ref IEnumerator<ConnectionData> enumerator3_8, ref ChannelBasedRoutingService.bc closureD, ref HashSet<ChannelConnection> hashSet2_8, ref ReadOnlySpan<ChannelMapping> readOnlySpan_8, ref IEnumerator<ChannelMapping> enumerator4_8, ref ChannelMapping channel_8, ref ChannelConnection connection_9, DynamicMappingsUpdatedEventArgs e28, ChannelBasedRoutingService self_13)
    {
        argsNullsI_8 = 2;
    }

    /// <summary>
    /// Processes one element of a ConnectionData enumeration. It stores Current in existing_6,
    /// passes it to ConnectionDataAdded, then advances. If another element follows, u1_2 becomes 1
    /// * -2 + 10 = 8, and at the end of the sequence it becomes 10. Current is read before
    /// MoveNext, so the enumerator must already sit on a valid element when this step runs.
    /// </summary>
    private static void RegisterWellKnownClientTypeGetAssemblyEnumerator(ref int u1_2, ref int argsNullsI_9, ref int argsIsProducedPos_9, Exception e29, ref IEnumerator<ConnectionData> enumerator12, ref ConnectionData existing_6, ChannelBasedRoutingService self_14, IControllerService controllerService, IRedundantConnectionsService redundantConnectionsService, IDynamicMappingsService dynamicMappingsService)
    {
        ConnectionData current = enumerator12.Current;
        existing_6 = current;
        self_14.ConnectionDataAdded(existing_6);
        int x = (enumerator12.MoveNext() ? 1 : 0) * -2 + 10;
        u1_2 = x;
    }

    /// <summary>
    /// Returns the accumulated connections list for the given ConnectionData unchanged and sets
    /// u24_2 to 0. Its effect is the same as the other list-returning step above.
    /// </summary>
    private static List<ChannelConnection> IsGrantedTuesday(ref int u20_2, ref int u24_2, ref int args_Last_7, Exception e30, ref ChannelBasedRoutingService.bh closureA, ref List<ChannelConnection> connections_8, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler_10, ref object obj_13, ref ReadOnlySpan<ChannelMapping> source_10, ref IEnumerable<ChannelMapping> enumerable_5, ref StreamingFormat format_2, ref HashSet<ChannelConnection> array2, ref IEnumerator<ChannelMapping> enumerator13, ref ChannelBasedRoutingService.bi closureB, ref ChannelMapping? hDRVideoMapping_3, ref ChannelMapping? hDRVideoMapping2, ref ObservableInputCluster inputCluster_2, ref ChannelMapping mapping_3, ref ObservableOutputCluster outputCluster_2, ref ChannelConnection connection_10, ConnectionData data, ChannelBasedRoutingService self_15)
    {
        List<ChannelConnection> list = connections_8;
        u24_2 = 0;
        return list;
    }

    /// <summary>
    /// Sets argsNullsI_10 to 1 and performs no other work. The connection lists, the lock and the
    /// event args passed in are ignored.
    /// </summary>
    private static void RemotingXmlConfigFileDataSetPermission(ref int u16_2, ref int argsNullsI_10, ref int argsIsProducedPos_10, Exception e31, ref List<ChannelConnection> oldConnections_13, ref List<ChannelConnection> newConnections_13, ref object _lock_14, ref bool isExitable_14, ref IEnumerator<ConnectionData> enumerator14, ref ConnectionData existing_7, ref ConnectionData added_5, ref List<ChannelConnection> connections_9, ChannelBasedRoutingService self_16, RedundantConnectionsConnectionsListChangedEventArgs e32)
    {
        argsNullsI_10 = 1;
    }
}
