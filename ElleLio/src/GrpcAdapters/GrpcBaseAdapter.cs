using System.Diagnostics;
using Communication.Exceptions;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Net.Client;
using ElleLio.GRPC;
using Communication.Interfaces;

namespace GrpcAdapters;

public abstract class GrpcBaseAdapter<TLoopEvent, TEventArgs> : IBaseAdapter<TEventArgs>
    where TLoopEvent : IMessage
    where TEventArgs : EventArgs
{
    /// <summary>
    /// Evaluated once, in the static constructor, so the frame is whoever first touched this closed
    /// generic type, not any later caller.
    /// </summary>
    private static readonly string _defaultMethodName = new StackTrace().GetFrame(1)?.GetMethod()?.Name ?? "OtherRequest";

    protected static GrpcChannelOptions CommonGrpcChannelOptions => new()
    {
        HttpHandler = new SocketsHttpHandler
        {
            PooledConnectionIdleTimeout = Timeout.InfiniteTimeSpan,
            KeepAlivePingDelay = TimeSpan.FromSeconds(60),
            KeepAlivePingTimeout = TimeSpan.FromSeconds(30),
            EnableMultipleHttp2Connections = true
        }
    };

    public Task StartListening()
    {
        if (_isRunning && _listeningTask is { IsCompleted: false })
        {
            // A second call while running returns the same loop task and starts no new stream.
            return _listeningTask!;
        }
        
        _isRunning = true;
        _cts = new CancellationTokenSource();

        // The stream and the loop share one token, so StopListening ends both the MoveNext wait
        // and the call.
        _listeningTask = RunEventLoop(CreateEventStream(_cts.Token), _cts.Token);

        return _listeningTask;
    }
    protected Task<T> SafeClientCall<T>(Func<Task<T>> call)
    {
        // Frame 1 is the method that called this overload, so it must be called directly from the
        // client method whose name should be reported.
        string methodName = new StackTrace().GetFrame(1)?.GetMethod()?.Name ?? _defaultMethodName;
        return SafeClientCall(call, methodName);
    }
    public void StopListening()
    {
        _isRunning = false;
        var cts = _cts;
        _cts = null;
        if (cts is not null)
        {
            // Cancellation runs on a pool thread, so StopListening returns before the loop
            // observes it; the loop task then ends cancelled.
            Task.Run(async () =>
            {
                await cts.CancelAsync();
            });
        }
    }
    private Task RunEventLoop(
        AsyncServerStreamingCall<TLoopEvent> stream,
        CancellationToken cancellationToken)
    {
        return Task.Run(async () =>
        {
            try
            {
                while (await stream.ResponseStream.MoveNext(cancellationToken))
                {
                    HandleEvent(stream.ResponseStream.Current);
                }
            }
            catch (RpcException e) when (e.StatusCode is StatusCode.Cancelled && cancellationToken.IsCancellationRequested)
            {
                // The call that StopListening cancelled ends the loop as cancelled, not as a fault.
                throw new OperationCanceledException(cancellationToken);
            }
        }, cancellationToken);
    }
    protected abstract void HandleEvent(TLoopEvent currentEvent);
    protected abstract AsyncServerStreamingCall<TLoopEvent> CreateEventStream(CancellationToken token);
    protected async Task<T> SafeClientCall<T>(Func<Task<T>> call, string methodName)
    {
        try
        {
            return await call();
        }
        catch (RpcException e)
        {
            // A cancelled call reaches the callers as a cancellation, so stopping a call is not
            // reported as a failure.
            if (e.StatusCode is StatusCode.Cancelled)
            {
                throw new OperationCanceledException(e.Status.Detail, e);
            }

            if (e.StatusCode is StatusCode.FailedPrecondition)
            {
                // The server packs the details into the rich status (grpc-status-details-bin); a
                // FailedPrecondition without them is rethrown as it came.
                var details = e.GetRpcStatus()?.GetDetail<FailedPreconditionDetails>();

                switch (details?.DetailsType)
                {
                    case FailedPreconditionType.CouldNotStartOfflineEndpoint:
                        throw BuildCouldNotStartOfflineEndpointException(e, details);
                    default:
                        throw;
                }
            }

            // Any other failure reaches the callers as the communication component's exception,
            // which they catch to show the operation-failed dialog.
            throw new CommunicationException(e.Status.Detail, e);
        }
    }

    private static OfflineModeServiceCreationException BuildCouldNotStartOfflineEndpointException(Grpc.Core.RpcException exception, FailedPreconditionDetails details)
    {
        var unableToStartOfflineNetworkService = details.SpecificDetails
            .Unpack<CouldNotStartOfflineEndpoint>();

        return new OfflineModeServiceCreationException(
            unableToStartOfflineNetworkService.PortNumber,
            unableToStartOfflineNetworkService.HostName,
            exception.Message, exception);
    }

    public event EventHandler<TEventArgs> EventReceived;

    /// <summary>
    /// The adapter's class name, for error reports.
    /// </summary>
    public string Name => GetType().Name;

    /// <summary>
    /// The HTTP version that the gRPC calls go over.
    /// </summary>
    public string ProtocolVersion => System.Net.HttpVersion.Version20.ToString();

    /// <summary>
    /// Throws while the event loop runs: its stream was opened on the current client, so the client
    /// must not be replaced until StopListening.
    /// </summary>
    protected void AssertNotRunning()
    {
        if (_isRunning)
        {
            throw new InvalidOperationException($"{Name} is listening; stop it before changing its channel.");
        }
    }

    protected bool _isRunning;
    private Task? _listeningTask;
    private CancellationTokenSource? _cts;

    protected virtual void OnEventReceived(TEventArgs eventArgs)
    {
        // Copied to a local so a handler removed on another thread between the check and the call
        // cannot cause a null invoke.
        var handler = EventReceived;
        if (handler is not null)
        {
            handler(this, eventArgs);
        }
    }
}
