/*
 * Runs a gRPC handler and turns any exception it throws into a gRPC status. The general wrapper
 * logs the failure and throws it again as an RpcException. The firmware wrapper instead returns an
 * unsuccessful FirmwareUpgradeResponse, so a client streaming firmware always gets a response
 * message.
 */
using ControllerGrpc.Exceptions;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ControllerGrpc.grpc
{    
    internal static class RequestHandlerHelper
    {
        /// <summary>
        /// The switch arms are tried in order: RpcException keeps its status code,
        /// ArgumentException gives InvalidArgument, NotFoundException gives NotFound, and anything
        /// else gives Internal. ErrorCode is the numeric status code, so an ArgumentException
        /// saying "Invalid request ID" gives ErrorCode 3 and ErrorMessage "InvalidArgument: Invalid
        /// request ID".
        /// </summary>
        public static async Task<FirmwareUpgradeResponse> HandleFirmwareUpgradeRequestSafe(Func<Task<FirmwareUpgradeResponse>> handler)
        {
            try
            {
                return await handler();
            }
            catch (Exception e)
            {
                (Status status, string message) = e switch
                {
                    RpcException rpcException => (new Status(rpcException.StatusCode, e.Message), e.ToString()),
                    ArgumentException => (new Status(StatusCode.InvalidArgument, e.Message), e.ToString()),
                    NotFoundException => (new Status(StatusCode.NotFound, e.Message), e.ToString()),
                    _ => (new Status(StatusCode.Internal, e.Message), e.ToString())
                };
                // All log output is handled and forwarded from function side, so no additional log output
                return new()
                {
                    IsSuccessful = false,
                    ErrorCode = ((int)status.StatusCode).ToString(),
                    ErrorMessage = @$"{status.StatusCode}: {status.Detail}",
                };
            }
        }

        /// <summary>
        /// T is the response type. The handler is invoked inside the try, so exceptions thrown
        /// while building its task are caught as well as faults of the awaited task.
        /// </summary>
        public static async Task<T> HandleRequestSafe<T>(Func<Task<T>> handler) where T : new()
        {
            try
            {
                return await handler();
            }
            catch (Exception e)
            {
                // Same mapping as the firmware wrapper; ArgumentOutOfRangeException and other
                // ArgumentException subclasses also give InvalidArgument.
                ILogger logger = LogManager.GetCurrentClassLogger();
                (Status status, string message) = e switch
                {
                    RpcException rpcException => (new Status(rpcException.StatusCode, e.Message), e.ToString()),
                    ArgumentException => (new Status(StatusCode.InvalidArgument, e.Message), e.ToString()),
                    NotFoundException => (new Status(StatusCode.NotFound, e.Message), e.ToString()),
                    _ => (new Status(StatusCode.Internal, e.Message), e.ToString())
                };
                switch (status.StatusCode) 
                {
                    case StatusCode.InvalidArgument:
                    case StatusCode.NotFound:
                        // Severity depends on request (invalid request from client) - just info to keep log to minimum, message is forwarded from function side
                        logger.Debug($"{status.StatusCode}: {message}");
                        break;
                    default:
                        // Severity is unknown - log function name and stacktrace to help identify the cause
                        logger.Error($"{status.StatusCode}: {message}");
                        break;
                }
                // A new RpcException is thrown that keeps the status code; its detail holds the
                // formatted status, which includes the original message, followed by a pointer to
                // the server log.
                throw new RpcException(new Status(status.StatusCode, $"{status}: {status.Detail}; Check server log file for stack trace"));
            }
        }
    }
}
