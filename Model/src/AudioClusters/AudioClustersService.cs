/*
 * Caches the names of input and output audio clusters per entity and cluster index, filled from
 * events raised by two adapters, and re-raises those updates as this service's own events. Start
 * subscribes the handlers and then begins listening. Stop stops listening, unsubscribes and
 * empties both caches. Reads are answered from the caches. Writes go straight to the adapters, so
 * a cache entry changes only when an adapter event comes back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Communication.Interfaces.AudioCluster;
using Model.Analytics;
using Model.Controller;
using Model.Utils;

namespace Model.AudioClusters;

public class AudioClustersService : IAudioClustersService, IStartableService
{
    /// <summary>
    /// Outer key is the entity, inner key the cluster index. Entries are added only by adapter
    /// events and are dropped by Stop.
    /// </summary>
    private readonly Dictionary<EntityId, Dictionary<ushort, string>> _inputNames;
    private readonly Dictionary<EntityId, Dictionary<ushort, string>> _outputNames;
    private readonly IInputAudioClusterAdapter _inputAudioClusterAdapter;
    private readonly IOutputAudioClusterAdapter _outputAudioClusterAdapter;
    private readonly IAnalyticsService _analyticsService;

    public AudioClustersService(IInputAudioClusterAdapter inputAudioClusterAdapter,
        IOutputAudioClusterAdapter outputAudioClusterAdapter, IAnalyticsService analyticsService)
    {
        _inputNames = new Dictionary<EntityId, Dictionary<ushort, string>>();
        _outputNames = new Dictionary<EntityId, Dictionary<ushort, string>>();
        _inputAudioClusterAdapter = inputAudioClusterAdapter;
        _outputAudioClusterAdapter = outputAudioClusterAdapter;
        _analyticsService = analyticsService;
    }

    private EventHandler<AudioClusterNameUpdatedEventArgs>? _inputAudioClusterNameChanged;
    /// <summary>
    /// Handlers are stored in a private delegate, which the handlers below invoke only when Replace
    /// returns true for the incoming name.
    /// </summary>
    public event EventHandler<AudioClusterNameUpdatedEventArgs>? InputAudioClusterNameUpdated
    {
        add => _inputAudioClusterNameChanged += value;
        remove => _inputAudioClusterNameChanged -= value;
    }

    private void OnInputAudioClusterNameChanged(object? sender, AudioClusterNameUpdatedReceivedEventArgs eventArgs)
    {
        // The event fires only when Replace returns true, but analytics is reported for every
        // received name, including repeats.
        if (_inputNames.GetOrCreate(new EntityId(eventArgs.EntityId)).Replace(eventArgs.AudioClusterIndex, eventArgs.Name))
            _inputAudioClusterNameChanged?.Invoke(this, new AudioClusterNameUpdatedEventArgs(new EntityId(eventArgs.EntityId), eventArgs.AudioClusterIndex, eventArgs.Name));
        _analyticsService.ReportClusterNameCharactersDetails(eventArgs.Name);
    }

    private EventHandler<AudioClusterNameUpdatedEventArgs>? _outputAudioClusterNameChanged;
    public event EventHandler<AudioClusterNameUpdatedEventArgs>? OutputAudioClusterNameUpdated
    {
        add => _outputAudioClusterNameChanged += value;
        remove => _outputAudioClusterNameChanged -= value;
    }

    private void OnOutputAudioClusterNameChanged(object? sender, AudioClusterNameUpdatedReceivedEventArgs eventArgs)
    {
        // Mirrors the input handler, using the output cache and event.
        if (_outputNames.GetOrCreate(new EntityId(eventArgs.EntityId)).Replace(eventArgs.AudioClusterIndex, eventArgs.Name))
            _outputAudioClusterNameChanged?.Invoke(this, new AudioClusterNameUpdatedEventArgs(new EntityId(eventArgs.EntityId), eventArgs.AudioClusterIndex, eventArgs.Name));
        _analyticsService.ReportClusterNameCharactersDetails(eventArgs.Name);
    }

    public void Start()
    {
        // Subscribing before listening starts lets events raised as soon as listening begins reach
        // the handlers.
        _inputAudioClusterAdapter.EventReceived += OnInputAudioClusterNameChanged;
        _outputAudioClusterAdapter.EventReceived += OnOutputAudioClusterNameChanged;

        _inputAudioClusterAdapter.StartListeningAndReportException();
        _outputAudioClusterAdapter.StartListeningAndReportException();
    }

    public void Stop()
    {
        _inputAudioClusterAdapter.StopListening();
        _outputAudioClusterAdapter.StopListening();

        _inputAudioClusterAdapter.EventReceived -= OnInputAudioClusterNameChanged;
        _outputAudioClusterAdapter.EventReceived -= OnOutputAudioClusterNameChanged;

        // After Stop, the getters return null until events received after a later Start refill the
        // caches.
        _inputNames.Clear();
        _outputNames.Clear();
    }

    public string? GetInputAudioClusterName(EntityId entityId, ushort inputIndex)
    {
        // Null is the fallback passed to GetNestedValue for an entity or index that has no cached
        // name.
        return _inputNames.GetNestedValue(entityId, inputIndex, default(string?));
    }

    public string? GetOutputAudioClusterName(EntityId entityId, ushort outputIndex)
    {
        return _outputNames.GetNestedValue(entityId, outputIndex, default(string?));
    }

    public Task SetInputAudioClusterName(IEnumerable<EntityId> entityIds, ushort inputIndex, string name)
    {
        // The cache is not touched here, so calling GetInputAudioClusterName right after this call
        // can still return the old name until the adapter raises its event.
        return _inputAudioClusterAdapter.SetAudioClusterName(inputIndex, name, entityIds.AsUlongs());
    }

    public Task SetOutputAudioClusterName(IEnumerable<EntityId> entityIds, ushort outputIndex, string name)
    {
        return _outputAudioClusterAdapter.SetAudioClusterName(outputIndex, name, entityIds.AsUlongs());
    }
}
