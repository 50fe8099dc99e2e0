using Communication.Dto.DynamicMappings;

namespace Communication.Interfaces.DynamicMappings;

/// <summary>
///     Event args for the dynamic mappings received event.
/// </summary>
/// <param name = "mappings">The mappings</param>
/// <param name = "hashValue">The hash value</param>
public class DynamicInputMappingsReceivedEventArgs(IEnumerable<DynamicMappingsDto> mappings, ulong hashValue)
    : EventArgs
{
    /// <summary>
    /// The sequence is stored without being enumerated, so a lazy source is evaluated again on each
    /// read.
    /// </summary>
    public IEnumerable<DynamicMappingsDto> Mappings { get; } = mappings;
    public ulong HashValue { get; } = hashValue;

    public DynamicInputMappingsReceivedEventArgs(ulong targetId, IEnumerable<DynamicMappingsDto> mappings)
        : this(mappings, default)
    {
        TargetId = targetId;
    }

    /// <summary>
    /// Entity whose mappings these are
    /// </summary>
    public ulong TargetId { get; }
}
