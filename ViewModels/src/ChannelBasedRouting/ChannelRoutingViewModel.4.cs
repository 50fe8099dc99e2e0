/*
 * Handles navigation into the channel routing view, refreshes the listener stream list, sets
 * teaching tip visibility and reports the collapse/expand button to analytics. OnNavigateTo copies
 * the talker and listener selection from the navigation request into the selection properties,
 * then recomputes the teaching tips, which depend on SelectedListeners. A listener stream refresh
 * rebuilds items from the selected listeners and disposes the disposable items that UpdateWith
 * reports as updated.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Model.Utils;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        [RelayCommand]
        private void CollapseExpandListenerChannels()
        {
            // Only the analytics report happens here: with ShowStreams true the press counts as
            // collapse, with ShowStreams false as expand.
            _analyticsService.ReportButtonActionChannelsOverview(ShowStreams ? ChannelsOverviewButtonAnalytics.PressCollapseButtonChannels : ChannelsOverviewButtonAnalytics.PressExpandButtonChannels);
        }

        partial void OnListenerChannelFilterChanged(string value)
        {
            // Rebuilds the listener stream items for the current SelectedListeners whenever the
            // filter text changes.
            UpdateListenerStreams(this.SelectedListeners);
        }

        private void UpdateListenerStreams(List<ObservableDevice> selectedListeners)
        {
            this.ListenerStreams.UpdateWith(this.CreateListenerStreamItems(selectedListeners), out var added, out var updated, addMissingItems: true);

            // The list is built first, so the dispose loop does not run over a lazy query on the
            // updated collection.
            var outdated = updated.OfType<IDisposable>().ToList();

            foreach (var item in outdated)
            {
                item.Dispose();
            }
        }

        public event EventHandler<ChannelRoutingScrollToItemRequestEventArgs> TalkerStreamsScrollToItem;
        public event EventHandler<ChannelRoutingScrollToItemRequestEventArgs> ListenerStreamsScrollToItem;
        public event EventHandler<ChannelRoutingScrollToItemRequestEventArgs> ListenerStreamsBringIntoView;

        public void OnNavigateTo(object parameter)
        {
            if (parameter is CBRNavigationRequestData data)
            {
                this.State = data.State;

                // When the request names a different talker, the cluster selection is cleared
                // before the new talker is set, so clusters from the previous talker are not kept.
                if (data.TalkerChannel != null && data.TalkerChannel.EntityId != this.SelectedTalker?.EntityId)
                {
                    this.SelectedTypedTalkerClusters = null;
                }

                if (data.TalkerChannel != null)
                {
                    // The talker is looked up by its CollapsableItemId, while a listener channel
                    // below is looked up by its DeviceId.
                    this.SelectedTalker = FilteredCreoNodes.Devices.Items.WithId(data.TalkerChannel.EntityId.CollapsableItemId);
                }
                if (data.TalkerStream != null)
                {
                    this.SelectedTypedTalkerClusters = new List<object>(new[] { data.TalkerStream });
                }

                // A listener stream wins over a listener channel, and with neither the listener
                // selection is cleared.
                if (data.ListenerStream != null)
                {
                    this.SelectedTypedListenerStreams = new List<object>(new[] { data.ListenerStream });
                }
                else if (data.ListenerChannel != null)
                {
                    var listener = FilteredCreoNodes.Devices.Items.WithId(data.ListenerChannel.EntityId.DeviceId);
                    // An unknown listener device leaves the selection null instead of a list
                    // holding null.
                    this.SelectedTypedListenerStreams = listener != null ? new List<object>(new[] { listener }) : null;
                }
                else
                {
                    this.SelectedTypedListenerStreams = null;
                }

                // Runs after the selection is set because the tips read SelectedListeners.
                UpdateTeachingTipsVisibility();
            }
        }

        private void UpdateTeachingTipsVisibility()
        {
            // With no listener selected, all four tips stay hidden whatever the service answers.
            bool hasSelectedListener = this.SelectedListeners.Count > 0;
            this.TeachingTipCbrStreamsWelcomeIsVisible = hasSelectedListener && this._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsWelcome);
            this.TeachingTipCbrStreamsTalkerChannelIsVisible = hasSelectedListener && this._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsTalkerChannel);
            this.TeachingTipCbrStreamsStreamConnectionIsVisible = hasSelectedListener && this._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsStreamConnection);
            this.TeachingTipCbrStreamsListenerChannelIsVisible = hasSelectedListener && this._teachingTipsService.ShouldShow(TeachingTip.CbrStreamsListenerChannel);
        }

        public void DismissTalkerChannelTeachingTip()
        {
            this._teachingTipsService.Dismiss(TeachingTip.CbrStreamsTalkerChannel, TeachingTipAnalyticsBehavior.Default);
        }

        private void ToggleCollapsableItem(CollapsableItem item)
        {
            item.Toggle();
            // The toggle changes what is shown, so the data state is invalidated right after it.
            InvalidateDataState();
        }
    }
}
