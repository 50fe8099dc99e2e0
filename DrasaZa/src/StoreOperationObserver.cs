/*
 * Follows one operation on a single entity by listening to controller callbacks and turning them
 * into Progress and Finished events. Callbacks for other entities, or with an operation id
 * different from OperationId, are ignored, so the caller must set OperationId once the operation
 * has started. Finished reports true on success, false on failure, and false if the entity goes
 * offline before completing.
 */
using la.avdecc.controller;
using NLog;

namespace DrasaZa;

public class StoreOperationObserver : ControllerObserver
{
    private readonly ulong _entityId;
    /// <summary>
    /// Set only on completion, so onEntityOffline stays silent after a result has already been
    /// reported.
    /// </summary>
    private bool _finished;

    public event EventHandler<float>? Progress;
    public event EventHandler<bool>? Finished;

    public ushort? OperationId { get; set; }

    public StoreOperationObserver(ulong entityId)
    {
        _entityId = entityId;
    }

    /// <summary>No more events are raised once disposed.</summary>
    public void Dispose()
    {
        Progress = null;
        Finished = null;
    }

    public override void onEntityOffline(Controller controller, ControlledEntity entity)
    {
        var entityId = GetEntityId(entity);
        if (entityId != _entityId)
        {
            return;
        }

        if (_finished)
        {
            return;
        }

        LogManager.GetCurrentClassLogger().Info($"0x{entityId:x16}: went offline during store operation");
        Finished?.Invoke(this, false);
    }

    /// <summary>
    /// Runs for every entity that comes online, not only the one this observer follows.
    /// </summary>
    public override void onEntityOnline(Controller controller, ControlledEntity entity)
    {
        // Forget about the device
        ForgetEntity(GetEntityId(entity), null);
    }

    public override void onOperationProgress(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationId, float percentComplete)
    {
        if (_entityId != GetEntityId(entity))
        {
            return;
        }

        // While OperationId is null this comparison is always true, so progress is dropped until
        // it is set.
        if (OperationId != operationId)
        {
            return;
        }

        LogManager.GetCurrentClassLogger().Debug($"0x{_entityId:x16}: operation {operationId} at {percentComplete}");
        Progress?.Invoke(this, percentComplete);
    }

    public override void onOperationCompleted(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationId, bool failed)
    {
        if (_entityId != GetEntityId(entity))
        {
            return;
        }

        if (OperationId != operationId)
        {
            return;
        }

        // Set before raising Finished so that a later offline callback cannot report a second,
        // failing result.
        _finished = true;
        Finished?.Invoke(this, !failed);
    }
}
