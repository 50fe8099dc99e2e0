/*
 * Routes virtual-entity loading to one of several inner controllers chosen by index, and disposes
 * all of them when this controller is disposed.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController
    {
        public VirtualEntityLoadResult LoadVirtualEntities(ushort controllerIndex, string parsedConfig, bool checkingMappingsOnStart)
        {
            // An index outside the controller list throws here, because nothing checks the bounds
            // first.
            return _controllers[controllerIndex].LoadVirtualEntities(parsedConfig, checkingMappingsOnStart);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Inner controllers are disposed only on explicit disposal, not when the finalizer
                // calls this with disposing false.
                _controllers.ForEach(x => x.Dispose());
            }

            base.Dispose(disposing);
            _disposed = true;
        }
    }
}
