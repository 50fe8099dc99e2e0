using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerService;
using ControllerServiceModel.ManagedEntities;
using la.atdeccAutomation.AutomationController;
using la.avdecc;
using la.avdecc.ExecutorManager;
using DrasaZa.json;
using la.atdeccAutomation.AutomationController.ClientAutomation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static ControllerServiceModel.ControllerProperties;
using static ControllerServiceModel.Datastore.Model.AvdeccConnection;

namespace DrasaZa
{
	public abstract partial class LaController : Observer, IOnlineStatus, ILaController, IDisposable
	{
		#region ISubject implementation - Begin
		event EventHandler<OnlineStatusChangedEventArgs> IOnlineStatus.OnlineStatusChanged
		{
			add
			{
				EventHandler<OnlineStatusChangedEventArgs>? handler;
				EventHandler<OnlineStatusChangedEventArgs>? changedHandler;
				handler = acf;
				do
				{
					changedHandler = handler;
					handler = Interlocked.CompareExchange(ref acf, (EventHandler<OnlineStatusChangedEventArgs>?)Delegate.Combine(changedHandler, value), changedHandler);
				} while (handler != changedHandler);
			}
			remove
			{
				EventHandler<OnlineStatusChangedEventArgs>? handler;
				EventHandler<OnlineStatusChangedEventArgs>? changedHandler;
				handler = acf;
				do
				{
					changedHandler = handler;
					handler = Interlocked.CompareExchange(ref acf, (EventHandler<OnlineStatusChangedEventArgs>?)Delegate.Remove(changedHandler, value), changedHandler);
				} while (handler != changedHandler);
			}
		}
		#endregion ISubject implementation - End
		protected void DestroyExecutor()
		{
			ExecutorManager.getInstance().unregisterExecutor(_executorName!);
			_executor?.Dispose();
			_executor = null;
		}

		protected void CreateExecutor(string threadName)
		{
			_executor = ExecutorManager.getInstance().registerExecutor(_executorName, ExecutorWithDispatchQueue.create(threadName));
		}

		protected LaController(ITransportLayerAdapter transportLayerAdapter, IFeatureFlagsService featureFlagsService)
		{
			TransportLayerAdapter = transportLayerAdapter;
			_featureFlagsService = featureFlagsService;
#if DEBUG
				System.Diagnostics.Debug.Indent();
				System.Diagnostics.Debug.WriteLine($"LaController::LaController()");
				System.Diagnostics.Debug.Unindent();
#endif
		}

		~LaController()
		{
#if DEBUG
			System.Diagnostics.Debug.Indent();
			System.Diagnostics.Debug.WriteLine($"LaController::~LaController()::Called");
			System.Diagnostics.Debug.Unindent();
#endif
			Dispose(false);
		}

		public override void update(ControllerSubject subject, ControllerNotificationCode notificationCode, UniqueIdentifier entityId, ulong valueOld, ulong valueNew)
		{
			var wasOnline = IsOnline;

			// forward command to superclass
			base.update(subject, notificationCode, entityId, valueOld, valueNew);

			var e = EntityId; // entity id may have been updated by the base class.
			try
			{
				switch (notificationCode)
				{
					#region Notification Codes

					case ControllerNotificationCode.ConnectionStatus:
					{
						var isOnline = IsOnline;
						if (isOnline != wasOnline)
							acf?.Invoke(this, new OnlineStatusChangedEventArgs { IsOnline = isOnline });
					}
					break;

					case ControllerNotificationCode.ControlledEntityOnline:
						// 12.2.2
						if (EntityModelIsMilan() && _controller!.CheckFeatureFlag(e, ControllerFeatureFlags.NeedsAdvertiseIfTalker))
						{
							var guard = _controller?.getControlledEntityGuard(new UniqueIdentifier(e));
							if (guard != null)
							{
								var entity = guard.getEntity();
								var isListener = entity.isTalker() == false && entity.isListener();
								var isTalker = entity.isTalker();

								var avbInfo = GetAvbInfo(ConfigurationIndex, e);
								if (avbInfo?.hasValue() == true && avbInfo.value().hasSupportsAdvertise())
								{
									if (avbInfo.value().getSupportsAdvertise())
									{
										// Check needed for LaGenericController, but does not hurt in other cases.
										if (isListener && GetSupportsAdvertiseAsListener())
											ControllerManager.Find().SetAvbInfoAdvertise(e, true);
										if (isTalker)
											ControllerManager.Find().SetAvbInfoAdvertise(e, true);
									}
								}
							}
						}
					break;

					case ControllerNotificationCode.TalkerStreamFormatChanged:
					{
						var guard = _controller!.getControlledEntityGuard(new UniqueIdentifier(EntityId));
						if (guard != null)
						{
							var streamIndex = (ushort)valueOld;
							var streamOutputNode = guard.getStreamOutputNode(guard.getCurrentConfigurationIndex(), streamIndex);
							var streamFormat = streamOutputNode.dynamicModel.streamFormat.getValue();
							ConnectionManager.ProcessTalkerStreamConnectionChange(new StreamIdentification { entityId = EntityId, streamIndex = streamIndex }, ConnectionStatusFromFormat(streamFormat));
						}
					}
					break;

					#endregion
				}
			}
			catch (Exception ex)
			{
				// Print the generic part of the exception. It may be thrown within the client controller prior to identifying the failure reason
				System.Diagnostics.Debug.WriteLine($"[LaController::update notificationCode:{notificationCode}] EXCEPTION :\n{ex.Message}");
			}
		}
		#region ILaController implementation - Begin
		public bool Reset()
		{
			var tcs = new TaskCompletionSource<bool>();
			var waitHandle = new ManualResetEvent(false);

			DispatchAsync(controller =>
			{
				controller?.stopEnumerationAndInfoRequests(); // we have to do this otherwise reset will fail.
				var result = controller?.reset() ?? false;
				tcs.TrySetResult(result);
				waitHandle.Set();
			});
			waitHandle.WaitOne(_waitTimeoutValueMS);

			return tcs.Task.IsCompleted && tcs.Task.Result;
		}

		public bool StartEnumerationAndInformationRequests()
		{
			bool result = false;
			var waitHandle = new ManualResetEvent(false);

			DispatchAsync(controller =>
			{
				result = controller?.startEnumerationAndInfoRequests() ?? false;
				waitHandle.Set();
			});

			waitHandle.WaitOne(_waitTimeoutValueMS);

			return result;
		}

		public bool StopEnumerationAndInformationRequests()
		{
			bool result = false;
			var waitHandle = new ManualResetEvent(false);

			DispatchAsync(controller =>
			{
				result = controller?.stopEnumerationAndInfoRequests() ?? false;
				waitHandle.Set();
			});

			waitHandle.WaitOne(_waitTimeoutValueMS);

			return result;
		}

		public Task UploadMemoryObject(ulong entityId, FirmwareUpgradeMemoryObject image, byte[] sha384Hash, IProgress<FirmwareUpgradeProgressData>progressReporter, CancellationToken cancellationToken)
		{
			if (_controller == null)
				return Task.CompletedTask;

			UniqueIdentifier controlledEntityId = new UniqueIdentifier(entityId);

			return System.Threading.Tasks.Task.Run(() =>
			{
				int attempts = 5;
				while (--attempts > 0)
				{
					var waitHandle = new ManualResetEvent(false);
					bool success = false;
					DispatchAsync(controller =>
					{
						success = controller?.startOperationMemoryObject(controlledEntityId, (ushort)1, (ushort)image.MemoryObjectType, (MemoryObjectOperationType)MemoryObjectOperationType.Store, (int)image.Contents?.Length, image.Contents!, "la.atdeccAutomation.AutomationController.FirmwareUpgrade") ?? false;
						if (progressReporter != null)
						{
							controller?.getOperationStatus(controlledEntityId, false);
						}
						waitHandle.Set();
					});
					var result = waitHandle.WaitOne(_waitTimeoutValueMS);
					if (result && success)
					{
						break;
					}
				}

				if (attempts > 0)
				{
					// we need to wait here until the operation is complete.
					var value = WaitUntilCountOrTimeout(controlledEntityId, 100, delegate(la.avdecc.entity.LocalEntity.AemMemoryObjectOperationStatusInfo status)
					{
						return status == la.avdecc.entity.LocalEntity.AemMemoryObjectOperationStatusInfo.OperationInProgress;
					});
					if (value == null || value == la.avdecc.entity.LocalEntity.AemMemoryObjectOperationStatusInfo.OperationInProgress)
					{
						// Timeout or still running,  do final status check before returning.
						var getOperationStatusWaitHandle = new ManualResetEvent(false);
						bool success = false;
						DispatchAsync(controller =>
						{
							success = controller?.getOperationStatus(controlledEntityId, false) ?? false;
							getOperationStatusWaitHandle.Set();
						});
						getOperationStatusWaitHandle.WaitOne(_waitTimeoutValueMS);
					}

					// make sure transfer is complete and we have a status.
					var value2 = WaitUntilCountOrTimeout(controlledEntityId, 1000, delegate(la.avdecc.entity.LocalEntity.AemMemoryObjectOperationStatusInfo status)
					{
						return false;
					});
				}
				else
				{
					throw new InvalidOperationException("Unable to start the memory object operation.");
				}
			});
		}

		public bool SendCompatiblity(bool doReply)
		{
			return DispatchAsync(controller =>
			{
				controller?.sendAdpCompatibility(doReply);
			});
		}

		public IEnumerable<IAvdeccConnection> UnbindAllStreams(ulong entityId, bool connectFastConnectToListener)
		{
			return UnbindAllStreams(_controller, entityId, connectFastConnectToListener);
		}

		public bool IsOnline => ControllerStatus == ControllerStatusEnum.Running;
		#endregion ILaController implementation - End

		#region Atomic operations - Begin
		private bool DispatchAsync(Action<la.avdecc.controller.Controller> dispatchableAction)
		{
			var controller = _controller;
			if (dispatchableAction != null && controller != null)
				return _executor?.dispatch(() => dispatchableAction(controller)) ?? false;
			return false;
		}
		#endregion Atomic operations - End

		protected override void Dispose(bool disposing)
		{
#if DEBUG
			// Use Debug.Indent to see if the method ends up being called from the GC.Collect or from the Application programmer
			System.Diagnostics.Debug.Indent();
			System.Diagnostics.Debug.WriteLine($"LaGenericController::Dispose({disposing})");
			System.Diagnostics.Debug.Unindent();
#endif
			// Ask the base class to cleanup whatever it has to cleanup first
			// and let's unregister this controller as well. Hopefully the destructor has been called and we won't receive
			// callbacks anymore, since we're going to cleanup the controller...
			{
#if DEBUG
				System.Diagnostics.Debug.Indent();
				System.Diagnostics.Debug.WriteLine($"LaController::Dispose::<base.Dispose()>()");
				System.Diagnostics.Debug.Unindent();
#endif
				base.Dispose(disposing);
			}

			{
				// notify listeners that this returns false...
				var handler = Interlocked.Exchange(ref acf, null);
				handler?.Invoke(this, new OnlineStatusChangedEventArgs { IsOnline = false });
			}

			{
#if DEBUG
				System.Diagnostics.Debug.Indent();
				System.Diagnostics.Debug.WriteLine($"LaController::Dispose::Dispose()");
				System.Diagnostics.Debug.Unindent();
#endif
				_controller?.Dispose();
				_controller = null;

				_virtualController?.Dispose();
				_virtualController = null;
			}

			{
#if DEBUG
				System.Diagnostics.Debug.Indent();
				System.Diagnostics.Debug.WriteLine($"LaController::Dispose::DestroyExecutorContext()");
				System.Diagnostics.Debug.Unindent();
#endif
				DestroyExecutor();
			}
		}

		private bool GetSupportsAdvertiseAsListener()
		{
			return _featureFlagsService?.CheckIsFeatureSupported(FeatureFlag.EnableSupportsAdvertiseAsListener) == true;
		}

		protected ulong ControllerEntityId
		{
			get
			{
				var controller = _controller;
				if (controller == null)
					return 0;
				return controller.getControllerEID().getValue();
			}
		}


		#region Milan 1.2 PAAD-AECP related - Begin

		protected void UnloadVirtualEntity(ulong entityId)
		{
			if (_controller == null)
				return;
			_controller.unloadVirtualEntity(new UniqueIdentifier(entityId));
		}

		protected ProtocolInterface.Type SupportedProtocolInterfaces => (ProtocolInterface.Type)_controller!.getControllerCapabilitiesForMVUModel();
		#endregion Milan 1.2 PAAD-AECP related - End

		#region Milan SRP Registration - Begin
		private IEnumerable<IAvdeccConnection>  UnbindAllStreams(la.avdecc.controller.Controller? controller, ulong entityIdValue, bool connectFastConnectToListener)
		{
			var connections = new System.Collections.Generic.List<System.Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>();

			var duration = TimeSpan.FromMilliseconds(250);
			Utils.WaitUntil(44u, 250, (i) =>
			{
				// Wait until the final message is submitted...
				System.Threading.Thread.Sleep(duration);

				return true;
			});

			var avdeccConnections = connections.Select(tuple => new AvdeccConnection(tuple.Item2, tuple.Item3));
			return avdeccConnections;
		}
		#endregion // Milan SRP Registration - End

		#region Misc - Begin

		private bool EntityModelIsMilan()
		{
			return true;
		}

		#endregion // Misc - End
	}
}
