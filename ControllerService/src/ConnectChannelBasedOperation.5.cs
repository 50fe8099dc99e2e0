/*
 * Builds the working state for a channel-based connect operation. PrepareConfigurations first
 * collects mutable configurations for the entities associated with the talker, then adds those for
 * the listeners. It snapshots the talker-side configurations as immutable originals and extracts
 * the existing stream connections to change. GetAssociatedEntity resolves an entity id through a
 * chain of fallbacks that ends with the talkers of those connections.
 */
using ControllerServiceModel.Datastore.Model;

namespace ControllerService;

public partial class ConnectChannelBasedOperation
{
    private void PrepareConfigurations(
        ControllerServiceModel.Datastore.Model.IAvdeccEntity talker,
        IEnumerable<ControllerServiceModel.Datastore.Model.IAvdeccEntity> listeners,
        IDictionary<UInt32, UInt32> listenerToTalkerClusterIndexes,

        // Describes the existing connections on each listener that should be changed
        out List<ControllerServiceModel.ChannelConnection> existingListenerConnections,

        // Stores all existing configurations of all listeners and talkers that should be affected
        out Dictionary<IAvdeccEntity, IEntityConfiguration> associatedEntityIdToConfigurationMap,

        out ChannelBased.TalkerState talkerState)
    {
        var talkerConfiguration = _redundantAvdeccEntitiesController.GetConfigurationFromEntity(talker);

        // Keyed by the entity associated with each sub-configuration's grandmaster ID; the
        // Dictionary constructor throws ArgumentException if two sub-configurations resolve to the
        // same entity.
        associatedEntityIdToConfigurationMap = new(talkerConfiguration.EnumerateIEntityConfiguration().Select(
            config => KeyValuePair.Create(
                _redundantAvdeccEntitiesController.GetAssociatedEntity(config.EntityDescriptor.GrandmasterID),
                _redundantAvdeccEntitiesController.GetConfigurationFromEntity(
                    _redundantAvdeccEntitiesController.GetAssociatedEntity(config.EntityDescriptor.GrandmasterID)))));

        // Taken before listener entries are added, so this snapshot holds only talker-side
        // entities and supplies the talker's original state.
        var originalConfigurationReadOnly = associatedEntityIdToConfigurationMap.ToDictionary(
            pair => pair.Key, pair => _redundantAvdeccEntitiesController.MakeEntityConfigurationImmutable(pair.Value));

        foreach (var listener in listeners)
        {
            var listenerConfiguration = _redundantAvdeccEntitiesController.GetConfigurationFromEntity(listener);

            foreach (var config in listenerConfiguration.EnumerateIEntityConfiguration())
            {
                var associatedEntity =
                    _redundantAvdeccEntitiesController.GetAssociatedEntity(config.EntityDescriptor.GrandmasterID);

                // TryAdd keeps an existing entry, so a talker-side configuration is never replaced
                // by a listener-side fetch of the same entity.
                associatedEntityIdToConfigurationMap.TryAdd(associatedEntity,
                    _redundantAvdeccEntitiesController.GetConfigurationFromEntity(associatedEntity));
            }
        }

        // Both lookups throw KeyNotFoundException unless the talker is itself one of the
        // associated entities of its own configuration.
        talkerState = new ChannelBased.TalkerState(talker, associatedEntityIdToConfigurationMap[talker],
            originalConfigurationReadOnly[talker]);

        // Keeps connections whose class B flag is false or unreadable and whose
        // stream-format-valid flag reads true. An unreadable format flag falls back to false,
        // which excludes the connection. ToList runs the whole query here, so lookup failures
        // surface at this point.
        existingListenerConnections = associatedEntityIdToConfigurationMap.Values.SelectMany(
            config => config.EnumerateIEntityConfiguration().SelectMany(
                c => c.EnumerateAvdeccConnection()
                    .Where(connection =>
                        (ControllerServiceModel.Datastore.Model.IAvdeccEntity.TryGetStreamInfoFlagsClassBField(
                            connection.ConnectionFlags, out var classB)
                            ? classB
                            : default) == false)
                    .Where(connection =>
                        (ControllerServiceModel.Datastore.Model.IAvdeccEntity.TryGetStreamInfoFlagsStreamFormatValid(
                            connection.ConnectionFlags, out var isStreamFormatValid)
                            ? isStreamFormatValid
                            : default) ==
                        true).Select(connection =>
                    {
                        var talkerClusterIndex = connection.TalkerClusterIndex;

                        // The map is indexed by the talker cluster index. A non-null index missing
                        // from it throws KeyNotFoundException, while a null index gives a null
                        // expected listener index.
                        var expectedListenerClusterIndex =
                            talkerClusterIndex == null
                                ? (uint?)null
                                : listenerToTalkerClusterIndexes[talkerClusterIndex.Value];

                        return new ControllerServiceModel.ChannelConnection(talkerClusterIndex,
                            expectedListenerClusterIndex, connection, config.EntityDescriptor);
                    })))
            .ToList();
    }

    private ControllerServiceModel.Datastore.Model.IAvdeccEntity GetAssociatedEntity(
        IEnumerable<ControllerServiceModel.ChannelConnection> connections,
        ControllerService.ChannelBased.TalkerState talkerState, UInt64 associatedEntityId)
    {
        // Tries the talker's mapped descriptor, then the controller's associated entity, then each
        // connection's talker in order. First throws InvalidOperationException if none of them
        // gives a non-null descriptor, including when connections is empty.
        return ControllerServiceModel.Datastore.Model.IAvdeccEntity.GetMappedEntityDescriptor(talkerState.Talker,
            associatedEntityId) ?? _redundantAvdeccEntitiesController.GetAssociatedEntity(associatedEntityId) ??
               connections.Select(c => c.connection.TalkerEntityId)
                   .Select(e => _redundantAvdeccEntitiesController.GetEntity(e))
                   .Select(e => ControllerServiceModel.Datastore.Model.IAvdeccEntity.GetMappedEntityDescriptor(e,
                       associatedEntityId)).First(e => e != null);
    }
}
