/*
 * Builds connection-status view models for one device, a set of input streams or a set of input
 * clusters. Each view model gets the localization service plus the service that supplies its
 * connection data. The services come from the constructor and are shared by every view model
 * created, and each Create call returns a new instance. Device and stream view models get the
 * redundant connections service, while cluster view models get the channel-based routing service
 * instead.
 */
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Controls.Factories;

public class ConnectionsStatusViewModelFactory : IConnectionsStatusViewModelFactory
{
    private readonly ILocalizationService _localizationService;
    private readonly IRedundantConnectionsService _redundantConnectionsService;
    private readonly IChannelBasedRoutingService _channelBasedRoutingService;

    public ConnectionsStatusViewModelFactory(ILocalizationService localizationService, IRedundantConnectionsService redundantConnectionsService,
        IChannelBasedRoutingService channelBasedRoutingService)
    {
        _localizationService = localizationService;
        _redundantConnectionsService = redundantConnectionsService;
        _channelBasedRoutingService = channelBasedRoutingService;
    }

    public DeviceConnectionStatusViewModel CreateForDevice(ObservableDevice observableDevice)
    {
        // A null argument throws ArgumentNullException here, before any view model is built.
        ArgumentNullException.ThrowIfNull(observableDevice);

        return new DeviceConnectionStatusViewModel(
            _localizationService,
            observableDevice,
            _redundantConnectionsService
            );
    }

    public StreamsConnectionStatusViewModel CreateForStreams(IEnumerable<ObservableInputStream> observableInputStreams)
    {
        ArgumentNullException.ThrowIfNull(observableInputStreams);
        
        return new StreamsConnectionStatusViewModel(
            _localizationService,
            observableInputStreams,
            _redundantConnectionsService
            );
    }

    public ChannelsConnectionStatusViewModel CreateForClusters(IEnumerable<ObservableInputCluster> observableInputClusters)
    {
        ArgumentNullException.ThrowIfNull(observableInputClusters);
        
        return new ChannelsConnectionStatusViewModel(
            _localizationService,
            observableInputClusters,
            _channelBasedRoutingService
        );
    }
}
