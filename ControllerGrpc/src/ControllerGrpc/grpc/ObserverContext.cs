/*
 * Holds one streaming subscriber: its response writer, its call context and a queue of pending
 * events. Producers call PostEvent, and a consumer drains the queue in order with ConsumeEvent and
 * writes to Stream.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Grpc.Core;

namespace ControllerGrpc.grpc;

public class ObserverContext<T>
{
    private readonly IServerStreamWriter<T> _stream;
    private readonly ServerCallContext _serverCallContext;
    private readonly BufferBlock<T> _buffer;

    public ObserverContext(IServerStreamWriter<T> stream, ServerCallContext serverCallContext)
    {
        _stream = stream;
        _serverCallContext = serverCallContext;
        // A default BufferBlock has no capacity limit, so events pile up if the consumer lags.
        _buffer = new BufferBlock<T>();
    }

    public ServerCallContext ServerCallContext
    {
        get
        {
            return _serverCallContext;
        }
    }

    public Task<T> ConsumeEvent(CancellationToken cts)
    {
        // Waits until an event is queued. If the token is cancelled first, the task ends
        // cancelled.
        return _buffer.ReceiveAsync(cts);
    }

    public IServerStreamWriter<T> Stream
    {
        get
        {
            return _stream;
        }
    }

    public void PostEvent(T ev)
    {
        // Post returns false when the item is not accepted, and that result is not checked here.
        _buffer.Post(ev);
    }
}
