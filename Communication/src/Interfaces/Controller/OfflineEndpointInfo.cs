namespace Communication.Interfaces.Controller;

/// <summary>
/// Offline endpoint info
/// </summary>
/// <param name="Port">Port</param>
public record OfflineEndpointInfo(int Port);
