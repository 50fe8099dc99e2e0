/*
 * Tracks whether pending operations are awaited, using reports from the adapter. Start attaches
 * the handler and then starts listening, and Stop reverses both steps. Each report sets the
 * processing flag, the in-progress start time and the running count. Listeners hear only when the
 * flag changes.
 */
using Communication.Interfaces.PendingOperations;

namespace Model.Controller;

public class PendingOperationService(IPendingOperationsAdapter adapter) : IPendingOperationService, IStartableService
{
    private readonly IPendingOperationsAdapter _adapter = adapter;

    public event EventHandler<ProcessingChangedEventArgs>? IsProcessingChanged;

    private DateTimeOffset? _lastPendingStarted = null;
    private bool _isProcessing = false;
    private int _totalOperationCount = 0;

    public void Start()
    {
        // Attaching before listening starts means reports arriving as soon as the adapter starts
        // reach the handler.
        _adapter.EventReceived += PendingOperationChanged;
        Utils.SafeAdapterStarter.StartListeningAndReportException(_adapter);
    }

    public void Stop()
    {
        _adapter.EventReceived -= PendingOperationChanged;
        _adapter.StopListening();
    }

    Task IPendingOperationService.SimulatePendingOperation(bool active) =>
        _adapter.SimulatePendingOperations(active);

    private void PendingOperationChanged(object? sender, PendingOperationReceivedEventArgs e)
    {
        bool wasProcessing = _isProcessing;

        _isProcessing = e.Awaited;
        // The timer starts with the first pending report, so InProgressSpan measures from the
        // first in-progress operation.
        if (!e.Awaited)
            _lastPendingStarted = null;
        else if (!wasProcessing)
            _lastPendingStarted = DateTimeOffset.UtcNow;

        // Counts every pending report, even repeats while already processing; the count is reset
        // once nothing is pending.
        _totalOperationCount = e.Awaited ? _totalOperationCount + 1 : 0;

        // Repeated reports with the same Awaited value update the count but raise nothing; only a
        // change of state is announced.
        if (_isProcessing != wasProcessing)
        {
            IsProcessingChanged?.Invoke(this, new(e.Awaited));
        }
    }

    int IPendingOperationService.TotalOperationCount => _totalOperationCount;

    bool IPendingOperationService.IsProcessing => _isProcessing;

    /// <summary>
    /// Zero whenever nothing is pending, because the start time is cleared on a non-awaited report.
    /// </summary>
    TimeSpan IPendingOperationService.InProgressSpan =>
        _lastPendingStarted is not null ? DateTimeOffset.UtcNow - _lastPendingStarted.Value : TimeSpan.Zero;
}
