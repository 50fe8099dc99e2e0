using System;

namespace ControllerServiceModel.Exceptions
{
    /// <summary>
    /// An AEM command came back with a status other than success.
    /// </summary>
    public class AemCommandException : AvdeccControllerException
    {
        public AemCommandException(AemCommandStatus status, string message)
            : base($"{message} ({status})")
        {
            Result = new CommandResult(status);
        }

        public CommandResult Result { get; }

        public readonly record struct CommandResult(AemCommandStatus Status);
    }
}
