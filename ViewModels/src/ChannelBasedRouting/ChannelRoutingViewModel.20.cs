/*
 * Resolves a navigation request against the routing view's talker and listener collections, and
 * runs a delayed reset of the drag-and-drop highlight. Each request handler does one small step:
 * it tests the request's target place, stream or channel, searches TalkerChannels or
 * ListenerStreams, or reads a stored request field. It reports where to go next by writing a
 * number into step or a code into branch, and returns its data value separately, usually default
 * when only step matters. The match classes hold the target stream or channel number that the
 * search predicates compare against, and the channel matchers cache their cluster predicate after
 * first use. The drag highlight struct is an async state machine on an AsyncVoidMethodBuilder that
 * waits 400 ms, then checks DragHoveredItem and may clear the highlight.
 */
namespace ViewModels.ChannelBasedRouting;

using ViewModels.RawView.Canvases;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;

public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
{
    private sealed partial class CBRNavigationRequestData
    {
        /// <summary>
        /// Stores the requested listener stream in the match object, or a default ListenerStreamId
        /// when none was requested, so FindListenerStream's predicate can read it. It then branches
        /// on the selection: with exactly one selected listener the expression is ((1 - 1) * -1 *
        /// 2) + 51 = 51; with zero or several it is ((0 - 1) * -1 * 2) + 51 = 53. The returned
        /// stream is always default; only step carries the outcome.
        /// </summary>
        private static MultilistenerCollapsableStream CaptureListenerStream(ref int step, ref int branch, ref int leave, ref ListenerStreamMatch match, ref ListenerStreamId? listenerStreamId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            match.listenerStream = listenerStreamId.GetValueOrDefault();
            var sld = ((owner.SelectedListeners.Count == 1 ? 1 : 0) + -1) * -1 * 2 + 51;
            step = sld;
            return default!;
        }

        private static bool CheckListenersTabTarget(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request)
        {
            // The target is the listeners tab: (0 * -1 * 6) + 26 = 26. Any other place: (-1 * -1 *
            // 6) + 26 = 32.
            var aaa = ((request.Src.TargetPlace == ApplicationPlace.ChannelBasedRoutingTabListeners ? 1 : 0) + -1) * -1 * 6 + 26;
            step = aaa;
            return default;
        }

        private static bool ReadRequestedFlag(ref int step, ref int branch, ref int leave, CBRNavigationRequestData request)
        {
            // Hands back the stored dem flag unchanged; branch 0 marks that the return value is
            // the result.
            var isListenersToFilteredSequence = request.dem;
            branch = 0;
            return isListenersToFilteredSequence;
        }

        private static MultilistenerCollapsableChannel ReadListenerChannel(ref int step, ref int branch, ref int leave, CBRNavigationRequestData request)
        {
            var channel = request.deq;
            branch = 0;
            return channel;
        }

        private static bool CheckTalkerStreamFound(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request)
        {
            // A null TalkerStream gives 23 and a found one gives 24, so the two outcomes occupy
            // adjacent steps.
            var sta = (request.TalkerStream == null ? 0 : 1) * 1 + 23;
            step = sta;
            return default;
        }

        private static MultitalkerCollapsableStream SkipTalkerEntityCheck(ref int step, ref int branch, ref int leave, ref TalkerStreamMatch match, ref TalkerStreamId? talkerStreamId, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity,
            ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner
            )
        {
            // The condition is constant, so this always writes 48, the same step
            // CompareTalkerEntity writes when the entities differ.
            var sgg = (0 != 0 ? 0 : 1) * 1 + 47;
            step = sgg;
            return default!;
        }

        private static bool StartItemEnumeration(ref int step, ref int branch, ref int leave, Exception exception, ref bool found, ref IEnumerator<CollapsableItem> enumerator, ref CollapsableItem current, IEnumerable<CollapsableItem> items)
        {
            // found is cleared before the loop so an empty sequence ends with it false. OfType
            // also drops null entries, so the loop never sees a null current item.
            found = false;
            enumerator = items.OfType<CollapsableItem>().GetEnumerator();
            // The enumerator opened here stays live across the following steps until
            // EndItemEnumeration disposes it.
            step = 34;
            return default;
        }

        private static void StoreTalkerChannel(ref int step, ref int branch, ref int leave, CBRNavigationRequestData request, MultitalkerCollapsableChannel channel)
        {
            // Writes the resolved talker channel into dep. A null channel from NoTalkerChannel or
            // a failed FindTalkerChannel is stored as well.
            request.dep = channel;
            branch = 0;
        }

        private static MultitalkerCollapsableChannel FindTalkerChannel(ref int step, ref int branch, ref int leave, ref TalkerChannelMatch match, ref uint? channelId, ref TalkerStreamId? talkerStreamId, ref TalkerStreamId talkerStream, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity, ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // Searches only the MultitalkerCollapsableChannel entries of TalkerChannels, in
            // collection order, and returns the first one the match's dev predicate accepts.
            // FirstOrDefault yields null when nothing matches or the collection is empty.
            var d = owner.TalkerChannels.OfType<MultitalkerCollapsableChannel>().FirstOrDefault(new Func<MultitalkerCollapsableChannel, bool>(match.dev));
            branch = 0;
            return d!;
        }

        private static MultitalkerCollapsableStream NoTalkerStream(ref int step, ref int branch, ref int leave, ref TalkerStreamMatch match, ref TalkerStreamId? talkerStreamId, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity,
            ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner
            )
        {
            // Fixed null result for the path with no talker stream target; branch 0 reports that
            // the return value is final.
            branch = 0;
            return null!;
        }

        private static MultitalkerCollapsableChannel NoTalkerChannel(ref int step, ref int branch, ref int leave, ref TalkerChannelMatch match, ref uint? channelId, ref TalkerStreamId? talkerStreamId, ref TalkerStreamId talkerStream, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity, ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // Fixed null result for the path where no talker channel can be resolved.
            branch = 0;
            return null!;
        }

        private static MultitalkerCollapsableStream CaptureTalkerStream(ref int step, ref int branch, ref int leave, ref TalkerStreamMatch match, ref TalkerStreamId? talkerStreamId, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity, ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // GetValueOrDefault lets a missing target through as a default id rather than
            // throwing. The stream's EntityId is then kept in talkerStreamEntity for
            // CompareTalkerEntity.
            match.talkerStream = talkerStreamId.GetValueOrDefault();
            var talkerStream = match.talkerStream.EntityId;
            talkerStreamEntity = talkerStream;
            var talker = owner.SelectedTalker;
            EntityId? dd1;
            // With no selected talker, both selectedEntity and talkerEntityId become null.
            // Otherwise only talkerEntityId is set, and selectedEntity keeps its previous value.
            if (talker is null)
            {
                selectedEntity = default;
                dd1 = selectedEntity;
            }
            else
            {
                dd1 = talker.EntityId;
            }
            talkerEntityId = dd1;
            // A selected talker gives 46 and none gives 45, which separates the entity comparison
            // from the path that skips it.
            var sau = (talkerEntityId.HasValue ? 1 : 0) * 1 + 45;
            step = sau;
            return default!;
        }

        private static MultilistenerCollapsableChannel NoListenerChannel(ref int step, ref int branch, ref int leave, ref ListenerChannelMatch match, ref uint? channelId, ref ListenerStreamId? listenerStreamId, ref ListenerStreamId listenerStream, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // Fixed null result for the listener channel path that ends without a match.
            branch = 0;
            return null!;
        }

        private static bool ContinueItemEnumeration(
            ref int step, ref int branch, ref int leave, Exception exception, ref bool found, ref IEnumerator<CollapsableItem> enumerator, ref CollapsableItem current, IEnumerable<CollapsableItem> items)
        {
            // Unconditional hop to step 37; this handler touches none of the enumeration state.
            step = 37;
            return default;
        }

        private static bool CheckListenersTabPlace(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request)
        {
            // Same place test as CheckListenersTabTarget but with a different success step:
            // listeners tab gives 31, anything else gives 32.
            var spu = ((request.Src.TargetPlace == ApplicationPlace.ChannelBasedRoutingTabListeners ? 1 : 0) + -1) * -1 * 1 + 31;
            step = spu;
            return default;
        }

        private static bool EndItemEnumeration(
            ref int step, ref int branch, ref int leave, Exception exception, ref bool found, ref IEnumerator<CollapsableItem> enumerator, ref CollapsableItem current, IEnumerable<CollapsableItem> items)
        {
            // Releases the enumerator opened in StartItemEnumeration. branch 3 marks the end of
            // the item loop instead of a returned value.
            enumerator.Dispose();
            branch = 3;
            return default;
        }

        private static MultilistenerCollapsableChannel CaptureListenerChannelStream(ref int step, ref int branch, ref int leave, ref ListenerChannelMatch match, ref uint? channelId, ref ListenerStreamId? listenerStreamId, ref ListenerStreamId listenerStream, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // Unwraps the requested listener stream, using a default id when none was given. With
            // exactly one selected listener the step is 64, otherwise ((0 - 1) * -1 * 2) + 64 =
            // 66.
            listenerStream = listenerStreamId.GetValueOrDefault();
            var sapik = ((owner.SelectedListeners.Count == 1 ? 1 : 0) + -1) * -1 * 2 + 64;
            step = sapik;
            return default!;
        }

        private static MultilistenerCollapsableStream FindListenerStream(ref int step, ref int branch, ref int leave, ref ListenerStreamMatch match, ref ListenerStreamId? listenerStreamId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // Looks through the MultilistenerCollapsableStream entries of ListenerStreams in order
            // and keeps the first one the match's des predicate accepts. The result is null when
            // none qualifies.
            var stream = owner.ListenerStreams.OfType<MultilistenerCollapsableStream>().FirstOrDefault(new Func<MultilistenerCollapsableStream, bool>(match.des));
            branch = 0;
            return stream!;
        }

        private static MultilistenerCollapsableStream ReadListenerStream(ref int step, ref int branch, ref int leave, CBRNavigationRequestData request)
        {
            // Returns the stored deo stream as it is, which may be null.
            var stream = request.deo;
            branch = 0;
            return stream;
        }

        private static MultitalkerCollapsableStream PrepareTalkerStreamMatch(ref int step, ref int branch, ref int leave, ref TalkerStreamMatch match, ref TalkerStreamId? talkerStreamId, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity, ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // A fresh match object is created for each resolution, so no target stream from an
            // earlier request can leak into the predicate.
            match = new TalkerStreamMatch();
            talkerStreamId = request.Src.TargetTalkerStream;
            // A present talker stream target gives (0 * 4) + 44 = 44. An absent one gives (1 * 4)
            // + 44 = 48 and jumps straight to the step shared with the mismatch paths.
            var d = (talkerStreamId.HasValue ? 0 : 1) * 4 + 44;
            step = d;
            return default!;
        }

        private static bool AcceptRequest(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request)
        {
            // Unconditional true result; branch 0 marks it as final.
            branch = 0;
            return true;
        }

        private static bool CheckResolved(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request)
        {
            // A request already resolved goes to 21 and an unresolved one to 20.
            var resolved = (request._isResolved ? 1 : 0) * 1 + 20;
            step = resolved;
            return default;
        }

        private static MultitalkerCollapsableStream CompareTalkerEntity(
            ref int step, ref int branch, ref int leave, ref TalkerStreamMatch match, ref TalkerStreamId? talkerStreamId, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity, ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // Equal entities give 47 and different ones give 48. When no talker is selected,
            // GetValueOrDefault compares against a default EntityId rather than failing.
            var sgg = (talkerStreamEntity == talkerEntityId.GetValueOrDefault() ? 0 : 1) * 1 + 47;
            step = sgg;
            return default!;
        }

        private static MultitalkerCollapsableChannel PrepareTalkerChannelMatch(ref int step, ref int branch, ref int leave, ref TalkerChannelMatch match, ref uint? channelId, ref TalkerStreamId? talkerStreamId, ref TalkerStreamId talkerStream, ref EntityId talkerStreamEntity, ref EntityId? selectedEntity, ref EntityId? talkerEntityId, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // A missing channel number becomes 0 through GetValueOrDefault, so a cluster with
            // index 0 would match it in MatchesChannel.
            match.channel = channelId.GetValueOrDefault();
            talkerStreamId = request.Src.TargetTalkerStream;
            // A present talker stream target gives 56 and an absent one gives (1 * 4) + 56 = 60.
            var dd = (talkerStreamId.HasValue ? 0 : 1) * 4 + 56;
            step = dd;
            return default!;
        }

        private static bool CheckRequestValid(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request, ChannelRoutingViewModel owner)
        {
            // The request's own IsValid decides the result directly; nothing else is checked here.
            var valid = request.IsValid();
            branch = 0;
            return valid;
        }

        private static bool AdvanceItemEnumeration(
            ref int step, ref int branch, ref int leave, Exception exception, ref bool found, ref IEnumerator<CollapsableItem> enumerator, ref CollapsableItem current, IEnumerable<CollapsableItem> items)
        {
            // MoveNext returning true gives -3 + 38 = 35, which continues with the current item.
            // Returning false gives 38, the step that ends the loop.
            var bc = (enumerator.MoveNext() ? 1 : 0) * -3 + 38;
            step = bc;
            return default;
        }

        private static NavigationRequestedEventArgs ReadNavigationArgs(ref int step, ref int branch, ref int leave, CBRNavigationRequestData request)
        {
            var args = request.del;
            // Unlike the other readers, this one sets branch 1, so its caller can tell the
            // navigation args result apart from the branch 0 returns.
            branch = 1;
            return args;
        }

        private static bool RejectRequest(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request)
        {
            // Unconditional false result; branch 0 marks it as final.
            branch = 0;
            return false;
        }

        private static bool CheckListenerStreamFound(ref int step, ref int branch, ref int leave, ref object sender, CBRNavigationRequestData request)
        {
            // A null ListenerStream gives 25. A found one gives (1 * 7) + 25 = 32, the same step
            // the non-listeners-tab checks use.
            var aaa = (request.ListenerStream == null ? 0 : 1) * 7 + 25;
            step = aaa;
            return default;
        }


        internal sealed partial class ListenerStreamMatch
        {
            /// <summary>
            /// Target listener stream whose StreamIndex the stream predicate tests against.
            /// </summary>
            public ListenerStreamId listenerStream;

            private static nint[] _initTable;

            private static bool MatchesStreamIndex(ref int step, ref int branch, ref int leave, MultilistenerCollapsableStream stream, ListenerStreamMatch match)
            {
                // IsStreamIndexOrRedundantIndex accepts a stream whether the index names it as the
                // primary stream or as its redundant counterpart.
                bool result = stream.IsStreamIndexOrRedundantIndex(match.listenerStream.StreamIndex);
                branch = 0;
                return result;
            }

        }

        internal sealed class TalkerStreamMatch
        {
            /// <summary>
            /// Target talker stream whose StreamIndex the talker stream predicate tests against.
            /// </summary>
            public TalkerStreamId talkerStream;

            private static nint[] _initTable;

            private static bool MatchesStreamIndex(ref int step, ref int branch, ref int leave, MultitalkerCollapsableStream stream, TalkerStreamMatch match)
            {
                // Counts a talker stream as a match under either its primary or its redundant
                // index.
                var aab = stream.IsStreamIndexOrRedundantIndex(match.talkerStream.StreamIndex);
                branch = 0;
                return aab;
            }

            static TalkerStreamMatch() =>
                getRootgetUseNetCoreTimer();
        }


        internal sealed partial class ListenerChannelMatch
        {
            /// <summary>
            /// Channel number compared with each cluster's Index; PrepareTalkerChannelMatch's
            /// counterpart for listeners fills it.
            /// </summary>
            public uint channel;

            /// <summary>
            /// Cached predicate over clusters; null until AnyClusterMatches first runs for this
            /// match object.
            /// </summary>
            public Func<MultilistenerCluster, bool> matcher;

            private static nint[] _initTable;

            private static bool AnyClusterMatches(ref int step, ref int branch, ref int leave, ref Func<MultilistenerCluster, bool> obj, MultilistenerCollapsableChannel channel, ListenerChannelMatch match)
            {
                var any = channel.ChildItems;
                var func = match.matcher;
                // Builds the dex delegate only once per match object and stores it in matcher, so
                // later channel tests reuse it. The same delegate is also written out through obj.
                if (func == null)
                {
                    var vmci = match;
                    var func1 = new Func<MultilistenerCluster, bool>(match.dex);
                    var all = func1;
                    obj = all;
                    vmci.matcher = func1;
                    func = obj;
                }
                // True as soon as one child cluster satisfies the predicate. A channel with no
                // child items yields false.
                var ipCore = any.Any(func);
                branch = 0;
                return ipCore;
            }


            private static bool MatchesChannel(ref int step, ref int branch, ref int leave, MultilistenerCluster cluster, ListenerChannelMatch match)
            {
                // Plain equality between the cluster index and the requested channel number, so
                // channel 3 matches only a cluster whose Index is 3.
                var ca = cluster.Index == match.channel;
                branch = 0;

                return ca;
            }


            static ListenerChannelMatch() =>
                MetadataImportRNG();
        }

        internal sealed partial class TalkerChannelMatch
        {
            /// <summary>
            /// Channel number that talker clusters are compared with by Index.
            /// </summary>
            public uint channel;

            /// <summary>
            /// Lazily created cluster predicate, shared by every channel tested with this match
            /// object.
            /// </summary>
            public Func<MultideviceCluster, bool> matcher;

            private static nint[] _initTable;

            private static bool MatchesChannel(ref int step, ref int branch, ref int leave, MultideviceCluster cluster, TalkerChannelMatch match)
            {
                // A cluster matches only when its Index equals the stored channel number exactly.
                bool result = cluster.Index == match.channel;
                branch = 0;
                return result;
            }

            private static bool AnyClusterMatches(ref int step, ref int branch, ref int leave, ref Func<MultideviceCluster, bool> obj, MultitalkerCollapsableChannel channel, TalkerChannelMatch match)
            {
                var any = channel.ChildItems;
                var func = match.matcher;
                // On first use, wraps deu in a delegate and keeps it in matcher; later calls skip
                // the allocation.
                if (func == null)
                {
                    var vmci = match;
                    var func1 = new Func<MultideviceCluster, bool>(match.deu);
                    var all = func1;
                    obj = all;
                    vmci.matcher = func1;
                    func = obj;
                }

                // Any stops at the first matching cluster and returns false for a channel without
                // children.
                var ipCore = any.Any(func);
                branch = 0;
                return ipCore;
            }

            static TalkerChannelMatch() =>
                GetDeploymentComponentManifestTooManyArgs();
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private partial struct DragHighlightStateMachine : IAsyncStateMachine
    {
        /// <summary>
        /// Resume marker: -1 while running, 0 while suspended on the delay, -2 once finished.
        /// </summary>
        public int state;

        /// <summary>
        /// Async void builder, so no caller awaits the result. Completion and failure are reported
        /// only through SetResult and SetException.
        /// </summary>
        public AsyncVoidMethodBuilder builder;

        /// <summary>
        /// View model whose highlight and indicator state the machine reads and changes after the
        /// delay.
        /// </summary>
        public ChannelRoutingViewModel owner;

        /// <summary>
        /// Holds the delay awaiter while the machine is suspended, so the resumed run can read its
        /// result.
        /// </summary>
        private TaskAwaiter awaiter;

        private static nint[] _initTable;

        private static void CheckResumeState(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // State 0 means the delay was already awaited, so it goes to 4 to resume. Any other
            // state starts fresh at 2.
            int ssx = (currentState != 0 ? 0 : 1) * 2 + 2;
            step = ssx;
        }

        private static void ForwardStateMachine(
            ref int step, ref int branch, ref int leave, ref DragHighlightStateMachine machine, IAsyncStateMachine stateMachine)
        {
            // Gives the builder the boxed copy of this struct, so continuations run on the same
            // instance that keeps the state.
            machine.builder.SetStateMachine(stateMachine);
            branch = 0;
        }

        private static void LoadState(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // Copies state and owner into locals before any branching, so every later step works
            // from the same snapshot.
            int num = machine.state;
            currentState = num;
            ChannelRoutingViewModel CBRVM = machine.owner;
            viewModel = CBRVM;
            step = 1;
        }

        private static void LeaveAfterHighlightReset(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // Exits through the same branch and leave codes as ResetHighlight, but without
            // touching the view model.
            branch = 15;
            leave = 9;
        }

        private static void LeaveCompleted(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // Ends the run without another leave code, after Complete or when the machine is
            // already finished.
            branch = 11;
        }

        private static void ResetHighlight(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // The indicator is marked valid before the highlight set is replaced with an empty
            // one. SetDragDropHighlight therefore runs with the indicator already valid.
            viewModel.IsIndicatorValid = true;
            viewModel.SetDragDropHighlight(new HashSet<IRoutingItem>());
            branch = 15;
            leave = 9;
        }

        private static void SuspendOnDelay(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            ref DragHighlightStateMachine stateMachine = ref machine;
            // State 0 has to be stored before the continuation is registered, so the resumed run
            // sees it and goes to the resume path.
            int num = (currentState = 0);
            stateMachine.state = num;
            machine.awaiter = pendingAwaiter;
            // Registers this machine as the delay's continuation and returns at once. leave 10
            // exits without completing the builder.
            machine.builder.AwaitUnsafeOnCompleted(ref pendingAwaiter, ref machine);
            branch = 15;
            leave = 10;
        }

        private static void Complete(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // Marks the machine as finished with -2, then signals success to the builder.
            machine.state = -2;
            machine.builder.SetResult();
            branch = 11;
        }

        private static void ResumeAfterDelay(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // Takes the awaiter back from the field and clears it, so the struct stops referring
            // to the finished task. State returns to -1 before GetResult, which raises any
            // exception from the delay.
            var integration = machine.awaiter;
            pendingAwaiter = integration;
            machine.awaiter = default(TaskAwaiter);
            ref DragHighlightStateMachine stateMachine = ref machine;
            int integration1 = (currentState = -1);
            stateMachine.state = integration1;
            pendingAwaiter.GetResult();
            // Once the delay has finished, a null DragHoveredItem gives 6 and a hovered item gives
            // 7.
            int ssx = (viewModel.DragHoveredItem == null ? 0 : 1) * 1 + 6;
            step = ssx;
        }

        private static void ContinueAfterDelay(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // Path taken when the delay had already completed: no suspension happened, so the
            // awaiter is still local and only its result is read.
            pendingAwaiter.GetResult();
            int ssx = (viewModel.DragHoveredItem == null ? 0 : 1) * 1 + 6;
            step = ssx;
        }

        private static void Fail(
            ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // The exception from any earlier step is recorded and the state set to -2. For an
            // async void builder, SetException raises it on the captured synchronization context
            // or the thread pool, since no task carries it.
            Exception asdA = exception;
            caught = asdA;
            machine.state = -2;
            machine.builder.SetException(caught);
            branch = 15;
            leave = 10;
        }

        private static void StartDelay(
             ref int step, ref int branch, ref int leave, Exception exception, ref int currentState, ref ChannelRoutingViewModel viewModel, ref TaskAwaiter pendingAwaiter, ref Exception caught, ref DragHighlightStateMachine machine)
        {
            // Starts a 400 ms delay. An awaiter already completed gives (1 * 2) + 3 = 5 and
            // continues synchronously; otherwise it gives 3 and suspends.
            TaskAwaiter van = Task.Delay(400).GetAwaiter();
            pendingAwaiter = van;
            int ssx = (pendingAwaiter.IsCompleted ? 1 : 0) * 2 + 3;
            step = ssx;
        }

        static DragHighlightStateMachine() =>
            PausedPtrToStringAuto();
    }
}
