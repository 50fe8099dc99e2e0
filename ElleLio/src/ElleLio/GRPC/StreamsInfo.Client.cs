/*
 * Lets a caller subscribe to server-pushed updates about input and output streams (names, formats,
 * dynamic info and signaling), and lets it make single request/response calls to rename a stream
 * or set its presentation time. Each message type gets a marshaller that pairs one shared
 * serializer with a deserializer bound to that type's parser. Each remote method gets a descriptor
 * that combines a call kind, the service name, a method name and two marshallers. The client
 * methods hand those descriptors to the inherited CallInvoker. Static fields initialize in textual
 * order, so the name and marshallers are declared above the descriptors that read them.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ElleLio.GRPC {
  public static partial class StreamsInfo
  {
    /// <summary>
    /// Fully qualified service name that every method descriptor below reads while it initializes.
    /// It has to stay above those fields, because a static initializer that runs before it would
    /// see null. Together with each method name, it forms the path the call is sent to, so it must
    /// match the server's service name exactly.
    /// </summary>
    static readonly string __ServiceName = "MilanController.gRPC.StreamsInfo";

    /// <summary>
    /// Shared serializer for every outgoing message. Messages that implement IBufferMessage are
    /// first sized with CalculateSize and then written straight into the context's buffer writer,
    /// which avoids an intermediate array. Any other message takes the fallback at the end and is
    /// turned into a whole byte array first.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The total size is declared before any bytes are written. The argument-free Complete call
        // then marks the payload that went through the buffer writer as finished, and the early
        // return keeps the fallback path from completing the same context a second time.
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }
      // Fallback for messages that only support plain IMessage: ToByteArray allocates the full
      // encoded message, and Complete takes that array as the entire payload.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// Per-type cache for the IBufferMessage check. Each closed generic type such as
    /// __Helper_MessageCache&lt;StreamNameUpdate&gt; has its own static field, so the reflection
    /// test runs at most once per message type instead of on every received message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static class __Helper_MessageCache<T>
    {
      /// <summary>
      /// True when T implements IBufferMessage. For example, with T = StreamFormatUpdate the result
      /// is computed once for that type and then read by every later deserialization of
      /// StreamFormatUpdate.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    /// <summary>
    /// Shared deserializer. It chooses the parse path from the cached flag: buffer-capable types
    /// parse directly from a read-only sequence over the received payload, while the others parse
    /// from a newly allocated buffer holding the payload. The constraint T : IMessage&lt;T&gt; ties
    /// the parser's output type to T.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>
    /// Marshaller for the name-subscription request. It is shared by both ObserveInputStreamsName
    /// and ObserveOutputStreamsName, because those two methods use the same request type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInfoNameSubscription> __Marshaller_MilanController_gRPC_StreamInfoNameSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInfoNameSubscription.Parser));
    /// <summary>
    /// Marshaller for name updates, used as the response side of both name-observing methods.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamNameUpdate> __Marshaller_MilanController_gRPC_StreamNameUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamNameUpdate.Parser));
    /// <summary>
    /// The format-subscription marshaller, like the name one, serves both the input and the output
    /// format observers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInfoFormatSubscription> __Marshaller_MilanController_gRPC_StreamInfoFormatSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInfoFormatSubscription.Parser));
    /// <summary>
    /// Response marshaller for format updates from both format observers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamFormatUpdate> __Marshaller_MilanController_gRPC_StreamFormatUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamFormatUpdate.Parser));
    /// <summary>
    /// Input dynamic info has its own subscription type, unlike names and formats. Its marshaller
    /// is used by one descriptor only.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInputDynamicInfoSubscription> __Marshaller_MilanController_gRPC_StreamInputDynamicInfoSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInputDynamicInfoSubscription.Parser));
    /// <summary>
    /// Response marshaller for ObserveInputStreamsDynamicInfo.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> __Marshaller_MilanController_gRPC_StreamInputDynamicInfoUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamInputDynamicInfoUpdate.Parser));
    /// <summary>
    /// Request marshaller for ObserveOutputStreamsDynamicInfo, kept apart from the input variant
    /// because the message types differ.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription> __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription.Parser));
    /// <summary>
    /// Response marshaller for output dynamic-info updates.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate.Parser));
    /// <summary>
    /// Request marshaller for the output signaling subscription. Among these descriptors, only the
    /// output side has a signaling observer.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputSignalingSubscription> __Marshaller_MilanController_gRPC_StreamOutputSignalingSubscription = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputSignalingSubscription.Parser));
    /// <summary>
    /// Response marshaller for the signaling updates. Its type name ends in InfoUpdate, unlike the
    /// subscription type it is paired with.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> __Marshaller_MilanController_gRPC_StreamOutputSignalingInfoUpdate = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate.Parser));
    /// <summary>
    /// Request marshaller shared by SetInputStreamName and SetOutputStreamName. The two unary calls
    /// differ only in their method-name strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetStreamNameRequest> __Marshaller_MilanController_gRPC_SetStreamNameRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetStreamNameRequest.Parser));
    /// <summary>
    /// Response marshaller for both stream-renaming calls.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetStreamNameResponse> __Marshaller_MilanController_gRPC_SetStreamNameResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetStreamNameResponse.Parser));
    /// <summary>
    /// Request marshaller for SetStreamPresentationTime.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetPresentationTimeRequest> __Marshaller_MilanController_gRPC_SetPresentationTimeRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetPresentationTimeRequest.Parser));
    /// <summary>
    /// Response marshaller for SetStreamPresentationTime.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ElleLio.GRPC.SetPresentationTimeResponse> __Marshaller_MilanController_gRPC_SetPresentationTimeResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ElleLio.GRPC.SetPresentationTimeResponse.Parser));

    /// <summary>
    /// Server-streaming descriptor: the client sends one subscription message and then reads any
    /// number of StreamNameUpdate messages. The method-name string must match the server's method
    /// name exactly, or the call is sent to a path the server does not handle.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate> __Method_ObserveInputStreamsName = new grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveInputStreamsName",
        __Marshaller_MilanController_gRPC_StreamInfoNameSubscription,
        __Marshaller_MilanController_gRPC_StreamNameUpdate);

    /// <summary>
    /// Same types and marshallers as the input-name descriptor. Only the method-name string
    /// distinguishes the two on the wire, so swapping the strings would make each observer receive
    /// the other's updates with no type error.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate> __Method_ObserveOutputStreamsName = new grpc::Method<global::ElleLio.GRPC.StreamInfoNameSubscription, global::ElleLio.GRPC.StreamNameUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsName",
        __Marshaller_MilanController_gRPC_StreamInfoNameSubscription,
        __Marshaller_MilanController_gRPC_StreamNameUpdate);

    /// <summary>
    /// Server-streaming descriptor for input stream formats. Its request and response types are
    /// shared with the output format descriptor below.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate> __Method_ObserveInputStreamsFormat = new grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveInputStreamsFormat",
        __Marshaller_MilanController_gRPC_StreamInfoFormatSubscription,
        __Marshaller_MilanController_gRPC_StreamFormatUpdate);

    /// <summary>
    /// Output counterpart of the format observer. As with names, only the method-name string
    /// separates it from the input variant.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate> __Method_ObserveOutputStreamsFormat = new grpc::Method<global::ElleLio.GRPC.StreamInfoFormatSubscription, global::ElleLio.GRPC.StreamFormatUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsFormat",
        __Marshaller_MilanController_gRPC_StreamInfoFormatSubscription,
        __Marshaller_MilanController_gRPC_StreamFormatUpdate);

    /// <summary>
    /// Server-streaming descriptor for input dynamic info. Its types are specific to the input
    /// side, so it cannot be confused with the output variant at compile time.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamInputDynamicInfoSubscription, global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> __Method_ObserveInputStreamsDynamicInfo = new grpc::Method<global::ElleLio.GRPC.StreamInputDynamicInfoSubscription, global::ElleLio.GRPC.StreamInputDynamicInfoUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveInputStreamsDynamicInfo",
        __Marshaller_MilanController_gRPC_StreamInputDynamicInfoSubscription,
        __Marshaller_MilanController_gRPC_StreamInputDynamicInfoUpdate);

    /// <summary>
    /// Server-streaming descriptor for output dynamic info, using the output-specific subscription
    /// and update types.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription, global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> __Method_ObserveOutputStreamsDynamicInfo = new grpc::Method<global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription, global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsDynamicInfo",
        __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoSubscription,
        __Marshaller_MilanController_gRPC_StreamOutputDynamicInfoUpdate);

    /// <summary>
    /// Server-streaming descriptor for output signaling information. Its request type is
    /// StreamOutputSignalingSubscription and its response type is StreamOutputSignalingInfoUpdate.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.StreamOutputSignalingSubscription, global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> __Method_ObserveOutputStreamsSignaling = new grpc::Method<global::ElleLio.GRPC.StreamOutputSignalingSubscription, global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ObserveOutputStreamsSignaling",
        __Marshaller_MilanController_gRPC_StreamOutputSignalingSubscription,
        __Marshaller_MilanController_gRPC_StreamOutputSignalingInfoUpdate);

    /// <summary>
    /// Unary descriptor: exactly one request and one response. It is shared by the blocking and
    /// async SetInputStreamName methods on the client.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse> __Method_SetInputStreamName = new grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetInputStreamName",
        __Marshaller_MilanController_gRPC_SetStreamNameRequest,
        __Marshaller_MilanController_gRPC_SetStreamNameResponse);

    /// <summary>
    /// Unary descriptor with the same message types as SetInputStreamName. Only the method name
    /// routes it to output streams.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse> __Method_SetOutputStreamName = new grpc::Method<global::ElleLio.GRPC.SetStreamNameRequest, global::ElleLio.GRPC.SetStreamNameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetOutputStreamName",
        __Marshaller_MilanController_gRPC_SetStreamNameRequest,
        __Marshaller_MilanController_gRPC_SetStreamNameResponse);

    /// <summary>
    /// Unary descriptor for setting a stream's presentation time. Both the blocking and the async
    /// client methods use it.
    /// </summary>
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
      // Returns the first service in the file descriptor held by StreamsInfoReflection. The fixed
      // index 0 assumes that this service comes first in that file.
      get { return global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.Services[0]; }
    }

    /// <summary>
    /// Typed client over the inherited CallInvoker, which either wraps a channel or is supplied
    /// directly to a constructor. Every call method is virtual, so a test double built with the
    /// protected constructor can override it. Each remote method has an overload that takes loose
    /// options and forwards to the one that takes CallOptions.
    /// </summary>
    public class StreamsInfoClient : grpc::ClientBase<StreamsInfoClient>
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
      /// <summary>Creates a new client for StreamsInfo</summary>
      /// <param name="configuration">The client configuration.</param>
      protected StreamsInfoClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Convenience overload that packs the headers, deadline and cancellation token into
      /// CallOptions. The defaults mean no extra headers, no deadline and a token that never
      /// cancels. The caller owns the returned call, reads StreamNameUpdate messages from its
      /// ResponseStream, and should dispose it when done.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveInputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Forwarding here means an override of only the CallOptions overload also changes this
        // one.
        return ObserveInputStreamsName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveInputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::CallOptions options)
      {
        // Starts the server-streaming call. The null host lets the invoker use its default target,
        // and the options carry any headers, deadline and cancellation.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveInputStreamsName, null, options, request);
      }

      /// <summary>
      /// Same pattern as the input-name observer, but the call goes to the output-name method.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveOutputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamNameUpdate> ObserveOutputStreamsName(global::ElleLio.GRPC.StreamInfoNameSubscription request, grpc::CallOptions options)
      {
        // Uses the output-name descriptor with the same request and response shapes as the input
        // variant.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsName, null, options, request);
      }

      /// <summary>
      /// Opens a stream of format updates for input streams. Its deadline and cancellation apply to
      /// the whole stream, not to each message.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveInputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveInputStreamsFormat(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveInputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::CallOptions options)
      {
        // Starts the input-format stream through the invoker with the default host.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveInputStreamsFormat, null, options, request);
      }

      /// <summary>
      /// Opens a stream of format updates for output streams.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveOutputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsFormat(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamFormatUpdate> ObserveOutputStreamsFormat(global::ElleLio.GRPC.StreamInfoFormatSubscription request, grpc::CallOptions options)
      {
        // Starts the output-format stream. It shares its request type with the input-format call.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsFormat, null, options, request);
      }

      /// <summary>
      /// Opens a stream of input dynamic-info updates, with options built from the loose
      /// parameters.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> ObserveInputStreamsDynamicInfo(global::ElleLio.GRPC.StreamInputDynamicInfoSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveInputStreamsDynamicInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamInputDynamicInfoUpdate> ObserveInputStreamsDynamicInfo(global::ElleLio.GRPC.StreamInputDynamicInfoSubscription request, grpc::CallOptions options)
      {
        // Starts the input dynamic-info stream with the input-specific descriptor.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveInputStreamsDynamicInfo, null, options, request);
      }

      /// <summary>
      /// Opens a stream of output dynamic-info updates.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> ObserveOutputStreamsDynamicInfo(global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsDynamicInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputDynamicInfoUpdate> ObserveOutputStreamsDynamicInfo(global::ElleLio.GRPC.StreamOutputDynamicInfoSubscription request, grpc::CallOptions options)
      {
        // Starts the output dynamic-info stream with the output-specific descriptor.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsDynamicInfo, null, options, request);
      }

      /// <summary>
      /// Opens a stream of output signaling updates. It is the only signaling observer on this
      /// client.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> ObserveOutputStreamsSignaling(global::ElleLio.GRPC.StreamOutputSignalingSubscription request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ObserveOutputStreamsSignaling(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::ElleLio.GRPC.StreamOutputSignalingInfoUpdate> ObserveOutputStreamsSignaling(global::ElleLio.GRPC.StreamOutputSignalingSubscription request, grpc::CallOptions options)
      {
        // Starts the signaling stream. The caller reads StreamOutputSignalingInfoUpdate messages
        // until the server ends the stream or the call is cancelled.
        return CallInvoker.AsyncServerStreamingCall(__Method_ObserveOutputStreamsSignaling, null, options, request);
      }

      /// <summary>
      /// Blocking rename of an input stream: the calling thread waits until the response arrives or
      /// the call fails, and a failure surfaces as an RpcException.
      /// </summary>
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetInputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetInputStreamName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetInputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        // BlockingUnaryCall sends the single request and returns the deserialized response
        // directly.
        return CallInvoker.BlockingUnaryCall(__Method_SetInputStreamName, null, options, request);
      }
      /// <summary>
      /// Async rename of an input stream. The returned call can be awaited for the response and
      /// also exposes response headers and status.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetInputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetInputStreamNameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetInputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        // AsyncUnaryCall starts the same unary method without blocking the caller.
        return CallInvoker.AsyncUnaryCall(__Method_SetInputStreamName, null, options, request);
      }

      /// <summary>
      /// Blocking rename of an output stream. It takes the same request type as the input rename,
      /// so the choice of method decides which stream side is targeted.
      /// </summary>
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetOutputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetOutputStreamName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.SetStreamNameResponse SetOutputStreamName(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        // Blocking call through the output-rename descriptor.
        return CallInvoker.BlockingUnaryCall(__Method_SetOutputStreamName, null, options, request);
      }
      /// <summary>
      /// Async rename of an output stream.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetOutputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetOutputStreamNameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetStreamNameResponse> SetOutputStreamNameAsync(global::ElleLio.GRPC.SetStreamNameRequest request, grpc::CallOptions options)
      {
        // Async call through the output-rename descriptor.
        return CallInvoker.AsyncUnaryCall(__Method_SetOutputStreamName, null, options, request);
      }

      /// <summary>
      /// Blocking call that sets a stream's presentation time; it waits until the server responds
      /// or the call fails.
      /// </summary>
      public virtual global::ElleLio.GRPC.SetPresentationTimeResponse SetStreamPresentationTime(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetStreamPresentationTime(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::ElleLio.GRPC.SetPresentationTimeResponse SetStreamPresentationTime(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::CallOptions options)
      {
        // Sends the request through the presentation-time descriptor and returns the response.
        return CallInvoker.BlockingUnaryCall(__Method_SetStreamPresentationTime, null, options, request);
      }
      /// <summary>
      /// Async variant of setting the presentation time.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetPresentationTimeResponse> SetStreamPresentationTimeAsync(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetStreamPresentationTimeAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::ElleLio.GRPC.SetPresentationTimeResponse> SetStreamPresentationTimeAsync(global::ElleLio.GRPC.SetPresentationTimeRequest request, grpc::CallOptions options)
      {
        // Starts the unary presentation-time call without blocking.
        return CallInvoker.AsyncUnaryCall(__Method_SetStreamPresentationTime, null, options, request);
      }

      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override StreamsInfoClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls this to produce a new client of this exact type around a changed
        // configuration, so derived copies keep these typed methods.
        return new StreamsInfoClient(configuration);
      }
    }

  }
}
#endregion
