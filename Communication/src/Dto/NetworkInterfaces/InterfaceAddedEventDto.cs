namespace Communication.Dto.NetworkInterfaces;


/// <summary>
/// Represents a network interface added event dto.
/// </summary>
/// <param name="InterfaceId"> The interface id. </param>
/// <param name="Description">The description.</param>
/// <param name="MacAddress">The mac address.</param>
/// <param name="Alias">The alias.</param>
/// <param name="IsConnected">The value indicating whether the interface is connected.</param>
/// <param name="IsEnabled">The value indicating whether the interface is enabled.</param>
/// <param name="IpAddresses">The IP addresses.</param>
public record InterfaceAddedEventDto(
    string InterfaceId,
    string Description,
    string MacAddress,
    string Alias,
    bool IsConnected,
    bool IsEnabled,
    List<string>? IpAddresses);
