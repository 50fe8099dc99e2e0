/*
 * Maps between navigation places, tab view models, tab view-model interface types and analytics
 * values, split into small step methods that each do one test or one assignment. A step never
 * calls another step; it writes the number of the following step into nextState, or, once the
 * answer is ready, sets resultState and returns the value, while every routing-only step returns
 * default. Values built up along the way, the chosen place or type, live in ref parameters shared
 * by the steps of one run, so those locals must persist between steps and be read only after a
 * returning step runs. The flows visible here are place from a tab, interface type from a place,
 * place from a view mode and requested place, and analytics from a place or a tab.
 */
using System;
using System.Runtime.CompilerServices;
using Model.Analytics;
using ViewModels.ChannelBasedRouting;
using ViewModels.Devices;
using ViewModels.Network;
using ViewModels.Overview;
using ViewModels.Routing;
using ViewModels.Services.Interfaces;

namespace ViewModels.Navigation
{
    public static partial class ApplicationPlaceUtils
    {
        /// <summary>
        /// Static array of native-sized integers held by the class; it has no initializer here, so
        /// it stays null until something assigns it.
        /// </summary>
        private static nint[] stateHandlers;

        /// <summary>
        /// Type flow: stores the devices tab interface in type and moves to 21, the follow-up state
        /// that every Set...Type step shares, so all matched places converge on one exit.
        /// </summary>
        private static Type SetDevicesTabType(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            Type devicesType = typeof(IDevicesMainTabViewModel);
            type = devicesType;
            nextState = 21;
            return default;
        }
        /// <summary>
        /// Tab flow: stores RoutingTab as the result place and moves to 12, the follow-up state
        /// that every Set...FromTab step uses.
        /// </summary>
        private static ApplicationPlace SetRoutingTabFromTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            ApplicationPlace routingTab = ApplicationPlace.RoutingTab;
            place = routingTab;
            nextState = 12;
            return default;
        }
        /// <summary>
        /// Type flow: stores the overview tab interface and joins the shared follow-up state 21.
        /// </summary>
        private static Type SetOverviewTabType(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            Type overviewType = typeof(IOverviewMainTabViewModel);
            type = overviewType;
            nextState = 21;
            return default;
        }
        /// <summary>
        /// Changes no place and moves to 53, a different state from the 54 that all channels-mode
        /// setters use, so this path stays apart from theirs.
        /// </summary>
        private static ApplicationPlace GoToChannelsModeDefault(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            nextState = 53;
            return default;
        }
        /// <summary>
        /// Channels-mode setter: records ChannelBasedRoutingTab and, like every setter of this
        /// mode, continues at 54.
        /// </summary>
        private static ApplicationPlace SetChannelBasedRoutingTabInChannelsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace channelBasedRoutingTab = ApplicationPlace.ChannelBasedRoutingTab;
            place = channelBasedRoutingTab;
            nextState = 54;
            return default;
        }
        /// <summary>
        /// Ends a request lookup by handing back whatever place earlier steps stored, with
        /// resultState 0; if no setter ran, place still holds the value the caller passed in by
        /// ref.
        /// </summary>
        private static ApplicationPlace ReturnPlaceFromRequest(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace result = place;
            resultState = 0;
            return result;
        }
        /// <summary>
        /// First split of the request flow: the Channels view mode continues at 46, and any other
        /// mode, including values outside the enum, continues at 55.
        /// </summary>
        private static ApplicationPlace SelectViewModeBranch(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            nextState = (viewMode == AppViewMode.Channels) ? 46 : 55;
            return default;
        }
        /// <summary>
        /// Channels-mode setter for ChannelBasedRoutingTabTalkers; joins the shared state 54.
        /// </summary>
        private static ApplicationPlace SetChannelBasedRoutingTabTalkersInChannelsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace channelBasedRoutingTabTalkers = ApplicationPlace.ChannelBasedRoutingTabTalkers;
            place = channelBasedRoutingTabTalkers;
            nextState = 54;
            return default;
        }
        /// <summary>
        /// Moves to 43 without touching place, one below the 44 that every tabs-mode setter uses,
        /// so this path does not join theirs.
        /// </summary>
        private static ApplicationPlace GoToTabsModeDefault(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            nextState = 43;
            return default;
        }
        /// <summary>
        /// Finishes in a single step: converts the place through its ToAnalytics extension and sets
        /// resultState 0, with no routing states involved.
        /// </summary>
        private static ApplicationPlaceAnalytics ToAnalyticsFromPlace(ref int nextState, ref int resultState, ref int unusedState, ApplicationPlace place)
        {
            ApplicationPlace applicationPlace = place;
            resultState = 0;
            return applicationPlace.ToAnalytics();
        }
        /// <summary>
        /// Jump table for the type flow: enum values 0 to 10 map one for one onto states 22 to 32,
        /// and anything else, negative or above 10, maps to 33. For example, a place with value 4
        /// goes to 26, and a value of 15 goes to 33.
        /// </summary>
        private static Type SelectTypeBranch(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            int index = (int)place;
            nextState = ((index >= 0 && index <= 10) ? index : 11) + 22;
            return default;
        }
        /// <summary>
        /// Type flow: stores the network tab interface and joins state 21.
        /// </summary>
        private static Type SetNetworkTabType(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            Type networkType = typeof(INetworkMainTabViewModel);
            type = networkType;
            nextState = 21;
            return default;
        }
        /// <summary>
        /// Leaves type as it is and moves to 20 instead of the 21 used by the setters.
        /// </summary>
        private static Type GoToTypeDefault(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            nextState = 20;
            return default;
        }
        /// <summary>
        /// Tab flow: records OverviewTab and joins the shared state 12.
        /// </summary>
        private static ApplicationPlace SetOverviewTabFromTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            ApplicationPlace overviewTab = ApplicationPlace.OverviewTab;
            place = overviewTab;
            nextState = 12;
            return default;
        }
        /// <summary>
        /// Network interface test: a match moves to 9, a miss to 4. Across the five Check steps
        /// matches go to states 6 through 10 and misses to 1 through 5.
        /// </summary>
        private static ApplicationPlace CheckNetworkTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            nextState = ((tab is INetworkMainTabViewModel) ? 9 : 4);
            return default;
        }
        /// <summary>
        /// Written with a negated test but with the same shape as the other checks: a devices tab
        /// goes to 8, anything else to 3. A null tab fails every is test, so it only ever takes the
        /// miss branches.
        /// </summary>
        private static ApplicationPlace CheckDevicesTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            nextState = ((!(tab is IDevicesMainTabViewModel)) ? 3 : 8);
            return default;
        }
        /// <summary>
        /// Tabs-mode setters all converge on 44 and channels-mode ones on 54; DevicesTab is set by
        /// a step of each mode, so the same place can come out of either.
        /// </summary>
        private static ApplicationPlace SetDevicesTabInTabsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace devicesTab = ApplicationPlace.DevicesTab;
            place = devicesTab;
            nextState = 44;
            return default;
        }
        /// <summary>
        /// Finishes the tab flow with the stored place but writes 13 into resultState, where every
        /// other returning step here writes 0.
        /// </summary>
        private static ApplicationPlace ReturnPlaceFromTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            ApplicationPlace result = place;
            resultState = 13;
            return result;
        }
        /// <summary>
        /// Tabs-mode setter for RoutingTabListeners; joins the shared state 44.
        /// </summary>
        private static ApplicationPlace SetRoutingTabListenersInTabsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace routingTabListeners = ApplicationPlace.RoutingTabListeners;
            place = routingTabListeners;
            nextState = 44;
            return default;
        }
        /// <summary>
        /// Overview interface test: a match moves to 6, a miss to 1.
        /// </summary>
        private static ApplicationPlace CheckOverviewTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            nextState = ((tab is IOverviewMainTabViewModel) ? 6 : 1);
            return default;
        }
        /// <summary>
        /// Channels-mode setter for DevicesTab; joins 54 like the other channels-mode setters.
        /// </summary>
        private static ApplicationPlace SetDevicesTabInChannelsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace devicesTab = ApplicationPlace.DevicesTab;
            place = devicesTab;
            nextState = 54;
            return default;
        }
        /// <summary>
        /// Tabs-mode setter for NetworkTab; joins 44.
        /// </summary>
        private static ApplicationPlace SetNetworkTabInTabsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace networkTab = ApplicationPlace.NetworkTab;
            place = networkTab;
            nextState = 44;
            return default;
        }
        /// <summary>
        /// Returns the type a setter stored in the shared ref and sets resultState 0.
        /// </summary>
        private static Type ReturnType(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            Type result = type;
            resultState = 0;
            return result;
        }
        /// <summary>
        /// Second jump table on the requested place: values 0 to 7 map to states 65 to 72, and any
        /// other value maps to 73. A request with value 2 goes to 67. This range starts right after
        /// the first table's 56 to 64, so the two tables never share a state.
        /// </summary>
        private static ApplicationPlace SelectSecondRequestedPlaceBranch(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            int index = (int)requestedPlace;
            nextState = ((index >= 0 && index <= 7) ? index : 8) + 65;
            return default;
        }
        /// <summary>
        /// Channels-mode setter for ChannelBasedRoutingTabListeners; joins 54.
        /// </summary>
        private static ApplicationPlace SetChannelBasedRoutingTabListenersInChannelsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace channelBasedRoutingTabListeners = ApplicationPlace.ChannelBasedRoutingTabListeners;
            place = channelBasedRoutingTabListeners;
            nextState = 54;
            return default;
        }
        /// <summary>
        /// Type flow: stores the channel-based routing tab interface and joins state 21.
        /// </summary>
        private static Type SetChannelBasedRoutingTabType(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            Type channelBasedRoutingType = typeof(IChannelBasedRoutingMainTabViewModel);
            type = channelBasedRoutingType;
            nextState = 21;
            return default;
        }
        /// <summary>
        /// Tabs-mode setter for RoutingTab; joins 44.
        /// </summary>
        private static ApplicationPlace SetRoutingTabInTabsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace routingTab = ApplicationPlace.RoutingTab;
            place = routingTab;
            nextState = 44;
            return default;
        }
        /// <summary>
        /// First jump table on the requested place: values 0 to 7 map to states 56 to 63, and
        /// anything else to 64. For example, value 7 goes to 63, and value -1 fails the lower bound
        /// and goes to 64.
        /// </summary>
        private static ApplicationPlace SelectFirstRequestedPlaceBranch(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            int index = (int)requestedPlace;
            nextState = ((index >= 0 && index <= 7) ? index : 8) + 56;
            return default;
        }
        /// <summary>
        /// Type flow: stores the routing tab interface and joins state 21.
        /// </summary>
        private static Type SetRoutingTabType(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            Type routingType = typeof(IRoutingMainTabViewModel);
            type = routingType;
            nextState = 21;
            return default;
        }
        /// <summary>
        /// Channels-mode setter for NetworkTab; joins 54.
        /// </summary>
        private static ApplicationPlace SetNetworkTabInChannelsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace networkTab = ApplicationPlace.NetworkTab;
            place = networkTab;
            nextState = 54;
            return default;
        }
        /// <summary>
        /// Tabs-mode setter for RoutingTabTalkers; joins 44.
        /// </summary>
        private static ApplicationPlace SetRoutingTabTalkersInTabsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace routingTabTalkers = ApplicationPlace.RoutingTabTalkers;
            place = routingTabTalkers;
            nextState = 44;
            return default;
        }
        /// <summary>
        /// Chains the tab lookup into the place-to-analytics conversion in one step, so whatever
        /// FromTab returns for a given tab, including one matching no known interface, is what gets
        /// converted; resultState is set to 0.
        /// </summary>
        private static ApplicationPlaceAnalytics ToAnalyticsFromTab(ref int nextState, ref int resultState, ref int unusedState, IAppTab tab)
        {
            ApplicationPlaceAnalytics result = ToAnalytics(FromTab(tab));
            resultState = 0;
            return result;
        }
        /// <summary>
        /// Behaves the same as ReturnPlaceFromRequest: returns the stored place and sets
        /// resultState 0.
        /// </summary>
        private static ApplicationPlace ReturnPlaceFromRequestInTabsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace result = place;
            resultState = 0;
            return result;
        }
        /// <summary>
        /// Tabs-mode setter for OverviewTab; joins 44.
        /// </summary>
        private static ApplicationPlace SetOverviewTabInTabsMode(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            ApplicationPlace overviewTab = ApplicationPlace.OverviewTab;
            place = overviewTab;
            nextState = 44;
            return default;
        }
        /// <summary>
        /// Tab flow: records ChannelBasedRoutingTab and joins the shared state 12.
        /// </summary>
        private static ApplicationPlace SetChannelBasedRoutingTabFromTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            ApplicationPlace channelBasedRoutingTab = ApplicationPlace.ChannelBasedRoutingTab;
            place = channelBasedRoutingTab;
            nextState = 12;
            return default;
        }
        /// <summary>
        /// Routing interface test: a match moves to 7, a miss to 2.
        /// </summary>
        private static ApplicationPlace CheckRoutingTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            nextState = ((tab is IRoutingMainTabViewModel) ? 7 : 2);
            return default;
        }
        /// <summary>
        /// Leaves place unchanged and moves to 11, one below the 12 that every Set...FromTab step
        /// uses.
        /// </summary>
        private static ApplicationPlace GoToTabDefault(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            nextState = 11;
            return default;
        }
        /// <summary>
        /// Tab flow: records DevicesTab and joins 12.
        /// </summary>
        private static ApplicationPlace SetDevicesTabFromTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            ApplicationPlace devicesTab = ApplicationPlace.DevicesTab;
            place = devicesTab;
            nextState = 12;
            return default;
        }
        /// <summary>
        /// Tab flow: records NetworkTab and joins 12.
        /// </summary>
        private static ApplicationPlace SetNetworkTabFromTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            ApplicationPlace networkTab = ApplicationPlace.NetworkTab;
            place = networkTab;
            nextState = 12;
            return default;
        }
        /// <summary>
        /// Clears the ref type as well as returning null, so anything reading type after the run
        /// also sees null; resultState is set to 0.
        /// </summary>
        private static Type ReturnNullType(ref int nextState, ref int resultState, ref int unusedState, ref Type type, ApplicationPlace place)
        {
            Type result = type = null;
            resultState = 0;
            return result;
        }
        /// <summary>
        /// Channel-based routing interface test: a match moves to 10, a miss to 5.
        /// </summary>
        private static ApplicationPlace CheckChannelBasedRoutingTab(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, IAppTab tab)
        {
            nextState = ((tab is IChannelBasedRoutingMainTabViewModel) ? 10 : 5);
            return default;
        }
        /// <summary>
        /// Tests against Matrix rather than the Channels value used by SelectViewModeBranch: Matrix
        /// moves to 35, any other mode to 45.
        /// </summary>
        private static ApplicationPlace SelectTabsModeBranch(ref int nextState, ref int resultState, ref int unusedState, ref ApplicationPlace place, ref DefaultInterpolatedStringHandler messageHandler, ref object boxedValue, ref DefaultInterpolatedStringHandler secondMessageHandler, ref DefaultInterpolatedStringHandler thirdMessageHandler, AppViewMode viewMode, NavigationRequest.AbstractPlace requestedPlace)
        {
            nextState = ((viewMode == AppViewMode.Matrix) ? 35 : 45);
            return default;
        }

    }
}
