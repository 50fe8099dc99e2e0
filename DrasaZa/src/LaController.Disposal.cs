/*
 * Releases the controller's resources in a fixed order: the main controller, then the virtual
 * controller, then the executor.
 */
using System;
using ControllerService;
using la.atdeccAutomation;
using la.avdecc.controller;


namespace DrasaZa
{
    public abstract partial class LaController : AutomationController.Observer, IOnlineStatus, ILaController, IDisposable
    {
        public void Dispose()
        {
            _controller?.Dispose();
            // Clearing the field makes a repeated Dispose call skip disposing it again.
            _controller = null;

            if (_virtualController != null)
            {
                _virtualController.Dispose();
                _virtualController = null;
            }

            DestroyExecutor();
        }
    }
}
