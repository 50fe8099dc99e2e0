using System;

namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// A failure of the controller's own processing (as opposed to one reported by an entity).
    /// </summary>
    public class ControllerException : ApplicationException
    {
        public ControllerException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
