/*
 * Keeps the file descriptor for AudioCluster.proto in a static field. GetDescriptorStep returns it
 * and sets exit to 1, and AudioClusterNameSubscription takes its message descriptor from index 0
 * of it.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  /// <summary>Holder for reflection information generated from AudioCluster.proto</summary>
  public static partial class AudioClusterReflection {
    #region Descriptor

    private static pbr::FileDescriptor GetDescriptorStep(ref int next, ref int exit, ref int mode) {
      pbr::FileDescriptor result = descriptor;
      exit = 1;
      return result;
    }

    #endregion
    private static pbr::FileDescriptor descriptor;
    private static nint[] stateTable;
  }

}

#endregion Designer generated code
