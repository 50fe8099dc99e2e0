/*
 * Builds a controller attached to no network: it passes null to the base constructor, and its
 * BuildController override creates the controller from the interface id and program id alone. The
 * virtual controller and entity model arguments are left unused.
 */
using ControllerServiceModel.Datastore;

namespace DrasaZa
{
    public class LaOfflineController : LaController
    {
        public LaOfflineController(ushort progId, ControllerServiceModel.IVirtualControllerInterfaceDelegate virtualControllerInterfaceDelegate, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
            : base(progId, null, virtualControllerInterfaceDelegate, featureFlagsService)
        {
        }

        /// <summary>A controller on no network: it holds the virtual entities only.</summary>
        protected override la.avdecc.controller.Controller? BuildController(string interfaceId, LaVirtualControllerInterface virtualController, ref la.avdecc.entity.model.EntityTree model)
        {
            return la.avdecc.controller.Controller.create(interfaceId, _progId);
        }
    }
}
