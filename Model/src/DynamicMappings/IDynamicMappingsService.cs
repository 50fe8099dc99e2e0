using Model.Controller;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Model.DynamicMappings
{
    /// <summary>
    /// Stores the dynamic channel mappings of each entity, kept apart for inputs and outputs.
    /// </summary>
    public interface IDynamicMappingsService : IStartableService
    {
        /// <summary>
        /// Raised after input mappings change on any entity.
        /// </summary>
        public event EventHandler<DynamicMappingsUpdatedEventArgs> InputMappingsUpdated;

        /// <summary>
        /// Raised after output mappings change on any entity.
        /// </summary>
        public event EventHandler<DynamicMappingsUpdatedEventArgs> OutputMappingsUpdated;

    /// <summary>
        /// Dictionary mapping the dynamic input mappings from EntityId -> List of workstation ordered mappings
        /// </summary>
        public IDictionary<EntityId, HashSet<ChannelMapping>> InputMappings { get; }


        /// <summary>
        /// Dictionary mapping the dynamic output mappings from EntityId -> List of workstation ordered mappings
        /// </summary>
        public IDictionary<EntityId, HashSet<ChannelMapping>> OutputMappings { get; }

        /// <summary>
        /// Returns the ordered input mappings for the given device
        /// </summary>
        public IReadOnlySet<ChannelMapping> GetDynamicInputMappings(EntityId entityId);

        /// <summary>
        /// Returns the ordered output mappings for the given device
        /// </summary>
        public IReadOnlySet<ChannelMapping> GetDynamicOutputMappings(EntityId entityId);

        /// <summary>
        /// Add the given input mappings (replacing actual mappings if overlapping) for the devices in the given EntityIds.
        /// Others than EntityIds AND StreamIndices will be ignored for simplicity. Order is important.
        /// </summary>
        /// <remarks>
        /// If mapping involves more than one channel, it is advised to add it explicitly using each channel, so the
        /// other identifiers are overwritten.
        /// Example: one device has a very big mapping and from that one channel needs to be mapped. Sending a request
        /// with another mapping will not make the device forget the big one unless you are overwriting it. In the previous
        /// example, adding another mapping for the same channel is not enough, since the big one would take over, so
        /// sending also mappings for all the other channels of the group (even repeated) is needed.
        /// </remarks>
        Task AddDynamicInputMappings(IEnumerable<EntityId> entityIdList, IEnumerable<ChannelMapping> mappings);
        /// <summary>
        /// Removes the given input mappings for the devices in the given EntityIds. Others than EntityIds
        /// AND StreamIndices will be ignored for simplicity.
        /// </summary>
        Task RemoveDynamicInputMappings(IEnumerable<EntityId> entityIdList, IEnumerable<ChannelMapping> mappings);
        /// <summary>
        /// Sets the given output mappings (replacing all actual mappings) for the devices in the given EntityIds.
        /// Others than EntityIds AND StreamIndices will be ignored for simplicity. Order is important.
        /// </summary>
        Task SetDynamicOutputMappings(EntityId entityId, IEnumerable<ChannelMapping> mappings);

        /// <summary>
        /// Checks only mappings that are stored for entityId; an entity with none gives false.
        /// </summary>
        bool HasOutputMapping(EntityId entityId, ChannelMapping mapping);

        /// <summary>
        /// Input counterpart of HasOutputMapping.
        /// </summary>
        bool HasInputMapping(EntityId entityId, ChannelMapping mapping);
    }
}
