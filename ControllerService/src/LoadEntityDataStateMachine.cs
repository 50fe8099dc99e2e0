/*
 * Loads a preloaded configuration onto an AVDECC entity by moving each entity id through a series
 * of LoadEntityState values. A request stores the data and sets the state to ConfigurationCleared.
 * ProcessNextStep then pushes the configuration, waits up to ten seconds for the entity, and marks
 * it Applied, calling itself again after each state change. Three concurrent dictionaries keyed by
 * entity id carry the shared state: the stored configuration, the current state and the
 * cancellation source of a pending wait. CancelSetConfigurationIfApplicabale ends that wait early,
 * and ContinueProcessingAsync finishes by setting stereo pairs or activating the entity.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using Sentry;
using Sentry.Protocol;

namespace ControllerService;

public partial class LoadEntityDataStateMachine : IPendingOperationDataStore
{
	private bool _processing;

	private static readonly Logger _logger;

	private readonly IRedundantAvdeccEntitiesController _controller;

	/// <summary>
	/// Configuration last stored for each entity id; the apply steps and the connection comparisons
	/// read it.
	/// </summary>
	private readonly ConcurrentDictionary<ulong, PreloadedEntityData> _configurations;

	/// <summary>
	/// Current step for each entity id; ProcessNextStep branches on it and most steps overwrite it
	/// before re-entering.
	/// </summary>
	private readonly ConcurrentDictionary<ulong, LoadEntityState> _state;

	/// <summary>
	/// Cancellation source for the ten-second wait in the ConfigurationSet or Disabling step; an
	/// entry exists only while such a wait is registered for that id.
	/// </summary>
	private readonly ConcurrentDictionary<ulong, CancellationTokenSource> _setConfigurationTimeoutCTS;

	public event EventHandler<PendingOperationStateChangeEvent>? PendingOperationStateChangedEvent;

	public bool Processing
	{
		get
		{
			return _processing;
		}
		set
		{
			if (_processing != value)
			{
				_processing = value;
			}
		}
	}

	private void SetState(ulong entityId, LoadEntityState state)
	{
		_state[entityId] = state;
	}

	/// <summary>
	/// Replaces any earlier configuration for the same id and resets its state to Pending.
	/// </summary>
	private void StoreConfiguration(ulong entityId, PreloadedEntityData configuration)
	{
		_configurations[entityId] = configuration;
		_state[entityId] = LoadEntityState.Pending;
	}

	/// <summary>
	/// Does nothing unless a wait token is registered for the entity. Otherwise it claims the token
	/// and acts on the current state: ConfigurationSet may reapply the configuration, Disabling
	/// disables and reactivates, and any other state only cancels the wait.
	/// </summary>
	private async void CancelSetConfigurationIfApplicabale(IAvdeccEntity entity)
	{
		ulong entityId = entity.EntityId;
		if (!_setConfigurationTimeoutCTS.TryGetValue(entityId, out var value))
		{
			return;
		}
		CancellationTokenSource? tokenSource = value;
		if (tokenSource == null)
		{
			return;
		}
		// Removing the entry here makes the waiting step's own TryRemove a no-op and stops a
		// second call from cancelling the token again.
		_setConfigurationTimeoutCTS.TryRemove(entityId, out tokenSource);
		if (tokenSource == null || !_state.TryGetValue(entityId, out var value2))
		{
			return;
		}
		switch (value2)
		{
		// The configuration is reapplied unless the live speaker-configurable connection matches
		// the stored one. If either connection cannot be found, hasChanged stays true and the
		// configuration is applied again.
		case LoadEntityState.ConfigurationSet:
			try
			{
				_logger.Debug($"Cancel 'wait for entity to switch ot {_configurations[entityId].Configuration.ControllerServiceState} or 'idle'.");
				tokenSource.Cancel();
				tokenSource.Dispose();
				bool hasChanged = true;
				if (_configurations.TryGetValue(entityId, out var value3) && value3.EntityConfiguration != null && value3.EntityConfiguration.Connections != null)
				{
					// Expands each acquired entity into one connection per connected listener
					// stream, then takes this entity's first SpeakerConfigurable one.
					AvdeccConnection avdeccConnection = (await _controller.EntitiesController.GetAcquiredEntitiesAsync(CancellationToken.None)).Select((IAvdeccEntity x) => new AvdeccConnection(x, x.ListenerStreams.Where((IAvdeccStream x) => x.IsConnected))).SelectMany((AvdeccConnection x) => x.Streams.Select((IAvdeccStream y) => new AvdeccConnection(x.Entity, y))).FirstOrDefault((AvdeccConnection x) => x.Entity.EntityId == entityId && x.Stream?.Descriptor.StreamType == StreamType.SpeakerConfigurable);
					if (avdeccConnection != null)
					{
						AvdeccConnection avdeccConnection2 = value3.EntityConfiguration.Connections.FirstOrDefault((AvdeccConnection x) => x.Stream?.Descriptor.StreamType == StreamType.SpeakerConfigurable);
						if (avdeccConnection2 != null)
						{
							hasChanged = !avdeccConnection.Compare(avdeccConnection2);
						}
					}
				}
				if (hasChanged)
				{
					await _controller.ApplyConfigurationToEntitiesAsync(new Dictionary<ulong, PreloadedEntityData> { { entityId, _configurations[entityId] } }, applyConnections: true);
				}
			}
			catch
			{
				// A failure in either branch disables the controller service and leaves the state
				// at ConfigurationCleared without calling ProcessNextStep, so loading does not
				// restart from here.
				await _controller.SetControllerServiceStateAsync(entityId, ControllerServiceState.Disabled, null);
				SetState(entityId, LoadEntityState.ConfigurationCleared);
			}
			break;
		case LoadEntityState.Disabling:
			try
			{
				_logger.Debug($"Cancel 'wait for entity to switch ot {ControllerServiceState.Disabled} or 'idle'.");
				tokenSource.Cancel();
				tokenSource.Dispose();
				await _controller.SetControllerServiceStateAsync(entityId, ControllerServiceState.Disabled, null);
				await _controller.ActivateEntityAsync(entityId);
				SetState(entityId, LoadEntityState.Applied);
			}
			catch
			{
				await _controller.SetControllerServiceStateAsync(entityId, ControllerServiceState.Disabled, null);
				SetState(entityId, LoadEntityState.ConfigurationCleared);
			}
			break;
		// For any other state the wait is only cancelled, and the state is left unchanged.
		default:
			tokenSource.Cancel();
			tokenSource.Dispose();
			break;
		}
	}

	/// <summary>
	/// Restarts loading only when the state is outside the in-progress or finished set. For
	/// example, Enabled disables the entity and re-runs from ConfigurationCleared, while Applied or
	/// Pending leaves everything as it is.
	/// </summary>
	private async void FlushAndUnloadEntityData(ulong entityId)
	{
		if (_state.TryGetValue(entityId, out var value) && value != LoadEntityState.EntityUpdateProcessed && value != LoadEntityState.EntityUpdated && value != LoadEntityState.Applied && value != LoadEntityState.Pending && value != LoadEntityState.ConfigurationSet)
		{
			await _controller.SetControllerServiceStateAsync(entityId, ControllerServiceState.Disabled);
			SetState(entityId, LoadEntityState.ConfigurationCleared);
			ProcessNextStep(entityId);
		}
	}

	/// <summary>
	/// Central dispatcher. Each handled state sets the next state and re-enters. Applied, Enabled
	/// and EntityOffline end the chain, and states without a case, such as Pending, fall through
	/// with no action.
	/// </summary>
	private async void ProcessNextStep(ulong entityId)
	{
		if (!_state.TryGetValue(entityId, out var value))
		{
			return;
		}
		_logger.Debug($"ControllerService {entityId.ToString("X")}: LoadEndityStateMachine in state {value}, process next step.");
		switch (value)
		{
		case LoadEntityState.Initialized:
			_state[entityId] = LoadEntityState.Pending;
			// Each pass through Initialized adds another handler. A data change for this entity
			// triggers the flush check and then records EntityUpdated.
			_controller.EntityDataChangedEvent += delegate(object? x, EntityUpdatedEventArgs y)
			{
				if (y.Entity.EntityId == entityId)
				{
					FlushAndUnloadEntityData(entityId);
					SetState(entityId, LoadEntityState.EntityUpdated);
				}
			};
			break;
		case LoadEntityState.ConfigurationCleared:
			try
			{
				// On failure, the entity configuration is reset and the push is retried after 50
				// ms, with no limit on the number of attempts.
				await _controller.SetEntityConfigurationAsync(_configurations[entityId]);
				SetState(entityId, LoadEntityState.ConfigurationSet);
				ProcessNextStep(entityId);
			}
			catch
			{
				_controller.ResetEntityConfiguration(entityId);
				SetState(entityId, LoadEntityState.ConfigurationCleared);
				// Wait a bit to give time to the controller before trying again
				await Task.Delay(50);
				ProcessNextStep(entityId);
			}
			break;
		case LoadEntityState.ConfigurationSet:
			try
			{
				var setConfigurationTimeoutCts = new CancellationTokenSource();
				// The token is registered before the wait so that
				// CancelSetConfigurationIfApplicabale can end it early. The empty catch around
				// Task.Delay means both a timeout and a cancellation continue to the comparison
				// below.
				_setConfigurationTimeoutCTS[entityId] = setConfigurationTimeoutCts;
				_ = (await _controller.EntitiesController.GetAcquiredEntitiesAsync(setConfigurationTimeoutCts.Token)).ToList();
				_ = _configurations[entityId].Configuration.ControllerServiceState;
				try
				{
					await Task.Delay(10000, setConfigurationTimeoutCts.Token);
				}
				catch
				{
				}
				// If the live speaker-configurable connection differs from the stored one, the
				// connections are reapplied and the break leaves the state at ConfigurationSet. If
				// they match, or either one is missing, the state becomes Applied.
				if (_configurations.TryGetValue(entityId, out var value2) && value2.EntityConfiguration != null && value2.EntityConfiguration.Connections != null)
				{
					AvdeccConnection avdeccConnection = (await _controller.EntitiesController.GetAcquiredEntitiesAsync(CancellationToken.None)).Select((IAvdeccEntity x) => new AvdeccConnection(x, x.ListenerStreams.Where((IAvdeccStream x) => x.IsConnected))).SelectMany((AvdeccConnection x) => x.Streams.Select((IAvdeccStream y) => new AvdeccConnection(x.Entity, y))).FirstOrDefault((AvdeccConnection x) => x.Entity.EntityId == entityId && x.Stream?.Descriptor.StreamType == StreamType.SpeakerConfigurable);
					if (avdeccConnection != null)
					{
						AvdeccConnection avdeccConnection2 = value2.EntityConfiguration.Connections.FirstOrDefault((AvdeccConnection x) => x.Stream?.Descriptor.StreamType == StreamType.SpeakerConfigurable);
						if (avdeccConnection2 != null && !avdeccConnection.Compare(avdeccConnection2))
						{
							await _controller.ApplyConfigurationToEntitiesAsync(new Dictionary<ulong, PreloadedEntityData> { { entityId, value2 } }, applyConnections: true);
							break;
						}
					}
				}
				_setConfigurationTimeoutCTS.TryRemove(entityId, out setConfigurationTimeoutCts);
				SetState(entityId, LoadEntityState.Applied);
				ProcessNextStep(entityId);
			}
			catch (Exception exc)
			{
				// Any error, including one from the token-bound entity query, is reported,
				// disables the service and restarts loading from ConfigurationCleared.
				SentrySdk.CaptureException(exc);
				_logger.Debug(exc, $"LoadEntityDataStateMachine: operation canceled?: {exc.Message}, {exc.StackTrace}, {exc.InnerException}");
				await _controller.SetControllerServiceStateAsync(entityId, ControllerServiceState.Disabled, null);
				SetState(entityId, LoadEntityState.ConfigurationCleared);
				ProcessNextStep(entityId);
			}
			break;
		case LoadEntityState.Disabling:
			try
			{
				var setConfigurationTimeoutCts = new CancellationTokenSource();
				_setConfigurationTimeoutCTS[entityId] = setConfigurationTimeoutCts;
				_ = (await _controller.EntitiesController.GetAcquiredEntitiesAsync(setConfigurationTimeoutCts.Token)).ToList();
				_ = _configurations[entityId].Configuration.ControllerServiceState;
				try
				{
					await Task.Delay(10000, setConfigurationTimeoutCts.Token);
				}
				catch
				{
				}
				_setConfigurationTimeoutCTS.TryRemove(entityId, out setConfigurationTimeoutCts);
				// Skips the restart only when the state is already ConfigurationCleared during the
				// wait, for example after the cancel path's catch.
				if (_state.TryGetValue(entityId, out var value3) && value3 != LoadEntityState.ConfigurationCleared)
				{
					await _controller.SetControllerServiceStateAsync(entityId, ControllerServiceState.Disabled, null);
					SetState(entityId, LoadEntityState.ConfigurationCleared);
					ProcessNextStep(entityId);
				}
			}
			catch (Exception exception)
			{
				SentrySdk.CaptureException(exception);
				// If the Disabling step fails, the entity is reactivated and treated as Applied
				// instead of being retried.
				await _controller.ActivateEntityAsync(entityId);
				SetState(entityId, LoadEntityState.Applied);
			}
			break;
		case LoadEntityState.Applied:
		case LoadEntityState.Enabled:
		case LoadEntityState.EntityOffline:
			break;
		}
	}

	/// <summary>
	/// If the entity is not acquired, the loop body is skipped and processing continues at once.
	/// Otherwise it polls while the entity has a connecting listener stream, then waits until no
	/// acquired entity is connecting. It then adds only the missing configured connections and runs
	/// the body once before the break.
	/// </summary>
	private async Task EnableConfigurationAsync(LoadEntityState state, IAvdeccEntity entity)
	{
		while ((await _controller.EntitiesController.GetAcquiredEntitiesAsync(CancellationToken.None)).FirstOrDefault((IAvdeccEntity x) => x.EntityId == entity.EntityId) is IAvdeccEntity avdeccEntity)
		{
			if (avdeccEntity.ListenerStreams.Any((IAvdeccStream x) => x.IsConnecting))
			{
				continue;
			}
			while ((await _controller.EntitiesController.GetAcquiredEntitiesAsync(CancellationToken.None)).Any((IAvdeccEntity x) => x.ListenerStreams.Count((IAvdeccStream x) => x.IsConnecting) > 0))
			{
				await Task.Yield();
			}
			// Snapshot of live connections, limited to entities with at least one connected
			// listener stream.
			List<AvdeccConnection> avdeccConnections = (await _controller.EntitiesController.GetAcquiredEntitiesAsync(CancellationToken.None)).Select((IAvdeccEntity x) => new AvdeccConnection(x, x.ListenerStreams.Where((IAvdeccStream x) => x.IsConnected))).Where((AvdeccConnection x) => x.Streams.FirstOrDefault() != null).ToList();
			if (_configurations[entity.EntityId].EntityConfiguration.ListenerConfiguration is IListenerConfiguration listenerConfiguration)
			{
				foreach (AvdeccConnection item in listenerConfiguration.Connections)
				{
					// A configured connection that Compare matches against a live one is already
					// in place and is skipped.
					if (avdeccConnections.FirstOrDefault((AvdeccConnection x) => item.Compare(x)) != null)
					{
						continue;
					}
					if (item.Stream != null)
					{
						if (item.Stream.Descriptor.StreamType == StreamType.SpeakerConfigurable)
						{
							// Speaker streams receive their speaker or network settings before the
							// stream connect below.
							await _controller.SpeakerController.SetSpeakerConfigurationAsync((AvdeccEntity)item.Entity, (AvdeccSpeakerConfiguration)item.Stream!);
						}
						else if (item.Stream.Descriptor.StreamType == StreamType.SpeakerNetwork)
						{
							await _controller.SpeakerController.SetSpeakerNetworkAsync((AvdeccEntity)item.Entity, (AvdeccSpeakerNetwork)item.Stream);
						}
					}
					await _controller.EntitiesController.ConnectStreamAsync(item.Entity, item.Stream, entity, item.Stream, CancellationToken.None);
				}
			}
			break;
		}
		await ContinueProcessingAsync(YellowDotState.Enabled, state, entity);
	}

	/// <summary>
	/// Disabled together with Disabling restarts loading. Otherwise only Applied or
	/// ConfigurationSet continue, and secondary assignments with a stereo pair get stereo pair
	/// states instead of activation.
	/// </summary>
	private async Task ContinueProcessingAsync(YellowDotState state, LoadEntityState loadState, IAvdeccEntity entity)
	{
		if (state == YellowDotState.Disabled && loadState == LoadEntityState.Disabling)
		{
			SetState(entity.EntityId, LoadEntityState.ConfigurationCleared);
			ProcessNextStep(entity.EntityId);
			return;
		}
		_logger.Debug($"ControllerService {entity.EntityId.ToString("X")}: continue processing: {loadState}");
		if (loadState == LoadEntityState.Applied || loadState == LoadEntityState.ConfigurationSet)
		{
			if (_configurations.TryGetValue(entity.EntityId, out var value) && value.EntityConfiguration != null && (value.Configuration.AssignmentStatus == AssignmentStatus.SecondaryA || value.Configuration.AssignmentStatus == AssignmentStatus.SecondaryB) && TryGetStereoPair(entity, out var inputStream, out var outputStream))
			{
				if (inputStream != null && outputStream != null)
				{
					StereoPairState stereoPairState = StereoPairState.Deactivated;
					StereoPairState stereoPairState2 = StereoPairState.Activated;
					// A nonzero IsPrimary on the input stream activates the input and deactivates
					// the output; a zero value does the reverse.
					if (inputStream.GetAsUInt(Stream.IsPrimary) != 0)
					{
						outputStream!.TrySetValue(Stream.StereoPairState, (ulong)stereoPairState);
						inputStream!.TrySetValue(Stream.StereoPairState, (ulong)stereoPairState2);
					}
					else
					{
						outputStream!.TrySetValue(Stream.StereoPairState, (ulong)stereoPairState2);
						inputStream!.TrySetValue(Stream.StereoPairState, (ulong)stereoPairState);
					}
					await _controller.EntitiesController.SendControlMessageAsync((AvdeccEntity)entity, inputStream, CancellationToken.None);
					await _controller.EntitiesController.SendControlMessageAsync((AvdeccEntity)entity, outputStream, CancellationToken.None);
					// The stereo-pair path returns without marking the entity Enabled or calling
					// ActivateEntityAsync.
					return;
				}
				_logger.Warn("Can't activate stereo pair, as no streams could be found.");
			}
			SetState(entity.EntityId, LoadEntityState.Enabled);
			await _controller.ActivateEntityAsync(entity.EntityId);
		}
	}

	/// <summary>
	/// True when any entity other than entityId is in one of the given states.
	/// </summary>
	public bool AnyOtherNotInState(ICollection<LoadEntityState> states, ulong entityId)
	{
		return _state.Any((KeyValuePair<ulong, LoadEntityState> x) => states.Contains(x.Value) && x.Key != entityId);
	}

	/// <summary>
	/// Negates the overload. For example, with A Applied and B Pending, asking for A gives true,
	/// because B is in neither state; asking for B gives false, because A is Applied.
	/// </summary>
	public bool AnyOtherNotInState(ulong entityId)
	{
		return !AnyOtherNotInState(new LoadEntityState[2] { LoadEntityState.EntityOffline, LoadEntityState.Applied }, entityId);
	}

	/// <summary>
	/// Entry point for a pending request. Exceptions are reported to Sentry and not rethrown. The
	/// wait token is removed without being cancelled, so the cancel call below acts only on a token
	/// registered after that removal.
	/// </summary>
	public async Task ProcessRequestAsync(PendingRequest request)
	{
		try
		{
			_logger.Debug($"ControllerService {((PreloadedEntityData)request.Operation).EntityData.Id.ToString("X")}: ProcessRequestAsync accepted");
			PreloadedEntityData operation = (PreloadedEntityData)request.Operation;
			ulong id = operation.EntityData.Id;
			_setConfigurationTimeoutCTS.TryRemove(id, out var _);
			LoadEntityData(operation);
			IAvdeccEntity? entity = (await _controller.EntitiesController.GetAcquiredEntitiesAsync(CancellationToken.None)).FirstOrDefault((IAvdeccEntity x) => x.EntityId == id);
			if (entity != null)
			{
				CancelSetConfigurationIfApplicabale(entity);
			}
			_logger.Debug($"ControllerService {((PreloadedEntityData)request.Operation).EntityData.Id.ToString("X")}: ProcessRequestAsync done");
		}
		catch (Exception exception)
		{
			SentrySdk.CaptureException(exception);
		}
	}

	/// <summary>
	/// Jumps straight to the wait-and-verify step for the request's entity.
	/// </summary>
	public void CompleteRequest(PendingRequest request)
	{
		PreloadedEntityData operation = (PreloadedEntityData)request.Operation;
		ulong id = operation.EntityData.Id;
		SetState(id, LoadEntityState.ConfigurationSet);
		ProcessNextStep(id);
	}

	/// <summary>
	/// Loading always restarts at ConfigurationCleared, and this overwrites the Pending state
	/// written by StoreConfiguration.
	/// </summary>
	private void LoadEntityData(PreloadedEntityData operationEntityData)
	{
		_logger.Info($"ControllerService: Start {operationEntityData.EntityData.Id.ToString("X")}");
		ulong id = operationEntityData.EntityData.Id;
		StoreConfiguration(id, operationEntityData);
		SetState(id, LoadEntityState.ConfigurationCleared);
		ProcessNextStep(id);
	}

	/// <summary>
	/// Removes stream names whose index has no stream entry; for example, names {0,1} with streams
	/// {0} drop index 1. The listener side is cleaned only when a talker configuration also exists.
	/// </summary>
	private static void DropRedundantStreamInformations(PreloadedEntityData operationEntityData)
	{
		if (operationEntityData.EntityConfiguration != null && operationEntityData.EntityConfiguration.ListenerConfiguration != null && operationEntityData.EntityConfiguration.TalkerConfiguration != null && operationEntityData.EntityConfiguration.ListenerConfiguration.StreamNames != null)
		{
			// The keys are copied with ToArray so that removing them does not modify the
			// dictionary while it is being enumerated.
			foreach (ushort item in operationEntityData.EntityConfiguration.ListenerConfiguration.StreamNames.Where((KeyValuePair<ushort, string> x) => !operationEntityData.EntityConfiguration.ListenerConfiguration.Streams.Any((KeyValuePair<ushort, PreloadEntityInputStreamInfo> y) => y.Key == x.Key)).Select((KeyValuePair<ushort, string> x) => x.Key).ToArray())
			{
				operationEntityData.EntityConfiguration.ListenerConfiguration.StreamNames.Remove(item);
			}
		}
		if (operationEntityData.EntityConfiguration == null || operationEntityData.EntityConfiguration.TalkerConfiguration == null || operationEntityData.EntityConfiguration.TalkerConfiguration.StreamNames == null)
		{
			return;
		}
		foreach (ushort item2 in operationEntityData.EntityConfiguration.TalkerConfiguration.StreamNames.Where((KeyValuePair<ushort, string> x) => !operationEntityData.EntityConfiguration.TalkerConfiguration.Streams.Any((KeyValuePair<ushort, PreloadEntityOutputStreamInfo> y) => y.Key == x.Key)).Select((KeyValuePair<ushort, string> x) => x.Key).ToArray())
		{
			operationEntityData.EntityConfiguration.TalkerConfiguration.StreamNames.Remove(item2);
		}
	}
}
