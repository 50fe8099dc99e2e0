/*
 * Declares an abstract partial controller class that holds a logger, the observer list, the
 * controller, its virtual interface, executor details and an entity tree, and exposes an
 * online-status event. Derived classes decide how the controller is built through the abstract
 * BuildController.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using la.avdecc;
using la.avdecc.controller;
using static la.avdecc.ExecutorManager;
using la.avdecc.entity.model;

namespace DrasaZa
{
    //////////////////////////////////////////////////////////////////////////////////////////
    // LaController
    //////////////////////////////////////////////////////////////////////////////////////////

    public abstract partial class LaController : la.atdeccAutomation.AutomationController.Observer, IOnlineStatus, ILaController, IDisposable
    {
        
		//////////////////////////////////////////////////////////////////////////////////////////
		// Class
		//////////////////////////////////////////////////////////////////////////////////////////


		// Constants
		private const float _firmwareUpgradeProgressStep = 0.1f;
        /// <summary>
        /// The debugger check runs once when the type is initialised, giving 1000000 ms under a
        /// debugger and 25000 ms otherwise; attaching a debugger later does not change the value.
        /// </summary>
        private static readonly int _waitTimeoutValueMS = Debugger.IsAttached ? 1000000 : 25000;

		// Member variables
		private readonly NLog.Logger _logger;
        /// <summary>
        /// Only the list reference is readonly, so observers can still be added or removed.
        /// </summary>
        private readonly List<SafeControllerObserver> _controllerObservers;
        /// <summary>
        /// Nullable, so it stays null until a controller is built and assigned.
        /// </summary>
        private Controller? _controller;

        private LaVirtualControllerInterface? _virtualController;
        private readonly IVirtualControllerInterfaceDelegate _virtualControllerInterfaceDelegate;
        private readonly IFeatureFlagsService _featureFlagsService;

        /// <summary>
        /// Protected so that derived classes can read these values.
        /// </summary>
        protected readonly UInt16 _progId;
        protected string? _executorName;
        protected ExecutorWrapper? _executor;

        readonly EntitiesModelBuilderProvider _entitiesModelBuilderProvider;


        //////////////////////////////////////////////////////////////////////////////////////////
        // ILaController
        //////////////////////////////////////////////////////////////////////////////////////////

        #region ILaController

        private EntityTree? _controllerTree;
        /// <summary>
        /// Because the model is passed by ref, an implementation may replace the caller's tree, and
        /// the nullable return means callers must handle getting no controller.
        /// </summary>
        protected abstract Controller? BuildController(string interfaceId, LaVirtualControllerInterface virtualController, ref EntityTree model);

        #endregion // ILaController

        #region IOnlineStatus

        /// <summary>
        /// The event is null while nothing is subscribed, so raising it needs a null check such as
        /// ?.Invoke.
        /// </summary>
        public event EventHandler<ControllerService.OnlineStatusChangedEventArgs>? OnlineStatusChangedEventHandlers;

        #endregion // IOnlineStatus
    }
}
