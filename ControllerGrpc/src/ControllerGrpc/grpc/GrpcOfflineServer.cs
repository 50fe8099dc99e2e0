/*
 * Hosts a standalone ASP.NET Core gRPC server on Kestrel at a given host and port. It builds nine
 * service objects from one controller aggregator. It then registers each as a singleton under its
 * concrete type and maps it as a gRPC endpoint. Start blocks until the server is listening.
 * DisposeAsync stops every service before stopping and disposing the host. HasAnyObserver reports
 * whether any service still has a streaming client.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ControllerServiceModel;
using Grpc.AspNetCore.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using ElleLio.GRPC;
using NLog;
namespace ControllerGrpc.grpc
{
    public class GrpcOfflineServer : IAsyncDisposable
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly WebApplication _app;
        private readonly List<IGrpcService> _grpcServices;
        /// <summary>
        /// Set once in the constructor, in UTC.
        /// </summary>
        public readonly DateTime CreationTime;
        public GrpcOfflineServer(string host, int port, IControllerAgregator controllerService)
        {
CreationTime = DateTime.UtcNow;
            var builder = WebApplication.CreateBuilder();


            // Configure services to support gRPC
            builder.Services.AddGrpc(options =>
            {
                // Optionally set max receive message size for security
                options.MaxReceiveMessageSize = 10 * 1024 * 1024; // 10 MB limit
            });

            // Configure Kestrel server with HTTP/2 on the given host and port
            builder.WebHost.UseUrls($"http://{host}:{port}");
            // The endpoint is plain http, so restricting it to HTTP/2 lets gRPC clients connect
            // without TLS negotiation; HTTP/1.1 clients cannot connect.
            builder.WebHost.ConfigureKestrel(options =>
            {
                options.ConfigureEndpointDefaults(listenOptions =>
                {
                    listenOptions.Protocols = HttpProtocols.Http2;
                });
            });

            ControllerService controllerGrpcService = new ControllerService(controllerService);
            StreamConnectionsService streamConnectionsService = new StreamConnectionsService(controllerService.AvdeccConnectionsDataStore);
            DynamicMappingsService dynamicMappingsService = new DynamicMappingsService(controllerService);
        StreamsInfoService streamsInfoService = new StreamsInfoService(controllerService.StreamInfoDataStore, controllerService.RedundantAvdeccEntitiesController);
        MessageCenterService messageCenterService = new MessageCenterService(controllerService);
            AudioClustersService audioClustersService = new AudioClustersService(controllerService);
        CountersService countersService = new CountersService(controllerService.CountersDataStore);
            SystemIdService deviceMappingsService = new SystemIdService(controllerService.SystemIdController);
            FeatureFlagsGrpcService featureFlagsGrpcService = new FeatureFlagsGrpcService(controllerService.FeatureFlagsService);
            // This list fixes the order in which Stop runs in DisposeAsync and is the set checked
            // by HasAnyObserver.
            _grpcServices = new List<IGrpcService> { controllerGrpcService, streamConnectionsService, dynamicMappingsService, streamsInfoService, messageCenterService, audioClustersService, countersService, deviceMappingsService, featureFlagsGrpcService };
            foreach (var grpcService in _grpcServices)
            {
                // Registering the existing instance under its concrete type makes the gRPC host
                // resolve that same object for every call instead of constructing a new one per
                // request.
                builder.Services.AddSingleton(grpcService.GetType(), grpcService);
            }

            // Registrations must precede Build, since the service collection cannot be changed
            // afterwards.
            _app = builder.Build();

            // Map gRPC services
            _app.MapGrpcService<ControllerService>();
            // Each mapped type must match a concrete type registered above so the prebuilt
            // instance is used.
            _app.MapGrpcService<StreamConnectionsService>();
            _app.MapGrpcService<DynamicMappingsService>();
            _app.MapGrpcService<StreamsInfoService>();
            _app.MapGrpcService<MessageCenterService>();
            _app.MapGrpcService<AudioClustersService>();
            _app.MapGrpcService<CountersService>();
            _app.MapGrpcService<SystemIdService>();
            _app.MapGrpcService<FeatureFlagsGrpcService>();
        }

        public void Start()
        {
            // Blocks the caller until the host has started. The server then keeps running in the
            // background until DisposeAsync.
            _app.StartAsync().GetAwaiter().GetResult();
        }


        public async ValueTask DisposeAsync()
        {
            // Services are stopped first, which detaches handlers such as the feature flag event
            // subscription, before the host shuts down.
            foreach (var grpcService in _grpcServices)
            {
                grpcService.Stop();
            }
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        public bool HasAnyObserver()
        {
            // Returns true as soon as one service reports an observer. It returns false only when
            // none do.
            return _grpcServices.Exists(it => it.HasAnyObserver());
        }
    }
}
