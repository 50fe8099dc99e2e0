/*
 * Defines the wire contract for a dynamic-mappings gRPC service: a route prefix, one protobuf
 * marshaller per message type, and seven method descriptors that tie each RPC name to its call
 * kind and its request and response marshallers. A server derives from DynamicMappingsBase,
 * overrides the handlers it supports, and is registered through either BindService overload, which
 * pairs each descriptor with the matching handler. DynamicMappingsClient sends requests through
 * its CallInvoker using the same static descriptors, so both sides agree on route and encoding by
 * sharing these fields. Two RPCs are server streams of change events, and the other five are unary
 * calls, each offered to clients in a blocking and an async form.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ElleLio.GRPC {
  /// <summary>
  /// Service for handling dynamic mappings.
  /// </summary>
  public static class DynamicMappings
  {
    /// <summary>
    /// This string is the gRPC service path prefix, and it must match the fully qualified service
    /// name the server registers. Its casing ("gRPC") differs from the C# namespace ("GRPC").
    /// Changing it on one side only makes every call fail as unimplemented, because the wire route
    /// becomes "/ElleLio.gRPC.DynamicMappings/&lt;Method&gt;".
    /// </summary>
    static readonly string __ServiceName = "ElleLio.gRPC.DynamicMappings";

    /// <summary>
    /// Serializes any protobuf message into the gRPC serialization context and is the one
    /// serializer every marshaller below uses. It takes one of two paths: messages implementing
    /// IBufferMessage are written straight into the context's buffer writer, and all others are
    /// first turned into a byte array. Both paths end with a Complete call, which the context needs
    /// before the payload is treated as finished.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      // The check is made on the runtime instance for every call, unlike deserialization, which
      // caches the answer once per message type.
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The length is declared before any bytes are written and comes from the message's own
        // size calculation; a message whose fields encode to 12 bytes declares 12, and WriteTo
        // then writes exactly those 12 bytes.
        context.SetPayloadLength(message.CalculateSize());
        // Writing into the context's buffer writer avoids building an intermediate byte array for
        // the payload.
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        // Complete with no argument marks the payload as already written through the buffer
        // writer, and the return keeps the fallback path below from completing the context a
        // second time.
        context.Complete();
        return;
      }
      // Fallback path: the whole message is encoded into a new byte array, which is handed to
      // Complete in one step.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// Being a static generic class, each closed type T gets its own copy of IsBufferMessage,
    /// computed once when that type is first used, so the reflection check runs once per message
    /// type rather than on every incoming message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static class __Helper_MessageCache<T>
    {
      /// <summary>
      /// True when T implements IBufferMessage; the value is fixed for the life of the process
      /// because it depends only on the type.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    /// <summary>
    /// Parses an incoming payload with the given message type's parser, choosing the payload form
    /// from the cached flag for T.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        // Buffer-aware parsers read the payload as a ReadOnlySequence, which can span several
        // segments without first being joined into one array.
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      // Other parsers get the payload copied into a new contiguous byte array.
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>
    /// Each marshaller pairs the shared serializer with a deserializer bound to one message type's
    /// Parser; there are twelve, one per distinct request or response type, and a descriptor that
    /// used the wrong one would parse bytes as the wrong message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.DynamicMappingsSubscription> __Marshaller_ElleLio_gRPC_DynamicMappingsSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.DynamicMappingsSubscription.Parser));
    /// <summary>
    /// This event marshaller is the response side of both streaming RPCs, since input and output
    /// observation send the same event type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.DynamicMappingsChangedEvent> __Marshaller_ElleLio_gRPC_DynamicMappingsChangedEvent = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.DynamicMappingsChangedEvent.Parser));
    /// <summary>
    /// Singular remove and add requests and responses each get their own pair, distinct from the
    /// plural batch types further down.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingRequest> __Marshaller_ElleLio_gRPC_RemoveDynamicMappingRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingResponse> __Marshaller_ElleLio_gRPC_RemoveDynamicMappingResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingRequest> __Marshaller_ElleLio_gRPC_AddDynamicMappingRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingResponse> __Marshaller_ElleLio_gRPC_AddDynamicMappingResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingResponse.Parser));
    /// <summary>
    /// The plural request and response types are separate messages from the singular ones, so the
    /// batch RPCs need marshallers of their own.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingsRequest> __Marshaller_ElleLio_gRPC_RemoveDynamicMappingsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.RemoveDynamicMappingsResponse> __Marshaller_ElleLio_gRPC_RemoveDynamicMappingsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.RemoveDynamicMappingsResponse.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingsRequest> __Marshaller_ElleLio_gRPC_AddDynamicMappingsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.AddDynamicMappingsResponse> __Marshaller_ElleLio_gRPC_AddDynamicMappingsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.AddDynamicMappingsResponse.Parser));
    /// <summary>
    /// These two marshallers serve only SetDynamicOutputMapping.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetDynamicMappingRequest> __Marshaller_ElleLio_gRPC_SetDynamicMappingRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetDynamicMappingRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetDynamicMappingResponse> __Marshaller_ElleLio_gRPC_SetDynamicMappingResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetDynamicMappingResponse.Parser));

    /// <summary>
    /// Server-streaming descriptor: the client sends one subscription message and receives any
    /// number of change events. The call is routed by the service prefix plus this method name, so
    /// the literal must match the name the server registers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent> __Method_ObserveDynamicInputMappings = new grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveDynamicInputMappings",
        __Marshaller_ElleLio_gRPC_DynamicMappingsSubscription,
        __Marshaller_ElleLio_gRPC_DynamicMappingsChangedEvent);

    /// <summary>
    /// Uses the same request and event types as the input stream, so the two streams differ only by
    /// method name on the wire, not by message shape.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent> __Method_ObserveDynamicOutputMappings = new grpc::Method<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveDynamicOutputMappings",
        __Marshaller_ElleLio_gRPC_DynamicMappingsSubscription,
        __Marshaller_ElleLio_gRPC_DynamicMappingsChangedEvent);

    /// <summary>
    /// Unary descriptor: exactly one request and one response per call.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingRequest, global::ElleLio.GRPC.RemoveDynamicMappingResponse> __Method_RemoveDynamicInputMapping = new grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingRequest, global::ElleLio.GRPC.RemoveDynamicMappingResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveDynamicInputMapping",
        __Marshaller_ElleLio_gRPC_RemoveDynamicMappingRequest,
        __Marshaller_ElleLio_gRPC_RemoveDynamicMappingResponse);

    /// <summary>
    /// Unary add of one input mapping, paired with its own singular request and response
    /// marshallers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.AddDynamicMappingRequest, global::ElleLio.GRPC.AddDynamicMappingResponse> __Method_AddDynamicInputMapping = new grpc::Method<global::ElleLio.GRPC.AddDynamicMappingRequest, global::ElleLio.GRPC.AddDynamicMappingResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AddDynamicInputMapping",
        __Marshaller_ElleLio_gRPC_AddDynamicMappingRequest,
        __Marshaller_ElleLio_gRPC_AddDynamicMappingResponse);

    /// <summary>
    /// Batch removal: a unary call whose single request message uses the plural type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingsRequest, global::ElleLio.GRPC.RemoveDynamicMappingsResponse> __Method_RemoveDynamicInputMappings = new grpc::Method<global::ElleLio.GRPC.RemoveDynamicMappingsRequest, global::ElleLio.GRPC.RemoveDynamicMappingsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveDynamicInputMappings",
        __Marshaller_ElleLio_gRPC_RemoveDynamicMappingsRequest,
        __Marshaller_ElleLio_gRPC_RemoveDynamicMappingsResponse);

    /// <summary>
    /// Batch add, likewise one request and one response per call.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.AddDynamicMappingsRequest, global::ElleLio.GRPC.AddDynamicMappingsResponse> __Method_AddDynamicInputMappings = new grpc::Method<global::ElleLio.GRPC.AddDynamicMappingsRequest, global::ElleLio.GRPC.AddDynamicMappingsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AddDynamicInputMappings",
        __Marshaller_ElleLio_gRPC_AddDynamicMappingsRequest,
        __Marshaller_ElleLio_gRPC_AddDynamicMappingsResponse);

    /// <summary>
    /// The only RPC that sets an output mapping; every other mutating RPC here acts on input
    /// mappings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetDynamicMappingRequest, global::ElleLio.GRPC.SetDynamicMappingResponse> __Method_SetDynamicOutputMapping = new grpc::Method<global::ElleLio.GRPC.SetDynamicMappingRequest, global::ElleLio.GRPC.SetDynamicMappingResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetDynamicOutputMapping",
        __Marshaller_ElleLio_gRPC_SetDynamicMappingRequest,
        __Marshaller_ElleLio_gRPC_SetDynamicMappingResponse);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Returns the first service declared in the reflection file descriptor, so it relies on this
      // service sitting at index 0 of that file's service list.
      get { return global::ElleLio.GRPC.DynamicMappingsReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of DynamicMappings</summary>
    [grpc::BindServiceMethod(typeof(DynamicMappings), "BindService")]
    public abstract class DynamicMappingsBase
    {
      /// <summary>
      /// Every handler's default throws an RpcException with status Unimplemented, so a server that
      /// does not override a method answers calls to it with that status instead of running any
      /// logic; the attribute only silences unused-parameter warnings.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
      public virtual global::System.Threading.Tasks.Task ObserveDynamicInputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.DynamicMappingsChangedEvent> responseStream, grpc::ServerCallContext context)
      {
        // The status detail is an empty string, so callers see only the Unimplemented code.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override streams events by writing to responseStream, and the stream ends when the
      /// returned Task completes; the request and context are available for the whole life of the
      /// stream.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
      public virtual global::System.Threading.Tasks.Task ObserveDynamicOutputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::IServerStreamWriter<global::ElleLio.GRPC.DynamicMappingsChangedEvent> responseStream, grpc::ServerCallContext context)
      {
        // Same default as the input stream: without an override, subscribing to output changes
        // fails immediately with Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// For unary handlers, the result of the returned Task is sent back as the single response
      /// message.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.RemoveDynamicMappingResponse> RemoveDynamicInputMapping(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Handles a single add; without an override the call fails with Unimplemented like every
      /// other handler here.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.AddDynamicMappingResponse> AddDynamicInputMapping(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Batch removal handler; the request carries the plural message type.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.RemoveDynamicMappingsResponse> RemoveDynamicInputMappings(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Batch add handler, with the same Unimplemented default.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.AddDynamicMappingsResponse> AddDynamicInputMappings(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Output-mapping setter, the only handler here that writes to output mappings.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
      public virtual global::System.Threading.Tasks.Task<global::ElleLio.GRPC.SetDynamicMappingResponse> SetDynamicOutputMapping(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for DynamicMappings</summary>
    public class DynamicMappingsClient : grpc::ClientBase<DynamicMappingsClient>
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
      /// Convenience overload: packs headers, deadline and cancellation token into CallOptions and
      /// forwards to the overload below; the null defaults mean no extra metadata and no deadline.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicInputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveDynamicInputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicInputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::CallOptions options)
      {
        // The null host argument leaves the target to the channel; the call returns at once, and
        // its ResponseStream yields events as the server writes them until the stream ends or the
        // token cancels it.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveDynamicInputMappings, null, options, request);
      }

      /// <summary>
      /// Output-mapping stream, built the same way from the caller's optional settings.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicOutputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveDynamicOutputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.DynamicMappingsChangedEvent> ObserveDynamicOutputMappings(global::ElleLio.GRPC.DynamicMappingsSubscription request, grpc::CallOptions options)
      {
        // Same streaming call as the input stream, but routed by the output descriptor.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveDynamicOutputMappings, null, options, request);
      }

      /// <summary>
      /// Blocking form: the calling thread waits until the response arrives or the call fails, and
      /// a non-OK status surfaces as an RpcException.
      /// </summary>
      public virtual global::ElleLio.GRPC.RemoveDynamicMappingResponse RemoveDynamicInputMapping(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveDynamicInputMapping(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.RemoveDynamicMappingResponse RemoveDynamicInputMapping(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::CallOptions options)
      {
        // BlockingUnaryCall sends one request and returns the decoded response directly.
        return CallInvoker.BlockingUnaryCall(__Method_RemoveDynamicInputMapping, null, options, request);
      }
      /// <summary>
      /// Async form of the single removal: returns immediately with a call object that can be
      /// awaited for the response.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingResponse> RemoveDynamicInputMappingAsync(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveDynamicInputMappingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingResponse> RemoveDynamicInputMappingAsync(global::ElleLio.GRPC.RemoveDynamicMappingRequest request, grpc::CallOptions options)
      {
        // The returned AsyncUnaryCall also exposes response headers and the final status besides
        // the response itself.
        return CallInvoker.AsyncUnaryCall(__Method_RemoveDynamicInputMapping, null, options, request);
      }

      /// <summary>
      /// Blocking single add, forwarding the optional settings as CallOptions.
      /// </summary>
      public virtual global::ElleLio.GRPC.AddDynamicMappingResponse AddDynamicInputMapping(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddDynamicInputMapping(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.AddDynamicMappingResponse AddDynamicInputMapping(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::CallOptions options)
      {
        // Blocks until the add response arrives or the call fails.
        return CallInvoker.BlockingUnaryCall(__Method_AddDynamicInputMapping, null, options, request);
      }
      /// <summary>
      /// Async single add with the same optional settings.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingResponse> AddDynamicInputMappingAsync(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddDynamicInputMappingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingResponse> AddDynamicInputMappingAsync(global::ElleLio.GRPC.AddDynamicMappingRequest request, grpc::CallOptions options)
      {
        // Returns at once; the response is read by awaiting the returned call.
        return CallInvoker.AsyncUnaryCall(__Method_AddDynamicInputMapping, null, options, request);
      }

      /// <summary>
      /// Blocking batch removal, taking the plural request type.
      /// </summary>
      public virtual global::ElleLio.GRPC.RemoveDynamicMappingsResponse RemoveDynamicInputMappings(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveDynamicInputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.RemoveDynamicMappingsResponse RemoveDynamicInputMappings(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::CallOptions options)
      {
        // One request carrying the whole batch, one response back.
        return CallInvoker.BlockingUnaryCall(__Method_RemoveDynamicInputMappings, null, options, request);
      }
      /// <summary>
      /// Async batch removal.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingsResponse> RemoveDynamicInputMappingsAsync(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveDynamicInputMappingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.RemoveDynamicMappingsResponse> RemoveDynamicInputMappingsAsync(global::ElleLio.GRPC.RemoveDynamicMappingsRequest request, grpc::CallOptions options)
      {
        // Routed through the batch-removal descriptor, not the single-removal one.
        return CallInvoker.AsyncUnaryCall(__Method_RemoveDynamicInputMappings, null, options, request);
      }

      /// <summary>
      /// Blocking batch add.
      /// </summary>
      public virtual global::ElleLio.GRPC.AddDynamicMappingsResponse AddDynamicInputMappings(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddDynamicInputMappings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.AddDynamicMappingsResponse AddDynamicInputMappings(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::CallOptions options)
      {
        // Sends the whole batch as one unary call.
        return CallInvoker.BlockingUnaryCall(__Method_AddDynamicInputMappings, null, options, request);
      }
      /// <summary>
      /// Async batch add.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingsResponse> AddDynamicInputMappingsAsync(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddDynamicInputMappingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.AddDynamicMappingsResponse> AddDynamicInputMappingsAsync(global::ElleLio.GRPC.AddDynamicMappingsRequest request, grpc::CallOptions options)
      {
        // Returns an awaitable call for the batch-add response.
        return CallInvoker.AsyncUnaryCall(__Method_AddDynamicInputMappings, null, options, request);
      }

      /// <summary>
      /// Blocking setter for an output mapping.
      /// </summary>
      public virtual global::ElleLio.GRPC.SetDynamicMappingResponse SetDynamicOutputMapping(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetDynamicOutputMapping(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.SetDynamicMappingResponse SetDynamicOutputMapping(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::CallOptions options)
      {
        // Waits for the set response on the calling thread.
        return CallInvoker.BlockingUnaryCall(__Method_SetDynamicOutputMapping, null, options, request);
      }
      /// <summary>
      /// Async setter with the same optional settings.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetDynamicMappingResponse> SetDynamicOutputMappingAsync(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::Metadata? headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetDynamicOutputMappingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetDynamicMappingResponse> SetDynamicOutputMappingAsync(global::ElleLio.GRPC.SetDynamicMappingRequest request, grpc::CallOptions options)
      {
        // Last client method; like the others, it depends on the shared static descriptor for its
        // route and marshallers.
        return CallInvoker.AsyncUnaryCall(__Method_SetDynamicOutputMapping, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Private method.")]
      protected override DynamicMappingsClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls this when it needs a copy of the client with changed configuration,
        // such as a different host, so the copy keeps this derived type and its methods.
        return new DynamicMappingsClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
    public static grpc::ServerServiceDefinition BindService(DynamicMappingsBase serviceImpl)
    {
      // Builds the server definition by pairing each of the seven descriptors with the matching
      // handler on serviceImpl. This overload has no null check and reads a member of serviceImpl
      // for every entry, so it needs an instance. Any handler left unoverridden is still
      // registered and answers with Unimplemented.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_ObserveDynamicInputMappings, serviceImpl.ObserveDynamicInputMappings)
          .AddMethod(__Method_ObserveDynamicOutputMappings, serviceImpl.ObserveDynamicOutputMappings)
          .AddMethod(__Method_RemoveDynamicInputMapping, serviceImpl.RemoveDynamicInputMapping)
          .AddMethod(__Method_AddDynamicInputMapping, serviceImpl.AddDynamicInputMapping)
          .AddMethod(__Method_RemoveDynamicInputMappings, serviceImpl.RemoveDynamicInputMappings)
          .AddMethod(__Method_AddDynamicInputMappings, serviceImpl.AddDynamicInputMappings)
          .AddMethod(__Method_SetDynamicOutputMapping, serviceImpl.SetDynamicOutputMapping).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Generated code.")]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, DynamicMappingsBase? serviceImpl)
    {
      // With a null serviceImpl, each descriptor is registered with a null handler, so a binder
      // can collect method routes and types without an implementation. With an instance, each
      // handler is wrapped in the delegate type that matches its call kind.
      serviceBinder.AddMethod(__Method_ObserveDynamicInputMappings, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent>(serviceImpl.ObserveDynamicInputMappings));
      // The output stream is wrapped in the same server-streaming delegate type as the input
      // stream because both share request and event types.
      serviceBinder.AddMethod(__Method_ObserveDynamicOutputMappings, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::ElleLio.GRPC.DynamicMappingsSubscription, global::ElleLio.GRPC.DynamicMappingsChangedEvent>(serviceImpl.ObserveDynamicOutputMappings));
      // Unary handlers use UnaryServerMethod; wrapping a unary handler in the streaming delegate
      // type, or the reverse, would not match the descriptor's call kind.
      serviceBinder.AddMethod(__Method_RemoveDynamicInputMapping, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.RemoveDynamicMappingRequest, global::ElleLio.GRPC.RemoveDynamicMappingResponse>(serviceImpl.RemoveDynamicInputMapping));
      serviceBinder.AddMethod(__Method_AddDynamicInputMapping, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.AddDynamicMappingRequest, global::ElleLio.GRPC.AddDynamicMappingResponse>(serviceImpl.AddDynamicInputMapping));
      // Batch handlers are bound to their plural-typed descriptors in the same order as the
      // builder overload above.
      serviceBinder.AddMethod(__Method_RemoveDynamicInputMappings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.RemoveDynamicMappingsRequest, global::ElleLio.GRPC.RemoveDynamicMappingsResponse>(serviceImpl.RemoveDynamicInputMappings));
      serviceBinder.AddMethod(__Method_AddDynamicInputMappings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.AddDynamicMappingsRequest, global::ElleLio.GRPC.AddDynamicMappingsResponse>(serviceImpl.AddDynamicInputMappings));
      // Last registration; keeping this list and the builder overload in step matters, because a
      // method left out of one would not be served when that overload is used.
      serviceBinder.AddMethod(__Method_SetDynamicOutputMapping, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ElleLio.GRPC.SetDynamicMappingRequest, global::ElleLio.GRPC.SetDynamicMappingResponse>(serviceImpl.SetDynamicOutputMapping));
    }
  }
}
#endregion
