/*
 * Step helpers for the channel-routing view model's state-driven routines. Each static method does
 * one small piece of work and reports back through three ref ints: nextState, exitKind and
 * resumeState. Many are single-value readers that return one property (device lock, stream and
 * cluster indices, talker and listener endpoints, grouping keys) with exitKind set to 0. Another
 * set builds flat IRoutingItem lists for a collapsable stream or channel: a pre-sized list is
 * filled through a span, first with the parent and then with each child pulled from an enumerator,
 * while shared ref locals (position, itemSpan, enumerator, result) carry progress from one step to
 * the next. Branching helpers compute the next state arithmetically from a boolean, cleanup
 * helpers dispose the enumerator or record an exit kind and resume state, and a few return copies
 * of CBRUpdateStateData with update flags raised.
 */
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.StreamConnections;
using Model.StreamInfo;
using Newtonsoft.Json;
using NLog;
using Sentry;
using System.Collections.Concurrent;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, ViewModels.Navigation.INavigationAware, ViewModels.Utils.IScrollViewerAware<double>
    {
private sealed partial class ph
{
    /// <summary>
    /// Reads the device's lock flag at the moment of the call. Like the other single-value readers
    /// in this group, it sets exitKind to 0 and leaves nextState and resumeState as they were.
    /// </summary>
    private static bool IsDeviceLocked(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.CommonObservables.ObservableDevice device)
    {
        bool isLocked = device.IsLocked;
        exitKind = 0;
        return isLocked;
    }

    private static int GetListenerStreamChannelIndex(ref int nextState, ref int exitKind, ref int resumeState, MultilistenerStreamChannel channel)
    {
        int index = channel.Index;
        exitKind = 0;
        return index;
    }

    private static ViewModels.CommonObservables.ObservableOutputStream GetTalkerStream(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.CommonObservables.ConnectionData connectionData)
    {
        ViewModels.CommonObservables.ObservableOutputStream talkerStream = connectionData.TalkerStream;
        exitKind = 0;
        return talkerStream;
    }

    /// <summary>
    /// Reads the listener's entity id two levels down, first through Connection and then through
    /// its Listener.
    /// </summary>
    private static Model.Controller.EntityId GetListenerEntityId(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.Services.Interfaces.ChannelConnection connection)
    {
        Model.Controller.EntityId entityId = connection.Connection.Listener.EntityId;
        exitKind = 0;
        return entityId;
    }

    private static uint GetMappingGroupKey(ref int nextState, ref int exitKind, ref int resumeState, System.Linq.IGrouping<uint, Model.DynamicMappings.ChannelMapping> group)
    {
        uint key = group.Key;
        exitKind = 0;
        return key;
    }

    /// <summary>
    /// Loop body for the talker stream's list. It stores the enumerator's current child at
    /// position, moves position on by one, and then advances. The next state is 89 - 2 * (MoveNext
    /// ? 1 : 0), so 87 while another child exists and 89 once the enumerator is exhausted. With
    /// three children, the writes land at slots 1, 2 and 3, and the MoveNext after the third write
    /// selects 89. The write stays inside the span because the list was sized as 1 +
    /// children.Count. The returned list is null; the work is done through the ref arguments.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> CopyTalkerChildAndAdvance(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultitalkerCollapsableStream stream)
    {
        IRoutingItem item = enumerator.Current;
        current = item;
        itemSpan[position] = current;
        int nextPosition = position + 1;
        position = nextPosition;
        int state = (enumerator.MoveNext() == true ? 1 : 0) * -2 + 89;
        nextState = state;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Ignores its tuple and gives a constant false with exitKind 0, whatever the connection and
    /// items hold.
    /// </summary>
    private static bool ReturnFalseForConnectionItems(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<ViewModels.Services.Interfaces.ChannelConnection, IRoutingItem, IRoutingItem> entry)
    {
        bool value = false;
        exitKind = 0;
        return value;
    }

    /// <summary>
    /// Releases the cluster enumerator and records exit kind 1. The enumerator ref still holds the
    /// disposed instance afterwards, so it must not be advanced again.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> DisposeClusterEnumerator(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<MultideviceCluster> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<MultideviceCluster> enumerator, ref MultideviceCluster current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, CollapsableChannel channel)
    {
        enumerator.Dispose();
        exitKind = 1;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// First MoveNext over the channel's clusters. It selects 108 when a cluster is available and
    /// 110 when the channel has none. This is the same pair of states that CopyClusterAndAdvance
    /// chooses between after each write.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> AdvanceClusterEnumerator(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<MultideviceCluster> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<MultideviceCluster> enumerator, ref MultideviceCluster current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, CollapsableChannel channel)
    {
        int state = (enumerator.MoveNext() == true ? 1 : 0) * -2 + 110;
        nextState = state;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Sets no nextState. Instead it records exit kind 4 together with resume state 114 for the
    /// code that runs the step.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> ScheduleClusterCleanup(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<MultideviceCluster> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<MultideviceCluster> enumerator, ref MultideviceCluster current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, CollapsableChannel channel)
    {
        exitKind = 4;
        resumeState = 114;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Null test on the listener enumerator, computed as 78 + (null ? 1 : 0): 78 when an enumerator
    /// exists and 79 when it is null. DisposeListenerEnumerator calls Dispose without its own
    /// check, so the null case has to be told apart before it.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> CheckListenerEnumerator(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultilistenerCollapsableStream stream)
    {
        int isMissing;
        if (enumerator != null) isMissing = 0; else isMissing = 1;
        int state = isMissing * 1 + 78;
        nextState = state;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    private static ViewModels.CommonObservables.ObservableInputCluster GetListenerCluster(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.Services.Interfaces.ChannelConnection connection)
    {
        ViewModels.CommonObservables.ObservableInputCluster listenerCluster = connection.ListenerCluster;
        exitKind = 0;
        return listenerCluster;
    }

    /// <summary>
    /// The empty with expression makes a copy. The incoming state keeps its flags, only the
    /// returned value has UpdateListenersScroll raised, and every other flag is carried over
    /// unchanged.
    /// </summary>
    private static ChannelRoutingViewModel.CBRUpdateStateData WithListenersScrollUpdate(ref int nextState, ref int exitKind, ref int resumeState, ChannelRoutingViewModel.CBRUpdateStateData state)
    {
        ChannelRoutingViewModel.CBRUpdateStateData updated = state with { };
        updated.UpdateListenersScroll = true;
        exitKind = 0;
        return updated;
    }

    /// <summary>
    /// Counts the device's bindable input audio streams as they are at call time; CountInputStreams
    /// performs the same read.
    /// </summary>
    private static int GetInputStreamCount(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.CommonObservables.ObservableDevice device)
    {
        int streamCount = device.BindableInputAudioStreams.Count;
        exitKind = 0;
        return streamCount;
    }

    /// <summary>
    /// Gives the Index of the first MultideviceCluster child, or 0 when ChildItems is empty. A
    /// first child whose Index is 0 gives the same result, so 0 alone does not show whether the
    /// channel has children.
    /// </summary>
    private static int GetFirstChildIndex(ref int nextState, ref int exitKind, ref int resumeState, MultitalkerCollapsableChannel channel)
    {
        MultideviceCluster firstCluster = System.Linq.Enumerable.FirstOrDefault<MultideviceCluster>((System.Collections.Generic.IEnumerable<MultideviceCluster>)channel.ChildItems);
        if ((object)firstCluster == null) {
            int fallback = 0;
            exitKind = 0;
            return fallback;
        }
        int index = firstCluster.Index;
        exitKind = 0;
        return index;
    }

    /// <summary>
    /// Returns whatever list result currently holds, with exitKind 0, and picks no next state.
    /// CreateSingleListenerItemList fills result with a one-item list.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> ReturnListenerItems(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultilistenerCollapsableStream stream)
    {
        System.Collections.Generic.List<IRoutingItem> list = result;
        exitKind = 0;
        return list;
    }

    private static int GetTalkerClusterIndex(ref int nextState, ref int exitKind, ref int resumeState, MultitalkerCluster cluster)
    {
        int index = cluster.Index;
        exitKind = 0;
        return index;
    }

    /// <summary>
    /// Records exit kind 3 without disposing anything. DisposeTalkerEnumerator reports the same
    /// kind, but only after calling Dispose.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> LeaveTalkerBlock(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultitalkerCollapsableStream stream)
    {
        exitKind = 3;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Copy-then-set like WithListenersScrollUpdate, but it raises UpdateListeners and leaves the
    /// scroll flag as it came in.
    /// </summary>
    private static ChannelRoutingViewModel.CBRUpdateStateData WithListenersUpdate(ref int nextState, ref int exitKind, ref int resumeState, ChannelRoutingViewModel.CBRUpdateStateData state)
    {
        ChannelRoutingViewModel.CBRUpdateStateData updated = state with { };
        updated.UpdateListeners = true;
        exitKind = 0;
        return updated;
    }

    /// <summary>
    /// Returns the name unchanged with exitKind 0. It is the counterpart of TrimNameAtSeparator for
    /// names that are not shortened.
    /// </summary>
    private static string KeepName(ref int nextState, ref int exitKind, ref int resumeState, ref int separatorIndex, string name)
    {
        string result = name;
        exitKind = 0;
        return result;
    }

    private static ViewModels.CommonObservables.ObservableInputStream GetListenerStream(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.CommonObservables.ConnectionData connectionData)
    {
        ViewModels.CommonObservables.ObservableInputStream listenerStream = connectionData.ListenerStream;
        exitKind = 0;
        return listenerStream;
    }

    /// <summary>
    /// Constant false for an item triple, regardless of its contents.
    /// ReturnFalseForItemTripleDefault behaves identically.
    /// </summary>
    private static bool ReturnFalseForItemTriple(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<IRoutingItem, IRoutingItem, bool> entry)
    {
        bool value = false;
        exitKind = 0;
        return value;
    }

    /// <summary>
    /// The mapping is passed by ref, so ClusterIndex is read straight from the caller's variable.
    /// </summary>
    private static uint GetMappingClusterIndex(ref int nextState, ref int exitKind, ref int resumeState, ref Model.DynamicMappings.ChannelMapping mapping)
    {
        uint clusterIndex = mapping.ClusterIndex;
        exitKind = 0;
        return clusterIndex;
    }

    /// <summary>
    /// Item1 is the talker slot in pairs built by GetConnectionItems. For example, (talker, null)
    /// gives true and (null, listener) gives false. The listener slot is not checked here.
    /// </summary>
    private static bool HasTalkerItem(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<IRoutingItem, IRoutingItem> pair)
    {
        bool hasTalker = pair.Item1 != null;
        exitKind = 0;
        return hasTalker;
    }

    /// <summary>
    /// Sets up the talker stream's flat list. count is 1 + children.Count; the list gets that
    /// capacity, and SetCount makes every slot addressable through the span before anything is
    /// written. The stream itself goes to slot 0, position moves to 1, the child enumerator is
    /// stored, and nextState becomes 86. For example, a stream with two children gets count 3, with
    /// the stream at 0 and children expected at 1 and 2. The span stays valid only while the list
    /// is not resized, so nothing may add to items while itemSpan is in use.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> BeginTalkerItemList(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultitalkerCollapsableStream stream)
    {
        IRoutingItem first = stream;
        head = first;
        System.Collections.Generic.IReadOnlyList<IRoutingItem> childItems = stream.ChildItems;
        children = childItems;
        int total = 1 + children.Count;
        count = total;
        System.Collections.Generic.List<IRoutingItem> list = new System.Collections.Generic.List<IRoutingItem>(count);
        items = list;
        System.Runtime.InteropServices.CollectionsMarshal.SetCount<IRoutingItem>(items, count);
        System.Span<IRoutingItem> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan<IRoutingItem>(items);
        itemSpan = span;
        int index = 0;
        position = index;
        itemSpan[position] = head;
        index = position + 1;
        position = index;
        System.Collections.Generic.IEnumerator<IRoutingItem> childEnumerator = children.GetEnumerator();
        enumerator = childEnumerator;
        nextState = 86;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Plain key read for a grouping of ConnectionData; GetConnectionDataGroupKey performs the same
    /// read.
    /// </summary>
    private static int GetConnectionGroupKey(ref int nextState, ref int exitKind, ref int resumeState, System.Linq.IGrouping<int, ViewModels.CommonObservables.ConnectionData> group)
    {
        int key = group.Key;
        exitKind = 0;
        return key;
    }

    /// <summary>
    /// The uint key is cast to int. In an unchecked context, keys above int.MaxValue wrap to
    /// negative values, so 4294967295 becomes -1.
    /// </summary>
    private static int GetConnectionGroupIndex(ref int nextState, ref int exitKind, ref int resumeState, System.Linq.IGrouping<uint, ViewModels.Services.Interfaces.ChannelConnection> group)
    {
        uint key = group.Key;
        exitKind = 0;
        return (int)key;
    }

    /// <summary>
    /// Finds the last space or hyphen in DefaultName and branches on it with 124 + (index &gt; 0 ?
    /// 1 : 0). For example, 'Input 3' gives index 5 and state 125, and TrimNameAtSeparator with
    /// that index yields 'Input'. A name with no separator (index -1), or with one only at the
    /// start (index 0), gives 124, so a leading separator never trims down to an empty string.
    /// DefaultName must be non-null for LastIndexOfAny to run.
    /// </summary>
    private static string FindNameSeparator(ref int nextState, ref int exitKind, ref int resumeState, ref string defaultName, ref int separatorIndex, ViewModels.CommonObservables.ObservableCluster cluster)
    {
        string name = cluster.DefaultName;
        defaultName = name;
        int index = defaultName.LastIndexOfAny(new char[]{' ', '-'});
        separatorIndex = index;
        int state = (separatorIndex > 0 == true ? 1 : 0) * 1 + 124;
        nextState = state;
        string none = default;
        return none;
    }

    /// <summary>
    /// First MoveNext over the talker stream's children, selecting 87 when a child exists and 89
    /// when there is none. With zero children, the list ends up holding only the stream in slot 0.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> AdvanceTalkerEnumerator(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultitalkerCollapsableStream stream)
    {
        int state = (enumerator.MoveNext() == true ? 1 : 0) * -2 + 89;
        nextState = state;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    private static bool ReturnFalseForItemTripleDefault(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<IRoutingItem, IRoutingItem, bool> entry)
    {
        bool value = false;
        exitKind = 0;
        return value;
    }

    /// <summary>
    /// Disposes the talker enumerator and then reports exit kind 3, the same kind LeaveTalkerBlock
    /// uses without a dispose.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> DisposeTalkerEnumerator(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultitalkerCollapsableStream stream)
    {
        enumerator.Dispose();
        exitKind = 3;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Listener-side copy of the talker loop body. It writes Current at position, increments
    /// position, and chooses 74 while MoveNext finds another child and 76 when the children are
    /// exhausted.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> CopyListenerChildAndAdvance(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultilistenerCollapsableStream stream)
    {
        IRoutingItem item = enumerator.Current;
        current = item;
        itemSpan[position] = current;
        int nextPosition = position + 1;
        position = nextPosition;
        int state = (enumerator.MoveNext() == true ? 1 : 0) * -2 + 76;
        nextState = state;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Null test on the talker enumerator: 91 when it is present, 92 when it is null. The dispose
    /// step for this enumerator makes no null check of its own.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> CheckTalkerEnumerator(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultitalkerCollapsableStream stream)
    {
        int isMissing;
        if (enumerator != null) isMissing = 0; else isMissing = 1;
        int state = isMissing * 1 + 91;
        nextState = state;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Builds a one-element list that holds only the stream, so its children are left out. position
    /// is reused as the size 1, and SetCount makes slot 0 writable through singleSpan. The list is
    /// stored in result and also returned with exitKind 0.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> CreateSingleListenerItemList(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultilistenerCollapsableStream stream)
    {
        int size = 1;
        position = size;
        System.Collections.Generic.List<IRoutingItem> list = new System.Collections.Generic.List<IRoutingItem>(position);
        System.Runtime.InteropServices.CollectionsMarshal.SetCount<IRoutingItem>(list, position);
        System.Span<IRoutingItem> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan<IRoutingItem>(list);
        singleSpan = span;
        singleSpan[0] = stream;
        System.Collections.Generic.List<IRoutingItem> created = list;
        result = created;
        System.Collections.Generic.List<IRoutingItem> returned = result;
        exitKind = 0;
        return returned;
    }

    /// <summary>
    /// Tests the listener slot (Item2): 37 when it is set, 38 when it is null. The returned bool is
    /// always the default false; the answer is carried in nextState.
    /// </summary>
    private static bool CheckListenerItem(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<IRoutingItem, IRoutingItem> pair)
    {
        int isMissing;
        if (pair.Item2 != null) isMissing = 0; else isMissing = 1;
        int state = isMissing * 1 + 37;
        nextState = state;
        bool none = default;
        return none;
    }

    private static ViewModels.CommonObservables.ObservableOutputCluster GetTalkerCluster(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.Services.Interfaces.ChannelConnection connection)
    {
        ViewModels.CommonObservables.ObservableOutputCluster talkerCluster = connection.TalkerCluster;
        exitKind = 0;
        return talkerCluster;
    }

    /// <summary>
    /// Tries to view the item as a MultilistenerCollapsableStream and stores the cast result, or
    /// null, in listenerStream. It chooses 143 when the cast works and 142 otherwise. The returned
    /// int is the default 0; the outcome is in nextState and the listenerStream ref.
    /// </summary>
    private static int CastToListenerStream(ref int nextState, ref int exitKind, ref int resumeState, ref CollapsableChannel channel, ref MultilistenerCollapsableStream listenerStream, IRoutingItem item, ref int total)
    {
        MultilistenerCollapsableStream cast = item as MultilistenerCollapsableStream;
        listenerStream = cast;
        int isStream;
        if ((object)listenerStream == null) isStream = 0; else isStream = 1;
        int state = isStream * 1 + 142;
        nextState = state;
        int none = default;
        return none;
    }

    /// <summary>
    /// Keeps the characters before separatorIndex, which must lie between 0 and the name's length.
    /// An index above 0 taken from LastIndexOfAny on the same name satisfies this. For example,
    /// 'Left-2' with index 4 gives 'Left'.
    /// </summary>
    private static string TrimNameAtSeparator(ref int nextState, ref int exitKind, ref int resumeState, ref int separatorIndex, string name)
    {
        string trimmed = name.Substring(0, separatorIndex);
        exitKind = 0;
        return trimmed;
    }

    /// <summary>
    /// Fixes the tuple order as (talker, listener). That order is why HasTalkerItem tests Item1 and
    /// CheckListenerItem tests Item2.
    /// </summary>
    private static System.ValueTuple<IRoutingItem, IRoutingItem> GetConnectionItems(ref int nextState, ref int exitKind, ref int resumeState, MapChannelConnection connection)
    {
        System.ValueTuple<IRoutingItem, IRoutingItem> pair = new System.ValueTuple<IRoutingItem, IRoutingItem> (connection.TalkerItem, connection.ListenerItem);
        exitKind = 0;
        return pair;
    }

    private static uint GetListenerClusterIndex(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.Services.Interfaces.ChannelConnection connection)
    {
        uint index = connection.ListenerCluster.Index;
        exitKind = 0;
        return index;
    }

    /// <summary>
    /// Materialises one group into a list that keeps one connection per key from the cached
    /// selector. DistinctBy keeps the first occurrence in group order, so later connections with an
    /// equal key are dropped. The delegate is built from dfd.dme on first use and reused afterwards
    /// through the static field dfz.
    /// </summary>
    private static System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> GetDistinctListenerClusterConnections(ref int nextState, ref int exitKind, ref int resumeState, System.Linq.IGrouping<uint, ViewModels.Services.Interfaces.ChannelConnection> group)
    {
        System.Collections.Generic.List<ViewModels.Services.Interfaces.ChannelConnection> connections = System.Linq.Enumerable.ToList<ViewModels.Services.Interfaces.ChannelConnection>(System.Linq.Enumerable.DistinctBy<ViewModels.Services.Interfaces.ChannelConnection, ViewModels.CommonObservables.ObservableInputCluster>((System.Collections.Generic.IEnumerable<ViewModels.Services.Interfaces.ChannelConnection>)group, dfz ?? (dfz = new System.Func<ViewModels.Services.Interfaces.ChannelConnection, ViewModels.CommonObservables.ObservableInputCluster>(dfd.dme))));
        exitKind = 0;
        return connections;
    }

    /// <summary>
    /// Returns null as a real result with exitKind 0. This differs from the branching helpers,
    /// whose null or default return is only a placeholder beside nextState.
    /// </summary>
    private static string ReturnNoName(ref int nextState, ref int exitKind, ref int resumeState, ref string defaultName, ref int separatorIndex, ViewModels.CommonObservables.ObservableCluster cluster)
    {
        exitKind = 0;
        return null;
    }

    private static bool IsConnectionShared(ref int nextState, ref int exitKind, ref int resumeState, MapChannelConnection connection)
    {
        bool isShared = connection.IsShared;
        exitKind = 0;
        return isShared;
    }

    /// <summary>
    /// Same key read as GetConnectionGroupKey, over the same grouping type.
    /// </summary>
    private static int GetConnectionDataGroupKey(ref int nextState, ref int exitKind, ref int resumeState, System.Linq.IGrouping<int, ViewModels.CommonObservables.ConnectionData> group)
    {
        int key = group.Key;
        exitKind = 0;
        return key;
    }

    /// <summary>
    /// Triple form of HasTalkerItem: true when Item1 is non-null, whatever Item2 and the flag hold.
    /// </summary>
    private static bool HasTalkerItemInTriple(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<IRoutingItem, IRoutingItem, bool> entry)
    {
        bool hasTalker = entry.Item1 != null;
        exitKind = 0;
        return hasTalker;
    }

    /// <summary>
    /// Raises the listener, talker and data-state flags on a copy. UpdateListenersScroll keeps
    /// whatever value the input had.
    /// </summary>
    private static ChannelRoutingViewModel.CBRUpdateStateData WithFullUpdate(ref int nextState, ref int exitKind, ref int resumeState, ChannelRoutingViewModel.CBRUpdateStateData state)
    {
        ChannelRoutingViewModel.CBRUpdateStateData updated = state with { };
        updated.UpdateListeners = true;
        updated.UpdateTalkers = true;
        updated.UpdateDataState = true;
        exitKind = 0;
        return updated;
    }

    /// <summary>
    /// Loop body for the channel's clusters. Each MultideviceCluster is stored as an IRoutingItem
    /// at position, and position increases by one. The next state is 108 while MoveNext finds
    /// another cluster and 110 when the enumeration is done. For example, two clusters fill slots 1
    /// and 2, and the second write is followed by 110.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> CopyClusterAndAdvance(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<MultideviceCluster> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<MultideviceCluster> enumerator, ref MultideviceCluster current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, CollapsableChannel channel)
    {
        MultideviceCluster cluster = enumerator.Current;
        current = cluster;
        itemSpan[position] = current;
        int nextPosition = position + 1;
        position = nextPosition;
        int state = (enumerator.MoveNext() == true ? 1 : 0) * -2 + 110;
        nextState = state;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Publishes the filled cluster list as result and moves to 116. The list is not returned here;
    /// it reaches the caller later through result.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> StoreClusterItemList(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<MultideviceCluster> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<MultideviceCluster> enumerator, ref MultideviceCluster current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, CollapsableChannel channel)
    {
        System.Collections.Generic.List<IRoutingItem> list = items;
        result = list;
        nextState = 116;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// Disposes the listener enumerator and then reports exit kind 4. The talker path reports 3 for
    /// the same step.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> DisposeListenerEnumerator(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultilistenerCollapsableStream stream)
    {
        enumerator.Dispose();
        exitKind = 4;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    private static Model.StreamInfo.StreamingFormat GetCurrentFormat(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.CommonObservables.ObservableInputStream stream)
    {
        Model.StreamInfo.StreamingFormat format = stream.CurrentFormat;
        exitKind = 0;
        return format;
    }

    /// <summary>
    /// Collapses the item in place; IsItemExpanded reads the same item's state back.
    /// </summary>
    private static void CollapseItem(ref int nextState, ref int exitKind, ref int resumeState, CollapsableItem item)
    {
        item.Collapse();
        exitKind = 0;
    }

    /// <summary>
    /// Copies the group's mappings into a new list in group order, so they can be indexed and
    /// enumerated again without re-reading the grouping.
    /// </summary>
    private static System.Collections.Generic.List<Model.DynamicMappings.ChannelMapping> ToMappingList(ref int nextState, ref int exitKind, ref int resumeState, System.Linq.IGrouping<uint, Model.DynamicMappings.ChannelMapping> group)
    {
        System.Collections.Generic.List<Model.DynamicMappings.ChannelMapping> mappings = System.Linq.Enumerable.ToList<Model.DynamicMappings.ChannelMapping>((System.Collections.Generic.IEnumerable<Model.DynamicMappings.ChannelMapping>)group);
        exitKind = 0;
        return mappings;
    }

    /// <summary>
    /// Bundles an item with an index; GetPairIndex reads the index back from the second slot.
    /// </summary>
    private static System.ValueTuple<ICollapsableRoutingItem, int> PairWithIndex(ref int nextState, ref int exitKind, ref int resumeState, ICollapsableRoutingItem item, int index)
    {
        System.ValueTuple<ICollapsableRoutingItem, int> pair = new System.ValueTuple<ICollapsableRoutingItem, int> (item, index);
        exitKind = 0;
        return pair;
    }

    private static bool GetTripleFlag(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<IRoutingItem, IRoutingItem, bool> entry)
    {
        bool flag = entry.Item3;
        exitKind = 0;
        return flag;
    }

    /// <summary>
    /// True only when the group's streams share exactly one distinct key from the cached selector
    /// dih, which is declared as returning a StreamingFormat. Two streams with one format give 1
    /// and true, streams with differing formats give 2 and false, and an empty group gives 0 and
    /// false.
    /// </summary>
    private static bool HasSingleFormat(ref int nextState, ref int exitKind, ref int resumeState, System.Linq.IGrouping<int?, ViewModels.CommonObservables.ObservableInputStream> group)
    {
        bool single = System.Linq.Enumerable.Count<ViewModels.CommonObservables.ObservableInputStream>(System.Linq.Enumerable.DistinctBy<ViewModels.CommonObservables.ObservableInputStream, Model.StreamInfo.StreamingFormat>((System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ObservableInputStream>)group, dih ?? (dih = new System.Func<ViewModels.CommonObservables.ObservableInputStream, Model.StreamInfo.StreamingFormat>(dfd.djn)))) == 1;
        exitKind = 0;
        return single;
    }

    private static bool IsItemExpanded(ref int nextState, ref int exitKind, ref int resumeState, CollapsableItem item)
    {
        bool isExpanded = item.IsExpanded;
        exitKind = 0;
        return isExpanded;
    }

    private static void ExpandItem(ref int nextState, ref int exitKind, ref int resumeState, CollapsableItem item)
    {
        item.Expand();
        exitKind = 0;
    }

    /// <summary>
    /// Records exit kind 5 with resume state 93 and leaves nextState alone. The cluster path uses
    /// kind 4 with resume state 114 instead.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> ScheduleTalkerCleanup(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<IRoutingItem> enumerator, ref IRoutingItem current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, MultitalkerCollapsableStream stream)
    {
        exitKind = 5;
        resumeState = 93;
        System.Collections.Generic.List<IRoutingItem> none = default;
        return none;
    }

    /// <summary>
    /// One-element list for the channel alone, built like CreateSingleListenerItemList. The channel
    /// sits at slot 0, and the list goes into result and is returned with exitKind 0.
    /// </summary>
    private static System.Collections.Generic.List<IRoutingItem> CreateSingleChannelItemList(ref int nextState, ref int exitKind, ref int resumeState, System.Exception exception, ref IRoutingItem head, ref System.Collections.Generic.IReadOnlyList<MultideviceCluster> children, ref int count, ref System.Collections.Generic.List<IRoutingItem> items, ref System.Span<IRoutingItem> itemSpan, ref int position, ref System.Collections.Generic.IEnumerator<MultideviceCluster> enumerator, ref MultideviceCluster current, ref System.Collections.Generic.List<IRoutingItem> result, ref System.Span<IRoutingItem> singleSpan, CollapsableChannel channel)
    {
        int size = 1;
        position = size;
        System.Collections.Generic.List<IRoutingItem> list = new System.Collections.Generic.List<IRoutingItem>(position);
        System.Runtime.InteropServices.CollectionsMarshal.SetCount<IRoutingItem>(list, position);
        System.Span<IRoutingItem> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan<IRoutingItem>(list);
        singleSpan = span;
        singleSpan[0] = channel;
        System.Collections.Generic.List<IRoutingItem> created = list;
        result = created;
        System.Collections.Generic.List<IRoutingItem> returned = result;
        exitKind = 0;
        return returned;
    }

    /// <summary>
    /// Adds this listener stream's child count to the running total. Since total is passed by ref, the sum
    /// carries across calls.
    /// </summary>
    private static int AddChildCount(ref int nextState, ref int exitKind, ref int resumeState, ref CollapsableChannel channel, ref MultilistenerCollapsableStream listenerStream, IRoutingItem item, ref int total)
    {
        // Example: total 2 and a stream with 3 children leave total at 5 and return 5.
        // listenerStream must be the non-null value that CastToListenerStream stores in the same
        // ref, since ChildItems is read without a check.
        int sum = total + listenerStream.ChildItems.Count;
        int updated = sum;
        total = updated;
        exitKind = 0;
        return sum;
    }

    /// <summary>
    /// Gives the StreamPortIndex of the cluster's first entry, or 0 when Clusters is empty. A real
    /// port index of 0 looks the same as the empty case.
    /// </summary>
    private static uint GetFirstStreamPortIndex(ref int nextState, ref int exitKind, ref int resumeState, MultideviceCluster cluster)
    {
        ViewModels.CommonObservables.ObservableCluster firstCluster = System.Linq.Enumerable.FirstOrDefault<ViewModels.CommonObservables.ObservableCluster>((System.Collections.Generic.IEnumerable<ViewModels.CommonObservables.ObservableCluster>)cluster.Clusters);
        if ((object)firstCluster == null) {
            int fallback = 0;
            exitKind = 0;
            return (uint)fallback;
        }
        uint portIndex = firstCluster.StreamPortIndex;
        exitKind = 0;
        return portIndex;
    }

    /// <summary>
    /// Tests the first IRoutingItem of the triple (Item2): 16 when it is set, 17 when it is null.
    /// The returned bool is only the default false.
    /// </summary>
    private static bool CheckConnectionTalkerItem(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<ViewModels.Services.Interfaces.ChannelConnection, IRoutingItem, IRoutingItem> entry)
    {
        int isMissing;
        if (entry.Item2 != null) isMissing = 0; else isMissing = 1;
        int state = isMissing * 1 + 16;
        nextState = state;
        bool none = default;
        return none;
    }

    private static int GetPairIndex(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<ICollapsableRoutingItem, int> pair)
    {
        int index = pair.Item2;
        exitKind = 0;
        return index;
    }

    /// <summary>
    /// Tests the triple's talker slot (Item1): 55 when it is set, 56 when it is null. As with the
    /// other branch checks, the result is carried in nextState.
    /// </summary>
    private static bool CheckTripleTalkerItem(ref int nextState, ref int exitKind, ref int resumeState, System.ValueTuple<IRoutingItem, IRoutingItem, bool> entry)
    {
        int isMissing;
        if (entry.Item1 != null) isMissing = 0; else isMissing = 1;
        int state = isMissing * 1 + 55;
        nextState = state;
        bool none = default;
        return none;
    }

    /// <summary>
    /// Returns the full default name, without the trimming that FindNameSeparator and
    /// TrimNameAtSeparator apply.
    /// </summary>
    private static string GetDefaultName(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.CommonObservables.ObservableCluster cluster)
    {
        string defaultName = cluster.DefaultName;
        exitKind = 0;
        return defaultName;
    }

    /// <summary>
    /// Keeps the whole stream connection id in the caller's ref, then returns just its listener
    /// part.
    /// </summary>
    private static Model.Controller.ListenerStreamId GetListenerStreamId(ref int nextState, ref int exitKind, ref int resumeState, ref Model.StreamConnections.StreamConnectionId connectionId, ViewModels.CommonObservables.ConnectionData connectionData)
    {
        Model.StreamConnections.StreamConnectionId id = connectionData.AsStreamConnectionId;
        connectionId = id;
        Model.Controller.ListenerStreamId listenerId = connectionId.Listener;
        exitKind = 0;
        return listenerId;
    }

    private static int CountInputStreams(ref int nextState, ref int exitKind, ref int resumeState, ViewModels.CommonObservables.ObservableDevice device)
    {
        int streamCount = device.BindableInputAudioStreams.Count;
        exitKind = 0;
        return streamCount;
    }

    /// <summary>
    /// Count enumerates the whole sequence when it is not a collection. The result is true for
    /// exactly one cluster and false for none or for several.
    /// </summary>
    private static bool IsSingleCluster(ref int nextState, ref int exitKind, ref int resumeState, System.Collections.Generic.IEnumerable<MultideviceCluster> clusters)
    {
        bool single = System.Linq.Enumerable.Count<MultideviceCluster>(clusters) == 1;
        exitKind = 0;
        return single;
    }}
}
}
