#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ElleLio.GRPC {
public static partial class DynamicMappings
{
  /// <summary>
  /// The fully qualified service name is sent as part of every call path, so it must match the name
  /// the server registers exactly, including the "gRPC" casing, which differs from the C# namespace
  /// "GRPC"; a mismatch makes every call fail as an unimplemented method.
  /// </summary>
  static readonly string __ServiceName = "MilanController.gRPC.DynamicMappings";

  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
  {
    // Buffer-aware messages are written straight into the transport's buffer writer, which avoids
    // allocating an intermediate byte array for each outgoing message.
    if (message is global::Google.Protobuf.IBufferMessage)
    {
      // The payload length must be set before writing to the buffer writer, because the framing
      // layer needs the size up front; CalculateSize walks the message, so the message must not
      // change between this call and WriteTo.
      context.SetPayloadLength(message.CalculateSize());
      global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
      // Complete with no argument signals that the payload was already written through the buffer
      // writer; leaving it out leaves the message unfinished and the call never sends it.
      context.Complete();
      return;
    }
    // Messages without buffer support are serialized to a fresh byte array and handed over in one
    // step instead.
    context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
  }

  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static class __Helper_MessageCache<T>
  {
    /// <summary>
    /// The interface check is done once per message type and kept in a static generic field, so
    /// deserialization does not repeat the reflection lookup for every incoming message.
    /// </summary>
    public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
  }

  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
  {
    // Buffer-aware types parse directly from the received sequence without copying it; other types
    // get a contiguous copy of the payload first.
    if (__Helper_MessageCache<T>.IsBufferMessage)
    {
      // The read-only sequence may span several segments, which only the buffer-aware parser path
      // can read without first joining them.
      return parser.ParseFrom(context.PayloadAsReadOnlySequence());
    }
    return parser.ParseFrom(context.PayloadAsNewBuffer());
  }

  /// <summary>
  /// Each marshaller pairs the shared serializer with a parser for one message type; request and
  /// response types need their own instances because deserialization is typed.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.DynamicMappingsSubscription> __Marshaller_MilanController_gRPC_DynamicMappingsSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.DynamicMappingsSubscription.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.DynamicMappingsChangedEvent> __Marshaller_MilanController_gRPC_DynamicMappingsChangedEvent = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.DynamicMappingsChangedEvent.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingRequest> __Marshaller_MilanController_gRPC_RemoveDynamicMappingRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingRequest.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingResponse> __Marshaller_MilanController_gRPC_RemoveDynamicMappingResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingResponse.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingRequest> __Marshaller_MilanController_gRPC_AddDynamicMappingRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingRequest.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingResponse> __Marshaller_MilanController_gRPC_AddDynamicMappingResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingResponse.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingsRequest> __Marshaller_MilanController_gRPC_RemoveDynamicMappingsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingsRequest.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingsResponse> __Marshaller_MilanController_gRPC_RemoveDynamicMappingsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingsResponse.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingsRequest> __Marshaller_MilanController_gRPC_AddDynamicMappingsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingsRequest.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingsResponse> __Marshaller_MilanController_gRPC_AddDynamicMappingsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingsResponse.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.SetDynamicMappingRequest> __Marshaller_MilanController_gRPC_SetDynamicMappingRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetDynamicMappingRequest.Parser));
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::ElleLio.GRPC.SetDynamicMappingResponse> __Marshaller_MilanController_gRPC_SetDynamicMappingResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetDynamicMappingResponse.Parser));

  /// <summary>
  /// Server streaming: one subscription request yields a sequence of change events until the server
  /// ends the stream or the call is cancelled or passes its deadline.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent> __Method_ObserveDynamicInputMappings = new grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent>(
      grpc::MethodType.ServerStreaming,
      __ServiceName,
      "ObserveDynamicInputMappings",
      __Marshaller_MilanController_gRPC_DynamicMappingsSubscription,
      __Marshaller_MilanController_gRPC_DynamicMappingsChangedEvent);

  /// <summary>
  /// Input and output observation share the same request and event types and differ only by method
  /// name, so the name string alone selects which mappings are watched.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent> __Method_ObserveDynamicOutputMappings = new grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent>(
      grpc::MethodType.ServerStreaming,
      __ServiceName,
      "ObserveDynamicOutputMappings",
      __Marshaller_MilanController_gRPC_DynamicMappingsSubscription,
      __Marshaller_MilanController_gRPC_DynamicMappingsChangedEvent);

  /// <summary>
  /// The method names are part of the wire contract; renaming one breaks calls against an unchanged
  /// server.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingRequest, global::ElleLio.GRPC.RemoveDynamicMappingResponse> __Method_RemoveDynamicInputMapping = new grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingRequest, global::ElleLio.GRPC.RemoveDynamicMappingResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "RemoveDynamicInputMapping",
      __Marshaller_MilanController_gRPC_RemoveDynamicMappingRequest,
      __Marshaller_MilanController_gRPC_RemoveDynamicMappingResponse);

  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::ElleLio.GRPC.AddDynamicMappingRequest, global::ElleLio.GRPC.AddDynamicMappingResponse> __Method_AddDynamicInputMapping = new grpc::Method<global::ElleLio.GRPC.AddDynamicMappingRequest, global::ElleLio.GRPC.AddDynamicMappingResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "AddDynamicInputMapping",
      __Marshaller_MilanController_gRPC_AddDynamicMappingRequest,
      __Marshaller_MilanController_gRPC_AddDynamicMappingResponse);

  /// <summary>
  /// The batched remove and add calls use plural request types, separate from the single-item
  /// messages, so they cannot be swapped with the single-mapping methods.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingsRequest, global::ElleLio.GRPC.RemoveDynamicMappingsResponse> __Method_RemoveDynamicInputMappings = new grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingsRequest, global::ElleLio.GRPC.RemoveDynamicMappingsResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "RemoveDynamicInputMappings",
      __Marshaller_MilanController_gRPC_RemoveDynamicMappingsRequest,
      __Marshaller_MilanController_gRPC_RemoveDynamicMappingsResponse);

  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::ElleLio.GRPC.AddDynamicMappingsRequest, global::ElleLio.GRPC.AddDynamicMappingsResponse> __Method_AddDynamicInputMappings = new grpc::Method<global::ElleLio.GRPC.AddDynamicMappingsRequest, global::ElleLio.GRPC.AddDynamicMappingsResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "AddDynamicInputMappings",
      __Marshaller_MilanController_gRPC_AddDynamicMappingsRequest,
      __Marshaller_MilanController_gRPC_AddDynamicMappingsResponse);

  /// <summary>
  /// Output mappings are set with one call rather than added and removed, unlike input mappings.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::ElleLio.GRPC.SetDynamicMappingRequest, global::ElleLio.GRPC.SetDynamicMappingResponse> __Method_SetDynamicOutputMapping = new grpc::Method<global::ElleLio.GRPC.SetDynamicMappingRequest, global::ElleLio.GRPC.SetDynamicMappingResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SetDynamicOutputMapping",
      __Marshaller_MilanController_gRPC_SetDynamicMappingRequest,
      __Marshaller_MilanController_gRPC_SetDynamicMappingResponse);

  /// <summary>Service descriptor</summary>
  public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
  {
    // Index 0 assumes this service is the first one declared in the descriptor file; adding a
    // service ahead of it would make this return the wrong descriptor.
    get { return global::ElleLio.GRPC.DynamicMappingsReflection.Descriptor.Services[0]; }
  }

  /// <summary>Client for DynamicMappings</summary>
  public partial class DynamicMappingsClient : grpc::ClientBase<DynamicMappingsClient>
  {
    /// <summary>Creates a new client for DynamicMappings</summary>
    /// <param name="channel">The channel to use to make remote calls.</param>
    public DynamicMappingsClient(grpc::ChannelBase channel) : base(channel)
    {
    }
    /// <summary>Creates a new client for DynamicMappings that uses a custom <c>CallInvoker</c>.</summary>
    /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
    public DynamicMappingsClient(grpc::CallInvoker callInvoker) : base(callInvoker)
    {
    }
    /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
    protected DynamicMappingsClient() : base()
    {
    }
    /// <summary>Protected constructor to allow creation of configured clients.</summary>
    /// <param name="configuration">The client configuration.</param>
    protected DynamicMappingsClient(ClientBaseConfiguration configuration) : base(configuration)
    {
    }

    /// <summary>
    /// Returns a stream of updates once a mapping is changed.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicInputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      // The headers, deadline and token are bundled into CallOptions so every overload goes
      // through the single options-based entry point.
      return ObserveDynamicInputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Returns a stream of updates once a mapping is changed.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicInputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::CallOptions options)
    {
      // The caller owns the returned call and should dispose it to end the stream and release its
      // resources; a null host lets the channel pick the target.
      return CallInvoker.AsyncServerStreamingCall(__Method_ObserveDynamicInputMappings, null, options, request);
    }
    /// <summary>
    /// Returns a stream of updates once a mapping is changed.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicOutputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      // The headers, deadline and token are bundled into CallOptions so both overloads share one
      // code path.
      return ObserveDynamicOutputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Returns a stream of updates once a mapping is changed.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicOutputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::CallOptions options)
    {
      // The caller must dispose the returned call to stop receiving output mapping events.
      return CallInvoker.AsyncServerStreamingCall(__Method_ObserveDynamicOutputMappings, null, options, request);
    }
    /// <summary>
    /// Remove a single dynamic input mapping by id.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.RemoveDynamicMappingResponse RemoveDynamicInputMapping(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      // The headers, deadline and token are bundled into CallOptions before the blocking call.
      return RemoveDynamicInputMapping(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Remove a single dynamic input mapping by id.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.RemoveDynamicMappingResponse RemoveDynamicInputMapping(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::CallOptions options)
    {
      // This blocks the calling thread until the response arrives or the call fails, and it throws
      // an RpcException on a non-OK status.
      return CallInvoker.BlockingUnaryCall(__Method_RemoveDynamicInputMapping, null, options, request);
    }
    /// <summary>
    /// Remove a single dynamic input mapping by id.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingResponse> RemoveDynamicInputMappingAsync(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      // The headers, deadline and token are bundled into CallOptions for the async variant.
      return RemoveDynamicInputMappingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Remove a single dynamic input mapping by id.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingResponse> RemoveDynamicInputMappingAsync(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::CallOptions options)
    {
      // Failures show up when the returned call is awaited, not at this point.
      return CallInvoker.AsyncUnaryCall(__Method_RemoveDynamicInputMapping, null, options, request);
    }
    /// <summary>
    /// Add a Dynamic Input Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.AddDynamicMappingResponse AddDynamicInputMapping(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AddDynamicInputMapping(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Add a Dynamic Input Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.AddDynamicMappingResponse AddDynamicInputMapping(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::CallOptions options)
    {
      // This blocks until the server replies and throws an RpcException if the add fails.
      return CallInvoker.BlockingUnaryCall(__Method_AddDynamicInputMapping, null, options, request);
    }
    /// <summary>
    /// Add a Dynamic Input Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingResponse> AddDynamicInputMappingAsync(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AddDynamicInputMappingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Add a Dynamic Input Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingResponse> AddDynamicInputMappingAsync(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::CallOptions options)
    {
      // Errors surface when the response task is awaited.
      return CallInvoker.AsyncUnaryCall(__Method_AddDynamicInputMapping, null, options, request);
    }
    /// <summary>
    /// Remove dynamic input mappings by ids.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.RemoveDynamicMappingsResponse RemoveDynamicInputMappings(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return RemoveDynamicInputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Remove dynamic input mappings by ids.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.RemoveDynamicMappingsResponse RemoveDynamicInputMappings(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::CallOptions options)
    {
      // The whole batch travels in one request; how partial failures are reported depends on the
      // response message.
      return CallInvoker.BlockingUnaryCall(__Method_RemoveDynamicInputMappings, null, options, request);
    }
    /// <summary>
    /// Remove dynamic input mappings by ids.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingsResponse> RemoveDynamicInputMappingsAsync(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return RemoveDynamicInputMappingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Remove dynamic input mappings by ids.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingsResponse> RemoveDynamicInputMappingsAsync(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::CallOptions options)
    {
      // Errors surface when the response task is awaited.
      return CallInvoker.AsyncUnaryCall(__Method_RemoveDynamicInputMappings, null, options, request);
    }
    /// <summary>
    /// Add Dynamic Input Mappings.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.AddDynamicMappingsResponse AddDynamicInputMappings(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AddDynamicInputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Add Dynamic Input Mappings.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.AddDynamicMappingsResponse AddDynamicInputMappings(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::CallOptions options)
    {
      // This blocks the calling thread until the batch is answered.
      return CallInvoker.BlockingUnaryCall(__Method_AddDynamicInputMappings, null, options, request);
    }
    /// <summary>
    /// Add Dynamic Input Mappings.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingsResponse> AddDynamicInputMappingsAsync(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AddDynamicInputMappingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Add Dynamic Input Mappings.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingsResponse> AddDynamicInputMappingsAsync(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::CallOptions options)
    {
      // Errors surface when the response task is awaited.
      return CallInvoker.AsyncUnaryCall(__Method_AddDynamicInputMappings, null, options, request);
    }
    /// <summary>
    /// Set a Dynamic Output Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.SetDynamicMappingResponse SetDynamicOutputMapping(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SetDynamicOutputMapping(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Set a Dynamic Output Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The response received from the server.</returns>
    public virtual global::ElleLio.GRPC.SetDynamicMappingResponse SetDynamicOutputMapping(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::CallOptions options)
    {
      // This blocks the calling thread and throws an RpcException on a non-OK status.
      return CallInvoker.BlockingUnaryCall(__Method_SetDynamicOutputMapping, null, options, request);
    }
    /// <summary>
    /// Set a Dynamic Output Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
    /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
    /// <param name="cancellationToken">An optional token for canceling the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetDynamicMappingResponse> SetDynamicOutputMappingAsync(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SetDynamicOutputMappingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Set a Dynamic Output Mapping.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    /// <param name="options">The options for the call.</param>
    /// <returns>The call object.</returns>
    public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetDynamicMappingResponse> SetDynamicOutputMappingAsync(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::CallOptions options)
    {
      // Errors surface when the response task is awaited.
      return CallInvoker.AsyncUnaryCall(__Method_SetDynamicOutputMapping, null, options, request);
    }
    /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    protected override DynamicMappingsClient NewInstance(ClientBaseConfiguration configuration)
    {
      // ClientBase calls this to build copies of the client, for example with added interceptors
      // or options, so it must pass the configuration through.
      return new DynamicMappingsClient(configuration);
    }
  }

}
}
#endregion
