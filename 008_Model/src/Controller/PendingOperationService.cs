using Communication.Interfaces.PendingOperations;

namespace Model.Controller;

/// <summary>
/// Tracks whether the adapter reports pending operations and raises ProcessingChanged only on
/// transitions.
/// </summary>
public class PendingOperationService(IPendingOperationsAdapter adapter) : IPendingOperationService, IStartableService
{
    private readonly IPendingOperationsAdapter _adapter = adapter;

    public event EventHandler<ProcessingChangedEventArgs>? ProcessingChanged;

    private DateTimeOffset? _lastPendingStarted = null;
    private bool _isProcessing = false;
    private int _totalOperationCount = 0;

    void IStartableService.Start()
    {
        _adapter.EventReceived += PendingOperationChanged;
        // Subscribe before starting so no event raised during startup is missed.
        Utils.SafeAdapterStarter.StartListeningAndReportException(_adapter);
    }

    void IStartableService.Stop()
    {
        _adapter.EventReceived -= PendingOperationChanged;
        _ = _adapter.StopListening();
    }

    Task IPendingOperationService.SimulatePendingOperations(bool active) =>
        _adapter.SimulatePendingOperations(active);

    private void PendingOperationChanged(object? sender, PendingOperationReceivedEventArgs e)
    {
        bool wasProcessing = _isProcessing;

        _isProcessing = e.IsOperationsPending;
        // Each pending report restarts the timer, so ProcessingTime measures from the most recent
        // report, not the first.
        _lastPendingStarted = e.IsOperationsPending ? DateTimeOffset.UtcNow : null;

        if (e.IsOperationsPending)
        {
            // Counts every pending report, even repeats while already processing.
            _totalOperationCount += 1;
        }

        // Repeated reports with the same state raise no event.
        if (_isProcessing != wasProcessing)
        {
            ProcessingChanged?.Invoke(this, new(e.IsOperationsPending));
        }
    }

    int IPendingOperationService.TotalOperationCount => _totalOperationCount;

    bool IPendingOperationService.IsProcessing => _isProcessing;

    /// <summary>
    /// Zero whenever the last report said nothing is pending.
    /// </summary>
    TimeSpan IPendingOperationService.ProcessingTime =>
        _lastPendingStarted is not null ? DateTimeOffset.UtcNow - _lastPendingStarted.Value : TimeSpan.Zero;
}
