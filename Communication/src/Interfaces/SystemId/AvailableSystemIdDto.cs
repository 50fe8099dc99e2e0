namespace Communication.Interfaces.SystemId;

/// <summary>
///     An available system id
/// </summary>
/// <param name="Id">System Id</param>
/// <param name="Name">The name</param>
public record AvailableSystemIdDto(ulong Id, string Name);
