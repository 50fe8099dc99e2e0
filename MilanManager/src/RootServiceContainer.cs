/*
 * Creates and owns the controller manager, gRPC server and network-interface observer, starting
 * them from command-line arguments or explicit settings. Every StartServices overload ends in the
 * four-argument one. That overload builds the manager, awaits the server start, and only then
 * registers the observer with the helper singleton. Dispose unregisters the observer, stops the
 * manager, then blocks until the server has stopped.
 */
using System.Linq;
using ControllerGrpc.grpc;
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using la.networkInterface;
using DrasaZa;
using NLog;

namespace MilanManager
{
    public sealed class RootServiceContainer : IDisposable
    {
        public const string DEFAULT_ADDRESS = "localhost";
        public const int DEFAULT_PORT = 60061;
        private const string ARG_DEBUG = "--debug";
        private const string ARG_WIFI = "--wifi";
        private const string ARG_LOOPBACK = "--loopback";

        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();
        
        private ControllerManager? _controllerManager;
        private GrpcServer? _grpcServer;
        private NetworkInterfaceHelper.Observer? _networkInterfaceObserver;
        
        public RootServiceContainer()
        {
        }

        public GrpcServer? GrpcServer => _grpcServer;

        public async Task StartServices(string[] args)
        {
            // Only with "--debug" are feature flags built with true and the "--wifi" and
            // "--loopback" flags read. Otherwise the default address and port are used with flags
            // built with false, and any other arguments are ignored.
            if (args.Contains(ARG_DEBUG))
            {
                IFeatureFlagsService featureFlagsService = new FeatureFlagsService(true);
                await StartServicesWithConfig(new ControllerServiceConfig(new LaNetworkInterfacesProvider(), new LaAvdeccEntitiesControllerFactory(featureFlagsService), new SettingsManager())
                {
                    AdditionalInterfaceTypes = ParseAdditionalInterfaces(args),
                }, featureFlagsService);
            }
            else
                await StartServices(DEFAULT_ADDRESS, DEFAULT_PORT);
        }

        public async Task StartServicesWithConfig(ControllerServiceConfig config, IFeatureFlagsService featureFlagsService)
        {
            await StartServices(DEFAULT_ADDRESS, DEFAULT_PORT, config, featureFlagsService);
        }

        public async Task StartServices(string grpcAddress, int grpcPort)
        {
            IFeatureFlagsService featureFlagsService = new FeatureFlagsService(false);
            await StartServices(grpcAddress, grpcPort, new ControllerServiceConfig(new LaNetworkInterfacesProvider(), new LaAvdeccEntitiesControllerFactory(featureFlagsService), new SettingsManager()), featureFlagsService);
        }
        
        public async Task StartServices(string grpcAddress, int grpcPort, ControllerServiceConfig config, IFeatureFlagsService featureFlagsService)
        {
            // A non-null manager serves as the "started" marker, so a second start throws before
            // anything is replaced. Dispose does not clear it, so starting again after Dispose
            // also throws.
            if (_controllerManager is not null)
                throw new InvalidOperationException("Services are already running!");
            
            // The provider must be an observer because this same object is later registered with
            // NetworkInterfaceHelper. The check runs before any service is created, so a failure
            // leaves the instance unstarted and still startable.
            if (config.NetworkInterfacesProvider is not NetworkInterfaceHelper.Observer observer)
                throw new ArgumentException("config.NetworkInterfacesProvider must also be a NetworkInterfaceHelper.Observer");
            _networkInterfaceObserver = observer;
            
            _controllerManager = new ControllerManager(config, featureFlagsService);

            _grpcServer = new GrpcServer(grpcAddress, grpcPort, new GrpcServer.Context(_controllerManager));
            await _grpcServer.Start();
            
            // Start network interface observing after the server has started
            NetworkInterfaceHelper.getInstance().registerObserver(_networkInterfaceObserver);
        }

        /// <summary>
        /// Each step is null-guarded, so Dispose also works when no start happened. Stop().Wait()
        /// blocks the calling thread until the server finishes stopping.
        /// </summary>
        public void Dispose()
        {
            if (_networkInterfaceObserver is not null)
                NetworkInterfaceHelper.getInstance().unregisterObserver(_networkInterfaceObserver);
            _controllerManager?.Stop();
            _logger.Info("_grpcServer stop");
            _grpcServer?.Stop().Wait();
            _logger.Info("_grpcServer stop finished");
        }

        /// <summary>
        /// The output order is fixed, WiFi before Loopback, whatever the argument order. For
        /// example, {"--loopback","--wifi"} gives [WiFi, Loopback], and no matching flags give an
        /// empty array.
        /// </summary>
        private static ControllerServiceModel.Datastore.Model.NetworkInterface.InterfaceType[] ParseAdditionalInterfaces(string[] args)
        {
            List<ControllerServiceModel.Datastore.Model.NetworkInterface.InterfaceType> interfaceTypes = new();
            if (args.Contains(ARG_WIFI))
                interfaceTypes.Add(ControllerServiceModel.Datastore.Model.NetworkInterface.InterfaceType.WiFi);
            if (args.Contains(ARG_LOOPBACK))
                interfaceTypes.Add(ControllerServiceModel.Datastore.Model.NetworkInterface.InterfaceType.Loopback);
            return interfaceTypes.ToArray();
        }

        internal ControllerManager? ControllerManager => _controllerManager;
    }
}
