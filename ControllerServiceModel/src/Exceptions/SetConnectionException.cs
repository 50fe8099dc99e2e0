namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// A stream connection could not be set; thrown to make the caller retry.
    /// </summary>
    public class SetConnectionException : AvdeccControllerException
    {
        public SetConnectionException()
            : base("Unable to set the stream connection.")
        {
        }
    }
}
