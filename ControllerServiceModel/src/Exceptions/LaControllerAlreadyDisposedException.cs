namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// The controller was used after it was disposed.
    /// </summary>
    public class LaControllerAlreadyDisposedException : ControllerServiceException
    {
        public LaControllerAlreadyDisposedException(string message)
            : base(message)
        {
        }
    }
}
