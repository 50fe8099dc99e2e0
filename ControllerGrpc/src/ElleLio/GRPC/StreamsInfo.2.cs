#pragma warning disable 0414, 1591, 8981
#pragma warning disable CS0612, CS0618, CS1591, CS3021, IDE0079, IDE0161, IDE1006, RCS1036, RCS1057, RCS1085, RCS1192
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ElleLio.GRPC {
  /// <summary>
  /// ***************************
  /// Service
  /// ***************************
  /// </summary>
  public static partial class StreamsInfo
  {
    static readonly string __ServiceName = "MilanController.gRPC.StreamsInfo";

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInfoNameSubscription> __Marshaller_MilanController_gRPC_StreamInfoNameSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInfoNameSubscription.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamNameUpdate> __Marshaller_MilanController_gRPC_StreamNameUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamNameUpdate.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInfoFormatSubscription> __Marshaller_MilanController_gRPC_StreamInfoFormatSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInfoFormatSubscription.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamFormatUpdate> __Marshaller_MilanController_gRPC_StreamFormatUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamFormatUpdate.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInputDynamicInfoSubscription> __Marshaller_MilanController_gRPC_StreamInputDynamicInfoSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInputDynamicInfoSubscription.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> __Marshaller_MilanController_gRPC_StreamInputDynamicInfoUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInputDynamicInfoUpdate.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription> __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputSignalingSubscription> __Marshaller_MilanController_gRPC_StreamOutputSignalingSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputSignalingSubscription.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> __Marshaller_MilanController_gRPC_StreamOutputSignalingInfoUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetStreamNameRequest> __Marshaller_MilanController_gRPC_SetStreamNameRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetStreamNameRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetStreamNameResponse> __Marshaller_MilanController_gRPC_SetStreamNameResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetStreamNameResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetPresentationTimeRequest> __Marshaller_MilanController_gRPC_SetPresentationTimeRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetPresentationTimeRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetPresentationTimeResponse> __Marshaller_MilanController_gRPC_SetPresentationTimeResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetPresentationTimeResponse.Parser));

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate> __Method_ObserveInputStreamsName = new grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveInputStreamsName",
        __Marshaller_MilanController_gRPC_StreamInfoNameSubscription,
        __Marshaller_MilanController_gRPC_StreamNameUpdate);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate> __Method_ObserveOutputStreamsName = new grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsName",
        __Marshaller_MilanController_gRPC_StreamInfoNameSubscription,
        __Marshaller_MilanController_gRPC_StreamNameUpdate);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate> __Method_ObserveInputStreamsFormat = new grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveInputStreamsFormat",
        __Marshaller_MilanController_gRPC_StreamInfoFormatSubscription,
        __Marshaller_MilanController_gRPC_StreamFormatUpdate);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate> __Method_ObserveOutputStreamsFormat = new grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsFormat",
        __Marshaller_MilanController_gRPC_StreamInfoFormatSubscription,
        __Marshaller_MilanController_gRPC_StreamFormatUpdate);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInputDynamicInfoSubscription, global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> __Method_ObserveInputStreamsDynamicInfo = new grpc::Method<global::ElleLio.GRPC.StreamInputDynamicInfoSubscription, global::ElleLio.GRPC.StreamInputDynamicInfoUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveInputStreamsDynamicInfo",
        __Marshaller_MilanController_gRPC_StreamInputDynamicInfoSubscription,
        __Marshaller_MilanController_gRPC_StreamInputDynamicInfoUpdate);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription, global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> __Method_ObserveOutputStreamsDynamicInfo = new grpc::Method<global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription, global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsDynamicInfo",
        __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoSubscription,
        __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoUpdate);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamOutputSignalingSubscription, global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> __Method_ObserveOutputStreamsSignaling = new grpc::Method<global::ElleLio.GRPC.StreamOutputSignalingSubscription, global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsSignaling",
        __Marshaller_MilanController_gRPC_StreamOutputSignalingSubscription,
        __Marshaller_MilanController_gRPC_StreamOutputSignalingInfoUpdate);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse> __Method_SetInputStreamName = new grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetInputStreamName",
        __Marshaller_MilanController_gRPC_SetStreamNameRequest,
        __Marshaller_MilanController_gRPC_SetStreamNameResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse> __Method_SetOutputStreamName = new grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetOutputStreamName",
        __Marshaller_MilanController_gRPC_SetStreamNameRequest,
        __Marshaller_MilanController_gRPC_SetStreamNameResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetPresentationTimeRequest, global::ElleLio.GRPC.SetPresentationTimeResponse> __Method_SetStreamPresentationTime = new grpc::Method<global::ElleLio.GRPC.SetPresentationTimeRequest, global::ElleLio.GRPC.SetPresentationTimeResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetStreamPresentationTime",
        __Marshaller_MilanController_gRPC_SetPresentationTimeRequest,
        __Marshaller_MilanController_gRPC_SetPresentationTimeResponse);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      get { return global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of StreamsInfo</summary>
    [grpc::BindServiceMethod(typeof(StreamsInfo), "BindService")]
    public abstract partial class StreamsInfoBase
    {
      /// <summary>
      /// Input Stream Name
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task ObserveInputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.StreamNameUpdate> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Output Stream Name
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task ObserveOutputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.StreamNameUpdate> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Input Stream Format
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task ObserveInputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.StreamFormatUpdate> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Output Stream Format
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task ObserveOutputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.StreamFormatUpdate> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Input Stream Dinamic Info
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task ObserveInputStreamsDynamicInfo(global::ElleLio.GRPC.StreamInputDynamicInfoSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Output Stream Dinamic Info
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task ObserveOutputStreamsDynamicInfo(global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Output Stream Signaling Info
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task ObserveOutputStreamsSignaling(global::ElleLio.GRPC.StreamOutputSignalingSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Chanage Input Stream Name
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.SetStreamNameResponse> SetInputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Set Output Stream name
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.SetStreamNameResponse> SetOutputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Change time
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.SetPresentationTimeResponse> SetStreamPresentationTime(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }
    }

    /// <summary>Client for StreamsInfo</summary>
    public partial class StreamsInfoClient : grpc::ClientBase<StreamsInfoClient>
    {
      /// <summary>Creates a new client for StreamsInfo</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public StreamsInfoClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for StreamsInfo that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public StreamsInfoClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected StreamsInfoClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected StreamsInfoClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Input Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveInputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveInputStreamsName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Input Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveInputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveInputStreamsName, null, options, request);
      }
      /// <summary>
      /// Output Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveOutputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Output Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveOutputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsName, null, options, request);
      }
      /// <summary>
      /// Input Stream Format
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveInputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveInputStreamsFormat(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Input Stream Format
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveInputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveInputStreamsFormat, null, options, request);
      }
      /// <summary>
      /// Output Stream Format
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveOutputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsFormat(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Output Stream Format
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveOutputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsFormat, null, options, request);
      }
      /// <summary>
      /// Input Stream Dinamic Info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> ObserveInputStreamsDynamicInfo(global::ElleLio.GRPC.StreamInputDynamicInfoSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveInputStreamsDynamicInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Input Stream Dinamic Info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> ObserveInputStreamsDynamicInfo(global::ElleLio.GRPC.StreamInputDynamicInfoSubscription request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveInputStreamsDynamicInfo, null, options, request);
      }
      /// <summary>
      /// Output Stream Dinamic Info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> ObserveOutputStreamsDynamicInfo(global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsDynamicInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Output Stream Dinamic Info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> ObserveOutputStreamsDynamicInfo(global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsDynamicInfo, null, options, request);
      }
      /// <summary>
      /// Output Stream Signaling Info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> ObserveOutputStreamsSignaling(global::ElleLio.GRPC.StreamOutputSignalingSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsSignaling(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Output Stream Signaling Info
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual global::Grpc.Core.AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> ObserveOutputStreamsSignaling(global::ElleLio.GRPC.StreamOutputSignalingSubscription request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsSignaling, null, options, request);
      }
      /// <summary>
      /// Chanage Input Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetInputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetInputStreamName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Chanage Input Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetInputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetInputStreamName, null, options, request);
      }
      /// <summary>
      /// Chanage Input Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetInputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetInputStreamNameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Chanage Input Stream Name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetInputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetInputStreamName, null, options, request);
      }
      /// <summary>
      /// Set Output Stream name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetOutputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetOutputStreamName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set Output Stream name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetOutputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetOutputStreamName, null, options, request);
      }
      /// <summary>
      /// Set Output Stream name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetOutputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetOutputStreamNameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Set Output Stream name
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetOutputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetOutputStreamName, null, options, request);
      }
      /// <summary>
      /// Change time
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetPresentationTimeResponse SetStreamPresentationTime(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetStreamPresentationTime(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Change time
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::ElleLio.GRPC.SetPresentationTimeResponse SetStreamPresentationTime(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetStreamPresentationTime, null, options, request);
      }
      /// <summary>
      /// Change time
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetPresentationTimeResponse> SetStreamPresentationTimeAsync(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetStreamPresentationTimeAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Change time
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetPresentationTimeResponse> SetStreamPresentationTimeAsync(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetStreamPresentationTime, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override StreamsInfoClient NewInstance(ClientBaseConfiguration configuration)
      {
        return new StreamsInfoClient(configuration);
      }
    }

    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      #if !GRPC_DISABLE_FAST_SERIALIZATION
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }
      #endif
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static class __Helper_MessageCache<T>
    {
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      #if !GRPC_DISABLE_FAST_SERIALIZATION
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      #endif
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(StreamsInfoBase serviceImpl)
    {
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_ObserveInputStreamsName, serviceImpl.ObserveInputStreamsName)
          .AddMethod(__Method_ObserveOutputStreamsName, serviceImpl.ObserveOutputStreamsName)
          .AddMethod(__Method_ObserveInputStreamsFormat, serviceImpl.ObserveInputStreamsFormat)
          .AddMethod(__Method_ObserveOutputStreamsFormat, serviceImpl.ObserveOutputStreamsFormat)
          .AddMethod(__Method_ObserveInputStreamsDynamicInfo, serviceImpl.ObserveInputStreamsDynamicInfo)
          .AddMethod(__Method_ObserveOutputStreamsDynamicInfo, serviceImpl.ObserveOutputStreamsDynamicInfo)
          .AddMethod(__Method_ObserveOutputStreamsSignaling, serviceImpl.ObserveOutputStreamsSignaling)
          .AddMethod(__Method_SetInputStreamName, serviceImpl.SetInputStreamName)
          .AddMethod(__Method_SetOutputStreamName, serviceImpl.SetOutputStreamName)
          .AddMethod(__Method_SetStreamPresentationTime, serviceImpl.SetStreamPresentationTime).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, StreamsInfoBase serviceImpl)
    {
      serviceBinder.AddMethod(__Method_ObserveInputStreamsName, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate>(serviceImpl.ObserveInputStreamsName));
      serviceBinder.AddMethod(__Method_ObserveOutputStreamsName, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate>(serviceImpl.ObserveOutputStreamsName));
      serviceBinder.AddMethod(__Method_ObserveInputStreamsFormat, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate>(serviceImpl.ObserveInputStreamsFormat));
      serviceBinder.AddMethod(__Method_ObserveOutputStreamsFormat, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate>(serviceImpl.ObserveOutputStreamsFormat));
      serviceBinder.AddMethod(__Method_ObserveInputStreamsDynamicInfo, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.StreamInputDynamicInfoSubscription, global::ElleLio.GRPC.StreamInputDynamicInfoUpdate>(serviceImpl.ObserveInputStreamsDynamicInfo));
      serviceBinder.AddMethod(__Method_ObserveOutputStreamsDynamicInfo, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription, global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate>(serviceImpl.ObserveOutputStreamsDynamicInfo));
      serviceBinder.AddMethod(__Method_ObserveOutputStreamsSignaling, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.StreamOutputSignalingSubscription, global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate>(serviceImpl.ObserveOutputStreamsSignaling));
      serviceBinder.AddMethod(__Method_SetInputStreamName, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse>(serviceImpl.SetInputStreamName));
      serviceBinder.AddMethod(__Method_SetOutputStreamName, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse>(serviceImpl.SetOutputStreamName));
      serviceBinder.AddMethod(__Method_SetStreamPresentationTime, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.SetPresentationTimeRequest, global::ElleLio.GRPC.SetPresentationTimeResponse>(serviceImpl.SetStreamPresentationTime));
    }

  }
}
#endregion
