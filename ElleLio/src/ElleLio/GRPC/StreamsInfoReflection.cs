/*
 * Holds the file descriptor from which the three subscription message classes take their own
 * descriptors by index, and exposes it through a static property.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  /// <summary>Holder for reflection information generated from StreamsInfo.proto</summary>
  public static partial class StreamsInfoReflection {

    #region Descriptor
    /// <summary>
    /// File descriptor for StreamsInfo.proto
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;
    private static System.IntPtr[] dispatchTable;

    /// <summary>
    /// Returns the same cached descriptor as the property, but sets state to 1 rather than 0.
    /// </summary>
    private static pbr::FileDescriptor GetDescriptor(ref int previous, ref int state, ref int buffer)
    {
        pbr::FileDescriptor fileDescriptor = descriptor;
        state = 1;
        return fileDescriptor;
    }
    #endregion
}
}

#endregion Designer generated code
