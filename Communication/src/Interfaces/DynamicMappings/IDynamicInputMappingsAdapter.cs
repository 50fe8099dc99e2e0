using Communication.Dto.DynamicMappings;

namespace Communication.Interfaces.DynamicMappings;

/// <summary>
///     Adapter of the dynamic input mappings: changes as events, adding and removing.
/// </summary>
public interface IDynamicInputMappingsAdapter : IBaseAdapter<DynamicInputMappingsReceivedEventArgs>
{
    Task AddInputDynamicMappings(IEnumerable<DynamicMappingsDto> mappings, IEnumerable<ulong> entityIdList);

    Task RemoveInputDynamicMappings(IEnumerable<DynamicMappingsDto> mappings, IEnumerable<ulong> entityIdList);
}
