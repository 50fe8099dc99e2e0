/*
 * Wraps gRPC handler bodies so that every failure reaches the client as an RpcException whose
 * status code depends on the exception's type. HandleRequestSafe awaits the handler and rethrows
 * RpcExceptions unchanged. Any other exception goes to ToRpcException, which tests the types in
 * order and packs typed details into a Google.Rpc.Status for known domain cases. The three Aborted
 * cases are not sent to Sentry; every later case is.
 */
using System;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using Sentry;
using ControllerServiceModel;
using ControllerServiceModel.Exceptions;

namespace ControllerGrpc.grpc;

public static class RequestHandlerHelper
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public static async Task<T> HandleRequestSafe<T>(Func<Task<T>> action)
    {
        try
        {
            return await action();
        }
        catch (RpcException)
        {
            // Rethrowing keeps the status chosen by the inner code instead of turning it into
            // Unknown.
            throw;
        }
        catch (Exception exception)
        {
            throw ToRpcException(exception);
        }
    }
    
    private static RpcException ToRpcException(Exception exception)
    {
		// The three Aborted branches differ only in AbortedReason, which together with EntityId
		// tells the client why the entity was unusable.
		if (exception is EntityNotFoundException entityNotFound)
		{
			return new Google.Rpc.Status
			{
				Code = (int)StatusCode.Aborted, 
				Message = exception.Message,
				Details = { Any.Pack(new AbortedDetails
				{
					EntityId = entityNotFound.EntityId, 
					Reason = AbortedReason.NotDiscovered
				}) }
			}.ToRpcException();
		}
		if (exception is EntityLockedException entityLocked)
		{
			return new Google.Rpc.Status
			{
				Code = (int)StatusCode.Aborted, 
				Message = exception.Message,
				Details = { Any.Pack(new AbortedDetails
				{
					EntityId = entityLocked.EntityId, 
					Reason = AbortedReason.Locked
				}) }
			}.ToRpcException();
		}
		if (exception is StreamIsRunningException streamIsRunning)
		{
			return new Google.Rpc.Status
			{
				Code = (int)StatusCode.Aborted, 
				Message = exception.Message,
				Details = { Any.Pack(new AbortedDetails
				{
					EntityId = streamIsRunning.EntityId, 
					Reason = AbortedReason.StreamIsRunning
				}) }
			}.ToRpcException();
		}
		if (exception is UnableStartOfflineEndpointException unableStartOfflineEndpointException)
		{
			SentrySdk.CaptureException(exception);
			// The endpoint's host and port are packed inside the FailedPrecondition details, so a
			// client can report which address failed.
			return new Google.Rpc.Status
			{
				Code = (int)StatusCode.FailedPrecondition, 
				Message = exception.Message,
				Details =
				{
					Any.Pack(new FailedPreconditionDetails
					{
						DetailsType = FailedPreconditionType.CouldNotStartOfflineEndpoint, 
						SpecificDetails = Any.Pack(new CouldNotStartOfflineEndpoint
						{
							HostName = unableStartOfflineEndpointException.Host,
							PortNumber = unableStartOfflineEndpointException.Port
						})
					})
				}
			}.ToRpcException();
		}
		// ArgumentException also matches its subclasses, such as ArgumentNullException, so all of
		// them map to InvalidArgument.
		if (exception is EntityConfigurationNotFoundException or StreamNotFoundException or ArgumentException)
		{
			SentrySdk.CaptureException(exception);
			return new RpcException(new Grpc.Core.Status(StatusCode.InvalidArgument, exception.Message, exception));
		}
		if (exception is AvdeccControllerException)
		{
			SentrySdk.CaptureException(exception);
			return new RpcException(new Grpc.Core.Status(StatusCode.FailedPrecondition, exception.Message, exception));
		}
		// Any exception type not matched above ends up here as Unknown.
		SentrySdk.CaptureException(exception);
		return new RpcException(new Grpc.Core.Status(StatusCode.Unknown, exception.Message, exception));
    }
}
