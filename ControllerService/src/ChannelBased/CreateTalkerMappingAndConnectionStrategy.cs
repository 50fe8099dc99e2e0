/*
 * Connects one talker cluster channel to one listener cluster channel over a channel-based stream.
 * Connect picks a free listener input stream and first tries to place the talker channel in a
 * talker output stream whose format that listener stream accepts. If that fails and dynamic output
 * mapping is supported, it reuses a stream slot from an unused talker mapping. On success,
 * CreateConnectionAndListenerMapping records the connection on the talker state and updates the
 * listener's entry in the shared configurations dictionary.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControllerService.ChannelBased;

public class CreateTalkerMappingAndConnectionStrategy : BaseConnectChannelsStrategy
{
    private readonly RedundantAvdeccEntitiesController _redundantAvdeccEntitiesController;
    private readonly ControllerServiceModel.Datastore.IAudioClusterDataStore _audioClusterDataStore;

    public override bool Connect(ChannelConnection connection, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> configurations)
    {
        var listener = configurations[connection.listener].ListenerConfiguration;

        var listenerStreamIndex = GetFreeListenerStreamIndex(connection.listener, listener);

        // The talker's stream format is reset to its default before the compatible-stream search
        // below runs.
        talkerState.SetDefaultStreamFormat();

        // First throws if the listener has no input stream with the chosen index.
        var listenerStream = connection.listener.InputStreams.First(s => s.Index == listenerStreamIndex);
        var streamFormats = listenerStream.Formats;
        var talkerMapping = talkerState.TryAddMappingToCompatibleStream(streamFormats, connection.TalkerClusterIndex);

        if (talkerMapping is not null)
        {
            // Create the connection and active configuration
            return CreateConnectionAndListenerMapping(connection, listenerStreamIndex, talkerMapping, talkerState, configurations);
        }

        // Can we use dynamic mappings?
        var talkerMappingSupported = talkerState.DynamicOutputMappingSupported;
        if (!talkerMappingSupported)
        {
            return false;
        }

        // Reuse a talker mapping that is no longer in use
        var unusedMappings = GetUnusedTalkerMappings(talkerState, g => GetConfig(_redundantAvdeccEntitiesController, g, configurations));
        // The body returns on its first pass, so only the first unused mapping is tried. An empty
        // list falls through to false.
        foreach (var unusedMapping in unusedMappings)
        {
            // The old mapping is removed first so that its stream channel is free when the new
            // mapping is added to the same stream index.
            talkerState.RemoveMapping(unusedMapping.StreamIndex, unusedMapping.StreamChannel);

            var talkerChannelMapping = talkerState.TryAddMapping(unusedMapping.StreamIndex, connection.TalkerClusterIndex, null);
            if (talkerChannelMapping is null)
            {
                return false;
            }

            return CreateConnectionAndListenerMapping(connection, listenerStreamIndex, talkerChannelMapping, talkerState, configurations);
        }

        return false;
    }

    private bool CreateConnectionAndListenerMapping(ChannelConnection connection, ushort listenerStreamIndex, ChannelMapping talkerMapping, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> configurations)
    {
        var listener = configurations[connection.listener].ListenerConfiguration;

        var avdeccConnection = new AvdeccConnection(connection.listener.EntityId, listenerStreamIndex, connection.talker.EntityId, talkerMapping.StreamIndex, AvdeccConnectionType.ChannelBased);
        talkerState.AddConnection(avdeccConnection);

        // The bound configuration replaces the stored one, so the local variable is re-read on the
        // next line and later changes apply to the new object.
        configurations[connection.listener].ListenerConfiguration = _redundantAvdeccEntitiesController.CreateBindListenerConfiguration(listener, avdeccConnection);
        listener = configurations[connection.listener].ListenerConfiguration;

        // Clears any earlier mappings to this listener stream, so only the mapping added below
        // feeds it.
        listener.RemoveAllChannelMappingToStream(avdeccConnection.ListenerStreamIndex);

        var inputAudioCluster = _audioClusterDataStore.GetInputAudioClusterByGlobalIndex(connection.listener.EntityId, connection.ListenerClusterIndex);
        if (inputAudioCluster is null)
        {
            // By this point the connection and the bound listener configuration are already
            // recorded.
            return false;
        }

        ChannelMapping? replacedMapping = null;
        // The listener reads the same stream channel the talker mapping writes to. The listener
        // cluster index is narrowed to ushort, and the replaced mapping is not used.
        listener.AddChannelMapping(
            new ChannelMapping(new RelativeChannelMapping(avdeccConnection.ListenerStreamIndex, talkerMapping.StreamChannel, (ushort)connection.ListenerClusterIndex), inputAudioCluster.AvbIndex),
            out replacedMapping);

        return true;
    }

    public CreateTalkerMappingAndConnectionStrategy(RedundantAvdeccEntitiesController redundantAvdeccEntitiesController, ControllerServiceModel.Datastore.IAudioClusterDataStore audioClusterDataStore)
    {
        _redundantAvdeccEntitiesController = redundantAvdeccEntitiesController;
        _audioClusterDataStore = audioClusterDataStore;
    }
}
