/*
 * Keeps a virtual-controller delegate given at construction, and a controller entity ID that
 * callers set and read back.
 */
using la.avdecc.controller;
using la.avdecc.entity.controller;

namespace DrasaZa
{
    public class LaVirtualControllerInterface : Interface
    {
        private readonly ControllerServiceModel.IVirtualControllerInterfaceDelegate _virtualControllerInterfaceDelegate;
        /// <summary>
        /// Until a caller assigns ControllerEID, it holds the library's null identifier.
        /// </summary>
        private la.avdecc.UniqueIdentifier _controllerEid = la.avdecc.UniqueIdentifier.getNullUniqueIdentifier();

        public LaVirtualControllerInterface(ControllerServiceModel.IVirtualControllerInterfaceDelegate virtualControllerInterfaceDelegate)
        {
            // The delegate is stored as given, with no null check, and cannot be replaced
            // afterwards.
            _virtualControllerInterfaceDelegate = virtualControllerInterfaceDelegate;
        }

        // pseudo controller EID, then observers can use this ID as pseudo entity ID
        public la.avdecc.UniqueIdentifier ControllerEID
        {
            set => _controllerEid = value;

            get => _controllerEid;
        }
    }
}
