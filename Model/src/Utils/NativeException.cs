/*
 * Exception raised when a native macOS system call reports failure.
 */
using System;

namespace Model.Utils {

    public class NativeException : Exception
    {
        public NativeException(string message) : base(message)
        {
        }
    }
}
