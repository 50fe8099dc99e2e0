#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ElleLio.GRPC {
  /// <summary>
  /// This static holder keeps the service name, marshallers and method descriptors in one place.
  /// All members are created once per process and reused by every ControllerClient.
  /// </summary>
  public static partial class Controller
  {
    /// <summary>
    /// This string is the service name sent on the wire, and it must match the server's proto
    /// package and service exactly. Each call goes to the path
    /// "/MilanController.gRPC.Controller/&lt;Method&gt;". Note the "gRPC" casing here, which
    /// differs from the C# namespace "GRPC"; changing it to match the namespace would make every
    /// call fail as unimplemented.
    /// </summary>
    static readonly string __ServiceName = "MilanController.gRPC.Controller";

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      // Messages that implement IBufferMessage are written straight into the transport's buffer,
      // so no intermediate byte array is allocated. Any other message falls through to the
      // ToByteArray copy below.
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The payload length must be set before GetBufferWriter is used, because the framing needs
        // the size up front. CalculateSize and the bytes written must agree, so the message must
        // not change between these two steps.
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        // Complete with no argument ends the payload after the buffer-writer path. Returning here
        // keeps the array path below from completing the context a second time.
        context.Complete();
        return;
      }
      // This is the fallback for messages without buffer support: the whole message is copied into
      // a new array and handed over in one step.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static class __Helper_MessageCache<T>
    {
      /// <summary>
      /// The check runs once for each closed generic type T and is cached in a static readonly
      /// field. Every deserialize of T afterwards reads a stored flag instead of reflecting again.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      // Buffer-capable parsers read the payload as a ReadOnlySequence without copying it. Other
      // parsers need a contiguous array, so PayloadAsNewBuffer copies the payload first.
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>
    /// The marshallers are static and shared by every client instance and call. Each one pairs the
    /// common serializer with the parser of one message type, so a request or response type here
    /// must match the one in the proto exactly, or decoding fails or yields the wrong fields.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.ControllerSubscription> __Marshaller_MilanController_gRPC_ControllerSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.ControllerSubscription.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.EntityDiscoverEvent> __Marshaller_MilanController_gRPC_EntityDiscoverEvent = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.EntityDiscoverEvent.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoteControllerDiscoverEvent> __Marshaller_MilanController_gRPC_RemoteControllerDiscoverEvent = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoteControllerDiscoverEvent.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetEntityNameRequest> __Marshaller_MilanController_gRPC_SetEntityNameRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetEntityNameRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetEntityNameResponse> __Marshaller_MilanController_gRPC_SetEntityNameResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetEntityNameResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetProgIdRequest> __Marshaller_MilanController_gRPC_SetProgIdRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetProgIdRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetProgIdResponse> __Marshaller_MilanController_gRPC_SetProgIdResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetProgIdResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.GetProgIdRequest> __Marshaller_MilanController_gRPC_GetProgIdRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.GetProgIdRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.GetProgIdResponse> __Marshaller_MilanController_gRPC_GetProgIdResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.GetProgIdResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.BindStreamRequest> __Marshaller_MilanController_gRPC_BindStreamRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.BindStreamRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.BindStreamResponse> __Marshaller_MilanController_gRPC_BindStreamResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.BindStreamResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.BindStreamsRequest> __Marshaller_MilanController_gRPC_BindStreamsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.BindStreamsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.BindStreamsResponse> __Marshaller_MilanController_gRPC_BindStreamsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.BindStreamsResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest> __Marshaller_MilanController_gRPC_BindFirstCommonStreamOfListenersRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse> __Marshaller_MilanController_gRPC_BindFirstCommonStreamOfListenersResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.UnbindStreamRequest> __Marshaller_MilanController_gRPC_UnbindStreamRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.UnbindStreamRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.UnbindStreamResponse> __Marshaller_MilanController_gRPC_UnbindStreamResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.UnbindStreamResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.UnbindStreamsRequest> __Marshaller_MilanController_gRPC_UnbindStreamsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.UnbindStreamsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.UnbindStreamsResponse> __Marshaller_MilanController_gRPC_UnbindStreamsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.UnbindStreamsResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SelectClockDomainReferenceRequest> __Marshaller_MilanController_gRPC_SelectClockDomainReferenceRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SelectClockDomainReferenceRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SelectClockDomainReferenceResponse> __Marshaller_MilanController_gRPC_SelectClockDomainReferenceResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SelectClockDomainReferenceResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SelectClockSourceRequest> __Marshaller_MilanController_gRPC_SelectClockSourceRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SelectClockSourceRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SelectClockSourceResponse> __Marshaller_MilanController_gRPC_SelectClockSourceResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SelectClockSourceResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetConfigurationRequest> __Marshaller_MilanController_gRPC_SetConfigurationRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetConfigurationRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetConfigurationResponse> __Marshaller_MilanController_gRPC_SetConfigurationResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetConfigurationResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RequestExclusiveAccessRequest> __Marshaller_MilanController_gRPC_RequestExclusiveAccessRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RequestExclusiveAccessRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RequestExclusiveAccessResponse> __Marshaller_MilanController_gRPC_RequestExclusiveAccessResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RequestExclusiveAccessResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.ReleaseExclusiveAccessRequest> __Marshaller_MilanController_gRPC_ReleaseExclusiveAccessRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.ReleaseExclusiveAccessRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.ReleaseExclusiveAccessResponse> __Marshaller_MilanController_gRPC_ReleaseExclusiveAccessResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.ReleaseExclusiveAccessResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetSamplingRateRequest> __Marshaller_MilanController_gRPC_SetSamplingRateRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetSamplingRateRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetSamplingRateResponse> __Marshaller_MilanController_gRPC_SetSamplingRateResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetSamplingRateResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.IdentifyRequest> __Marshaller_MilanController_gRPC_IdentifyRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.IdentifyRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.IdentifyResponse> __Marshaller_MilanController_gRPC_IdentifyResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.IdentifyResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.DumpNetworkEntitiesRequest> __Marshaller_MilanController_gRPC_DumpNetworkEntitiesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.DumpNetworkEntitiesRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.DumpNetworkEntitiesResponse> __Marshaller_MilanController_gRPC_DumpNetworkEntitiesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.DumpNetworkEntitiesResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.LoadNetworkEntitiesRequest> __Marshaller_MilanController_gRPC_LoadNetworkEntitiesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.LoadNetworkEntitiesRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.LoadNetworkEntitiesResponse> __Marshaller_MilanController_gRPC_LoadNetworkEntitiesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.LoadNetworkEntitiesResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest> __Marshaller_MilanController_gRPC_ApplyNetworkConfigurationsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse> __Marshaller_MilanController_gRPC_ApplyNetworkConfigurationsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.LoadVirtualEntityModelRequest> __Marshaller_MilanController_gRPC_LoadVirtualEntityModelRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.LoadVirtualEntityModelRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.LoadVirtualEntityModelResponse> __Marshaller_MilanController_gRPC_LoadVirtualEntityModelResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.LoadVirtualEntityModelResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.LoadVirtualEntitiesRequest> __Marshaller_MilanController_gRPC_LoadVirtualEntitiesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.LoadVirtualEntitiesRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.LoadVirtualEntitiesResponse> __Marshaller_MilanController_gRPC_LoadVirtualEntitiesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.LoadVirtualEntitiesResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.UnloadVirtualEntitiesRequest> __Marshaller_MilanController_gRPC_UnloadVirtualEntitiesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.UnloadVirtualEntitiesRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.UnloadVirtualEntitiesResponse> __Marshaller_MilanController_gRPC_UnloadVirtualEntitiesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.UnloadVirtualEntitiesResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.FirmwareUpgradeRequest> __Marshaller_MilanController_gRPC_FirmwareUpgradeRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.FirmwareUpgradeRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.FirmwareUpgradeResponse> __Marshaller_MilanController_gRPC_FirmwareUpgradeResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.FirmwareUpgradeResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.ResetEntityStateRequest> __Marshaller_MilanController_gRPC_ResetEntityStateRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.ResetEntityStateRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.ResetEntityStateResponse> __Marshaller_MilanController_gRPC_ResetEntityStateResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.ResetEntityStateResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.PendingOperationsSubscription> __Marshaller_MilanController_gRPC_PendingOperationsSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.PendingOperationsSubscription.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.PendingOperationStateEvent> __Marshaller_MilanController_gRPC_PendingOperationStateEvent = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.PendingOperationStateEvent.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SimulatePendingOperationsRequest> __Marshaller_MilanController_gRPC_SimulatePendingOperationsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SimulatePendingOperationsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SimulatePendingOperationsResponse> __Marshaller_MilanController_gRPC_SimulatePendingOperationsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SimulatePendingOperationsResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest> __Marshaller_MilanController_gRPC_PreviewCreateChannelConnectionsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse> __Marshaller_MilanController_gRPC_PreviewCreateChannelConnectionsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.CreateChannelConnectionsRequest> __Marshaller_MilanController_gRPC_CreateChannelConnectionsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.CreateChannelConnectionsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.CreateChannelConnectionsResponse> __Marshaller_MilanController_gRPC_CreateChannelConnectionsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.CreateChannelConnectionsResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveChannelConnectionsRequest> __Marshaller_MilanController_gRPC_RemoveChannelConnectionsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveChannelConnectionsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetListenersStateRequest> __Marshaller_MilanController_gRPC_SetListenersStateRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetListenersStateRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetListenersStateResponse> __Marshaller_MilanController_gRPC_SetListenersStateResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetListenersStateResponse.Parser));

    /// <summary>
    /// ObserveEntityDiscovery is server streaming: one ControllerSubscription goes out and
    /// discovery events keep arriving until the server ends the stream, the deadline passes, or the
    /// call is cancelled.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.ControllerSubscription, global::ElleLio.GRPC.EntityDiscoverEvent> __Method_ObserveEntityDiscovery = new grpc::Method<global::ElleLio.GRPC.ControllerSubscription, global::ElleLio.GRPC.EntityDiscoverEvent>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveEntityDiscovery",
        __Marshaller_MilanController_gRPC_ControllerSubscription,
        __Marshaller_MilanController_gRPC_EntityDiscoverEvent);

    /// <summary>
    /// This uses the same ControllerSubscription request type as entity discovery, but the stream
    /// carries RemoteControllerDiscoverEvent messages about peer controllers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.ControllerSubscription, global::ElleLio.GRPC.RemoteControllerDiscoverEvent> __Method_ObserveRemoteControllersDiscovery = new grpc::Method<global::ElleLio.GRPC.ControllerSubscription, global::ElleLio.GRPC.RemoteControllerDiscoverEvent>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveRemoteControllersDiscovery",
        __Marshaller_MilanController_gRPC_ControllerSubscription,
        __Marshaller_MilanController_gRPC_RemoteControllerDiscoverEvent);

    /// <summary>
    /// The method name string must equal the rpc name in the proto. It is case-sensitive and is not
    /// taken from the C# member name.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetEntityNameRequest, global::ElleLio.GRPC.SetEntityNameResponse> __Method_SetEntityName = new grpc::Method<global::ElleLio.GRPC.SetEntityNameRequest, global::ElleLio.GRPC.SetEntityNameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetEntityName",
        __Marshaller_MilanController_gRPC_SetEntityNameRequest,
        __Marshaller_MilanController_gRPC_SetEntityNameResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetProgIdRequest, global::ElleLio.GRPC.SetProgIdResponse> __Method_SetControllerProgId = new grpc::Method<global::ElleLio.GRPC.SetProgIdRequest, global::ElleLio.GRPC.SetProgIdResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetControllerProgId",
        __Marshaller_MilanController_gRPC_SetProgIdRequest,
        __Marshaller_MilanController_gRPC_SetProgIdResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.GetProgIdRequest, global::ElleLio.GRPC.GetProgIdResponse> __Method_GetControllerProgId = new grpc::Method<global::ElleLio.GRPC.GetProgIdRequest, global::ElleLio.GRPC.GetProgIdResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetControllerProgId",
        __Marshaller_MilanController_gRPC_GetProgIdRequest,
        __Marshaller_MilanController_gRPC_GetProgIdResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.BindStreamRequest, global::ElleLio.GRPC.BindStreamResponse> __Method_BindStream = new grpc::Method<global::ElleLio.GRPC.BindStreamRequest, global::ElleLio.GRPC.BindStreamResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "BindStream",
        __Marshaller_MilanController_gRPC_BindStreamRequest,
        __Marshaller_MilanController_gRPC_BindStreamResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.BindStreamsRequest, global::ElleLio.GRPC.BindStreamsResponse> __Method_BindStreams = new grpc::Method<global::ElleLio.GRPC.BindStreamsRequest, global::ElleLio.GRPC.BindStreamsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "BindStreams",
        __Marshaller_MilanController_gRPC_BindStreamsRequest,
        __Marshaller_MilanController_gRPC_BindStreamsResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest, global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse> __Method_BindFirstCommonStreamOfListeners = new grpc::Method<global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest, global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "BindFirstCommonStreamOfListeners",
        __Marshaller_MilanController_gRPC_BindFirstCommonStreamOfListenersRequest,
        __Marshaller_MilanController_gRPC_BindFirstCommonStreamOfListenersResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.UnbindStreamRequest, global::ElleLio.GRPC.UnbindStreamResponse> __Method_UnbindStream = new grpc::Method<global::ElleLio.GRPC.UnbindStreamRequest, global::ElleLio.GRPC.UnbindStreamResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UnbindStream",
        __Marshaller_MilanController_gRPC_UnbindStreamRequest,
        __Marshaller_MilanController_gRPC_UnbindStreamResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.UnbindStreamsRequest, global::ElleLio.GRPC.UnbindStreamsResponse> __Method_UnbindStreams = new grpc::Method<global::ElleLio.GRPC.UnbindStreamsRequest, global::ElleLio.GRPC.UnbindStreamsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UnbindStreams",
        __Marshaller_MilanController_gRPC_UnbindStreamsRequest,
        __Marshaller_MilanController_gRPC_UnbindStreamsResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SelectClockDomainReferenceRequest, global::ElleLio.GRPC.SelectClockDomainReferenceResponse> __Method_SelectClockDomainReference = new grpc::Method<global::ElleLio.GRPC.SelectClockDomainReferenceRequest, global::ElleLio.GRPC.SelectClockDomainReferenceResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SelectClockDomainReference",
        __Marshaller_MilanController_gRPC_SelectClockDomainReferenceRequest,
        __Marshaller_MilanController_gRPC_SelectClockDomainReferenceResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SelectClockSourceRequest, global::ElleLio.GRPC.SelectClockSourceResponse> __Method_SelectClockSource = new grpc::Method<global::ElleLio.GRPC.SelectClockSourceRequest, global::ElleLio.GRPC.SelectClockSourceResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SelectClockSource",
        __Marshaller_MilanController_gRPC_SelectClockSourceRequest,
        __Marshaller_MilanController_gRPC_SelectClockSourceResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetConfigurationRequest, global::ElleLio.GRPC.SetConfigurationResponse> __Method_SetConfiguration = new grpc::Method<global::ElleLio.GRPC.SetConfigurationRequest, global::ElleLio.GRPC.SetConfigurationResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetConfiguration",
        __Marshaller_MilanController_gRPC_SetConfigurationRequest,
        __Marshaller_MilanController_gRPC_SetConfigurationResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.RequestExclusiveAccessRequest, global::ElleLio.GRPC.RequestExclusiveAccessResponse> __Method_RequestExclusiveAccess = new grpc::Method<global::ElleLio.GRPC.RequestExclusiveAccessRequest, global::ElleLio.GRPC.RequestExclusiveAccessResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RequestExclusiveAccess",
        __Marshaller_MilanController_gRPC_RequestExclusiveAccessRequest,
        __Marshaller_MilanController_gRPC_RequestExclusiveAccessResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.ReleaseExclusiveAccessRequest, global::ElleLio.GRPC.ReleaseExclusiveAccessResponse> __Method_ReleaseExclusiveAccess = new grpc::Method<global::ElleLio.GRPC.ReleaseExclusiveAccessRequest, global::ElleLio.GRPC.ReleaseExclusiveAccessResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ReleaseExclusiveAccess",
        __Marshaller_MilanController_gRPC_ReleaseExclusiveAccessRequest,
        __Marshaller_MilanController_gRPC_ReleaseExclusiveAccessResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetSamplingRateRequest, global::ElleLio.GRPC.SetSamplingRateResponse> __Method_SetSamplingRate = new grpc::Method<global::ElleLio.GRPC.SetSamplingRateRequest, global::ElleLio.GRPC.SetSamplingRateResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetSamplingRate",
        __Marshaller_MilanController_gRPC_SetSamplingRateRequest,
        __Marshaller_MilanController_gRPC_SetSamplingRateResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.IdentifyRequest, global::ElleLio.GRPC.IdentifyResponse> __Method_Identify = new grpc::Method<global::ElleLio.GRPC.IdentifyRequest, global::ElleLio.GRPC.IdentifyResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Identify",
        __Marshaller_MilanController_gRPC_IdentifyRequest,
        __Marshaller_MilanController_gRPC_IdentifyResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.DumpNetworkEntitiesRequest, global::ElleLio.GRPC.DumpNetworkEntitiesResponse> __Method_DumpNetworkEntities = new grpc::Method<global::ElleLio.GRPC.DumpNetworkEntitiesRequest, global::ElleLio.GRPC.DumpNetworkEntitiesResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "DumpNetworkEntities",
        __Marshaller_MilanController_gRPC_DumpNetworkEntitiesRequest,
        __Marshaller_MilanController_gRPC_DumpNetworkEntitiesResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.LoadNetworkEntitiesRequest, global::ElleLio.GRPC.LoadNetworkEntitiesResponse> __Method_LoadNetworkEntities = new grpc::Method<global::ElleLio.GRPC.LoadNetworkEntitiesRequest, global::ElleLio.GRPC.LoadNetworkEntitiesResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "LoadNetworkEntities",
        __Marshaller_MilanController_gRPC_LoadNetworkEntitiesRequest,
        __Marshaller_MilanController_gRPC_LoadNetworkEntitiesResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest, global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse> __Method_ApplyNetworkConfigurations = new grpc::Method<global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest, global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ApplyNetworkConfigurations",
        __Marshaller_MilanController_gRPC_ApplyNetworkConfigurationsRequest,
        __Marshaller_MilanController_gRPC_ApplyNetworkConfigurationsResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.LoadVirtualEntityModelRequest, global::ElleLio.GRPC.LoadVirtualEntityModelResponse> __Method_LoadVirtualEntityModel = new grpc::Method<global::ElleLio.GRPC.LoadVirtualEntityModelRequest, global::ElleLio.GRPC.LoadVirtualEntityModelResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "LoadVirtualEntityModel",
        __Marshaller_MilanController_gRPC_LoadVirtualEntityModelRequest,
        __Marshaller_MilanController_gRPC_LoadVirtualEntityModelResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.LoadVirtualEntitiesRequest, global::ElleLio.GRPC.LoadVirtualEntitiesResponse> __Method_LoadVirtualEntities = new grpc::Method<global::ElleLio.GRPC.LoadVirtualEntitiesRequest, global::ElleLio.GRPC.LoadVirtualEntitiesResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "LoadVirtualEntities",
        __Marshaller_MilanController_gRPC_LoadVirtualEntitiesRequest,
        __Marshaller_MilanController_gRPC_LoadVirtualEntitiesResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.UnloadVirtualEntitiesRequest, global::ElleLio.GRPC.UnloadVirtualEntitiesResponse> __Method_UnloadVirtualEntities = new grpc::Method<global::ElleLio.GRPC.UnloadVirtualEntitiesRequest, global::ElleLio.GRPC.UnloadVirtualEntitiesResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UnloadVirtualEntities",
        __Marshaller_MilanController_gRPC_UnloadVirtualEntitiesRequest,
        __Marshaller_MilanController_gRPC_UnloadVirtualEntitiesResponse);

    /// <summary>
    /// UploadFirmwareUpgrade is server streaming, not unary. A single FirmwareUpgradeRequest
    /// produces a sequence of FirmwareUpgradeResponse messages that the caller reads from
    /// ResponseStream.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.FirmwareUpgradeRequest, global::ElleLio.GRPC.FirmwareUpgradeResponse> __Method_UploadFirmwareUpgrade = new grpc::Method<global::ElleLio.GRPC.FirmwareUpgradeRequest, global::ElleLio.GRPC.FirmwareUpgradeResponse>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "UploadFirmwareUpgrade",
        __Marshaller_MilanController_gRPC_FirmwareUpgradeRequest,
        __Marshaller_MilanController_gRPC_FirmwareUpgradeResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.ResetEntityStateRequest, global::ElleLio.GRPC.ResetEntityStateResponse> __Method_ResetEntityState = new grpc::Method<global::ElleLio.GRPC.ResetEntityStateRequest, global::ElleLio.GRPC.ResetEntityStateResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ResetEntityState",
        __Marshaller_MilanController_gRPC_ResetEntityStateRequest,
        __Marshaller_MilanController_gRPC_ResetEntityStateResponse);

    /// <summary>
    /// ObservePendingOperations is the third server-streaming method. Its events are
    /// PendingOperationStateEvent, requested with a PendingOperationsSubscription.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.PendingOperationsSubscription, global::ElleLio.GRPC.PendingOperationStateEvent> __Method_ObservePendingOperations = new grpc::Method<global::ElleLio.GRPC.PendingOperationsSubscription, global::ElleLio.GRPC.PendingOperationStateEvent>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObservePendingOperations",
        __Marshaller_MilanController_gRPC_PendingOperationsSubscription,
        __Marshaller_MilanController_gRPC_PendingOperationStateEvent);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SimulatePendingOperationsRequest, global::ElleLio.GRPC.SimulatePendingOperationsResponse> __Method_SimulatePendingOperations = new grpc::Method<global::ElleLio.GRPC.SimulatePendingOperationsRequest, global::ElleLio.GRPC.SimulatePendingOperationsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SimulatePendingOperations",
        __Marshaller_MilanController_gRPC_SimulatePendingOperationsRequest,
        __Marshaller_MilanController_gRPC_SimulatePendingOperationsResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse> __Method_PreviewCreateChannelConnections = new grpc::Method<global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "PreviewCreateChannelConnections",
        __Marshaller_MilanController_gRPC_PreviewCreateChannelConnectionsRequest,
        __Marshaller_MilanController_gRPC_PreviewCreateChannelConnectionsResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.CreateChannelConnectionsRequest, global::ElleLio.GRPC.CreateChannelConnectionsResponse> __Method_CreateChannelConnections = new grpc::Method<global::ElleLio.GRPC.CreateChannelConnectionsRequest, global::ElleLio.GRPC.CreateChannelConnectionsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "CreateChannelConnections",
        __Marshaller_MilanController_gRPC_CreateChannelConnectionsRequest,
        __Marshaller_MilanController_gRPC_CreateChannelConnectionsResponse);

    /// <summary>
    /// RemoveChannelConnections sends a RemoveChannelConnectionsRequest but decodes the reply with
    /// the CreateChannelConnectionsResponse marshaller. Callers therefore receive a
    /// CreateChannelConnectionsResponse, and the server must answer with a message of that shape.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.RemoveChannelConnectionsRequest, global::ElleLio.GRPC.CreateChannelConnectionsResponse> __Method_RemoveChannelConnections = new grpc::Method<global::ElleLio.GRPC.RemoveChannelConnectionsRequest, global::ElleLio.GRPC.CreateChannelConnectionsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveChannelConnections",
        __Marshaller_MilanController_gRPC_RemoveChannelConnectionsRequest,
        __Marshaller_MilanController_gRPC_CreateChannelConnectionsResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetListenersStateRequest, global::ElleLio.GRPC.SetListenersStateResponse> __Method_SetListenersState = new grpc::Method<global::ElleLio.GRPC.SetListenersStateRequest, global::ElleLio.GRPC.SetListenersStateResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetListenersState",
        __Marshaller_MilanController_gRPC_SetListenersStateRequest,
        __Marshaller_MilanController_gRPC_SetListenersStateResponse);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Services[0] assumes Controller is the first service declared in the proto file behind
      // ControllerReflection. Adding a service ahead of it in that file would silently return the
      // wrong descriptor.
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.Services[0]; }
    }

    /// <summary>Client for Controller</summary>
    public class ControllerClient : grpc::ClientBase<ControllerClient>
    {
      /// <summary>Creates a new client for Controller</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public ControllerClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for Controller that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public ControllerClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected ControllerClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected ControllerClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Entity Discovery Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.EntityDiscoverEvent> ObserveEntityDiscovery(global::ElleLio.GRPC.ControllerSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The headers, deadline and token are folded into one CallOptions, so both overloads end
        // up on the same path. A deadline that has passed cancels the call with DeadlineExceeded.
        return ObserveEntityDiscovery(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Entity Discovery Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.EntityDiscoverEvent> ObserveEntityDiscovery(global::ElleLio.GRPC.ControllerSubscription request, grpc::CallOptions options)
      {
        // The host argument is null, so the call goes to the channel's own target. The returned
        // call owns the stream: read ResponseStream until it ends, or dispose the call to cancel
        // it.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveEntityDiscovery, null, options, request);
      }

      /// <summary>
      /// Remote Controller Discover Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.RemoteControllerDiscoverEvent> ObserveRemoteControllersDiscovery(global::ElleLio.GRPC.ControllerSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveRemoteControllersDiscovery(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Remote Controller Discover Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.RemoteControllerDiscoverEvent> ObserveRemoteControllersDiscovery(global::ElleLio.GRPC.ControllerSubscription request, grpc::CallOptions options)
      {
        // The remote controller stream stays open as long as the discovery stream does. Disposing
        // the call object is how a caller stops watching.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveRemoteControllersDiscovery, null, options, request);
      }

      /// <summary>
      /// Set entity name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetEntityNameResponse SetEntityName(global::ElleLio.GRPC.SetEntityNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetEntityName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set entity name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetEntityNameResponse SetEntityName(global::ElleLio.GRPC.SetEntityNameRequest request, grpc::CallOptions options)
      {
        // BlockingUnaryCall holds the calling thread until the reply or an error arrives. A non-OK
        // status is thrown as RpcException rather than returned in the response.
        return CallInvoker.BlockingUnaryCall(__Method_SetEntityName, null, options, request);
      }
      /// <summary>
      /// Set entity name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetEntityNameResponse> SetEntityNameAsync(global::ElleLio.GRPC.SetEntityNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetEntityNameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set entity name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetEntityNameResponse> SetEntityNameAsync(global::ElleLio.GRPC.SetEntityNameRequest request, grpc::CallOptions options)
      {
        // AsyncUnaryCall returns at once. The response and any RpcException surface only when
        // ResponseAsync is awaited, and the call should be disposed if that never happens.
        return CallInvoker.AsyncUnaryCall(__Method_SetEntityName, null, options, request);
      }

      /// <summary>
      /// Set the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetProgIdResponse SetControllerProgId(global::ElleLio.GRPC.SetProgIdRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetControllerProgId(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetProgIdResponse SetControllerProgId(global::ElleLio.GRPC.SetProgIdRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetControllerProgId, null, options, request);
      }
      /// <summary>
      /// Set the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetProgIdResponse> SetControllerProgIdAsync(global::ElleLio.GRPC.SetProgIdRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetControllerProgIdAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetProgIdResponse> SetControllerProgIdAsync(global::ElleLio.GRPC.SetProgIdRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetControllerProgId, null, options, request);
      }

      /// <summary>
      /// Get the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.GetProgIdResponse GetControllerProgId(global::ElleLio.GRPC.GetProgIdRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetControllerProgId(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.GetProgIdResponse GetControllerProgId(global::ElleLio.GRPC.GetProgIdRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetControllerProgId, null, options, request);
      }
      /// <summary>
      /// Get the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.GetProgIdResponse> GetControllerProgIdAsync(global::ElleLio.GRPC.GetProgIdRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetControllerProgIdAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get the controller name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.GetProgIdResponse> GetControllerProgIdAsync(global::ElleLio.GRPC.GetProgIdRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetControllerProgId, null, options, request);
      }

      /// <summary>
      /// Bind stream (connect talker <-> listener)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.BindStreamResponse BindStream(global::ElleLio.GRPC.BindStreamRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BindStream(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Bind stream (connect talker <-> listener)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.BindStreamResponse BindStream(global::ElleLio.GRPC.BindStreamRequest request, grpc::CallOptions options)
      {
        // Binding is decided by the server. The response object only reports what the server
        // returned, and transport failures still throw.
        return CallInvoker.BlockingUnaryCall(__Method_BindStream, null, options, request);
      }
      /// <summary>
      /// Bind stream (connect talker <-> listener)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.BindStreamResponse> BindStreamAsync(global::ElleLio.GRPC.BindStreamRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BindStreamAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Bind stream (connect talker <-> listener)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.BindStreamResponse> BindStreamAsync(global::ElleLio.GRPC.BindStreamRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_BindStream, null, options, request);
      }

      /// <summary>
      /// Bind Multiple Streams (connect talker <-> listener through toggles)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.BindStreamsResponse BindStreams(global::ElleLio.GRPC.BindStreamsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BindStreams(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Bind Multiple Streams (connect talker <-> listener through toggles)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.BindStreamsResponse BindStreams(global::ElleLio.GRPC.BindStreamsRequest request, grpc::CallOptions options)
      {
        // BindStreams carries several bindings in one request, so the caller gets one round trip
        // and one response for the whole set.
        return CallInvoker.BlockingUnaryCall(__Method_BindStreams, null, options, request);
      }
      /// <summary>
      /// Bind Multiple Streams (connect talker <-> listener through toggles)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.BindStreamsResponse> BindStreamsAsync(global::ElleLio.GRPC.BindStreamsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BindStreamsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Bind Multiple Streams (connect talker <-> listener through toggles)
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.BindStreamsResponse> BindStreamsAsync(global::ElleLio.GRPC.BindStreamsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_BindStreams, null, options, request);
      }

      /// <summary>
      /// Bind first common successor of listeners
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse BindFirstCommonStreamOfListeners(global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BindFirstCommonStreamOfListeners(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Bind first common successor of listeners
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse BindFirstCommonStreamOfListeners(global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest request, grpc::CallOptions options)
      {
        // The server picks the stream to bind. This call only carries the request and returns the
        // server's answer.
        return CallInvoker.BlockingUnaryCall(__Method_BindFirstCommonStreamOfListeners, null, options, request);
      }
      /// <summary>
      /// Bind first common successor of listeners
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse> BindFirstCommonStreamOfListenersAsync(global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BindFirstCommonStreamOfListenersAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Bind first common successor of listeners
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.BindFirstCommonStreamOfListenersResponse> BindFirstCommonStreamOfListenersAsync(global::ElleLio.GRPC.BindFirstCommonStreamOfListenersRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_BindFirstCommonStreamOfListeners, null, options, request);
      }

      /// <summary>
      /// Unbind stream between commonSuccessor - Listener
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.UnbindStreamResponse UnbindStream(global::ElleLio.GRPC.UnbindStreamRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnbindStream(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Unbind stream between commonSuccessor - Listener
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.UnbindStreamResponse UnbindStream(global::ElleLio.GRPC.UnbindStreamRequest request, grpc::CallOptions options)
      {
        // This sends a single unbind. Use UnbindStreams for a batch in one round trip.
        return CallInvoker.BlockingUnaryCall(__Method_UnbindStream, null, options, request);
      }
      /// <summary>
      /// Unbind stream between commonSuccessor - Listener
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.UnbindStreamResponse> UnbindStreamAsync(global::ElleLio.GRPC.UnbindStreamRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnbindStreamAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Unbind stream between commonSuccessor - Listener
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.UnbindStreamResponse> UnbindStreamAsync(global::ElleLio.GRPC.UnbindStreamRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UnbindStream, null, options, request);
      }

      /// <summary>
      /// Unbind Multiple Streams
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.UnbindStreamsResponse UnbindStreams(global::ElleLio.GRPC.UnbindStreamsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnbindStreams(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Unbind Multiple Streams
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.UnbindStreamsResponse UnbindStreams(global::ElleLio.GRPC.UnbindStreamsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_UnbindStreams, null, options, request);
      }
      /// <summary>
      /// Unbind Multiple Streams
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.UnbindStreamsResponse> UnbindStreamsAsync(global::ElleLio.GRPC.UnbindStreamsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnbindStreamsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Unbind Multiple Streams
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.UnbindStreamsResponse> UnbindStreamsAsync(global::ElleLio.GRPC.UnbindStreamsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UnbindStreams, null, options, request);
      }

      /// <summary>
      /// Select Clock Domain Reference
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SelectClockDomainReferenceResponse SelectClockDomainReference(global::ElleLio.GRPC.SelectClockDomainReferenceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SelectClockDomainReference(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Select Clock Domain Reference
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SelectClockDomainReferenceResponse SelectClockDomainReference(global::ElleLio.GRPC.SelectClockDomainReferenceRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SelectClockDomainReference, null, options, request);
      }
      /// <summary>
      /// Select Clock Domain Reference
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SelectClockDomainReferenceResponse> SelectClockDomainReferenceAsync(global::ElleLio.GRPC.SelectClockDomainReferenceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SelectClockDomainReferenceAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Select Clock Domain Reference
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SelectClockDomainReferenceResponse> SelectClockDomainReferenceAsync(global::ElleLio.GRPC.SelectClockDomainReferenceRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SelectClockDomainReference, null, options, request);
      }

      /// <summary>
      /// Select Clock Source
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SelectClockSourceResponse SelectClockSource(global::ElleLio.GRPC.SelectClockSourceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SelectClockSource(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Select Clock Source
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SelectClockSourceResponse SelectClockSource(global::ElleLio.GRPC.SelectClockSourceRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SelectClockSource, null, options, request);
      }
      /// <summary>
      /// Select Clock Source
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SelectClockSourceResponse> SelectClockSourceAsync(global::ElleLio.GRPC.SelectClockSourceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SelectClockSourceAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Select Clock Source
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SelectClockSourceResponse> SelectClockSourceAsync(global::ElleLio.GRPC.SelectClockSourceRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SelectClockSource, null, options, request);
      }

      /// <summary>
      /// Set Configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetConfigurationResponse SetConfiguration(global::ElleLio.GRPC.SetConfigurationRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetConfiguration(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set Configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetConfigurationResponse SetConfiguration(global::ElleLio.GRPC.SetConfigurationRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetConfiguration, null, options, request);
      }
      /// <summary>
      /// Set Configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetConfigurationResponse> SetConfigurationAsync(global::ElleLio.GRPC.SetConfigurationRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetConfigurationAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set Configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetConfigurationResponse> SetConfigurationAsync(global::ElleLio.GRPC.SetConfigurationRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetConfiguration, null, options, request);
      }

      /// <summary>
      /// Request Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.RequestExclusiveAccessResponse RequestExclusiveAccess(global::ElleLio.GRPC.RequestExclusiveAccessRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RequestExclusiveAccess(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Request Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.RequestExclusiveAccessResponse RequestExclusiveAccess(global::ElleLio.GRPC.RequestExclusiveAccessRequest request, grpc::CallOptions options)
      {
        // Exclusive access is granted per request on the server. A matching ReleaseExclusiveAccess
        // call is the only release path on this client.
        return CallInvoker.BlockingUnaryCall(__Method_RequestExclusiveAccess, null, options, request);
      }
      /// <summary>
      /// Request Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RequestExclusiveAccessResponse> RequestExclusiveAccessAsync(global::ElleLio.GRPC.RequestExclusiveAccessRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RequestExclusiveAccessAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Request Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RequestExclusiveAccessResponse> RequestExclusiveAccessAsync(global::ElleLio.GRPC.RequestExclusiveAccessRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_RequestExclusiveAccess, null, options, request);
      }

      /// <summary>
      /// Release Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.ReleaseExclusiveAccessResponse ReleaseExclusiveAccess(global::ElleLio.GRPC.ReleaseExclusiveAccessRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ReleaseExclusiveAccess(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Release Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.ReleaseExclusiveAccessResponse ReleaseExclusiveAccess(global::ElleLio.GRPC.ReleaseExclusiveAccessRequest request, grpc::CallOptions options)
      {
        // Release uses its own request type. It is a separate unary call, not a cancellation of
        // the earlier request call.
        return CallInvoker.BlockingUnaryCall(__Method_ReleaseExclusiveAccess, null, options, request);
      }
      /// <summary>
      /// Release Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.ReleaseExclusiveAccessResponse> ReleaseExclusiveAccessAsync(global::ElleLio.GRPC.ReleaseExclusiveAccessRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ReleaseExclusiveAccessAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Release Exclusive Access
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.ReleaseExclusiveAccessResponse> ReleaseExclusiveAccessAsync(global::ElleLio.GRPC.ReleaseExclusiveAccessRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ReleaseExclusiveAccess, null, options, request);
      }

      /// <summary>
      /// Set Sampling Rate
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetSamplingRateResponse SetSamplingRate(global::ElleLio.GRPC.SetSamplingRateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetSamplingRate(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set Sampling Rate
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetSamplingRateResponse SetSamplingRate(global::ElleLio.GRPC.SetSamplingRateRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetSamplingRate, null, options, request);
      }
      /// <summary>
      /// Set Sampling Rate
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetSamplingRateResponse> SetSamplingRateAsync(global::ElleLio.GRPC.SetSamplingRateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetSamplingRateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set Sampling Rate
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetSamplingRateResponse> SetSamplingRateAsync(global::ElleLio.GRPC.SetSamplingRateRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetSamplingRate, null, options, request);
      }

      /// <summary>
      /// Identify
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.IdentifyResponse Identify(global::ElleLio.GRPC.IdentifyRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return Identify(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Identify
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.IdentifyResponse Identify(global::ElleLio.GRPC.IdentifyRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_Identify, null, options, request);
      }
      /// <summary>
      /// Identify
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.IdentifyResponse> IdentifyAsync(global::ElleLio.GRPC.IdentifyRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return IdentifyAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Identify
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.IdentifyResponse> IdentifyAsync(global::ElleLio.GRPC.IdentifyRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_Identify, null, options, request);
      }

      /// <summary>
      /// Network Dump/Load Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.DumpNetworkEntitiesResponse DumpNetworkEntities(global::ElleLio.GRPC.DumpNetworkEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DumpNetworkEntities(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Network Dump/Load Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.DumpNetworkEntitiesResponse DumpNetworkEntities(global::ElleLio.GRPC.DumpNetworkEntitiesRequest request, grpc::CallOptions options)
      {
        // The dump comes back in a single unary response, so a large network produces one large
        // message that must fit the channel's receive size limit.
        return CallInvoker.BlockingUnaryCall(__Method_DumpNetworkEntities, null, options, request);
      }
      /// <summary>
      /// Network Dump/Load Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.DumpNetworkEntitiesResponse> DumpNetworkEntitiesAsync(global::ElleLio.GRPC.DumpNetworkEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DumpNetworkEntitiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Network Dump/Load Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.DumpNetworkEntitiesResponse> DumpNetworkEntitiesAsync(global::ElleLio.GRPC.DumpNetworkEntitiesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_DumpNetworkEntities, null, options, request);
      }

      /// <summary>
      /// Load/Apply configuration in network configuration mode
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.LoadNetworkEntitiesResponse LoadNetworkEntities(global::ElleLio.GRPC.LoadNetworkEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return LoadNetworkEntities(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Load/Apply configuration in network configuration mode
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.LoadNetworkEntitiesResponse LoadNetworkEntities(global::ElleLio.GRPC.LoadNetworkEntitiesRequest request, grpc::CallOptions options)
      {
        // Loading and applying are separate calls: LoadNetworkEntities sends the entities, and
        // ApplyNetworkConfigurations is a distinct rpc.
        return CallInvoker.BlockingUnaryCall(__Method_LoadNetworkEntities, null, options, request);
      }
      /// <summary>
      /// Load/Apply configuration in network configuration mode
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.LoadNetworkEntitiesResponse> LoadNetworkEntitiesAsync(global::ElleLio.GRPC.LoadNetworkEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return LoadNetworkEntitiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Load/Apply configuration in network configuration mode
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.LoadNetworkEntitiesResponse> LoadNetworkEntitiesAsync(global::ElleLio.GRPC.LoadNetworkEntitiesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_LoadNetworkEntities, null, options, request);
      }

      /// <summary>
      /// Apply network configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse ApplyNetworkConfigurations(global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ApplyNetworkConfigurations(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Apply network configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse ApplyNetworkConfigurations(global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_ApplyNetworkConfigurations, null, options, request);
      }
      /// <summary>
      /// Apply network configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse> ApplyNetworkConfigurationsAsync(global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ApplyNetworkConfigurationsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Apply network configuration
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.ApplyNetworkConfigurationsResponse> ApplyNetworkConfigurationsAsync(global::ElleLio.GRPC.ApplyNetworkConfigurationsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ApplyNetworkConfigurations, null, options, request);
      }

      /// <summary>
      /// Virtual Entity Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.LoadVirtualEntityModelResponse LoadVirtualEntityModel(global::ElleLio.GRPC.LoadVirtualEntityModelRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return LoadVirtualEntityModel(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Virtual Entity Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.LoadVirtualEntityModelResponse LoadVirtualEntityModel(global::ElleLio.GRPC.LoadVirtualEntityModelRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_LoadVirtualEntityModel, null, options, request);
      }
      /// <summary>
      /// Virtual Entity Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.LoadVirtualEntityModelResponse> LoadVirtualEntityModelAsync(global::ElleLio.GRPC.LoadVirtualEntityModelRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return LoadVirtualEntityModelAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Virtual Entity Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.LoadVirtualEntityModelResponse> LoadVirtualEntityModelAsync(global::ElleLio.GRPC.LoadVirtualEntityModelRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_LoadVirtualEntityModel, null, options, request);
      }

      /// <summary>
      /// Load Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.LoadVirtualEntitiesResponse LoadVirtualEntities(global::ElleLio.GRPC.LoadVirtualEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return LoadVirtualEntities(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Load Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.LoadVirtualEntitiesResponse LoadVirtualEntities(global::ElleLio.GRPC.LoadVirtualEntitiesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_LoadVirtualEntities, null, options, request);
      }
      /// <summary>
      /// Load Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.LoadVirtualEntitiesResponse> LoadVirtualEntitiesAsync(global::ElleLio.GRPC.LoadVirtualEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return LoadVirtualEntitiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Load Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.LoadVirtualEntitiesResponse> LoadVirtualEntitiesAsync(global::ElleLio.GRPC.LoadVirtualEntitiesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_LoadVirtualEntities, null, options, request);
      }

      /// <summary>
      /// Unload Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.UnloadVirtualEntitiesResponse UnloadVirtualEntities(global::ElleLio.GRPC.UnloadVirtualEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnloadVirtualEntities(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Unload Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.UnloadVirtualEntitiesResponse UnloadVirtualEntities(global::ElleLio.GRPC.UnloadVirtualEntitiesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_UnloadVirtualEntities, null, options, request);
      }
      /// <summary>
      /// Unload Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.UnloadVirtualEntitiesResponse> UnloadVirtualEntitiesAsync(global::ElleLio.GRPC.UnloadVirtualEntitiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnloadVirtualEntitiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Unload Virtual Entity
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.UnloadVirtualEntitiesResponse> UnloadVirtualEntitiesAsync(global::ElleLio.GRPC.UnloadVirtualEntitiesRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UnloadVirtualEntities, null, options, request);
      }

      /// <summary>
      /// Upload Firmware Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.FirmwareUpgradeResponse> UploadFirmwareUpgrade(global::ElleLio.GRPC.FirmwareUpgradeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UploadFirmwareUpgrade(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Upload Firmware Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.FirmwareUpgradeResponse> UploadFirmwareUpgrade(global::ElleLio.GRPC.FirmwareUpgradeRequest request, grpc::CallOptions options)
      {
        // The firmware call stays open while responses arrive. A deadline set here covers the
        // whole upgrade stream, not each message.
        return CallInvoker.AsyncServerStreamingCall(__Method_UploadFirmwareUpgrade, null, options, request);
      }

      /// <summary>
      /// Reset Entity State Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.ResetEntityStateResponse ResetEntityState(global::ElleLio.GRPC.ResetEntityStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ResetEntityState(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Reset Entity State Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.ResetEntityStateResponse ResetEntityState(global::ElleLio.GRPC.ResetEntityStateRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_ResetEntityState, null, options, request);
      }
      /// <summary>
      /// Reset Entity State Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.ResetEntityStateResponse> ResetEntityStateAsync(global::ElleLio.GRPC.ResetEntityStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ResetEntityStateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Reset Entity State Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.ResetEntityStateResponse> ResetEntityStateAsync(global::ElleLio.GRPC.ResetEntityStateRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ResetEntityState, null, options, request);
      }

      /// <summary>
      /// Simulation methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.PendingOperationStateEvent> ObservePendingOperations(global::ElleLio.GRPC.PendingOperationsSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObservePendingOperations(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Simulation methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.PendingOperationStateEvent> ObservePendingOperations(global::ElleLio.GRPC.PendingOperationsSubscription request, grpc::CallOptions options)
      {
        // The pending-operation stream runs until cancelled or ended by the server. Events sent
        // before this call started are not delivered by this method.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObservePendingOperations, null, options, request);
      }

      /// <summary>
      /// Simulate pending operations
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SimulatePendingOperationsResponse SimulatePendingOperations(global::ElleLio.GRPC.SimulatePendingOperationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SimulatePendingOperations(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Simulate pending operations
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SimulatePendingOperationsResponse SimulatePendingOperations(global::ElleLio.GRPC.SimulatePendingOperationsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SimulatePendingOperations, null, options, request);
      }
      /// <summary>
      /// Simulate pending operations
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SimulatePendingOperationsResponse> SimulatePendingOperationsAsync(global::ElleLio.GRPC.SimulatePendingOperationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SimulatePendingOperationsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Simulate pending operations
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SimulatePendingOperationsResponse> SimulatePendingOperationsAsync(global::ElleLio.GRPC.SimulatePendingOperationsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SimulatePendingOperations, null, options, request);
      }

      /// <summary>
      /// Channel Connections Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse PreviewCreateChannelConnections(global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return PreviewCreateChannelConnections(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Channel Connections Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse PreviewCreateChannelConnections(global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest request, grpc::CallOptions options)
      {
        // Preview and Create take different request and response types. The preview call's
        // response is a PreviewCreateChannelConnectionsResponse.
        return CallInvoker.BlockingUnaryCall(__Method_PreviewCreateChannelConnections, null, options, request);
      }
      /// <summary>
      /// Channel Connections Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse> PreviewCreateChannelConnectionsAsync(global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return PreviewCreateChannelConnectionsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Channel Connections Methods
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse> PreviewCreateChannelConnectionsAsync(global::ElleLio.GRPC.PreviewCreateChannelConnectionsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_PreviewCreateChannelConnections, null, options, request);
      }

      /// <summary>
      /// Create Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.CreateChannelConnectionsResponse CreateChannelConnections(global::ElleLio.GRPC.CreateChannelConnectionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CreateChannelConnections(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Create Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.CreateChannelConnectionsResponse CreateChannelConnections(global::ElleLio.GRPC.CreateChannelConnectionsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_CreateChannelConnections, null, options, request);
      }
      /// <summary>
      /// Create Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.CreateChannelConnectionsResponse> CreateChannelConnectionsAsync(global::ElleLio.GRPC.CreateChannelConnectionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CreateChannelConnectionsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Create Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.CreateChannelConnectionsResponse> CreateChannelConnectionsAsync(global::ElleLio.GRPC.CreateChannelConnectionsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_CreateChannelConnections, null, options, request);
      }

      /// <summary>
      /// Remove Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.CreateChannelConnectionsResponse RemoveChannelConnections(global::ElleLio.GRPC.RemoveChannelConnectionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveChannelConnections(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Remove Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.CreateChannelConnectionsResponse RemoveChannelConnections(global::ElleLio.GRPC.RemoveChannelConnectionsRequest request, grpc::CallOptions options)
      {
        // The return type is CreateChannelConnectionsResponse, matching the marshaller bound to
        // RemoveChannelConnections above.
        return CallInvoker.BlockingUnaryCall(__Method_RemoveChannelConnections, null, options, request);
      }
      /// <summary>
      /// Remove Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.CreateChannelConnectionsResponse> RemoveChannelConnectionsAsync(global::ElleLio.GRPC.RemoveChannelConnectionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveChannelConnectionsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Remove Channel Connections
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.CreateChannelConnectionsResponse> RemoveChannelConnectionsAsync(global::ElleLio.GRPC.RemoveChannelConnectionsRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_RemoveChannelConnections, null, options, request);
      }

      /// <summary>
      /// Set listeners state
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetListenersStateResponse SetListenersState(global::ElleLio.GRPC.SetListenersStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetListenersState(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set listeners state
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetListenersStateResponse SetListenersState(global::ElleLio.GRPC.SetListenersStateRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetListenersState, null, options, request);
      }
      /// <summary>
      /// Set listeners state
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetListenersStateResponse> SetListenersStateAsync(global::ElleLio.GRPC.SetListenersStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetListenersStateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set listeners state
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetListenersStateResponse> SetListenersStateAsync(global::ElleLio.GRPC.SetListenersStateRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetListenersState, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected override ControllerClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls NewInstance to build copies with a changed configuration, for example
        // through WithHost. The copy shares the same call invoker settings apart from the change.
        return new ControllerClient(configuration);
      }
    }
  }
}
#endregion
