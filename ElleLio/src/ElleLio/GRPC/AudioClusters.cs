using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Google.Protobuf;

namespace ElleLio.GRPC;

/// <summary>
///     Service for watching and setting audio clusters.
/// </summary>
public static partial class AudioClusters
{
    private static readonly string __ServiceName = "MilanController.gRPC.AudioClusters";

    private static void __Helper_SerializeMessage(IMessage message, SerializationContext context)
    {
        if (message is IBufferMessage)
        {
            context.SetPayloadLength(message.CalculateSize());
            MessageExtensions.WriteTo(message, context.GetBufferWriter());
            context.Complete();
            return;
        }

        context.Complete(MessageExtensions.ToByteArray(message));
    }

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static class __Helper_MessageCache<T>
    {
        public static readonly bool IsBufferMessage =
            typeof(IBufferMessage).GetTypeInfo().IsAssignableFrom(typeof(T));
    }

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static T __Helper_DeserializeMessage<T>(
        DeserializationContext context,
        MessageParser<T> parser
    )
        where T : IMessage<T>
    {
        if (__Helper_MessageCache<T>.IsBufferMessage)
        {
            return parser.ParseFrom(context.PayloadAsReadOnlySequence());
        }

        return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Marshaller<
        AudioClusterNameSubscription
    > __Marshaller_MilanController_gRPC_AudioClusterNameSubscription = Marshallers.Create(
        __Helper_SerializeMessage,
        context => __Helper_DeserializeMessage(context, AudioClusterNameSubscription.Parser)
    );

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Marshaller<AudioClusterNameUpdated> __Marshaller_MilanController_gRPC_AudioClusterNameUpdated =
        Marshallers.Create(
            __Helper_SerializeMessage,
            context => __Helper_DeserializeMessage(context, AudioClusterNameUpdated.Parser)
        );

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Marshaller<SetAudioClusterNameRequest> __Marshaller_MilanController_gRPC_SetAudioClusterNameRequest =
        Marshallers.Create(
            __Helper_SerializeMessage,
            context => __Helper_DeserializeMessage(context, SetAudioClusterNameRequest.Parser)
        );

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Marshaller<SetAudioClusterNameResponse> __Marshaller_MilanController_gRPC_SetAudioClusterNameResponse =
        Marshallers.Create(
            __Helper_SerializeMessage,
            context => __Helper_DeserializeMessage(context, SetAudioClusterNameResponse.Parser)
        );

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Method<
        AudioClusterNameSubscription,
        AudioClusterNameUpdated
    > __Method_ObserveAudioInputClusterNames = new(
        MethodType.ServerStreaming,
        __ServiceName,
        "ObserveAudioInputClusterNames",
        __Marshaller_MilanController_gRPC_AudioClusterNameSubscription,
        __Marshaller_MilanController_gRPC_AudioClusterNameUpdated
    );

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Method<
        AudioClusterNameSubscription,
        AudioClusterNameUpdated
    > __Method_ObserveAudioOutputClusterNames = new(
        MethodType.ServerStreaming,
        __ServiceName,
        "ObserveAudioOutputClusterNames",
        __Marshaller_MilanController_gRPC_AudioClusterNameSubscription,
        __Marshaller_MilanController_gRPC_AudioClusterNameUpdated
    );

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Method<
        SetAudioClusterNameRequest,
        SetAudioClusterNameResponse
    > __Method_SetAudioInputClusterName = new(
        MethodType.Unary,
        __ServiceName,
        "SetAudioInputClusterName",
        __Marshaller_MilanController_gRPC_SetAudioClusterNameRequest,
        __Marshaller_MilanController_gRPC_SetAudioClusterNameResponse
    );

    [GeneratedCode("grpc_csharp_plugin", null)]
    private static readonly Method<
        SetAudioClusterNameRequest,
        SetAudioClusterNameResponse
    > __Method_SetAudioOutputClusterName = new(
        MethodType.Unary,
        __ServiceName,
        "SetAudioOutputClusterName",
        __Marshaller_MilanController_gRPC_SetAudioClusterNameRequest,
        __Marshaller_MilanController_gRPC_SetAudioClusterNameResponse
    );

    /// <summary>
    ///     Service descriptor
    /// </summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
        get { return AudioClusterReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of AudioClusters</summary>
    [BindServiceMethod(typeof(AudioClusters), "BindService")]
    public abstract class AudioClustersBase
    {
        public virtual Task ObserveAudioInputClusterNames(
            AudioClusterNameSubscription request,
            IServerStreamWriter<AudioClusterNameUpdated> responseStream,
            ServerCallContext context
        )
        {
            throw new RpcException(new Status(StatusCode.Unimplemented, "not portable"));
        }

        public virtual Task ObserveAudioOutputClusterNames(
            AudioClusterNameSubscription request,
            IServerStreamWriter<AudioClusterNameUpdated> responseStream,
            ServerCallContext context
        )
        {
            throw new RpcException(new Status(StatusCode.Unimplemented, "not portable"));
        }

        public virtual Task<SetAudioClusterNameResponse> SetAudioInputClusterName(
            SetAudioClusterNameRequest request,
            ServerCallContext context
        )
        {
            throw new RpcException(new Status(StatusCode.Unimplemented, "not portable"));
        }

        public virtual Task<SetAudioClusterNameResponse> SetAudioOutputClusterName(
            SetAudioClusterNameRequest request,
            ServerCallContext context
        )
        {
            throw new RpcException(new Status(StatusCode.Unimplemented, "not portable"));
        }
    }

    /// <summary>
    ///     Client for AudioClusters
    /// </summary>
    public partial class AudioClustersClient : ClientBase<AudioClustersClient>
    {
        public virtual AsyncServerStreamingCall<AudioClusterNameUpdated> ObserveAudioInputClusterNames(
            AudioClusterNameSubscription request,
            Metadata headers = null,
            DateTime? deadline = null,
            CancellationToken cancellationToken = default
        )
        {
            return ObserveAudioInputClusterNames(
                request,
                new CallOptions(headers, deadline, cancellationToken)
            );
        }

        public virtual AsyncServerStreamingCall<AudioClusterNameUpdated> ObserveAudioInputClusterNames(
            AudioClusterNameSubscription request,
            CallOptions options
        )
        {
            return CallInvoker.AsyncServerStreamingCall(
                __Method_ObserveAudioInputClusterNames,
                null,
                options,
                request
            );
        }

        public virtual AsyncServerStreamingCall<AudioClusterNameUpdated> ObserveAudioOutputClusterNames(
            AudioClusterNameSubscription request,
            Metadata headers = null,
            DateTime? deadline = null,
            CancellationToken cancellationToken = default
        )
        {
            return ObserveAudioOutputClusterNames(
                request,
                new CallOptions(headers, deadline, cancellationToken)
            );
        }

        public virtual AsyncServerStreamingCall<AudioClusterNameUpdated> ObserveAudioOutputClusterNames(
            AudioClusterNameSubscription request,
            CallOptions options
        )
        {
            return CallInvoker.AsyncServerStreamingCall(
                __Method_ObserveAudioOutputClusterNames,
                null,
                options,
                request
            );
        }

        public virtual SetAudioClusterNameResponse SetAudioInputClusterName(
            SetAudioClusterNameRequest request,
            Metadata headers = null,
            DateTime? deadline = null,
            CancellationToken cancellationToken = default
        )
        {
            return SetAudioInputClusterName(
                request,
                new CallOptions(headers, deadline, cancellationToken)
            );
        }

        public virtual SetAudioClusterNameResponse SetAudioInputClusterName(
            SetAudioClusterNameRequest request,
            CallOptions options
        )
        {
            return CallInvoker.BlockingUnaryCall(
                __Method_SetAudioInputClusterName,
                null,
                options,
                request
            );
        }

        public virtual AsyncUnaryCall<SetAudioClusterNameResponse> SetAudioInputClusterNameAsync(
            SetAudioClusterNameRequest request,
            Metadata headers = null,
            DateTime? deadline = null,
            CancellationToken cancellationToken = default
        )
        {
            return SetAudioInputClusterNameAsync(
                request,
                new CallOptions(headers, deadline, cancellationToken)
            );
        }

        public virtual AsyncUnaryCall<SetAudioClusterNameResponse> SetAudioInputClusterNameAsync(
            SetAudioClusterNameRequest request,
            CallOptions options
        )
        {
            return CallInvoker.AsyncUnaryCall(
                __Method_SetAudioInputClusterName,
                null,
                options,
                request
            );
        }

        public virtual SetAudioClusterNameResponse SetAudioOutputClusterName(
            SetAudioClusterNameRequest request,
            Metadata headers = null,
            DateTime? deadline = null,
            CancellationToken cancellationToken = default
        )
        {
            return SetAudioOutputClusterName(
                request,
                new CallOptions(headers, deadline, cancellationToken)
            );
        }

        public virtual SetAudioClusterNameResponse SetAudioOutputClusterName(
            SetAudioClusterNameRequest request,
            CallOptions options
        )
        {
            return CallInvoker.BlockingUnaryCall(
                __Method_SetAudioOutputClusterName,
                null,
                options,
                request
            );
        }

        public virtual AsyncUnaryCall<SetAudioClusterNameResponse> SetAudioOutputClusterNameAsync(
            SetAudioClusterNameRequest request,
            Metadata headers = null,
            DateTime? deadline = null,
            CancellationToken cancellationToken = default
        )
        {
            return SetAudioOutputClusterNameAsync(
                request,
                new CallOptions(headers, deadline, cancellationToken)
            );
        }

        public virtual AsyncUnaryCall<SetAudioClusterNameResponse> SetAudioOutputClusterNameAsync(
            SetAudioClusterNameRequest request,
            CallOptions options
        )
        {
            return CallInvoker.AsyncUnaryCall(
                __Method_SetAudioOutputClusterName,
                null,
                options,
                request
            );
        }

        protected override AudioClustersClient NewInstance(ClientBaseConfiguration configuration)
        {
            return new AudioClustersClient(configuration);
        }
    }

    public static ServerServiceDefinition BindService(AudioClustersBase serviceImpl)
    {
        return ServerServiceDefinition
            .CreateBuilder()
            .AddMethod(
                __Method_ObserveAudioInputClusterNames,
                serviceImpl.ObserveAudioInputClusterNames
            )
            .AddMethod(
                __Method_ObserveAudioOutputClusterNames,
                serviceImpl.ObserveAudioOutputClusterNames
            )
            .AddMethod(__Method_SetAudioInputClusterName, serviceImpl.SetAudioInputClusterName)
            .AddMethod(__Method_SetAudioOutputClusterName, serviceImpl.SetAudioOutputClusterName)
            .Build();
    }

    public static void BindService(ServiceBinderBase serviceBinder, AudioClustersBase serviceImpl)
    {
        serviceBinder.AddMethod(
            __Method_ObserveAudioInputClusterNames,
            serviceImpl == null
                ? null
                : new ServerStreamingServerMethod<AudioClusterNameSubscription, AudioClusterNameUpdated>(
                    serviceImpl.ObserveAudioInputClusterNames
                )
        );
        serviceBinder.AddMethod(
            __Method_ObserveAudioOutputClusterNames,
            serviceImpl == null
                ? null
                : new ServerStreamingServerMethod<AudioClusterNameSubscription, AudioClusterNameUpdated>(
                    serviceImpl.ObserveAudioOutputClusterNames
                )
        );
        serviceBinder.AddMethod(
            __Method_SetAudioInputClusterName,
            serviceImpl == null
                ? null
                : new UnaryServerMethod<SetAudioClusterNameRequest, SetAudioClusterNameResponse>(
                    serviceImpl.SetAudioInputClusterName
                )
        );
        serviceBinder.AddMethod(
            __Method_SetAudioOutputClusterName,
            serviceImpl == null
                ? null
                : new UnaryServerMethod<SetAudioClusterNameRequest, SetAudioClusterNameResponse>(
                    serviceImpl.SetAudioOutputClusterName
                )
        );
    }
}
