/*
 * Sets up LaController for a controller on the Ethernet interface. Create passes the
 * AecpCommandTimeoutMs value seen from LaController, plus zero and an empty string for the
 * performed-commands log settings, to the private constructor. The private constructor hands the
 * remaining settings to the base constructor. The public constructor takes a virtual-interface
 * delegate and feature flags instead. BuildController creates the bindings controller from the
 * interface id, _progId and EntityStrings alone.
 */
using ControllerServiceModel;
using la.avdecc;

namespace DrasaZa;

public class LaEthController : LaController
{
    private readonly uint AVAILABLE_DURATION;

    public static LaEthController Create(string? interfaceId, uint protocolVersion, string debugName, la.avdecc.EntityCapabilities entityCapabilities, 
        uint controllerCapabilities, DeviceCapabilities[] deviceCapabilityTypes, AemTypes aemTypes, ushort progId, 
        EntityStrings entityStrings, byte nrOfIdleRetries)
    {
        return new LaEthController(interfaceId, protocolVersion, debugName, entityCapabilities, controllerCapabilities, deviceCapabilityTypes,
            aemTypes, AecpCommandTimeoutMs, progId, entityStrings, 0, "", nrOfIdleRetries);
    }

    /// <summary>
    /// Passes null as the base constructor's second argument; progId, the delegate and the feature
    /// flags come from the caller.
    /// </summary>
    public LaEthController(ushort progId, IVirtualControllerInterfaceDelegate virtualControllerInterfaceDelegate, IFeatureFlagsService featureFlagsService)
        : base(progId, null, virtualControllerInterfaceDelegate, featureFlagsService)
    {
    }

    /// <summary>A controller on the Ethernet interface; the bindings find no device there, only the virtual entities loaded into it.</summary>
    protected override la.avdecc.controller.Controller? BuildController(string interfaceId, LaVirtualControllerInterface virtualController, ref la.avdecc.entity.model.EntityTree model)
    {
        // The virtualController and model arguments are not used, so model is left unchanged for
        // the caller.
        return la.avdecc.controller.Controller.create(interfaceId, _progId, EntityStrings);
    }

    private LaEthController(string? interfaceId, uint protocolVersion, string debugName, EntityCapabilities entityCapabilities, 
        uint controllerCapabilities, DeviceCapabilities[] deviceCapabilityTypes, AemTypes aemTypes, uint aecpCommandTimeoutMs, 
        ushort progId, EntityStrings entityStrings, uint inflightPerformedCommandsLogWindowMs, string? performedCommandsLogOutputPath, 
        byte nrOfIdleRetries) 
        : base(interfaceId, protocolVersion, debugName, entityCapabilities, controllerCapabilities, deviceCapabilityTypes, aemTypes, 
              aecpCommandTimeoutMs, progId, entityStrings, nrOfIdleRetries)
    {
    }
}
