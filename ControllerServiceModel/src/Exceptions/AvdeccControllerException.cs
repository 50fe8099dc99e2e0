using System;

namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// Base of the failures of a command sent to an AVDECC entity through a controller.
    /// </summary>
    public class AvdeccControllerException : Exception
    {
        public AvdeccControllerException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
