namespace Communication.Exceptions;

/// <summary>
/// Thrown when the offline mode service cannot be created. It carries a status code and its text.
/// </summary>
public class OfflineModeServiceCreationException : CommunicationException
{
    private readonly int providedStatusCode;
    private readonly string providedStatusDetail;

    /// <summary>
    /// Status code
    /// </summary>
    public int ProvidedStatusCode => providedStatusCode;

    /// <summary>
    /// String description of the status code
    /// </summary>
    public string ProvidedStatusDetail => providedStatusDetail;
}
