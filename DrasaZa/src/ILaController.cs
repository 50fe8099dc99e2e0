/*
 * Declares what a disposable controller offers for entities addressed by 64-bit id: tracking
 * online state, attaching observers, loading and unloading virtual entities from files, renaming,
 * locking, and changing clock source, configuration, sampling rate and stream formats. Callers
 * attach ControllerObserver instances to get notified of changes. Long-running work such as a
 * firmware upgrade runs as a task that reports progress.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
// ReSharper disable InconsistentNaming

namespace DrasaZa;

public interface ILaController : IDisposable
{
    bool IsOnline { get; }

    UInt16 ProgId { get; }
    
    UInt64 ControllerEntityId { get; }

    void RegisterObserver(ControllerObserver observer);

    void UnregisterObserver(ControllerObserver observer);

    /// <summary>
    /// Loads from one path and returns a result object, while LoadVirtualEntity reports a single
    /// load as a bool.
    /// </summary>
    VirtualEntityLoadResult LoadVirtualEntities(string path, bool binary);
    bool LoadVirtualEntity(string path, bool binary);

    void LoadEntityFromEntityModelFile(string fileName, ushort numberOfEntities, string entityName, uint configurationIndex, uint? startIndex);
    void UnloadVirtualEntity(ulong entityId);

    bool ExportFullNetworkState(string path, bool binary);

    void SetInputStreamName(ulong entityId, ushort streamIndex, string name);

    void SetOutputStreamName(ulong entityId, ushort streamIndex, string name);

    void Identify(ulong entityId, long duration);

    void SetName(ulong entityId, string name);

    void SetOffline();

    void SetOnline(string interfaceId);

    void SetAudioClusterName(ulong entityId, ushort clusterIndex, string newName);

    bool Lock(ulong entityId);

    bool Unlock(ulong entityId);

    void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex);

    void SetConfiguration(ulong entityId, ushort configurationIndex);
    /// <summary>
    /// Returns the affected connections as a sequence.
    /// </summary>
    IEnumerable<IAvdeccConnection> UnbindAllStreams(ulong entityId, bool waitForUnbind);
    void SetAudioUnitSamplingRate(ulong entityId, ushort audioUnitIndex, uint samplingRate);
    void SetOutputStreamFormat(ulong entityId, ushort index, ulong streamFormat);
    void SetInputStreamFormat(ulong entityId, ushort index, ulong streamFormat);

    /// <summary>
    /// Runs asynchronously and reports through progressHandle. The token defaults to none and can
    /// cancel the upgrade.
    /// </summary>
    Task PerformFirmwareUpgrade(ulong entityId, FirmwareUpgradeMemoryObject descriptor,
        byte[] bytes, IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken = default);

    void Reboot(ulong entityId);

    void SetSystemId(ulong entityId, ulong newId, string newName);

    void RefreshEntity(IAvdeccEntity entity);

    /// <summary>
    /// Exposes the underlying library controller for calls this interface does not wrap.
    /// </summary>
    la.avdecc.controller.Controller RawController { get; }
}
