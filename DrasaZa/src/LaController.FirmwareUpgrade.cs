/*
 * Uploads a firmware image to one entity's memory object and then has the entity store it and
 * reboot, blocking the calling thread on an AutoResetEvent after each controller request until
 * that request's callback signals it. The write callbacks share lastStatus and lastProgress with
 * the method body, and the store phase uses a StoreOperationObserver registered on the controller
 * to relay Storing progress and the final outcome. Both phases report through progressHandle.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Datastore.Model.Exceptions;
using static la.atdeccAutomation.AutomationController;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity;
using NLog;
using static la.avdecc.entity.LocalEntity;

namespace DrasaZa
{
    public abstract partial class LaController : Observer, ControllerService.IOnlineStatus, ILaController, IDisposable
    {
        /// <summary>
        /// Writes the firmware image to the memory object, then asks the entity to store it and reboot.
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="descriptor"></param>
        /// <param name="bytes"></param>
        /// <param name="progressHandle"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="NiUpgradeException"></exception>
        async Task WriteMemoryObjectAndStoreWithRestart(UInt64 entityId,
            ControllerServiceModel.Datastore.Model.FirmwareUpgradeMemoryObject descriptor,
            byte[] bytes,
            IProgress<FirmwareUpgradeProgressData> progressHandle,
            CancellationToken cancellationToken)
        {
            // Capture the write operation status
            AaCommandStatus lastStatus = AaCommandStatus.Success;
            // Percentage of the last Uploading report, used to throttle the reports.
            float lastProgress = 0;
            var targetEntityId = ID(entityId);

            // Write the firmware image to the memory object
            using var waitHandle = new AutoResetEvent(false);
            var buffer = new MemoryBuffer(bytes);
            _controller.writeDeviceMemory(targetEntityId, descriptor.StartAddress, buffer,
                (entity, percentComplete) =>
                {
                    // A report is sent only when progress passes the last reported value by more
                    // than the step. For example, with a step of 5 and lastProgress 0, a tick of 3
                    // is skipped and 6 is reported, which makes 6 the new base.
                    if (lastProgress + _firmwareUpgradeProgressStep < percentComplete)
                    {
                        progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Uploading, percentComplete));
                        lastProgress = percentComplete;
                    }
                    // This callback returns whether cancellation has been requested, and the value
                    // goes back to writeDeviceMemory on every progress tick.
                    return cancellationToken.IsCancellationRequested;
                },
                (entity, status) =>
                {
                    // Record the result
                    lastStatus = status;
                    if (status != AaCommandStatus.Success)
                    {
                        progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.UploadError, 0f));
                    }
                    // The WaitOne below has no timeout, so this Set is the only thing that
                    // releases it, and it runs for every status.
                    waitHandle.Set();
                });

            // Wait here for LA to respond
            waitHandle.WaitOne();

            // A failed write throws before any store operation is started.
            if (lastStatus != AaCommandStatus.Success)
            {
                throw new NiUpgradeException($"Writing the firmware failed with status {lastStatus}");
            }

            // Store the memory in non-volatile memory
            using var storeAndRebootWaitHandle = new AutoResetEvent(false);
            var observer = new StoreOperationObserver(entityId);
            try
            {
                // The handler is attached before the observer is registered and before the store
                // request is sent.
                observer.Progress += (sender, progress) =>
                    progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Storing, progress));
                ((ControllerSubject)_controller).registerObserver(observer);

                _controller.startStoreAndRebootMemoryObjectOperation(targetEntityId, descriptor.DescriptorIndex,
                    (entity, status, operationId) =>
                    {
                        // The observer receives the id returned for this store operation.
                        observer.OperationId = operationId;
                        if (status == LocalEntity.AemCommandStatus.Success)
                        {
                            // The wait handle is released only when the observer raises Finished.
                            // Success reports Complete at 100, and failure reports StoreError at
                            // 0.
                            observer.Finished += (sender, success) =>
                            {
                                progressHandle.Report(new FirmwareUpgradeProgressData(success ? FirmwareUpgradeProgressState.Complete : FirmwareUpgradeProgressState.StoreError, success ? 100f : 0f));
                                storeAndRebootWaitHandle.Set();
                            };
                        }
                        else
                        {
                            // A rejected store command reports StoreError and releases the wait at
                            // once. The method then returns normally instead of throwing.
                            progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.StoreError, 0f));
                            storeAndRebootWaitHandle.Set();
                        }
                    });

                // Wait here for LA to respond
                storeAndRebootWaitHandle.WaitOne();
                // Pauses 100 ms after the wait is released. The finally block adds another 100 ms,
                // so the success path waits twice.
                await Task.Delay(100);
            }
            finally
            {
                await Task.Delay(100);
                // The observer is unregistered only if it is still registered, and it is disposed
                // on every exit path, including exceptions.
                if (((ControllerSubject)_controller).isObserverRegistered(observer))
                {
                    ((ControllerSubject)_controller).unregisterObserver(observer);
                }
                observer.Dispose();
            }
        }
    }
}
