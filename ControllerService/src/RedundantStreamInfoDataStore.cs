/*
 * Merges stream information reported by two underlying stores into one per-entity cache, and
 * re-raises their events with this object as sender only when a value really changes. The
 * constructor subscribes the same handlers to both stores. Each handler looks up the entity's
 * StreamInfo in a concurrent dictionary, compares the incoming value with the cached one, and
 * stores and forwards it only on a difference. An entity enters the cache on the first online
 * report from either store and is removed only when the other store no longer lists it.
 */
using System.Collections.Concurrent;
using ControllerServiceModel.Datastore;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControllerService
{
	internal partial class RedundantStreamInfoDataStore : ControllerServiceModel.Datastore.IAvdeccStreamInfoDataStore, ControllerServiceModel.Datastore.IAvdeccStreamInfoProvider
	{
		/// <summary>
		/// Compared by reference in the offline handler to find which store is not the sender.
		/// </summary>
		readonly IAvdeccStreamInfoDataStore _primary;
		readonly IAvdeccStreamInfoDataStore _secondary;

		/// <summary>
		/// Keyed by entity id. An entry exists from the first online report until the offline
		/// report that removes it, and it holds the latest value seen from either store.
		/// </summary>
		readonly ConcurrentDictionary<ulong, StreamInfo> _entitiesStreamInfo = new ConcurrentDictionary<ulong, StreamInfo>();

		/// <summary>
		/// Each event below is raised after the cache has been updated, and only for values that
		/// differ from what was cached.
		/// </summary>
		public event EventHandler<ControllerServiceModel.Datastore.StreamNameChangedEvent> InputStreamNameChanged;
		public event EventHandler<ControllerServiceModel.Datastore.StreamNameChangedEvent> OutputStreamNameChanged;
		public event EventHandler<ControllerServiceModel.Datastore.StreamCurrentFormatChangedEvent> InputStreamFormatChanged;
		public event EventHandler<ControllerServiceModel.Datastore.StreamCurrentFormatChangedEvent> OutputStreamFormatChanged;
		public event EventHandler<ControllerServiceModel.Datastore.StreamInputDynamicInfoChangedEvent> InputStreamDynamicInfoChanged;
		public event EventHandler<ControllerServiceModel.Datastore.StreamOutputDynamicInfoChangedEvent> OutputStreamDynamicInfoChanged;
		public event EventHandler<ControllerServiceModel.Datastore.StreamMsrpLatencyErrorChangedEvent> InputStreamMSRPErrorChanged;
		public event EventHandler<ControllerServiceModel.Datastore.StreamOutputSignalingInfoChangedEvent> StreamOutputSignalingInfoChanged;
		public event EventHandler<ulong> EntityOnline;
		public event EventHandler<ControllerServiceModel.Datastore.EntityOfflineEventArgs> EntityOffline;

		public RedundantStreamInfoDataStore(IAvdeccStreamInfoDataStore primary, IAvdeccStreamInfoDataStore secondary)
		{
			_primary = primary;
			_secondary = secondary;

			// Both stores feed the same handlers, so a change reported by both raises one event:
			// the first report updates the cache and the second finds an equal value and returns.
			// The cast throws if a store does not also implement the provider interface.
			foreach (IAvdeccStreamInfoDataStore store in new List<IAvdeccStreamInfoDataStore> { _primary, _secondary })
			{
				IAvdeccStreamInfoProvider provider = (IAvdeccStreamInfoProvider)store;
				provider.InputStreamNameChanged += OnInputStreamNameChanged;
				provider.OutputStreamNameChanged += OnOutputStreamNameChanged;
				provider.EntityOnline += OnEntityOnline;
				provider.EntityOffline += OnEntityOffline;
				provider.InputStreamDynamicInfoChanged += OnInputStreamDynamicInfoChanged;
				provider.OutputStreamDynamicInfoChanged += OnOutputStreamDynamicInfoChanged;
				provider.InputStreamFormatChanged += OnInputStreamFormatChanged;
				provider.OutputStreamFormatChanged += OnOutputStreamFormatChanged;
				provider.InputStreamMSRPErrorChanged += OnInputStreamMSRPErrorChanged;
				provider.StreamOutputSignalingInfoChanged += OnStreamOutputSignalingInfoChanged;
			}
		}

		public ICollection<ulong> GetEntityIds()
		{
			// ConcurrentDictionary.Keys returns a snapshot, so later online or offline reports do
			// not alter a collection already handed out.
			return _entitiesStreamInfo.Keys;
		}

		/// <summary>
		/// An unknown entity yields an empty dictionary, not null. The copy is shallow, so callers
		/// can modify it without touching the cache.
		/// </summary>
		public IDictionary<ushort, string> GetInputStreamNames(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, string>(info.InputStreamNames) : new Dictionary<ushort, string>();

		public IDictionary<ushort, string> GetOutputStreamNames(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, string>(info.OutputStreamNames) : new Dictionary<ushort, string>();

		public IDictionary<ushort, StreamInputDynamicInfo> GetInputStreamDynamicInfo(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, StreamInputDynamicInfo>(info.InputDynamicInfos) : new Dictionary<ushort, StreamInputDynamicInfo>();

		public IDictionary<ushort, StreamOutputDynamicInfo> GetOutputStreamDynamicInfo(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, StreamOutputDynamicInfo>(info.OutputDynamicInfos) : new Dictionary<ushort, StreamOutputDynamicInfo>();

		public IDictionary<ushort, ulong> GetInputStreamFormats(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, ulong>(info.InputStreamFormat) : new Dictionary<ushort, ulong>();

		public IDictionary<ushort, ulong> GetOutputStreamFormats(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, ulong>(info.OutputStreamFormat) : new Dictionary<ushort, ulong>();

		public IDictionary<ushort, bool> GetInputStreamMSRPErrors(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, bool>(info.HasMSRPError) : new Dictionary<ushort, bool>();

		public IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> GetOutputStreamSignaling(ulong entityId)
			=> _entitiesStreamInfo.TryGetValue(entityId, out var info) ? new Dictionary<ushort, IReadOnlyDictionary<ushort, bool>>(info.OutputStreamSignalingInfo) : new Dictionary<ushort, IReadOnlyDictionary<ushort, bool>>();

		private void OnEntityOnline(object sender, ulong entityId)
		{
			// TryAdd fails if the other store already reported this entity, so EntityOnline is
			// raised once per entity until it goes offline.
			if (_entitiesStreamInfo.TryAdd(entityId, new StreamInfo()))
			{
				EntityOnline?.Invoke(this, entityId);
			}
		}

		private void OnEntityOffline(object sender, EntityOfflineEventArgs arg)
		{
			IAvdeccStreamInfoDataStore other;
			if (sender == _primary)
			{
				other = _secondary;
			}
			else
			{
				other = _primary;
			}

			// If the other store still lists the entity, it stays cached and nothing is raised.
			// For example, primary reports offline while secondary still lists the entity: the
			// handler returns here. Later secondary reports offline and primary no longer lists
			// it, so the entity is removed and the event is raised.
			if (other.GetEntityIds().Contains(arg.EntityId))
			{
				return;
			}

			// TryRemove ignores an absent id, and the event is raised either way.
			_entitiesStreamInfo.TryRemove(arg.EntityId, out _);
			EntityOffline?.Invoke(this, arg);
		}

		private void OnInputStreamNameChanged(object sender, StreamNameChangedEvent arg)
		{
			// Reports for entities that are not in the cache are dropped, not kept for later.
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			// GetValueOrDefault gives null for an index not seen yet, so the first name reported
			// for a stream is always stored and raised.
			if (arg.Name.Equals(info.InputStreamNames.GetValueOrDefault(arg.StreamIndex)))
			{
				return;
			}

			info.InputStreamNames[arg.StreamIndex] = arg.Name;
			InputStreamNameChanged?.Invoke(this, arg);
		}

		private void OnOutputStreamNameChanged(object sender, StreamNameChangedEvent arg)
		{
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			if (arg.Name.Equals(info.OutputStreamNames.GetValueOrDefault(arg.StreamIndex)))
			{
				return;
			}

			info.OutputStreamNames[arg.StreamIndex] = arg.Name;
			OutputStreamNameChanged?.Invoke(this, arg);
		}

		private void OnInputStreamDynamicInfoChanged(object sender, StreamInputDynamicInfoChangedEvent arg)
		{
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			// The dynamic info type's own Equals decides whether the report is a change.
			if (arg.DynamicInfo.Equals(info.InputDynamicInfos.GetValueOrDefault(arg.StreamIndex)))
			{
				return;
			}

			info.InputDynamicInfos[arg.StreamIndex] = arg.DynamicInfo;
			InputStreamDynamicInfoChanged?.Invoke(this, arg);
		}

		private void OnOutputStreamDynamicInfoChanged(object sender, StreamOutputDynamicInfoChangedEvent arg)
		{
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			if (arg.DynamicInfo.Equals(info.OutputDynamicInfos.GetValueOrDefault(arg.StreamIndex)))
			{
				return;
			}

			info.OutputDynamicInfos[arg.StreamIndex] = arg.DynamicInfo;
			OutputStreamDynamicInfoChanged?.Invoke(this, arg);
		}

		private void OnInputStreamFormatChanged(object sender, StreamCurrentFormatChangedEvent arg)
		{
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			// A missing index reads as 0 here. So a first report whose format value is 0 counts as
			// unchanged, and it is neither stored nor raised.
			if (arg.CurrentFormat.Equals(info.InputStreamFormat.GetValueOrDefault(arg.StreamIndex)))
			{
				return;
			}

			info.InputStreamFormat[arg.StreamIndex] = arg.CurrentFormat;
			InputStreamFormatChanged?.Invoke(this, arg);
		}

		private void OnOutputStreamFormatChanged(object sender, StreamCurrentFormatChangedEvent arg)
		{
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			if (arg.CurrentFormat.Equals(info.OutputStreamFormat.GetValueOrDefault(arg.StreamIndex)))
			{
				return;
			}

			info.OutputStreamFormat[arg.StreamIndex] = arg.CurrentFormat;
			OutputStreamFormatChanged?.Invoke(this, arg);
		}

		private void OnInputStreamMSRPErrorChanged(object sender, StreamMsrpLatencyErrorChangedEvent arg)
		{
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			// TryGetValue is used instead of GetValueOrDefault, so a first report of false is
			// still stored and raised rather than matching the default false.
			if (info.HasMSRPError.TryGetValue(arg.StreamIndex, out bool hasError) && hasError == arg.HasError)
			{
				return;
			}

			info.HasMSRPError[arg.StreamIndex] = arg.HasError;
			InputStreamMSRPErrorChanged?.Invoke(this, arg);
		}

		private void OnStreamOutputSignalingInfoChanged(object sender, StreamOutputSignalingInfoChangedEvent arg)
		{
			if (!_entitiesStreamInfo.TryGetValue(arg.EntityId, out StreamInfo info))
			{
				return;
			}

			IReadOnlyDictionary<ushort, bool> newSignals = arg.SignalIndicators;
			IReadOnlyDictionary<ushort, bool> oldSignals = info.OutputStreamSignalingInfo.GetValueOrDefault(arg.StreamIndex);

			// Two sets of signals are equal when their counts match and every new key/value pair
			// appears in the old set. On a first report, oldSignals is null, so the count test
			// fails before Except can run with null. Example: old {1:true, 2:false} and new
			// {1:true, 2:true} both have a count of 2, but Except yields {2:true}, so the new set
			// is stored and raised.
			if (newSignals.Count == oldSignals?.Count && !newSignals.Except(oldSignals).Any())
			{
				return;
			}

			// The incoming dictionary is stored by reference, not copied.
			info.OutputStreamSignalingInfo[arg.StreamIndex] = arg.SignalIndicators;
			StreamOutputSignalingInfoChanged?.Invoke(this, arg);
		}
	}
}
