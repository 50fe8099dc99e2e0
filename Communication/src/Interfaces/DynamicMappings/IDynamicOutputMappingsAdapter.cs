using Communication.Dto.DynamicMappings;

namespace Communication.Interfaces.DynamicMappings;

/// <summary>
///     Adapter of the dynamic output mappings: changes as events, and setting them.
/// </summary>
public interface IDynamicOutputMappingsAdapter : IBaseAdapter<DynamicOutputMappingsReceivedEventArgs>
{
    Task SetDynamicMappings(ulong entityId, IEnumerable<DynamicMappingsDto> mappings);
}
