/*
 * Holds helper types and small members of the channel routing view model: a lock-guarded pass that
 * reapplies the listener stream filter to the visible items, records for navigation requests and
 * for update flags, a ShowStreams setter that raises its own notifications, and two commands that
 * only raise events. The highlight helper reads the parent's ShowStreams, collections,
 * ListenerStreamFilter and AreFiltersOpen at call time, so those must be current before
 * InvalidateHighlights runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Model.Analytics;
using Sentry;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    /// <summary>
    /// Stores the state of the data for the channels overview page.
    /// </summary>
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware,
        IScrollViewerAware<double>
    {

        /// <summary>
        /// Keeps the owning view model from its primary constructor and reads its state on each
        /// call.
        /// </summary>
        private class ChannelBasedRoutingHighlightState(ChannelRoutingViewModel parent)
        {
            /// <summary>
            /// Serializes concurrent InvalidateHighlights calls so two filter passes never
            /// interleave on the same items.
            /// </summary>
            private readonly object _highlightLock = new object();

            internal void InvalidateHighlights()
            {
                lock (_highlightLock)
                {
                    IEnumerable items;

                    // In stream mode only ListenerStreams is filtered; otherwise talker channels
                    // are visited first, then listener channels.
                    if (parent.ShowStreams)
                    {
                        items = parent.ListenerStreams;
                    }
                    else
                    {
                        items = parent.TalkerChannels.Concat(parent.ListenerChannels);
                    }

                    foreach (var item in items)
                    {
                        // Items that are not CollapsableItem are skipped and get no filter update.
                        if (item is not CollapsableItem streamItem)
                        {
                            continue;
                        }

                        streamItem.UpdateFilter(parent.ListenerStreamFilter, parent.AreFiltersOpen);
                    }
                }
            }
        }

        /// <summary>
        /// Represents routable elements stored in `NavigliObservableCollection`s.
        /// </summary>
        /// <param name="Collection">The collection of items.</param>
        /// <param name="ScrollState">The last-known scroll position.</param>
        /// <param name="UpdateItemselection">Flags if the `SelectedListeners` (not streams) need to be updated.</param>
        private record ItemsCacheInfo(IList<ObservableDevice>? Collection, double ScrollState, bool UpdateItemselection);
        private record CBRNavigationRequestData(
            ChannelRoutingViewModel ViewModel,
            CMsg.FlexdiscoverCrossPointsGetIsActionValid.Types.ActionType ActionType,
            uint? TalkerChannel,
            uint? ListenerChannel,
            IList<ObservableDevice>? TalkerDevices,
            IList<ObservableDevice>? ListenerDevices,
            double? TalkersScroll,
            double? ListenersScroll,
            bool LoadState)
        {
            public override int GetHashCode()
            {
                // Hashes TalkersScroll, falling back to ListenersScroll and then 0, truncated to
                // int; for example TalkersScroll null and ListenersScroll 12.7 give 12.
                return (int)((TalkersScroll ?? ListenersScroll) ?? 0U);
            }

            public virtual bool Equals(CBRNavigationRequestData? other)
            {
                if (other == null)
                {
                    return false;
                }

                // Two requests are equal when both channels match and at least one scroll value
                // matches; ViewModel, ActionType, device lists and LoadState are not compared.
                return other.TalkerChannel == TalkerChannel
                       && other.ListenerChannel == ListenerChannel
                       && (other.TalkersScroll == TalkersScroll || other.ListenersScroll == ListenersScroll);
            }

            /// <summary>
            /// Only the Channel and Stream action types allow activation; any other type returns
            /// false.
            /// </summary>
            internal bool IsActivationAllowed()
            {
                return ActionType == CMsg.FlexdiscoverCrossPointsGetIsActionValid.Types.ActionType.Channel
                       || ActionType == CMsg.FlexdiscoverCrossPointsGetIsActionValid.Types.ActionType.Stream;
            }
        };

        /// <summary>
        /// Bundles flags naming which parts of the data, routing, monitoring, listener, talker and
        /// scroll state should be refreshed.
        /// </summary>
        private record CBRUpdateStateData(
            bool UpdateData,
            bool UpdateDataState,
            bool UpdateRouting,
            bool UpdateRoutingState,
            bool UpdateMonitoringState,
            bool UpdateListeners,
            bool UpdateListenersScroll,
            bool UpdateTalkers,
            bool UpdateTalkersScroll,
            bool UpdateScrolls
        );

        /// <summary>
        /// Writes the backing field directly and raises changing, both OnShowStreamsChanged hooks,
        /// then changed, in that order. The old value is captured first so the two-argument hook
        /// receives it, and there is no equality check, so every call notifies.
        /// </summary>
        private void SetShowStreamsSync(bool setToTrue)
        {
            var oldValue = ShowStreams;
            OnPropertyChanging(nameof(ShowStreams));
            _showStreams = setToTrue;
            OnShowStreamsChanged(setToTrue);
            OnShowStreamsChanged(oldValue, setToTrue);
            OnPropertyChanged(nameof(ShowStreams));
        }

        /// <summary>
        /// Raises the event with empty arguments; with no subscribers the call does nothing.
        /// </summary>
        [RelayCommand]
        private void TeachingTipCbrStreamsWelcomeDismiss() => CbrStreamsWelcomeTeachingTipDismissed?.Invoke(this, EventArgs.Empty);

        [RelayCommand]
        private void CollapseExpandTalkerStreams() => CollapseExpandTalkerStreamsRequested?.Invoke(this, EventArgs.Empty);
    }
}
