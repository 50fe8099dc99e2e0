/*
 * A plain exception with only the default and message constructors, for a missing stream.
 */
using System;

namespace ControllerServiceModel
{
    [Serializable]
    public class StreamNotFoundException : Exception
    {
        public StreamNotFoundException()
        {
        }

        public StreamNotFoundException(string message)
            : base(message)
        {
        }
    }
}
