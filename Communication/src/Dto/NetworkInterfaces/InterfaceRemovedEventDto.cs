namespace Communication.Dto.NetworkInterfaces;

/// <summary>
/// Represents a network interface removed event dto.
/// </summary>
/// <param name="InterfaceId"> The interface id. </param>
public record InterfaceRemovedEventDto(string InterfaceId);
