/*
 * Hosts the controller's gRPC API on one Kestrel endpoint. The constructor builds every service
 * object up front from the manager's online controller, registers those same instances as
 * singletons and maps them, so calls reach the objects held in the list. Start launches the host.
 * Stop first stops every service, then shuts down the offline servers and the host together.
 * HasAnyObserver asks that same list whether any service still has observers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ControllerServiceModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;

namespace ControllerGrpc.grpc
{
    public class GrpcServer
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Carries the controller manager into the constructor, which reads its OnlineController
        /// and also passes the manager itself to OfflineServersManager.
        /// </summary>
        public struct Context
        {
            private readonly IControllerManager manager;

            public Context(IControllerManager manager)
            {
                this.manager = manager;
            }

            public IControllerManager Manager => manager;
        }

        private readonly WebApplication _app;
        /// <summary>
        /// Kept so HasAnyObserver and StopServicesAsync reach the exact instances that the
        /// container hands to incoming calls.
        /// </summary>
        private readonly List<IGrpcService> _grpcServices;
        private readonly OfflineServersManager _offlineServersManager;

        public GrpcServer(string address, int port, Context context)
        {
            // Offline endpoints listen on the ports that follow this one, offset by their program id.
            _offlineServersManager = new OfflineServersManager(address, context.Manager, port + 1, TimeSpan.FromSeconds(30));
            IControllerAgregator controller = context.Manager.OnlineController;
            // Built after _offlineServersManager, because ControllerNetworkStateService is given
            // that manager.
            _grpcServices = new List<IGrpcService>
            {
                new NetworkInterfacesService(controller.NetworkInterfacesDataStore),
                new ControllerNetworkStateService(controller.RedundantAvdeccEntitiesController, new Publisher<ElleLio.GRPC.ControllerEvent>(), _offlineServersManager),
                new ControllerService(controller),
                new StreamConnectionsService(controller.AvdeccConnectionsDataStore),
                new DynamicMappingsService(controller),
                new StreamsInfoService(controller.StreamInfoDataStore, controller.RedundantAvdeccEntitiesController),
                new MessageCenterService(controller),
                new AudioClustersService(controller),
                new CountersService(controller.CountersDataStore),
                new SystemIdService(controller.SystemIdController),
                new FeatureFlagsGrpcService(controller.FeatureFlagsService),
            };

            var builder = WebApplication.CreateBuilder();
            // Plain http with HTTP/2 as the only protocol means clients must use HTTP/2 without
            // TLS negotiation.
            builder.WebHost.UseUrls($"http://{address}:{port}");
            builder.WebHost.ConfigureKestrel(options =>
                options.ConfigureEndpointDefaults(listenOptions => listenOptions.Protocols = HttpProtocols.Http2));
            // Raises the largest message the server will accept to 10 * 1024 * 1024 bytes, which
            // is 10 MiB.
            builder.Services.AddGrpc(options => options.MaxReceiveMessageSize = 10485760);

            foreach (var service in _grpcServices)
            {
                // Registering under the concrete type lets MapGrpcService<T> below resolve this
                // prebuilt instance rather than create a new one.
                builder.Services.AddSingleton(service.GetType(), service);
            }

            _app = builder.Build();
            _app.MapGrpcService<NetworkInterfacesService>();
            _app.MapGrpcService<ControllerNetworkStateService>();
            _app.MapGrpcService<ControllerService>();
            _app.MapGrpcService<StreamConnectionsService>();
            _app.MapGrpcService<DynamicMappingsService>();
            _app.MapGrpcService<StreamsInfoService>();
            _app.MapGrpcService<MessageCenterService>();
            _app.MapGrpcService<AudioClustersService>();
            _app.MapGrpcService<CountersService>();
            _app.MapGrpcService<SystemIdService>();
            _app.MapGrpcService<FeatureFlagsGrpcService>();
        }

        public OfflineServersManager OfflineServersManager => _offlineServersManager;

        public bool HasAnyObserver()
        {
            // Exists stops at the first service that reports an observer.
            return _grpcServices.Exists(service => service.HasAnyObserver());
        }

        public Task Start()
        {
            // Completes once the host is listening, not when it stops; default passes no
            // cancellation token.
            return _app.StartAsync(default);
        }

        public async Task Stop()
        {
            // The services stop first, which ends their open streams; then the offline servers and
            // the web host stop at the same time, and the returned task finishes only once both
            // have stopped and the host has released what it holds (its configuration file watchers).
            StopServicesAsync().Wait();
            // Not back on the caller's context: the program's exit waits on this task on the UI thread.
            await Task.WhenAll(_offlineServersManager.StopAllAsync(), _app.StopAsync(default)).ConfigureAwait(false);
            await _app.DisposeAsync().ConfigureAwait(false);
        }

        public async Task StopServicesAsync()
        {
            // Calls Stop on each service in list order, one after another on the calling thread,
            // so the returned task is already complete when the loop ends.
            foreach (var service in _grpcServices)
            {
                service.Stop();
            }
        }
    }
}
