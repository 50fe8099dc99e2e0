using System;

namespace ControllerServiceModel.Datastore.Model.Exceptions
{
    /// <summary>
    /// A firmware upgrade of a network interface failed.
    /// </summary>
    public class NiUpgradeException : Exception
    {
        public NiUpgradeException(string message)
            : base(message)
        {
        }
    }
}
