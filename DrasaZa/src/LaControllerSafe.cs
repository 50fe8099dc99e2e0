/*
 * Wraps another ILaController so that most commands reach it one at a time, under one lock owned
 * by this instance. The setters, Lock/Unlock, SetOnline/SetOffline and UnbindAllStreams go through
 * CallSafe. CallSafe also logs and swallows la.avdecc ControlledEntityException and returns a
 * fallback value. The virtual-entity load, unload and export calls take the same lock but let
 * every exception reach the caller. The properties, observer registration, Reboot, RefreshEntity,
 * PerformFirmwareUpgrade and Dispose are forwarded directly, without the lock.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using NLog;
using Sentry;
using System.Collections.Concurrent;

namespace DrasaZa
{
    public class LaControllerSafe : ILaController
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The controller that every member forwards to; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private readonly ILaController _wrapped;
        /// <summary>
        /// Each wrapper has its own monitor, so two wrappers around the same controller do not
        /// exclude each other. Because the C# lock is reentrant, a command that calls back into
        /// this wrapper on the same thread does not deadlock.
        /// </summary>
        private readonly object _lock = new();

        #region Initialize

        public LaControllerSafe(ILaController wrapped)
        {
            _wrapped = wrapped;
        }

        #endregion Initialize

        ushort ILaController.ProgId => _wrapped.ProgId;
        ulong ILaController.ControllerEntityId => _wrapped.ControllerEntityId;

        la.avdecc.controller.Controller ILaController.RawController => _wrapped.RawController;

        bool ILaController.IsOnline => _wrapped.IsOnline;

        #region IDisposable Support

        public void Dispose() => _wrapped.Dispose();

        #endregion IDisposable Support

        void ILaController.SetOffline() => CallSafe(() => _wrapped.SetOffline());

        void ILaController.RegisterObserver(ControllerObserver observer) => _wrapped.RegisterObserver(observer);

        void ILaController.UnregisterObserver(ControllerObserver observer) => _wrapped.UnregisterObserver(observer);

        void ILaController.Reboot(ulong entityId) => _wrapped.Reboot(entityId);

        /// <summary>
        /// When a ControlledEntityException is thrown, the caller gets false, the same value as an
        /// ordinary refusal from the wrapped controller.
        /// </summary>
        bool ILaController.Lock(ulong entityId) => CallSafe(() => _wrapped.Lock(entityId), false);

        bool ILaController.Unlock(ulong entityId) => CallSafe(() => _wrapped.Unlock(entityId), false);

        void ILaController.SetName(ulong entityId, string name) => CallSafe(() => _wrapped.SetName(entityId, name));

        void ILaController.SetSystemId(ulong entityId, ulong newId, string newName) => CallSafe(() => _wrapped.SetSystemId(entityId, newId, newName));

        void ILaController.Identify(ulong entityId, long duration) => CallSafe(() => _wrapped.Identify(entityId, duration));

        void ILaController.SetInputStreamName(ulong entityId, ushort streamIndex, string name) => CallSafe(() => _wrapped.SetInputStreamName(entityId, streamIndex, name));

        void ILaController.SetOutputStreamName(ulong entityId, ushort streamIndex, string name) => CallSafe(() => _wrapped.SetOutputStreamName(entityId, streamIndex, name));

        void ILaController.SetAudioClusterName(ulong entityId, ushort clusterIndex, string newName) => CallSafe(() => _wrapped.SetAudioClusterName(entityId, clusterIndex, newName));

        void ILaController.SetConfiguration(ulong entityId, ushort configurationIndex) => CallSafe(() => _wrapped.SetConfiguration(entityId, configurationIndex));

        void ILaController.SetOnline(string interfaceId) => CallSafe(() => _wrapped.SetOnline(interfaceId));

        void ILaController.SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex) => CallSafe(() => _wrapped.SetClockSource(entityId, clockDomainIndex, clockSourceIndex));

        void ILaController.SetAudioUnitSamplingRate(ulong entityId, ushort audioUnitIndex, uint samplingRate) => CallSafe(() => _wrapped.SetAudioUnitSamplingRate(entityId, audioUnitIndex, samplingRate));

        void ILaController.SetOutputStreamFormat(ulong entityId, ushort index, ulong streamFormat) => CallSafe(() => _wrapped.SetOutputStreamFormat(entityId, index, streamFormat));

        void ILaController.SetInputStreamFormat(ulong entityId, ushort index, ulong streamFormat) => CallSafe(() => _wrapped.SetInputStreamFormat(entityId, index, streamFormat));

        /// <summary>
        /// Returns the wrapped Task as it is; its work runs outside the lock, and its faults are
        /// not caught here.
        /// </summary>
        Task ILaController.PerformFirmwareUpgrade(ulong entityId, FirmwareUpgradeMemoryObject mob, byte[] content, IProgress<FirmwareUpgradeProgressData>? progress, CancellationToken cancellationToken) => _wrapped.PerformFirmwareUpgrade(entityId, mob, content, progress, cancellationToken);

        void ILaController.RefreshEntity(IAvdeccEntity entity) => _wrapped.RefreshEntity(entity);

        /// <summary>
        /// The fallback list is built on every call, even when the command succeeds, and a failure
        /// gives an empty sequence rather than null.
        /// </summary>
        IEnumerable<IAvdeccConnection> ILaController.UnbindAllStreams(ulong entityId, bool waitForUnbind) => CallSafe(() => _wrapped.UnbindAllStreams(entityId, waitForUnbind), new List<IAvdeccConnection>());

        void ILaController.UnloadVirtualEntity(ulong entityId)
        {
            // Takes the lock but has no catch, so any exception from the wrapped call reaches the
            // caller after the lock is released.
            lock (_lock)
            {
                _wrapped.UnloadVirtualEntity(entityId);
            }
        }

        void ILaController.LoadEntityFromEntityModelFile(string filename, ushort targetMajorVersion, string targetModelFile, uint controlValuesStartOffset, uint? controlValuesMaxLength)
        {
            lock (_lock)
            {
                _wrapped.LoadEntityFromEntityModelFile(filename, targetMajorVersion, targetModelFile, controlValuesStartOffset, controlValuesMaxLength);
            }
        }

        /// <summary>
        /// Declared public rather than as an explicit interface member, so it can be called on the
        /// concrete type.
        /// </summary>
        public VirtualEntityLoadResult LoadVirtualEntities(string filename, bool clearAllBeforeLoad)
        {
            lock (_lock)
            {
                return _wrapped.LoadVirtualEntities(filename, clearAllBeforeLoad);
            }
        }

        public bool LoadVirtualEntity(string filename, bool partOfSetImport)
        {
            lock (_lock)
            {
                return _wrapped.LoadVirtualEntity(filename, partOfSetImport);
            }
        }

        public bool ExportFullNetworkState(string filename, bool excludeBigData)
        {
            lock (_lock)
            {
                return _wrapped.ExportFullNetworkState(filename, excludeBigData);
            }
        }

        #region Private Methods

        #region Error Handling

        /// <summary>
        /// Runs command under the lock and returns its result. Only ControlledEntityException is
        /// caught; it is logged through NLog and replaced by defaultValue, and any other exception
        /// propagates. Example: if Lock throws ControlledEntityException, the error is logged and
        /// false is returned.
        /// </summary>
        public T CallSafe<T>(Func<T> command, T defaultValue)
        {
            try
            {
                //Always try to grab the lock - this ensures that we only have 1 call into the dll handling the network stack at a time.
                lock (_lock)
                {
                    return command();
                }
            }
            catch (la.avdecc.controller.ControlledEntityException ex)
            {
                _logger.Error(ex);
            }
            // Reached only after the catch has run, because a successful command returns from
            // inside the lock.
            return defaultValue;
        }

        /// <summary>
        /// The Action form of CallSafe&lt;T&gt;, with the same lock and the same caught exception
        /// type, but a failure is only logged and the method returns normally.
        /// </summary>
        public void CallSafe(Action command)
        {
            try
            {
                lock (_lock)
                {
                    command();
                }
            }
            catch (la.avdecc.controller.ControlledEntityException ex)
            {
                _logger.Error(ex);
            }
        }
        #endregion

        #endregion Private Methods
    }
}
