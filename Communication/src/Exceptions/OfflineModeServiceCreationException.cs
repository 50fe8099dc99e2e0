namespace Communication.Exceptions;

/// <summary>
/// Thrown when the offline mode service cannot be created. It carries a status code and its text.
/// </summary>
public class OfflineModeServiceCreationException : CommunicationException
{
    private readonly int providedStatusCode;
    private readonly string providedStatusDetail;

    public OfflineModeServiceCreationException(int portNumber, string hostName, string message, Exception innerException)
        : base(message, innerException)
    {
        PortNumber = portNumber;
        HostName = hostName;
    }

    /// <summary>
    /// Port on which the offline service could not start
    /// </summary>
    public int PortNumber { get; }

    /// <summary>
    /// Host on which the offline service could not start
    /// </summary>
    public string HostName { get; }

    /// <summary>
    /// Status code
    /// </summary>
    public int ProvidedStatusCode => providedStatusCode;

    /// <summary>
    /// String description of the status code
    /// </summary>
    public string ProvidedStatusDetail => providedStatusDetail;
}
