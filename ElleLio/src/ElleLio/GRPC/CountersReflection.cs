#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace ElleLio.GRPC {
/// <summary>Holder for reflection information of the counters protocol.</summary>
public static partial class CountersReflection {

  #region Descriptor
  /// <summary>File descriptor of the counters protocol.</summary>
  public static pbr::FileDescriptor Descriptor {
    // Returns the file descriptor held in the private field; it is only meaningful once that field
    // has been assigned.
    get { return descriptor; }
  }
  private static pbr::FileDescriptor descriptor;
  #endregion

}
}
#endregion
