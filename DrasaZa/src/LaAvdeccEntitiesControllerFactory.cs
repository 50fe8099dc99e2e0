/*
 * Builds AVDECC entities controllers by wrapping either a live Ethernet controller or an offline
 * one in LaAvdeccEntitiesController, giving each its own VirtualControllerInterfaceDelegate and
 * the shared feature flags service. Constructing the factory also registers a LaLogger with the
 * la.avdecc logger singleton, so bindings messages reach NLog from then on.
 */
using ControllerService;
using ControllerServiceModel;

namespace DrasaZa;

public class LaAvdeccEntitiesControllerFactory : IAvdeccEntitiesControllerFactory
{
    private readonly LaLogger _laLogger;
    private readonly IFeatureFlagsService _featureFlagsService;

    public LaAvdeccEntitiesControllerFactory(IFeatureFlagsService featureFlagsService)
    {
        _featureFlagsService = featureFlagsService;
        // What the bindings log goes to the program's log.
        _laLogger = new LaLogger();
        la.avdecc.logger.Logger.getInstance().registerObserver(_laLogger);
    }

    /// <summary>
    /// A controller on the given interface; the offline one is forced onto
    /// ControllerInterface.Offline.
    /// </summary>
    public IAvdeccEntitiesController CreateAvdeccEntitiesController(ushort progId, ControllerInterface controllerInterface)
        => new LaAvdeccEntitiesController(new LaEthController(progId, new VirtualControllerInterfaceDelegate(), _featureFlagsService), controllerInterface, _featureFlagsService);

    /// <summary>
    /// This uses the same wiring as the live path, but the interface is fixed, so callers pass only
    /// progId.
    /// </summary>
    public IAvdeccEntitiesController CreateOfflineAvdeccEntitiesController(ushort progId)
        => new LaAvdeccEntitiesController(new LaOfflineController(progId, new VirtualControllerInterfaceDelegate(), _featureFlagsService), ControllerInterface.Offline, _featureFlagsService);

    public IAutomationLayer CreateAutomationLayer() => new LaAutomationLayer();
}
