/*
 * Merges audio channel name changes from two underlying stores into one cached view. The
 * constructor subscribes to both stores. Each incoming event updates the input or output cache,
 * keyed by entity and global index, and re-raises the event only when the key is new or the name
 * differs, so one change reported by both stores surfaces once. Cluster queries read only these
 * caches, while GetEntityIds asks the underlying stores directly. ReplaceDatastore swaps one store
 * and moves the subscriptions, but leaves cached entries in place.
 */
using System.Collections.Concurrent;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService;

internal class RedundantAudioClusterDataStore : IAudioClusterDataStore
{
    public event EventHandler<AudioChannelNameChangedEvent>? InputAudioChannelNameChanged;
    public event EventHandler<AudioChannelNameChangedEvent>? OutputAudioChannelNameChanged;
    
    /// <summary>
    /// Written only by the event handlers. ConcurrentDictionary lets the queries enumerate while a
    /// handler writes, without throwing.
    /// </summary>
    private readonly ConcurrentDictionary<AudioChannelKey ,AudioClusterDynamic> _inputAudioChannelNames;
    private readonly ConcurrentDictionary<AudioChannelKey ,AudioClusterDynamic> _outputAudioChannelNames;
    
    /// <summary>
    /// Slot 0 holds the primary store and slot 1 the secondary; ReplaceDatastore indexes into this
    /// array.
    /// </summary>
    private readonly IAudioClusterDataStore[] _dataStores;


    public List<AudioClusterDynamic> GetOutputAudioClusterNames(ulong entityId)
    {
        // The key is composite, so this scans every entry. An unknown entity yields an empty list,
        // and the order is not defined.
        var result = _outputAudioChannelNames
            .Where(entry => entry.Key.EntityId == entityId)
            .Select(entry => entry.Value)
            .ToList();
        return result;
    }

    public List<AudioClusterDynamic> GetInputAudioClusterNames(ulong entityId)
    {
        var result = _inputAudioChannelNames
            .Where(entry => entry.Key.EntityId == entityId)
            .Select(entry => entry.Value)
            .ToList();
        return result;
    }

    public AudioClusterDynamic? GetOutputAudioClusterByGlobalIndex(ulong entityId, uint globalIndex)
    {
        // Key and value share the global index, so at most one entry matches. The nullable cast
        // makes FirstOrDefault return null on no match, which ?.Value then passes through.
        return _outputAudioChannelNames
            .Where(entry => entry.Key.EntityId == entityId && entry.Value.GlobalIndex == globalIndex)
            .Select(entry => (KeyValuePair<AudioChannelKey, AudioClusterDynamic>?)entry)
            .FirstOrDefault()?.Value;
    }

    public AudioClusterDynamic? GetInputAudioClusterByGlobalIndex(ulong entityId, uint globalIndex)
    {
        return _inputAudioChannelNames
            .Where(entry => entry.Key.EntityId == entityId && entry.Value.GlobalIndex == globalIndex)
            .Select(entry => (KeyValuePair<AudioChannelKey, AudioClusterDynamic>?)entry)
            .FirstOrDefault()?.Value;
    }

    public RedundantAudioClusterDataStore(IAudioClusterDataStore primaryDataStore, IAudioClusterDataStore secondaryDataStore)
    {
        _inputAudioChannelNames = new ConcurrentDictionary<AudioChannelKey, AudioClusterDynamic>();
        _outputAudioChannelNames = new ConcurrentDictionary<AudioChannelKey, AudioClusterDynamic>();
        
        _dataStores = new[] { primaryDataStore, secondaryDataStore };
        foreach (var dataStore in _dataStores)
        {
            SubscribeToDatastore(dataStore);
        }
    }

    private void OnInputAudioChannelNameChanged(object? sender, AudioChannelNameChangedEvent args)
    {
        var key = new AudioChannelKey(args.EntityId, args.GlobalIndex);

        // Example: the primary reports entity 5, index 2, name "Mic", which is stored and raised.
        // The secondary then reports the same name, so nothing happens. A change only to AvbIndex
        // or StreamPortIndex with an unchanged name is neither stored nor raised.
        if (!_inputAudioChannelNames.TryGetValue(key, out var value) || value.Name != args.Name)
        {
            _inputAudioChannelNames[key] = new AudioClusterDynamic(args.GlobalIndex, args.AvbIndex, args.StreamPortIndex, args.Name);
            InputAudioChannelNameChanged?.Invoke(this, args);
        }
    }

    private void OnOutputAudioChannelNameChanged(object? sender, AudioChannelNameChangedEvent args)
    {
        var key = new AudioChannelKey(args.EntityId, args.GlobalIndex);
        
        if (!_outputAudioChannelNames.TryGetValue(key, out var value) || value.Name != args.Name)
        {
            _outputAudioChannelNames[key] = new AudioClusterDynamic(args.GlobalIndex, args.AvbIndex, args.StreamPortIndex, args.Name);
            OutputAudioChannelNameChanged?.Invoke(this, args);
        }
    }

    private void SubscribeToDatastore(IAudioClusterDataStore dataStore)
    {
        dataStore.OutputAudioChannelNameChanged += OnOutputAudioChannelNameChanged;
        dataStore.InputAudioChannelNameChanged += OnInputAudioChannelNameChanged;
    }
    
    private void UnsubscribeFromDatastore(IAudioClusterDataStore dataStore)
    {
        dataStore.OutputAudioChannelNameChanged -= OnOutputAudioChannelNameChanged;
        dataStore.InputAudioChannelNameChanged -= OnInputAudioChannelNameChanged;
    }

    public IEnumerable<ulong> GetEntityIds()
    {
        // The set drops ids that both stores report.
        var ids = new HashSet<ulong>();
        foreach (var dataStore in _dataStores)
        {
            ids.UnionWith(dataStore.GetEntityIds());
        }

        return ids;
    }

    public void ReplaceDatastore(int index, IAudioClusterDataStore newDataStore)
    {
        // An index other than 0 or 1 throws here, before any subscription changes. Unsubscribing
        // first stops the old store from feeding the caches.
        var originalDataStore = _dataStores[index];
        UnsubscribeFromDatastore(originalDataStore);
        _dataStores[index] = newDataStore;
        SubscribeToDatastore(newDataStore);
    }
    
    /// <summary>
    /// ClusterIndex is filled from the global index; record equality makes lookups match by value.
    /// </summary>
    private record AudioChannelKey(ulong EntityId, uint ClusterIndex);
    
}
