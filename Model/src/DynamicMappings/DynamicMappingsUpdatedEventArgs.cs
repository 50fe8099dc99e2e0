/*
 * Carries one entity's mapping update: ChangedMappings is the set just received, and the two New
 * sets are that entity's cached input and output mappings when the args were built. All three sets
 * are kept by reference, so the constructor makes no copies.
 */
using Model.Controller;

namespace Model.DynamicMappings;

public class DynamicMappingsUpdatedEventArgs: EventArgs {
    private readonly IReadOnlySet<ChannelMapping> _changedMappings;
    private readonly IReadOnlySet<ChannelMapping> _newDynamicInputMappings;
    private readonly IReadOnlySet<ChannelMapping> _newDynamicOutputMappings;
    private readonly EntityId _entityId;

    public DynamicMappingsUpdatedEventArgs(EntityId entityId, IReadOnlySet<ChannelMapping> changedMappings, IReadOnlySet<ChannelMapping> newDynamicInputMappings, IReadOnlySet<ChannelMapping> newDynamicOutputMappings) {
        _entityId = entityId;
        _changedMappings = changedMappings;
        _newDynamicInputMappings = newDynamicInputMappings;
        _newDynamicOutputMappings = newDynamicOutputMappings;
    }

    public EntityId EntityId => _entityId;

    /// <summary>
    /// Not a difference: the service passes the whole received set here.
    /// </summary>
    public IReadOnlySet<ChannelMapping> ChangedMappings => _changedMappings;

    public IReadOnlySet<ChannelMapping> NewDynamicInputMappings => _newDynamicInputMappings;

    public IReadOnlySet<ChannelMapping> NewDynamicOutputMappings => _newDynamicOutputMappings;
}
