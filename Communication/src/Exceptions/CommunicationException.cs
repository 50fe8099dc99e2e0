using System;

namespace Communication.Exceptions;

/// <summary>
/// Represents the exceptions thrown by the communication component.
/// </summary>
public class CommunicationException : Exception
{
    public CommunicationException()
    {
    }

    public CommunicationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
