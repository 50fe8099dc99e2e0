using Google.Protobuf.Reflection;

namespace ElleLio.GRPC
{
    /// <summary>
    ///   Holder for reflection information of the counters messages
    /// </summary>
    public static class CountersReflection {

        #region Descriptor
        /// <summary>File descriptor for the counters messages</summary>
        public static FileDescriptor Descriptor {
          get { return descriptor; }
        }
        /// <summary>
        /// Stays null until something assigns it, so reading Descriptor before then returns null.
        /// </summary>
        private static FileDescriptor descriptor;

        #endregion Descriptor
    }
}
