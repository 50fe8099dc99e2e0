using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Controls.Factories;

/// <summary>
/// Builds connection-status view models; each overload hands its argument on with the injected
/// services, and the channel overload uses the channel routing service in place of the redundant
/// connections service.
/// </summary>
public class ConnectionsStatusViewModelFactory : IConnectionsStatusViewModelFactory
{
    private readonly ILocalizationService _localizationService;
    private readonly IRedundantConnectionsService _redundantConnectionsService;
    private readonly IChannelBasedRoutingService _channelBasedRoutingService;

    public IDeviceConnectionStatusViewModel Create(ObservableDevice observableDevice)
    {
        // Fails before any view model is built, so a null device never reaches the view model
        // constructor.
        Ensure.NotNull(observableDevice, nameof(observableDevice));

        return new DeviceConnectionStatusViewModel(
            observableDevice,
            _redundantConnectionsService,
            _localizationService
            );
    }

    public IStreamsConnectionStatusViewModel Create(IEnumerable<ObservableInputStream> observableInputStreams)
    {
        // Only the sequence reference is checked; null items inside it are passed through.
        Ensure.NotNull(observableInputStreams, nameof(observableInputStreams));
        
        return new StreamsConnectionStatusViewModel(
            observableInputStreams,
            _redundantConnectionsService,
            _localizationService
            );
    }

    public IChannelsConnectionStatusViewModel Create(IEnumerable<ObservableInputCluster> observableInputClusters)
    {
        Ensure.NotNull(observableInputClusters, nameof(observableInputClusters));
        
        return new ChannelsConnectionStatusViewModel(
            observableInputClusters,
            _channelBasedRoutingService,
            _localizationService
        );
    }
}
