/*
 * Holds two readonly fields of the partial gRPC controller service: a controller aggregator and a
 * publisher typed to remote controller discover events.
 */
using ElleLio.GRPC;
using Google.Protobuf.Collections;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.AecpSequenceHandler;
using ControllerServiceModel.AecpSequenceHandler.Msrp;
using Microsoft.Extensions.Logging;
using ControllerServiceModel.AecpvSequenceHandler.DeviceConfiguration;
using ControllerServiceModel.Exceptions;
using AciConnector.Aem.Lists;
using Google.Protobuf.WellKnownTypes;
using ControllerServiceModel.AecpMvuSequenceHandler;

namespace ControllerGrpc.grpc
{
	internal partial class ControllerService : ElleLio.GRPC.Controller.ControllerBase, IGrpcService
	{
		/// <summary>
		/// Being readonly, this can only be assigned in a constructor or field initializer of this
		/// class.
		/// </summary>
		private readonly ControllerServiceModel.IControllerAgregator _controllerManager;

		/// <summary>
		/// Typed to RemoteControllerDiscoverEvent; like the field above, its reference is fixed
		/// once the object is constructed.
		/// </summary>
		private readonly Publisher<RemoteControllerDiscoverEvent> _remoteControllerDiscoverPublisher;
	}
}
