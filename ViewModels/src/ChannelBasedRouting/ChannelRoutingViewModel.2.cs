/*
 * Handles the talker side of the channel-based routing view: it passes subscriptions to the
 * filter-refresh event through, exposes the talker channel collection, and turns talker item
 * clicks into navigation requests to the listeners tab. Connection list changes only invalidate
 * the data state. One command toggles collapse or expand for both the listener and talker
 * collections, using the CollapseAllChannels flag as shared state, and then reports which action
 * ran to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.StreamConnections;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;
using ChannelConnection = ViewModels.Services.Interfaces.ChannelConnection;

namespace ViewModels.ChannelBasedRouting {
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double> {
        #region Public Events
        /// <summary>
        /// Handlers are added to and removed from the czf delegate field, so anything that raises
        /// czf reaches every subscriber registered here.
        /// </summary>
        public event EventHandler? RefreshFilters
        {
            add => this.czf += value;
            remove => this.czf -= value;
        }
        #endregion Public Events

        #region Public View Model Properties
        /// <summary>
        /// Returns czl itself rather than a copy, so the view binds to the same instance the class
        /// fills.
        /// </summary>
        public NavigliObservableCollection<IRoutingItem> TalkerChannels => this.czl;
        #endregion Public View Model Properties

        #region Private Methods
        [RelayCommand]
        private void NavigateToTalker(object talkerItem)
        {
            // A ConnectionData navigates to its talker stream, and a ChannelConnection navigates
            // to one talker channel by stream id and cluster index; any other object is ignored.
            if (talkerItem is ConnectionData connectionData)
            {
                StreamConnectionId streamConnectionId = connectionData.AsStreamConnectionId;
                this._navigationService.Navigate(NavigationRequest.From(ApplicationPlace.ChannelBasedRoutingTabListeners, null)
                    .ToTalkerStream(streamConnectionId.Talker));
            }
            else if (talkerItem is ChannelConnection channelConnection)
            {
                this._navigationService.Navigate(NavigationRequest.From(ApplicationPlace.ChannelBasedRoutingTabListeners, null)
                    .ToTalkerChannel(channelConnection.Connection.TalkerStream.StreamId, channelConnection.TalkerCluster.Index));
            }
        }

        /// <summary>
        /// Any list change only marks the data state invalid and does not rebuild anything here.
        /// </summary>
        private void ChangedConnectionsList(object sender, RedundantConnectionsConnectionsListChangedEventArgs e)
        {
            InvalidateDataState();
        }

        private void DismissWelcomeTeachingTip()
        {
            this._teachingTipsService.Dismiss(TeachingTip.CbrStreamsWelcome, TeachingTipAnalyticsBehavior.Default);
        }

        [RelayCommand]
        private void CollapseExpandAllElements(HotKeyCommandArgs? hotkeyArgs)
        {
            // The flag is read before it is flipped at the end, so false at this point means this
            // call collapses.
            if (this.CollapseAllChannels)
                this.ExpandCollection(collection: this.ListenerChannels);
            else
                this.CollapseExpandCollection(collection: this.ListenerChannels);
                // With no braces, this loop runs after either branch and refreshes each
                // collapsable listener channel.
                foreach (CollapsableChannel collapsableChannel in this.ListenerChannels.OfType<CollapsableChannel>()) collapsableChannel.TriggerRefreshDataState();
            if (this.CollapseAllChannels)
                this.ExpandCollection(collection: this.TalkerChannels);
            else
                this.CollapseExpandCollection(collection: this.TalkerChannels);
               // The depth-first walk runs only when collapsing. Children are pushed even when
               // their parent is already collapsed, so expanded items nested under it still get
               // collapsed.
               Stack<CollapsableItem> stack = new();
            foreach (CollapsableItem talkerChannel in this.TalkerChannels.OfType<CollapsableItem>()) stack.Push(item: talkerChannel);
            while (!this.CollapseAllChannels && stack.Count > 0)
            {
                CollapsableItem item = stack.Pop();
                if (item.IsExpanded)
                    item.ToggleExpandedCommand.ExecuteAsync(parameter: null);
                foreach (CollapsableItem child in item.Children.OfType<CollapsableItem>())
                    stack.Push(item: child);
            }

            // Example: a flag that starts false collapses the channels, becomes true and reports
            // CollapseChannel.
            this.CollapseAllChannels = !this.CollapseAllChannels;
            this._analyticsService.ReportCBRCustomUsageSummary(customUsageType:
                this.CollapseAllChannels ? CustomUsageType.CollapseChannel : CustomUsageType.ExpandChannel);
        }
        #endregion Private Methods
    }
}
