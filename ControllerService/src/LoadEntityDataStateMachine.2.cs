/*
 * Defines the stages an entity moves through while its data is loaded, and reports the stage held
 * for each key in _state. Change handlers are added and removed without locks.
 */
using System;
using System.Linq;
using System.Threading;
using ControllerServiceModel.Datastore;

namespace ControllerService;

public partial class LoadEntityDataStateMachine: IPendingOperationDataStore
{
    /// <summary>
    /// Most Applying stages are paired with a WaitForUnlock counterpart.
    /// </summary>
    enum LoadEntityState
    {
        Pending,
        EntityOffline,
        EntityLocked,
        EntityUnlockPending,
        AcquiringEntity,
        GettingTheEntity,
        ExclusiveAccess,
        ApplyingConfiguration,
        ApplyingConfigurationWhenLock,
        ApplyingAudioUnitSampleRate,
        ApplyingAudioUnitSampleRateWaitForUnlock,
        ApplyingRedundancy,
        ApplyingRedundancyWaitForUnlock,
        ApplyingAutomationLayerConf,
        ApplyingAutomationLayerConfWaitForUnlock,
        ApplyingConnectionMatrix,
        ApplyingConnectionMatrixWaitForUnlock,
        ApplyingStreamFormat,
        ApplyingStreamFormatWaitForUnlock,
        ApplyingCRFStreamsInfo,
        ApplyingCRFStreamsInfoWaitForUnlock,
        ReleasingEntity,
        ApplyingConfigCDISyncWait,
        ApplyingConfigurationFinished,
        ConfigurationApplied,
        Applied
    }

    public string OutstandingOperations { get {
        // Each entry becomes "key: stage" on its own line; an empty collection yields an empty
        // string.
        return string.Join('\n', _state.Select(entry => $"{entry.Key}: {entry.Value}"));
    }}

    /// <summary>
    /// True only when AnyOtherNotInState returns false for these two stages, so offline entities
    /// count alongside those applying the sample rate.
    /// </summary>
    private bool AllOthersApplyingSampleRate(ulong entityId) =>
        !AnyOtherNotInState([LoadEntityState.ApplyingAudioUnitSampleRate, LoadEntityState.EntityOffline], entityId);

    public event EventHandler<PendingOperationStateChangeEvent>? OperationStateChanged
    {
        add
        {
            EventHandler<PendingOperationStateChangeEvent>? h;
            do
            {
                // The snapshot is combined with value and swapped in only if unchanged; otherwise
                // the loop retries. A null value exits without writing.
                h = la;
            } while (value != null &&
                     !ReferenceEquals(
                         Interlocked.CompareExchange(ref la, h + value, h), h));
        }
        remove
        {
            EventHandler<PendingOperationStateChangeEvent>? h;
            do
            {
                // Delegate subtraction removes the last matching handler.
                h = la;
            } while (value != null &&
                     !ReferenceEquals(
                         Interlocked.CompareExchange(ref la, h - value, h), h));
        }
    }
}
