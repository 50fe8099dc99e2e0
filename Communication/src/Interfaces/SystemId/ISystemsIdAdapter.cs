namespace Communication.Interfaces.SystemId;

/// <summary>
///     Adapter of the SystemIdService: the available systems as events, and their changes.
/// </summary>
public interface ISystemsIdAdapter : IBaseAdapter<AvailableSystemsIdChangedEventArgs>
{
    Task RemoveSystemId(ulong id);

    Task<AvailableSystemIdDto> AddNewSystemId(string name);

    Task<AvailableSystemIdDto> RenameSystemId(ulong id, string name);

    /// <summary>Sets the system of each entity, entity id to system.</summary>
    Task UpdateEntityMapping(Dictionary<ulong, AvailableSystemIdDto> systemIdForEntities);
}
