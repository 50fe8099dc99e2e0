using System;

namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// Base of the failures that the controller service passes on unwrapped.
    /// </summary>
    public class ControllerServiceException : Exception
    {
        public ControllerServiceException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
