/*
 * Builds navigation requests to the overview, devices and network tabs, to talker or listener
 * streams and their channels by index, to a talker connection, or to a given tab. The network tab
 * target defaults to no interface.
 */
using Model.Controller;
using Model.StreamConnections;

namespace ViewModels.Navigation;

public interface INavigationRequestFactory
{
   NavigationRequest ToOverview();
   NavigationRequest ToDevicesTab();
   NavigationRequest ToNetworkTab(NetworkTabInterface networkTabInterface = NetworkTabInterface.None);

   NavigationRequest ToTalkerStream(TalkerStreamId talkerStreamId);
   NavigationRequest ToListenerStream(ListenerStreamId listenerStreamId);
   NavigationRequest ToTalkerChannel(TalkerStreamId talkerStreamId, uint channelIndex);
   NavigationRequest ToListenerChannel(ListenerStreamId listenerStreamId, uint channelIndex);

   NavigationRequest ToTalkerConnection(StreamConnectionId connectionId);

   NavigationRequest ToExplicitTab(IAppTab tab);
}
