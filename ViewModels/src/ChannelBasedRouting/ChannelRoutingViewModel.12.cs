/*
 * Static step helpers of the nested highlight-state class, each doing one small part of working
 * out which routing items and map connections to highlight. Every helper takes the same integer
 * slots a, b and c by reference plus the working locals of its group, does its piece of work, and
 * writes integer codes back into those slots, often picking the value from a test such as
 * MoveNext, a null check or a flag. Results build up in shared reference lists of IRoutingItem and
 * MapChannelConnection, and the state instance passed in gives access to the routing view model
 * and the set of lines currently highlighted. Steps that read an enumerator's Current only see a
 * valid item after an earlier MoveNext on that same enumerator has returned true, so the order in
 * which the helpers run matters.
 */
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.DynamicMappings;
using ViewModels.CommonObservables;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sentry;
using ViewModels.Navigation;
using ViewModels.Utils;


namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
{
    private sealed partial class ChannelBasedRoutingHighlightState
    {
        /// <summary>
        /// Starts the connection search for one talker stream: it creates a fresh holder for the
        /// stream and collects every map connection that involves either the given device stream
        /// channel or that talker stream. It then appends those connections to p, keeps an
        /// enumerator over them in g and writes 84 to a.
        /// </summary>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "This is not used at all, but required because a 'this', aka highlighState, need to be pass within each function to be able to change the current reference of this class")]
        private static void DomainCompressedStackAllowEventSourceOverride(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oc e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MultilistenerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultitalkerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, MultideviceStreamChannel s, ref List<IRoutingItem> t)
        {
            // The new holder is stored through e so the caller keeps it. The query below reads the
            // talker stream from the same object, so v and e point to one instance.
            oc v = new();
            e = v;
            e.talkerStream = n;
            // This LINQ query is deferred: the filter runs again each time the sequence is
            // enumerated, and each connection it tests gets its own new two-item list of the
            // channel and the talker stream.
            IEnumerable<MapChannelConnection> x = (from cm in o._routingVM.MapConnections
                                                   where cm.IsInvolvedOneOfItems(new List<IRoutingItem> { s, v.talkerStream })
                                                   select cm);
            f = x;
            // AddRange enumerates the query once, so p gets a snapshot of the matching connections
            // at this moment.
            p.AddRange(f);
            // GetEnumerator runs the filter a second time over MapConnections. If the connections
            // change between the two calls, the enumerator in g can differ from what was added to
            // p.
            IEnumerator<MapChannelConnection> y = f.GetEnumerator();
            g = y;
            // a is written last; b and c are left unchanged.
            a = 84;
        }

        /// <summary>
        /// Writes only b, setting it to 3. None of the other reference parameters is read or
        /// changed.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void TargetSchedulerASMCACHE(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oe e, ref IEnumerator<ObservableOutputStream> f, ref ChannelBasedRoutingHighlightState.of g, ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> i, ref IEnumerable<uint> l, ref ChannelBasedRoutingHighlightState.og m, ref IEnumerable<MapChannelConnection> n, ref IEnumerator<MultilistenerCollapsableStream> o, ref ChannelBasedRoutingHighlightState.oi p, ref IEnumerator<uint> s, ref uint t, ref List<IRoutingItem> v, ref List<MapChannelConnection> x, MultitalkerCluster y, ChannelBasedRoutingHighlightState @as, ref List<IRoutingItem> bs, ref List<MapChannelConnection> by)
        {
            b = 3;
        }

        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void messagegetState(ref int a, ref int b, ref int c, Exception d, ref MultitalkerCluster e, ref MultitalkerCollapsableChannel f, ref List<MultitalkerStreamChannel>.Enumerator g, ref MultitalkerStreamChannel i, ref MultideviceStreamChannel l, ref MultitalkerCollapsableStream m, ref MultilistenerCollapsableStream n, ref MultilistenerCluster o, ref int p, ref Span<MultideviceCluster> s, ref MultilistenerCollapsableChannel t, ref List<MultilistenerStreamChannel>.Enumerator v, ref MultilistenerStreamChannel x, ref List<IRoutingItem> y, ref List<MapChannelConnection> @as, IRoutingItem bs, ChannelBasedRoutingHighlightState by)
        {
            by.FindElementsToHighlightFromMultitalkerCluster(e, ref y, ref @as);
            // b is set only after the search returns, so it is not written if the search throws.
            b = 0;
        }

        /// <summary>
        /// Writes only a, setting it to 129.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void GetCustomAttributesCMSSECTIONIDCOUNTERSECTION(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oe e, ref IEnumerator<ObservableOutputStream> f, ref ChannelBasedRoutingHighlightState.of g, ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> i, ref IEnumerable<uint> l, ref ChannelBasedRoutingHighlightState.og m, ref IEnumerable<MapChannelConnection> n, ref IEnumerator<MultilistenerCollapsableStream> o, ref ChannelBasedRoutingHighlightState.oi p, ref IEnumerator<uint> s, ref uint t, ref List<IRoutingItem> v, ref List<MapChannelConnection> x, MultitalkerCluster y, ChannelBasedRoutingHighlightState @as, ref List<IRoutingItem> bs, ref List<MapChannelConnection> by)
        {
            a = 129;
        }

        /// <summary>
        /// Writes only b, setting it to 0. The holder, the enumerators and the lists passed with it
        /// are left as they are.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "This is not used at all, but required because a 'this', aka highlighState, need to be pass within each function to be able to change the current reference of this class")]
        private static void IdnMappingISTOREENUMASSEMBLIESFLAGMATCHSERVICING(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.ov e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MapChannelConnection i, IRoutingItem l, ref List<IRoutingItem> m, ChannelBasedRoutingHighlightState n, ref List<MapChannelConnection> o)
        {
            b = 0;
        }

        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void ExpandEnvironmentVariablesWindowsUserClaim(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oe e, ref IEnumerator<ObservableOutputStream> f, ref ChannelBasedRoutingHighlightState.of g, ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> i, ref IEnumerable<uint> l, ref ChannelBasedRoutingHighlightState.og m, ref IEnumerable<MapChannelConnection> n, ref IEnumerator<MultilistenerCollapsableStream> o, ref ChannelBasedRoutingHighlightState.oi p, ref IEnumerator<uint> s, ref uint t, ref List<IRoutingItem> v, ref List<MapChannelConnection> x, MultitalkerCluster y, ChannelBasedRoutingHighlightState @as, ref List<IRoutingItem> bs, ref List<MapChannelConnection> by)
        {
            // The holder is created fresh each time and stored through e, so anything e pointed to
            // before is replaced, not changed.
            oe cc = new();
            e = cc;
            e.talkerCluster = y;
            // The state is kept in the holder so that later steps can reach the routing view model
            // through it.
            e.dbv = @as;
            int ch;
            if (@as._routingVM.ShowStreams)
                ch = 0;
            else
            {
                ch = 1;
            }
            // ShowStreams true gives ch 0, so a is 0*26+108 = 108. ShowStreams false gives ch 1,
            // so a is 26+108 = 134.
            int cg = ch * 26 + 108;
            a = cg;
        }

        /// <summary>
        /// For the talker stream in i, gets the backward highlight elements for its index and the
        /// int s, merges them into the accumulators t and p, and advances the connection enumerator
        /// f.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void getInformationalVersionDescriptionMetadataSuiteName(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, int s, ref List<IRoutingItem> t)
        {
            // The out arguments replace the lists held in l and m rather than adding to them. Only
            // t and p carry results across calls.
            o.FindBackwardElementsToHighlightFromTalkerStreamChannel(i.Index, s, out l, out m);
            // l and m are added after the out call fills them, so the order of these lines
            // matters: adding first would append the old lists.
            t.AddRange(l);
            p.AddRange(m);
            // MoveNext true gives 1*-7+166 = 159, and false gives 166. Only in the true case is
            // f.Current valid for a step that reads it.
            int v = (f.MoveNext() ? 1 : 0) * -7 + 166;
            a = v;
        }

        /// <summary>
        /// Looks up the parent of the device stream channel l as a listener collapsable stream,
        /// stores it in n and picks the value for a from whether that lookup succeeded.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void ProxySidsetContentType(ref int a, ref int b, ref int c, Exception d, ref MultitalkerCluster e, ref MultitalkerCollapsableChannel f, ref List<MultitalkerStreamChannel>.Enumerator g, ref MultitalkerStreamChannel i, ref MultideviceStreamChannel l, ref MultitalkerCollapsableStream m, ref MultilistenerCollapsableStream n, ref MultilistenerCluster o, ref int p, ref Span<MultideviceCluster> s, ref MultilistenerCollapsableChannel t, ref List<MultilistenerStreamChannel>.Enumerator v, ref MultilistenerStreamChannel x, ref List<IRoutingItem> y, ref List<MapChannelConnection> @as, IRoutingItem bs, ChannelBasedRoutingHighlightState by)
        {
            // The as cast gives null when Parent is null or is of some other type. Both cases lead
            // to the null branch below.
            MultilistenerCollapsableStream cc = l.Parent as MultilistenerCollapsableStream;
            n = cc;
            int ch;
            if (n != null)
                ch = 0;
            else
            {
                ch = 1;
            }

            // A listener stream parent gives ch 0, so a is 51. No such parent gives ch 1, so a is
            // 12+51 = 63.
            int cg = ch * 12 + 51;
            a = cg;
        }

        /// <summary>
        /// Only advances the connection enumerator f and writes a from the result, without merging
        /// any highlight elements.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void StoreOperationInstallDeploymentCustomAttributeEncoding(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, int s, ref List<IRoutingItem> t)
        {
            // It uses the same formula as the merging step: 159 when another connection is
            // available and 166 when f is used up.
            int v = (f.MoveNext() ? 1 : 0) * -7 + 166;
            a = v;
        }

        /// <summary>
        /// Writes b as 3 and c as 96, leaving a and all lists unchanged.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void RandomizedStringEqualityComparergetSuiteName(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oc e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MultilistenerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultitalkerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, MultideviceStreamChannel s, ref List<IRoutingItem> t)
        {
            b = 3;
            c = 96;
        }

        /// <summary>
        /// Writes only a, setting it to 8.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void CookiesBuiltinPerformanceLoggingUsersSid(ref int a, ref int b, ref int c, Exception d, ref List<IRoutingItem> e, ref List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
        {
            a = 8;
        }

        /// <summary>
        /// Writes only a, setting it to 91.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void getmessagegetRuntimeImageVersion(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oc e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MultilistenerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultitalkerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, MultideviceStreamChannel s, ref List<IRoutingItem> t)
        {
            a = 91;
        }

        /// <summary>
        /// Builds the starting highlight set from the selected listeners. Every listener stream of
        /// every selected listener goes into i, and the map connections those streams are linked to
        /// go into l.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void FileSystemSecurityAlwaysIncludeTypes(ref int a, ref int b, ref int c, ref ChannelBasedRoutingHighlightState.os d, int e, int f, ChannelBasedRoutingHighlightState g, ref List<IRoutingItem> i, ref List<MapChannelConnection> l)
        {
            // SelectMany flattens the streams of all listeners into one new list. i is pointed at
            // that list rather than having the caller's old list cleared, so no selected listeners
            // gives an empty list.
            i = (from dev in g._routingVM.SelectedListeners
                 from t in dev.EnumerateListenerStreams()
                 select t).ToList();
            // OfType keeps only connected items that really are MapChannelConnection and drops
            // nulls, so l can be shorter than i.
            l = i.Select((item) =>
           {
               return item.ConnectedItem;
           }).OfType<MapChannelConnection>()
               .ToList();
            // b is set to 0 only after both lists are fully built.
            b = 0;
        }

        /// <summary>
        /// Advances the output-stream enumerator f and writes a from whether it moved.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void getPersistGetContextNameObject(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oe e, ref IEnumerator<ObservableOutputStream> f, ref ChannelBasedRoutingHighlightState.of g, ref Func<KeyValuePair<uint, ObservableOutputCluster>, bool> i, ref IEnumerable<uint> l, ref ChannelBasedRoutingHighlightState.og m, ref IEnumerable<MapChannelConnection> n, ref IEnumerator<MultilistenerCollapsableStream> o, ref ChannelBasedRoutingHighlightState.oi p, ref IEnumerator<uint> s, ref uint t, ref List<IRoutingItem> v, ref List<MapChannelConnection> x, MultitalkerCluster y, ChannelBasedRoutingHighlightState @as, ref List<IRoutingItem> bs, ref List<MapChannelConnection> by)
        {
            // MoveNext true gives 1*-20+130 = 110, and false gives 130.
            int cc = (f.MoveNext() ? 1 : 0) * -20 + 130;
            a = cc;
        }

        /// <summary>
        /// Writes only a, setting it to 16.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void NotSupportedSortedListNestedWriteApplyToMembers(ref int a, ref int b, ref int c, Exception d, ref List<IRoutingItem> e, ref List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
        {
            a = 16;
        }

        /// <summary>
        /// Widens a connection set by one hop. It collects the listener streams on the far end of
        /// each connection in f and replaces f with all map connections that involve any of those
        /// streams.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "This is not used at all, but required because a 'this', aka highlighState, need to be pass within each function to be able to change the current reference of this class")]
        private static void COMServerHostFileNoGCRegion(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.ov e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MapChannelConnection i, IRoutingItem l, ref List<IRoutingItem> m, ChannelBasedRoutingHighlightState n, ref List<MapChannelConnection> o)
        {
            // ToList makes the stream list concrete before f is overwritten below, so it is built
            // from the old connections. It stays fixed while the new query is filtered against it.
            e.toCheck = f.SelectMany((item) =>
           {
               return item.ConnectedItem.EnumerateListenerStreams();
           })
               .ToList();
            // The new query is deferred, so each later enumeration of f runs this filter again
            // over MapConnections.
            IEnumerable<MapChannelConnection> p = from cm in n._routingVM.MapConnections
                                                  where cm.IsInvolvedOneOfItems(e.toCheck)
                                                  select cm;
            f = p;
            // Any runs the filter only until the first match. Some match gives 1*-10+156 = 146,
            // and no match, including an empty toCheck, gives 156.
            int s = (f.Any() ? 1 : 0) * -10 + 156;
            a = s;
        }

        /// <summary>
        /// Advances the cluster enumerator n and writes a from whether another cluster is
        /// available.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void ConditionalAttributeWaitHandle(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref List<IRoutingItem> t, ref List<MapChannelConnection> v)
        {
            // MoveNext true gives 1*-2+77 = 75, and false gives 77.
            int x = (n.MoveNext() ? 1 : 0) * -2 + 77;
            a = x;
        }

        /// <summary>
        /// Writes only b, setting it to 0.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void XmlTypeNameGetHostEnumerator(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, int s, ref List<IRoutingItem> t)
        {
            b = 0;
        }

        /// <summary>
        /// Writes only a, setting it to 165.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void opLessThanOrEqualNoteChangeTime(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, int s, ref List<IRoutingItem> t)
        {
            a = 165;
        }

        /// <summary>
        /// Collects highlight elements for one device stream channel, first forward along the
        /// connection lines and then backward from its parent listener stream at the channel's
        /// index.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void setNInameSetBindOptions(ref int a, ref int b, ref int c, ChannelBasedRoutingHighlightState d, MultideviceStreamChannel e, ref List<IRoutingItem> f, ref List<MapChannelConnection> g, MultilistenerCollapsableStream i)
        {
            // Both searches add to the same f and g through their references, so the forward
            // results come before the backward ones in those lists.
            d.FindForwardElementsToHighlightBasedOnLines(e, ref f, ref g);
            // The backward search takes the listener stream i and the index of e. It relies on i
            // being the stream that owns e.
            d.FindBackwardElementsToHighlightFromListenerStreamChannel(i, e.Index, ref f, ref g);
            // b is set to 0 only after both searches have finished.
            b = 0;
        }

        /// <summary>
        /// Writes b as 3 and c as 170, leaving the enumerators and lists unchanged.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void InvocationListDeployment(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.ow e, ref IEnumerator<MapChannelConnection> f, ref MapChannelConnection g, ref MultitalkerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultilistenerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, int s, ref List<IRoutingItem> t)
        {
            b = 3;
            c = 170;
        }

        /// <summary>
        /// Marks the item the enumerator g is on as connected to the hovered item, then moves g to
        /// the next item.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void EnumRunningDateTimeOffsetTypeInfo(ref int a, ref int b, ref int c, Exception d, ref List<IRoutingItem> e, ref List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
        {
            // Current is only valid after MoveNext has returned true, so this step must follow an
            // advance that found an item.
            g.Current.IsConnectedToHovered = true;
            // Another item gives 1*-2+25 = 23, and the end of the list gives 25.
            int m = (g.MoveNext() ? 1 : 0) * -2 + 25;
            a = m;
        }

        /// <summary>
        /// Writes a from whether the listener stream held in i is expanded.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void CheckedOneWayDecoderFallbackBuffer(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.oc e, ref IEnumerable<MapChannelConnection> f, ref IEnumerator<MapChannelConnection> g, ref MultilistenerCollapsableStream i, ref List<IRoutingItem> l, ref List<MapChannelConnection> m, MultitalkerCollapsableStream n, ChannelBasedRoutingHighlightState o, ref List<MapChannelConnection> p, MultideviceStreamChannel s, ref List<IRoutingItem> t)
        {
            int x;
            // IsExpanded is read from i, the listener stream reference shared with the other steps
            // of this group.
            if (i.IsExpanded)
                x = 0;
            else
            {
                x = 1;
            }

            // An expanded stream gives x 0, so a is 87. A collapsed stream gives x 1, so a is 2+87
            // = 89.
            int v = x * 2 + 87;
            a = v;
        }

        /// <summary>
        /// Clears the highlight on the line the enumerator i is on, then moves i to the next line.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void addReflectionOnlyAssemblyResolvegetBigEndianUnicode(ref int a, ref int b, ref int c, Exception d, ref List<IRoutingItem> e, ref List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
        {
            // As with the hover flag, Current is only valid after an earlier MoveNext on i
            // returned true.
            i.Current.IsHighlighted = false;
            // Another line gives 1*-2+17 = 15, and the end of the sequence gives 17.
            int m = (i.MoveNext() ? 1 : 0) * -2 + 17;
            a = m;
        }

        /// <summary>
        /// Returns the list held in s and sets b to 0. All other parameters are left untouched.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static List<IRoutingItem> SoapCurrentlyExecutingTaskCount(ref int a, ref int b, ref int c, Exception d, ref CollapsableItem e, ref IRoutingItem f, ref IReadOnlyList<IRoutingItem> g, ref int i, ref List<IRoutingItem> l, ref Span<IRoutingItem> m, ref int n, ref IEnumerator<IRoutingItem> o, ref IRoutingItem p, ref List<IRoutingItem> s, ref Span<IRoutingItem> t, IRoutingItem v)
        {
            // The caller gets the same list instance as s, not a copy, so changing the returned
            // list also changes s.
            List<IRoutingItem> x = s;
            b = 0;
            return x;
        }

        /// <summary>
        /// Writes only b, setting it to 3.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        [SuppressMessage("Major Code Smell", "S2589:Boolean expressions should not be gratuitous", Justification = "'c' is computed but ignored, still used as a parameter for other functions")]
        private static void CodebaseDYNd(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref List<IRoutingItem> t, ref List<MapChannelConnection> v)
        {
            b = 3;
        }

        /// <summary>
        /// Writes only a, setting it to 76.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void setExceptionCompare(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref List<IRoutingItem> t, ref List<MapChannelConnection> v)
        {
            a = 76;
        }

        /// <summary>
        /// Disposes the connection enumerator i and sets b to 2. Nothing in this step sets i to
        /// null afterwards.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void BinaryCrossAppDomainMapgetIntegerIds(ref int a, ref int b, ref int c, Exception d, ref List<IRoutingItem> e, ref List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
        {
            i.Dispose();
            b = 2;
        }

        /// <summary>
        /// Advances the channel-mapping enumerator l and writes a from whether another mapping is
        /// available.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void TlsContentsUnicodeDataHeader(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref List<IRoutingItem> t, ref List<MapChannelConnection> v)
        {
            // MoveNext true gives 1*-2+67 = 67, and false gives 69.
            int x = (l.MoveNext() ? 1 : 0) * -2 + 69;
            a = x;
        }

        /// <summary>
        /// Finds the lines that are highlighted now but are not in the new connection set f, and
        /// stores an enumerator over them in i.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void getWrappedExceptionIndexOutOfRangeException(ref int a, ref int b, ref int c, Exception d, ref List<IRoutingItem> e, ref List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
        {
            // Except uses the default equality of MapChannelConnection and yields each leftover
            // line once. It is deferred, so the difference is worked out as i is advanced, not
            // here.
            IEnumerator<MapChannelConnection> m = l._currentHighlightedLines
                .Except(f)
                .GetEnumerator();
            i = m;
            // a is set to 14 after i is assigned. The enumerator starts before its first item, so
            // a MoveNext is needed before Current can be read.
            a = 14;
        }

        /// <summary>
        /// Writes a from whether the cluster enumerator reference n is set.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void getHasPropertiesNodeKeyValueEnumerator(ref int a, ref int b, ref int c, Exception d, ref ChannelBasedRoutingHighlightState.nx e, ref ChannelBasedRoutingHighlightState.ny f, ref ISet<ChannelMapping> g, ref IEnumerable<MultilistenerCollapsableStream> i, ref IEnumerator<ChannelMapping> l, ref ChannelBasedRoutingHighlightState.ob m, ref IEnumerator<MultideviceCluster> n, ref MultideviceCluster o, ChannelBasedRoutingHighlightState p, IList<MultideviceCluster> s, ref List<IRoutingItem> t, ref List<MapChannelConnection> v)
        {
            int y;
            // This checks only that the enumerator reference exists. It does not check whether any
            // clusters remain.
            if (n != null)
                y = 0;
            else
            {
                y = 1;
            }

            // A non-null enumerator gives y 0, so a is 79. A null one gives y 1, so a is 1+79 =
            // 80.
            int x = y * 1 + 79;
            a = x;
        }

        /// <summary>
        /// Writes b as 4 and c as 63, leaving all channel, stream and list references unchanged.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void DefineByValTStrCheckedOverloaded(ref int a, ref int b, ref int c, Exception d, ref MultitalkerCluster e, ref MultitalkerCollapsableChannel f, ref List<MultitalkerStreamChannel>.Enumerator g, ref MultitalkerStreamChannel i, ref MultideviceStreamChannel l, ref MultitalkerCollapsableStream m, ref MultilistenerCollapsableStream n, ref MultilistenerCluster o, ref int p, ref Span<MultideviceCluster> s, ref MultilistenerCollapsableChannel t, ref List<MultilistenerStreamChannel>.Enumerator v, ref MultilistenerStreamChannel x, ref List<IRoutingItem> y, ref List<MapChannelConnection> @as, IRoutingItem bs, ChannelBasedRoutingHighlightState by)
        {
            b = 4;
            c = 63;
        }

        /// <summary>
        /// Writes a from whether the item enumerator reference g is set.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Allow to avoid converting this method to a field of the state.")]
        private static void OutIEEERemainder(ref int a, ref int b, ref int c, Exception d, ref List<IRoutingItem> e, ref List<MapChannelConnection> f, ref IEnumerator<IRoutingItem> g, ref IEnumerator<MapChannelConnection> i, ChannelBasedRoutingHighlightState l)
        {
            int n;
            // This tests the reference only. It does not move g or read Current.
            if (g != null)
                n = 0;
            else
            {
                n = 1;
            }

            // A non-null g gives n 0, so a is 11. A null g gives n 1, so a is 1+11 = 12.
            int m = n * 1 + 11;
            a = m;
        }
    }
}
