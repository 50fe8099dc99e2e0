using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using la.atdeccAutomation;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity;
using la.avdecc.entity.model;
using NLog;
using System.Diagnostics.Contracts;

namespace DrasaZa;

public abstract partial class LaController : AutomationController.Observer, ControllerService.IOnlineStatus, ILaController, IDisposable
{
	#region Construction
	/// <param name="onlineStatusChangeNotifier">Optional control over executing OnlineStatusChangeCommands at a later data.  A null value defaults to instantaneously running the OnlineStatusChangeCommands</param>
	public LaController(
		ushort progId,
		ControllerObserver? controllerObserver,
		IVirtualControllerInterfaceDelegate virtualControllerInterfaceDelegate,
		IFeatureFlagsService featureFlagsService,
		IOnlineStatusChangeNotifier? onlineStatusChangeNotifier = null)
	{
		_logger = LogManager.GetCurrentClassLogger();
		// Observers are held wrapped, and registered with each controller this one builds.
		_controllerObservers = new List<SafeControllerObserver>();
		if (controllerObserver != null)
			_controllerObservers.Add(new SafeControllerObserver(controllerObserver));
		_entitiesModelBuilderProvider = new EntitiesModelBuilderProvider();
		_controllerObservers.Add(new SafeControllerObserver(_entitiesModelBuilderProvider));
		_featureFlagsService = featureFlagsService;
		_virtualControllerInterfaceDelegate = virtualControllerInterfaceDelegate;
		_progId = progId;
		// A null notifier falls back to the default, so the handler below never dereferences null.
		onlineStatusChangeNotifier ??= new DefaultOnlineStatusChangeNotifier();
		// Every OnlineStatusChange event is forwarded to the notifier, which decides when the
		// commands run.
		OnlineStatusChangedEventHandlers += (Sender, Args) => { onlineStatusChangeNotifier.NotifyOnlineStatusChanged(Args); };
	}
	#endregion

	#region Local methods
	private void CreateExecutor(string interfaceId)
	{
		// N.B. Initialize the static executor manager.  If the app crashes once in an executor callback, a new one will be instantiated.
		//
		//      The caveat is that all callbacks need to happen on the same thread.
		//		{@link ExecutorWrapper.create(ExecutorWrapper.Type.SerialPerDelegate, Executor, Executor)} for if the controller would prefer to try and execute
		//		endpoint to controller callbacks on an alternate serial thread to allow for muliple endpoints to callback on different threads.
		AssertExecutor(interfaceId);
	}

	private void AssertExecutor(string interfaceId)
	{
		// Registration is keyed by interface id. When an executor for this id is already
		// registered, nothing is done and _executorName stays unset, so DestroyExecutor will not
		// unregister an executor this instance did not create.
		if (!ExecutorManager.getInstance().isExecutorRegistered(interfaceId))
		{
			_executorName = interfaceId;
			// Registration runs on a thread-pool task and is waited on at once. Any exception from
			// it reaches the catch below wrapped in an AggregateException.
			Task executorTask = Task.Factory.StartNew(delegate
			{
				ExecutorManager.getInstance().registerExector(interfaceId, ExecutorWrapper.Type.SingleThread, ExecutorTaskScheduler.Get(interfaceId));
			});
			try
			{
				// Wait for above task to complete
				executorTask.Wait();
			}
			catch (Exception e)
			{
				_logger.Error($"Unable to register an executor for {_executorName}", e);

				// N.B. Unable to open executor
				throw new ApplicationException($"Unable to register an executor for {_executorName}", e);
			}
		}
	}

	private void DestroyExecutor()
	{
		// Nothing is done when no executor was registered by this instance (empty or null name).
		if (!string.IsNullOrEmpty(_executorName))
		{
			ExecutorManager.getInstance().unregisterExector(_executorName);
			// Clearing the name makes a second call a no-op instead of unregistering again.
			_executorName = "";
		}
	}
	#endregion
}
