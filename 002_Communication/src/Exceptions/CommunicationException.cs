using System;

namespace Communication.Exceptions;

/// <summary>
/// Represents the exceptions thrown by the communication component.
/// </summary>
public class CommunicationException : Exception
{
}
