/*
 * Static step helpers for the highlight state of the channel routing view model: together they
 * gather the routing items and map connections linked to a hovered or selected element, set the
 * IsHighlighted and IsConnectedToHovered flags, and store the result as the current highlight.
 * Each helper does one small piece of work and reports back only through its ref parameters,
 * chiefly the codes a, b and c, which tell the caller what to run next. Item and connection lists,
 * enumerators and small holder objects (os, ok, ov, ow and the like) are passed by ref so that
 * later helpers see what earlier ones built. The order matters: an enumerator must be created
 * before any helper reads Current or calls MoveNext, and a holder object must be filled in before
 * the lazy queries that use its delegates run.
 */
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using Model.DynamicMappings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net.NetworkInformation;
using ViewModels.CommonObservables;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, ViewModels.Navigation.INavigationAware, ViewModels.Utils.IScrollViewerAware<double>
    {
        private sealed partial class ChannelBasedRoutingHighlightState
        {
            private static void StrongNameSignatureVerificationInverse(ref int a, ref int b, ref int c, System.Exception d, ref MultitalkerCluster e, ref MultitalkerCollapsableChannel f, ref List<MultitalkerStreamChannel>.Enumerator g, ref MultitalkerStreamChannel i, ref MultideviceStreamChannel l, ref MultitalkerCollapsableStream m, ref MultilistenerCollapsableStream n, ref MultilistenerCluster o, ref int p, ref System.Span<MultideviceCluster> s, ref MultilistenerCollapsableChannel t, ref List<MultilistenerStreamChannel>.Enumerator v, ref MultilistenerStreamChannel x, ref System.Collections.Generic.List<IRoutingItem> y, ref System.Collections.Generic.List<MapChannelConnection> @as, IRoutingItem bs, ChannelBasedRoutingHighlightState by)
            {
                by.FindForwardElementsToHighlightFromCollapsableTalkerCluster(f, ref y, ref @as);
                // ToList takes a snapshot, so later additions to y cannot break the walk over it.
                // List<T>.Enumerator is a struct, so it is stored through ref g and MoveNext
                // progress stays in the caller's variable.
                var cc = g = Enumerable.ToList(Enumerable.OfType<MultitalkerStreamChannel>(y)).GetEnumerator();
                // Code 42 is fixed here, whether or not any talker stream channels were found.
                a = 42;
            }

            /// <summary>
            /// Handles one listener stream channel from v: it finds the elements that lead back to
            /// it, then moves the enumerator on.
            /// </summary>
            private static void RequestRefuseremoveModuleResolve(ref int a, ref int b, ref int c, System.Exception d, ref MultitalkerCluster e, ref MultitalkerCollapsableChannel f, ref List<MultitalkerStreamChannel>.Enumerator g, ref MultitalkerStreamChannel i, ref MultideviceStreamChannel l, ref MultitalkerCollapsableStream m, ref MultilistenerCollapsableStream n, ref MultilistenerCluster o, ref int p, ref System.Span<MultideviceCluster> s, ref MultilistenerCollapsableChannel t, ref List<MultilistenerStreamChannel>.Enumerator v, ref MultilistenerStreamChannel x, ref System.Collections.Generic.List<IRoutingItem> y, ref System.Collections.Generic.List<MapChannelConnection> @as, IRoutingItem bs, ChannelBasedRoutingHighlightState by)
            {
                // The current channel is copied into x so that its Parent and Index can be passed
                // to the backward search.
                var cc = x = v.Current;
                by.FindBackwardElementsToHighlightFromListenerStreamChannel(x.Parent, x.Index, ref y, ref @as);
                // Code 59 if another channel follows and 61 when the enumerator is used up, since
                // 1·(−2)+61 = 59 and 0·(−2)+61 = 61.
                int cg = (v.MoveNext() ? 1 : 0) * -2 + 61;
                a = cg;
            }

            /// <summary>
            /// Adds the items and lines that lead back to the collapsable channel held in the
            /// holder object d. It needs d to have been filled in first, as
            /// NternalInternalParseStateE does.
            /// </summary>
            private static void ContingentPropertiesgetRenewalTime(ref int a, ref int b, ref int c, ref ChannelBasedRoutingHighlightState.oo d, ChannelBasedRoutingHighlightState e, MultilistenerCollapsableChannel f, ref System.Collections.Generic.List<IRoutingItem> g, ref System.Collections.Generic.List<MapChannelConnection> i)
            {
                // The search appends to g and i through ref, so earlier entries in them are kept.
                e.FindBackwardElementsToHighlightBasedOnLines(d.collapsableChannel, ref g, ref i);
                b = 0;
            }

            /// <summary>
            /// Touches only a and sets it to 124. None of the other parameters are read or changed.
            /// </summary>
            private static void CDBurningU(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.oe e, ref IEnumerator<ObservableOutputStream> f, ref ChannelBasedRoutingHighlightState.of g, ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> i, ref IEnumerable<uint> l, ref ChannelBasedRoutingHighlightState.og m, ref IEnumerable<MapChannelConnection> n, ref IEnumerator<MultilistenerCollapsableStream> o, ref ChannelBasedRoutingHighlightState.oi p, ref IEnumerator<uint> s, ref uint t, ref System.Collections.Generic.List<IRoutingItem> v, ref System.Collections.Generic.List<MapChannelConnection> x, MultitalkerCluster y, ChannelBasedRoutingHighlightState @as, ref System.Collections.Generic.List<IRoutingItem> bs, ref System.Collections.Generic.List<MapChannelConnection> by)
            {
                a = 124;
            }

            /// <summary>
            /// Sets only the pair of codes b = 4 and c = 135. None of the lists or enumerators are
            /// touched.
            /// </summary>
            private static void IsNeutralCultureLIBFLAGS(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.oe e, ref IEnumerator<ObservableOutputStream> f, ref ChannelBasedRoutingHighlightState.of g, ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> i, ref IEnumerable<uint> l, ref ChannelBasedRoutingHighlightState.og m, ref IEnumerable<MapChannelConnection> n, ref IEnumerator<MultilistenerCollapsableStream> o, ref ChannelBasedRoutingHighlightState.oi p, ref IEnumerator<uint> s, ref uint t, ref System.Collections.Generic.List<IRoutingItem> v, ref System.Collections.Generic.List<MapChannelConnection> x, MultitalkerCluster y, ChannelBasedRoutingHighlightState @as, ref System.Collections.Generic.List<IRoutingItem> bs, ref System.Collections.Generic.List<MapChannelConnection> by)
            {
                b = 4;
                c = 135;
            }

            /// <summary>
            /// Clears the hover-connection flag on one item and then moves the item enumerator g
            /// on.
            /// </summary>
            private static void MuiResourceTypeIdStringIntegerIdsgetBindingRedirects(ref int a, ref int b, ref int c, System.Exception d, ref System.Collections.Generic.List<IRoutingItem> e, ref System.Collections.Generic.List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
            {
                // Current is read before MoveNext, so g must already have been advanced onto a
                // valid item by the caller.
                g.Current.IsConnectedToHovered = false;
                // Code 7 while more items remain and 9 at the end: 1·(−2)+9 = 7 and 0·(−2)+9 = 9.
                int m = (g.MoveNext() ? 1 : 0) * -2 + 9;
                a = m;
            }

            /// <summary>
            /// Sets only b to 0 and leaves every list and enumerator as it was.
            /// </summary>
            private static void getContextIDOnFinalRelease(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.oc e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MultilistenerCollapsableStream i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Collections.Generic.List<MapChannelConnection> m, MultitalkerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref System.Collections.Generic.List<MapChannelConnection> p, MultideviceStreamChannel s, ref System.Collections.Generic.List<IRoutingItem> t)
            {
                b = 0;
            }

            /// <summary>
            /// Rebuilds the item list i and the line list l from the dynamic output mappings of the
            /// selected talker, using the filter, projection and conversion delegates held in d.
            /// </summary>
            private static void XmlgetDelaySign(ref int a, ref int b, ref int c, ref ChannelBasedRoutingHighlightState.ox d, int e, int f, ChannelBasedRoutingHighlightState g, ref System.Collections.Generic.List<IRoutingItem> i, ref System.Collections.Generic.List<MapChannelConnection> l)
            {
                // i is replaced, not appended to, so any items it held before are dropped.
                // SelectedTalker must be non-null, because its EntityId is read directly.
                i = g._dynamicMappingsService.GetDynamicOutputMappings(g._routingVM.SelectedTalker.EntityId)
                .Where(d.ddu)
                .Select(d.ddt)
                .ToList();
                // OfType keeps only the projected values that are MapChannelConnection instances
                // and drops everything else, nulls included. For example, three items that map to
                // one connection, one other object and one null give a one-entry list.
                l = i.Select(d.dds)
                .OfType<MapChannelConnection>()
                .ToList();
                b = 0;
            }

            /// <summary>
            /// Highlights one map connection and then moves the connection enumerator i on.
            /// </summary>
            private static void GetEventPositiveInfinitySymbol(ref int a, ref int b, ref int c, System.Exception d, ref System.Collections.Generic.List<IRoutingItem> e, ref System.Collections.Generic.List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
            {
                // As with the item walk, i must already sit on a valid element before Current is
                // read.
                i.Current.IsHighlighted = true;
                // Code 31 if more connections follow and 33 once they are used up.
                int m = (i.MoveNext() ? 1 : 0) * -2 + 33;
                a = m;
            }

            /// <summary>
            /// Sets only the codes b = 4 and c = 154.
            /// </summary>
            private static void GetDataAppDomainUnloadedException(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.ov e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MapChannelConnection i, IRoutingItem l, ref System.Collections.Generic.List<IRoutingItem> m, ChannelBasedRoutingHighlightState n, ref System.Collections.Generic.List<MapChannelConnection> o)
            {
                b = 4;
                c = 154;
            }

            /// <summary>
            /// Sets only b to 3 and leaves all of its other parameters untouched.
            /// </summary>
            private static void SecureStringToGlobalAllocUnicodeConvertTimeBySystemTimeZoneId(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref System.Collections.Generic.List<IRoutingItem> t, ref System.Collections.Generic.List<MapChannelConnection> v)
            {
                b = 3;
            }

            /// <summary>
            /// Sets b = 3 and c = 198 and returns null. Whoever uses these codes must not rely on
            /// the returned list.
            /// </summary>
            private static System.Collections.Generic.List<IRoutingItem> FindMethodgetAssemblyFullName(ref int a, ref int b, ref int c, System.Exception d, ref CollapsableItem e, ref IRoutingItem f, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> g, ref int i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Span<IRoutingItem> m, ref int n, ref IEnumerator<IRoutingItem> o, ref IRoutingItem p, ref System.Collections.Generic.List<IRoutingItem> s, ref System.Span<IRoutingItem> t, IRoutingItem v)
            {
                b = 3;
                c = 198;

                return default;
            }

            /// <summary>
            /// Starts the search from one routing item l: it adds l to the item list and prepares a
            /// deferred query for the map connections that belong to it.
            /// </summary>
            private static void BeepMaxSupportedDateTime(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.ov e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MapChannelConnection i, IRoutingItem l, ref System.Collections.Generic.List<IRoutingItem> m, ChannelBasedRoutingHighlightState n, ref System.Collections.Generic.List<MapChannelConnection> o)
            {
                // A new holder object replaces e, so no toCheck value from an earlier search
                // carries over.
                var p = new ChannelBasedRoutingHighlightState.ov();
                e = p;
                // toCheck is set before the Where is built, so the holder already carries it by
                // the time the lazy filter first runs.
                e.toCheck = GetThisAndChildren(l);
                m.Add(l);
                // Where is deferred. f is evaluated again each time it is enumerated, for example
                // by Any, AddRange and GetEnumerator in later helpers, and each run filters
                // MapConnections as they stand at that moment.
                var s = n._routingVM.MapConnections.Where(e.ddo);
                f = s;
                a = 155;
            }

            /// <summary>
            /// Handles one connection whose source is the talker stream i. It adds i, then the
            /// items and lines that lead back to it, and moves the connection enumerator on.
            /// </summary>
            private static void getRelatedActivityIdFullControl(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Collections.Generic.List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref System.Collections.Generic.List<MapChannelConnection> p, int s, ref System.Collections.Generic.List<IRoutingItem> t)
            {
                t.Add(i);
                // l and m are out parameters, so they are replaced here and hold only this
                // search's results. Those results are then appended to the lasting lists t and p.
                o.FindBackwardElementsToHighlightFromTalkerStreamChannel(i.Index, s, out l, out m);
                t.AddRange(l);
                p.AddRange(m);
                // Code 159 if another connection follows and 166 when done: 1·(−7)+166 = 159 and
                // 0·(−7)+166 = 166.
                int v = (f.MoveNext() ? 1 : 0) * -7 + 166;
                a = v;
            }

            /// <summary>
            /// Sets only the codes b = 3 and c = 105.
            /// </summary>
            private static void ReadsetFaultCode(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.od e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, MultideviceStreamChannel i, ChannelBasedRoutingHighlightState l, ref System.Collections.Generic.List<IRoutingItem> m, ref System.Collections.Generic.List<MapChannelConnection> n)
            {
                b = 3;
                c = 105;
            }

            /// <summary>
            /// Chooses the next step by whether the deferred connection query f matches anything.
            /// </summary>
            private static void SecurityDocumentElementgetVariantType(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.pa e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MapChannelConnection i, IRoutingItem l, ref System.Collections.Generic.List<IRoutingItem> m, ChannelBasedRoutingHighlightState n, ref System.Collections.Generic.List<MapChannelConnection> o)
            {
                // Any runs the query only until it finds the first match. The result is 178 when
                // there are connections and 188 when there are none.
                int p = (f.Any() ? 1 : 0) * -10 + 188;
                a = p;
            }

            /// <summary>
            /// Tests whether the starting item bs is a listener cluster and keeps the cast result
            /// in o for later steps.
            /// </summary>
            private static void getAppDomainInitializerArgumentsGetAbbreviatedDayName(ref int a, ref int b, ref int c, System.Exception d, ref MultitalkerCluster e, ref MultitalkerCollapsableChannel f, ref List<MultitalkerStreamChannel>.Enumerator g, ref MultitalkerStreamChannel i, ref MultideviceStreamChannel l, ref MultitalkerCollapsableStream m, ref MultilistenerCollapsableStream n, ref MultilistenerCluster o, ref int p, ref System.Span<MultideviceCluster> s, ref MultilistenerCollapsableChannel t, ref List<MultilistenerStreamChannel>.Enumerator v, ref MultilistenerStreamChannel x, ref System.Collections.Generic.List<IRoutingItem> y, ref System.Collections.Generic.List<MapChannelConnection> @as, IRoutingItem bs, ChannelBasedRoutingHighlightState by)
            {
                // A failed as-cast gives null instead of throwing, so every kind of item can
                // safely reach this test.
                var cc = o = bs as MultilistenerCluster;
                int ch;
                if (o != null)
                    ch = 0;
                else
                    ch = 1;
                // 55 for a listener cluster and 56 for any other item or for null.
                int cg = ch * 1 + 55;
                a = cg;
            }

            /// <summary>
            /// Moves the connection enumerator g on and picks the code from the result.
            /// </summary>
            private static void MakeTypedReferenceDefineEvent(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.oc e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MultilistenerCollapsableStream i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Collections.Generic.List<MapChannelConnection> m, MultitalkerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref System.Collections.Generic.List<MapChannelConnection> p, MultideviceStreamChannel s, ref System.Collections.Generic.List<IRoutingItem> t)
            {
                // Code 85 while connections remain and 92 when the enumerator is used up.
                int v = (g.MoveNext() ? 1 : 0) * -7 + 92;
                a = v;
            }

            /// <summary>
            /// Tests whether the parent of the multidevice stream channel l is a collapsable talker
            /// stream.
            /// </summary>
            private static void getSecurityZoneVTVECTOR(ref int a, ref int b, ref int c, System.Exception d, ref MultitalkerCluster e, ref MultitalkerCollapsableChannel f, ref List<MultitalkerStreamChannel>.Enumerator g, ref MultitalkerStreamChannel i, ref MultideviceStreamChannel l, ref MultitalkerCollapsableStream m, ref MultilistenerCollapsableStream n, ref MultilistenerCluster o, ref int p, ref System.Span<MultideviceCluster> s, ref MultilistenerCollapsableChannel t, ref List<MultilistenerStreamChannel>.Enumerator v, ref MultilistenerStreamChannel x, ref System.Collections.Generic.List<IRoutingItem> y, ref System.Collections.Generic.List<MapChannelConnection> @as, IRoutingItem bs, ChannelBasedRoutingHighlightState by)
            {
                // The cast result is kept in m so later steps can use the stream without casting
                // again. If l is null, reading its Parent throws.
                var cc = m = l.Parent as MultitalkerCollapsableStream;
                int ch;
                if (m != null)
                    ch = 0;
                else
                    ch = 1;
                // 49 when the parent is a collapsable talker stream and 50 otherwise.
                int cg = ch * 1 + 49;
                a = cg;
            }

            /// <summary>
            /// Sets up a backward search from a listener stream channel that is given by its stream
            /// index e and channel index f within that stream.
            /// </summary>
            private static void WriteThroughUseMachineKeyStore(ref int a, ref int b, ref int c, ref ChannelBasedRoutingHighlightState.os d, int e, int f, ChannelBasedRoutingHighlightState g, ref List<IRoutingItem> i, ref List<MapChannelConnection> l)
            {
                // A new holder object carries the indexes and the owner, so that its search
                // delegate ddd can run against them later.
                d = new ChannelBasedRoutingHighlightState.os();
                d.streamIndex = e;
                d.streamChanelIndex = f;
                d.dda = g;
                // Both result lists are replaced with new empty ones, so each search starts from
                // nothing.
                i = new List<IRoutingItem>();
                l = new List<MapChannelConnection>();
                // FirstOrDefault gives null when no listener stream matches, and that case is
                // checked next.
                d.source = g._routingVM.ListenerStreams.FirstOrDefault(d.ddd);
                int n;
                if (d.source != null)
                    n = 0;
                else
                    n = 1;
                // 143 when a source stream was found and 144 when none matched.
                int m = n * 1 + 143;
                a = m;
            }

            /// <summary>
            /// Checks whether the collapsable listener stream i has a child at the index of channel
            /// s.
            /// </summary>
            private static void AddEventParameterIntrospectiveSortUtilities(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.oc e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MultilistenerCollapsableStream i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Collections.Generic.List<MapChannelConnection> m, MultitalkerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref System.Collections.Generic.List<MapChannelConnection> p, MultideviceStreamChannel s, ref System.Collections.Generic.List<IRoutingItem> t)
            {
                // When Count > Index the code is (1−1)·(−1)·2+88 = 88, otherwise (0−1)·(−1)·2+88 =
                // 90. For example, 3 children with index 2 give 88, and 2 children with index 2
                // give 90.
                int v = ((i.ChildItems.Count > s.Index ? 1 : 0) + -1) * -1 * 2 + 88;
                a = v;
            }

            /// <summary>
            /// Records the current connection g as highlighted, then branches on whether its talker
            /// stream i is expanded.
            /// </summary>
            private static void SiteIdentityPermissionGetFault(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Collections.Generic.List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref System.Collections.Generic.List<MapChannelConnection> p, int s, ref System.Collections.Generic.List<IRoutingItem> t)
            {
                // The connection is added before the branch, so it is counted whether or not the
                // stream is expanded.
                p.Add(g);
                int x;
                if (i.IsExpanded)
                    x = 0;
                else
                    x = 1;
                // 161 for an expanded stream and 163 for a collapsed one.
                int v = x * 2 + 161;
                a = v;
            }

            /// <summary>
            /// Touches only a and sets it to 149.
            /// </summary>
            private static void RectangularOffsetGetTypeInfoType(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.ov e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MapChannelConnection i, IRoutingItem l, ref System.Collections.Generic.List<IRoutingItem> m, ChannelBasedRoutingHighlightState n, ref System.Collections.Generic.List<MapChannelConnection> o)
            {
                a = 149;
            }

            /// <summary>
            /// Copies the current item from enumerator o into span m at position n, then advances
            /// both n and o. It returns null, so its result carries nothing.
            /// </summary>
            private static System.Collections.Generic.List<IRoutingItem> SetBindOptionsResolveSystemPolicy(ref int a, ref int b, ref int c, System.Exception d, ref CollapsableItem e, ref IRoutingItem f, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> g, ref int i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Span<IRoutingItem> m, ref int n, ref IEnumerator<IRoutingItem> o, ref IRoutingItem p, ref System.Collections.Generic.List<IRoutingItem> s, ref System.Span<IRoutingItem> t, IRoutingItem v)
            {
                var x = o.Current;
                p = x;
                // n must stay below m.Length, or the span indexer throws IndexOutOfRangeException.
                // n is raised by exactly one for each item written.
                m[n] = p;
                int y = n + 1;
                n = y;
                // Code 192 while more items remain and 194 at the end, the same codes as
                // TerminalServerSidArraySortHelper.
                int @as = (o.MoveNext() ? 1 : 0) * -2 + 194;
                a = @as;
                return default;
            }

            /// <summary>
            /// Adds every connection from the deferred query f to o and then opens a fresh
            /// enumerator over the same query.
            /// </summary>
            private static void ObjectWithMapTypedKeyEventRecord(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.pa e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MapChannelConnection i, IRoutingItem l, ref System.Collections.Generic.List<IRoutingItem> m, ChannelBasedRoutingHighlightState n, ref System.Collections.Generic.List<MapChannelConnection> o)
            {
                // AddRange and GetEnumerator each run the deferred query again, so changes to
                // MapConnections between the two runs show up in only one of them.
                o.AddRange(f);
                // The enumerator starts before the first element, so MoveNext must be called
                // before Current is read.
                var p = g = f.GetEnumerator();
                a = 179;
            }

            /// <summary>
            /// Advances o without storing anything, which skips the current item, and gives 192 or
            /// 194 by the same rule as SetBindOptionsResolveSystemPolicy. It also returns null.
            /// </summary>
            private static System.Collections.Generic.List<IRoutingItem> TerminalServerSidArraySortHelper(ref int a, ref int b, ref int c, System.Exception d, ref CollapsableItem e, ref IRoutingItem f, ref System.Collections.Generic.IReadOnlyList<IRoutingItem> g, ref int i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Span<IRoutingItem> m, ref int n, ref IEnumerator<IRoutingItem> o, ref IRoutingItem p, ref System.Collections.Generic.List<IRoutingItem> s, ref System.Span<IRoutingItem> t, IRoutingItem v)
            {
                int x = (o.MoveNext() ? 1 : 0) * -2 + 194;
                a = x;
                return default;
            }

            /// <summary>
            /// Opens an enumerator over the items in the new list e that are not in the stored
            /// hover set.
            /// </summary>
            private static void getRawDefaultValueToEven(ref int a, ref int b, ref int c, System.Exception d, ref System.Collections.Generic.List<IRoutingItem> e, ref System.Collections.Generic.List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
            {
                // Except gives distinct items and compares them with their default equality. It is
                // lazy, so the stored set is read as it stands when the enumerator is first
                // advanced.
                var m = g = e.Except(l._currentConnectedToHovered).GetEnumerator();
                a = 22;
            }

            /// <summary>
            /// Chooses a code by whether the connection enumerator f exists at all.
            /// </summary>
            private static void EncodeTagsIDLFLAGFLCID(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Collections.Generic.List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref System.Collections.Generic.List<MapChannelConnection> p, int s, ref System.Collections.Generic.List<IRoutingItem> t)
            {
                int x;
                if (f != null)
                    x = 0;
                else
                    x = 1;
                // 168 when f is non-null and 169 when it is null.
                int v = x * 1 + 168;
                a = v;
            }

            /// <summary>
            /// Stores the new item and line lists as the current highlight, which the next
            /// comparison in getRawDefaultValueToEven will use.
            /// </summary>
            private static void getIsValueTypeTaskCreationOptions(ref int a, ref int b, ref int c, System.Exception d, ref System.Collections.Generic.List<IRoutingItem> e, ref System.Collections.Generic.List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
            {
                // The lists are kept by reference, not copied, so later changes to e or f also
                // change the stored state.
                l._currentConnectedToHovered = e;
                l._currentHighlightedLines = f;
                b = 0;
            }

            /// <summary>
            /// Sets only b to 2.
            /// </summary>
            private static void InternalApplicationIdentityHelpersetExceptionMessage(ref int a, ref int b, ref int c, System.Exception d, ref System.Collections.Generic.List<IRoutingItem> e, ref System.Collections.Generic.List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
            {
                b = 2;
            }

            /// <summary>
            /// Sets up a search from collapsable talker channel f: it fills a new holder object
            /// with the channel and the owner, and chooses a branch by whether streams are shown.
            /// </summary>
            private static void NternalInternalParseStateE(ref int a, ref int b, ref int c, ref ChannelBasedRoutingHighlightState.ok d, ref EntityId e, MultitalkerCollapsableChannel f, ChannelBasedRoutingHighlightState g, ref List<IRoutingItem> i, ref List<MapChannelConnection> l)
            {
                // ContingentPropertiesgetRenewalTime later reads collapsableChannel from this
                // holder.
                d = new ChannelBasedRoutingHighlightState.ok();
                d.collapsableChannel = f;
                d.dch = g;
                // 138 when ShowStreams is true and 137 when it is false.
                int n = (g._routingVM.ShowStreams ? 1 : 0) * 1 + 137;
                a = n;
            }

            /// <summary>
            /// Chooses a code by whether the channel mapping enumerator l exists.
            /// </summary>
            private static void NullableComparerInverse(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref System.Collections.Generic.List<IRoutingItem> t, ref System.Collections.Generic.List<MapChannelConnection> v)
            {
                int y;
                if (l != null)
                    y = 0;
                else
                    y = 1;
                // 71 when l is non-null and 72 when it is null.
                int x = y * 1 + 71;
                a = x;
            }

            /// <summary>
            /// Touches only a and sets it to 68.
            /// </summary>
            private static void ILegacyEvidenceAdapterBuiltinSystemOperatorsSid(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref System.Collections.Generic.List<IRoutingItem> t, ref System.Collections.Generic.List<MapChannelConnection> v)
            {
                a = 68;
            }

            /// <summary>
            /// Releases the connection enumerator f and then sets b to 4.
            /// </summary>
            private static void DesignerNamespaceResolveEventArgsPureAttribute(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref System.Collections.Generic.List<IRoutingItem> l, ref System.Collections.Generic.List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref System.Collections.Generic.List<MapChannelConnection> p, int s, ref System.Collections.Generic.List<IRoutingItem> t)
            {
                // f must be non-null here, and after Dispose it must not be advanced again.
                f.Dispose();
                b = 4;
            }

            /// <summary>
            /// Sets only the codes b = 4 and c = 81.
            /// </summary>
            private static void GetRootElementTypeLibFuncAttribute(ref int a, ref int b, ref int c, System.Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref System.Collections.Generic.List<IRoutingItem> t, ref System.Collections.Generic.List<MapChannelConnection> v)
            {
                b = 4;
                c = 81;
            }

        }
    }
}
