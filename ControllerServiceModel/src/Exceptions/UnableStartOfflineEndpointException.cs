using System;

namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// The endpoint of an offline controller could not listen on its host and port.
    /// </summary>
    public class UnableStartOfflineEndpointException : Exception
    {
        public UnableStartOfflineEndpointException(string host, int port, Exception innerException)
            : base($"Unable to start the offline endpoint on {host}:{port}.", innerException)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; }

        public int Port { get; }
    }
}
