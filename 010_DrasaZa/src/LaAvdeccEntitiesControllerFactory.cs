using ControllerService;
using ControllerServiceModel;

namespace DrasaZa;

public class LaAvdeccEntitiesControllerFactory : IAvdeccEntitiesControllerFactory
{
    private readonly LaLogger _laLogger;
    private readonly IFeatureFlagsService _featureFlagsService;

    /// <summary>
    /// A primaryErrorCode of 0 yields a controller on the given interface; any other code yields an
    /// offline controller forced onto ControllerInterface.Virtual, whatever interface was passed.
    /// </summary>
    public IAvdeccEntitiesController Create(ushort primaryErrorCode, ControllerInterface controllerInterface)
        => primaryErrorCode switch
        {
            0 => new LaAvdeccEntitiesController(new LaEthController(primaryErrorCode, new VirtualControllerInterfaceDelegate(), _featureFlagsService), controllerInterface, _featureFlagsService),
            _ => new LaAvdeccEntitiesController(new LaOfflineController(primaryErrorCode, new VirtualControllerInterfaceDelegate(), _featureFlagsService), ControllerInterface.Virtual, _featureFlagsService)
        };

    /// <summary>
    /// Each call returns a new LaAutomationLayer.
    /// </summary>
    public IAutomationLayer CreateAutomationLayer() => new LaAutomationLayer();
}
