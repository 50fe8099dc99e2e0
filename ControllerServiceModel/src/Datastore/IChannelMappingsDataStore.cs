using System;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore;

public interface IChannelMappingsDataStore
{
    public class ChannelMappingsChangedEvent
    {
        /// <summary>
        /// The parameter is named EntityId, matching the property, so the this qualifier is needed
        /// to assign it.
        /// </summary>
        public ChannelMappingsChangedEvent(
            UInt64 EntityId,
            System.Collections.Generic.IReadOnlyCollection<ChannelMapping> mappings)
        {
            this.EntityId = EntityId;
            this.Mappings = mappings;
        }

        public UInt64 EntityId { get; }

        /// <summary>
        /// Holds the mappings for this device after the change.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<ChannelMapping> Mappings { get; }

    }
    /// <summary>
    ///     Fired on change of mappings of channels to inputs.
    /// </summary>
    event EventHandler<ChannelMappingsChangedEvent>? InputMappingsChanged;

    /// <summary>
    ///     Fired on change of mappings of channels to outputs.
    /// </summary>
    event EventHandler<ChannelMappingsChangedEvent>? OutputMappingsChanged;

    /// <summary>
    /// Raised when a device stops being reachable, separately from mapping changes.
    /// </summary>
    event EventHandler<EntityOfflineEventArgs>? EntityOffline;

    /// <returns>The collection of channel mappings for the given listener.</returns>
    System.Collections.Generic.IReadOnlyCollection<ChannelMapping> GetInputMappingsForEntity(UInt64 entityId);

    /// <returns>The collection of channel mappings for the given talker.</returns>
    System.Collections.Generic.IReadOnlyCollection<ChannelMapping> GetOutputMappingsForEntity(UInt64 entityId);

    /// <summary>
    /// Returns every listener's input mappings, keyed by device identifier.
    /// </summary>
    System.Collections.Generic.IDictionary<ulong, System.Collections.Generic.IReadOnlyCollection<ChannelMapping>> GetInputMappings();

    System.Collections.Generic.IDictionary<ulong, System.Collections.Generic.IReadOnlyCollection<ChannelMapping>> GetOutputMappings();

    /// <summary>
    /// Reports whether the device with this identifier is currently online.
    /// </summary>
    bool IsEntityOnline(UInt64 entityId);
}
