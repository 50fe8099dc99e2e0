/*
 * Receives entity-configuration and pending-operation callbacks from the automation engine, logs
 * each one, and re-raises most of them as C# events carrying plain ID values instead of engine
 * objects. Status and pending-reason codes are translated into the service's own enums by two
 * private mapping methods. Blocked and status events are raised synchronously inside the engine's
 * callback, so a subscriber runs on whatever thread the engine calls the observer from. The
 * offline and reset prompt callbacks are only logged and raise no event.
 */
using System;
using System.Linq;
using Sentry;
using la.atdeccAutomation;
using la.avdecc;
using la.avdecc.controller;
using NLog;
using ControllerService;
using ControllerServiceModel.Datastore;
using ControllerServiceModel;

namespace DrasaZa
{
    /// <summary>
    /// Receives callbacks from the automation engine and turns them into controller-service
    /// dispatches and C# events; implements IPendingOperationProvider so finished reset, enable and
    /// disable operations reach subscribers through PendingOperationStateChanged.
    /// </summary>
    class LaAutomationControllerObserver : AutomationController.Observer, IPendingOperationProvider
    {
        /// <summary>
        /// One logger per class instance, obtained in the constructor; every override writes one
        /// line to it before raising any event.
        /// </summary>
        readonly Logger _logger;
        /// <summary>
        /// Stays null until SetDebugLogger is called; nothing else in this class reads or writes
        /// it.
        /// </summary>
        IMessageCenterDebugLogger _debugLogger;
        ControllerInterface _ctrlInterface;

        /// <summary>
        /// Keeps the given interface only so callers can read it back through ControllerInterface;
        /// no callback in this class uses it.
        /// </summary>
        public LaAutomationControllerObserver(ControllerInterface controllerInterface)
        {
            _logger = LogManager.GetCurrentClassLogger();
            _ctrlInterface = controllerInterface;
        }

        /// <summary>The interface of the controller whose automation this observer follows.</summary>
        public ControllerInterface ControllerInterface => _ctrlInterface;
        
        #region IPendingOperationProvider implementation

        /// <summary>
        /// Raised with state Finished by onReset, onDisable and onEnable, and tagged with an
        /// operation name string that tells subscribers which of the three finished.
        /// </summary>
        public event EventHandler<PendingOperationEvent> PendingOperationStateChanged;

        #endregion

        /// <summary>
        /// Raised when configuration is pending, waiting for peers, or has failed because of a
        /// peer; each event carries the entity ID, a reason and a copied list of related entity
        /// IDs.
        /// </summary>
        public event EventHandler<EntityConfigurationBlockedEvent> EntityConfigurationBlockedStateChanged;
        /// <summary>
        /// Raised when configuration has ended and when the talker or listener side failed, each
        /// time with the engine status mapped through MapEntityConfigurationStatus.
        /// </summary>
        public event EventHandler<EntityConfigurationStatusChanged> EntityConfigurationStatusChanged;

        /// <summary>
        /// Can be called at any time and replaces any earlier logger; passing null clears it.
        /// </summary>
        public void SetDebugLogger(IMessageCenterDebugLogger debugLogger)
        {
            _debugLogger = debugLogger;
        }


        /// <summary>
        /// Collapses the engine's status codes into three outcomes: NONE is the only code that
        /// gives Applied; OUTDATED, both orphan stream codes and FORMAT_MISMATCH give Conflict;
        /// UNKNOWN_CHANNEL_COUNT and any code not listed give Error.
        /// </summary>
        private EntityConfigurationStatus MapEntityConfigurationStatus(EntityConfiguration.Status status)
        {
            switch (status)
            {
                case EntityConfiguration.Status.NONE:
                    return EntityConfigurationStatus.Applied;
                case EntityConfiguration.Status.OUTDATED:
                    return EntityConfigurationStatus.Conflict;
                case EntityConfiguration.Status.UNKNOWN_CHANNEL_COUNT:
                    return EntityConfigurationStatus.Error;
                case EntityConfiguration.Status.ORPHAN_AEM_STREAM_OUTPUT:
                case EntityConfiguration.Status.ORPHAN_AEM_STREAM_INPUT:
                    return EntityConfigurationStatus.Conflict;
                case EntityConfiguration.Status.FORMAT_MISMATCH:
                    return EntityConfigurationStatus.Conflict;
                default:
                    return EntityConfigurationStatus.Error;
            }
        }

        /// <summary>
        /// Stream start and stop both give StreamIsRunning and ACMP_TIMEOUT gives EntityTimedOut;
        /// every other reason, including any value not listed, falls back to TalkerConfigPending.
        /// </summary>
        private static EntityConfigurationBlockedReason MapPendingReason(EntityConfiguration.PendingReason pendingReason)
        {
            switch (pendingReason)
            {
                case EntityConfiguration.PendingReason.BINDING:
                    return EntityConfigurationBlockedReason.TalkerConfigPending;
                case EntityConfiguration.PendingReason.STREAM_STARTING:
                    return EntityConfigurationBlockedReason.StreamIsRunning;
                case EntityConfiguration.PendingReason.STREAM_STOPPING:
                    return EntityConfigurationBlockedReason.StreamIsRunning;
                case EntityConfiguration.PendingReason.ENABLING_CODEC:
                    return EntityConfigurationBlockedReason.TalkerConfigPending;
                case EntityConfiguration.PendingReason.DISABLING_CODEC:
                    return EntityConfigurationBlockedReason.TalkerConfigPending;
                case EntityConfiguration.PendingReason.NETWORK_OPERATION:
                    return EntityConfigurationBlockedReason.TalkerConfigPending;
                case EntityConfiguration.PendingReason.ACMP_TIMEOUT:
                    return EntityConfigurationBlockedReason.EntityTimedOut;
                default:
                    return EntityConfigurationBlockedReason.TalkerConfigPending;
            }
        }


        public override void onEntityOfflinePromptRequested(Controller controller, UniqueIdentifier entityID,
            EntityConfiguration.Status status)
        {
            // The :X format prints the ID value as uppercase hex, so a value of 0x1A2B is logged
            // as 1A2B.
            _logger.Info($"LaAutomationController.onEntityOfflinePromptRequested: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, status={status}");
        }
        
        public override void onEntityResetPromptRequested(Controller controller, UniqueIdentifier entityID,
            EntityConfiguration.Status status)
        {
            _logger.Info($"LaAutomationController.onEntityResetPromptRequested: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, status={status}");
        }

        public override void onEntityConfigurationHasEnded(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status)
        {
            _logger.Info($"LaAutomationController.onEntityConfigurationHasEnded: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, status={status}");
            
            // Raised even when the status is not NONE, so subscribers get Conflict or Error here
            // as well as Applied.
            EntityConfigurationStatusChanged?.Invoke(this, new EntityConfigurationStatusChanged(entityID.getValue(), MapEntityConfigurationStatus(status)));
        }

        public override void onEntityConfigurationPending(Controller controller, UniqueIdentifier entityID,
            EntityConfiguration.PendingReason pendingReason, UniqueIdentifierVector processOfflineStreamInputConnections)
        {
            _logger.Info($"LaAutomationController.onEntityConfigurationPending: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, pendingReason={pendingReason}, length(processOfflineStreamInputConnections)={processOfflineStreamInputConnections.Count}");
            // Raised only when there are subscribers; Select and ToList copy the connection IDs
            // into a new list, so the event does not keep the engine's vector.
            if (EntityConfigurationBlockedStateChanged != null)
            {
                                EntityConfigurationBlockedStateChanged(this, new EntityConfigurationBlockedEvent(
                entityID.getValue(), 
                MapPendingReason(pendingReason), 
                processOfflineStreamInputConnections.Select(x => x.getValue()).ToList())
                );
            }
        }

        public override void onEntityConfigurationWaitingForPeersTimeout(Controller controller, UniqueIdentifier entityID,
            EntityConfiguration.Status status, UniqueIdentifierVector peerEntityIDs)
        {
            _logger.Info($"LaAutomationController.onEntityConfigurationWaitingForPeersTimeout: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, status={status}");
            // The engine status is only logged; the event always uses WaitingForEntities, and its
            // list holds the peers that did not answer in time.
            if (EntityConfigurationBlockedStateChanged != null) {
                EntityConfigurationBlockedStateChanged(this, new EntityConfigurationBlockedEvent(
                    entityID.getValue(), 
                    EntityConfigurationBlockedReason.WaitingForEntities, 
                    peerEntityIDs.Select(x => x.getValue()).ToList())
                    );
            }
        }

        public override void onEntityConfigurationTalkerFailed(Controller controller, UniqueIdentifier entityID,
            EntityConfiguration.Status status)
        {
            _logger.Info($"LaAutomationController.onEntityConfigurationTalkerFailed: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, status={status}");
            // Goes through the same mapping as a finished configuration, so a failed talker shows
            // up as a status change rather than a blocked state.
            if (EntityConfigurationStatusChanged != null) {
                EntityConfigurationStatusChanged(this, new EntityConfigurationStatusChanged(entityID.getValue(), MapEntityConfigurationStatus(status)) );
            }
        }

        public override void onEntityConfigurationListenerFailed(Controller controller, UniqueIdentifier entityID,
            EntityConfiguration.Status status)
        {
            _logger.Info($"LaAutomationController.onEntityConfigurationListenerFailed: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, status={status}");
            // Handled the same way as a talker failure; the event does not say which side failed.
            if (EntityConfigurationStatusChanged != null) {
                 EntityConfigurationStatusChanged(this, new EntityConfigurationStatusChanged(entityID.getValue(), MapEntityConfigurationStatus(status)) );
            }
        }


        public override void onEntityConfigurationPeerFailed(Controller controller, UniqueIdentifier entityID,
            EntityConfiguration.Status status, UniqueIdentifierVector peerEntityIDs)
        {
            _logger.Info($"LaAutomationController.onEntityConfigurationPeerFailed: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, status={status}, length(peerEntityIDs)={peerEntityIDs.Count}");
            // The status is not mapped here; a peer failure is reported as a blocked state with
            // reason EntityTimedOut and the failing peers' IDs.
            if (EntityConfigurationBlockedStateChanged != null) {
                EntityConfigurationBlockedStateChanged(this, new EntityConfigurationBlockedEvent(
                    entityID.getValue(),
                    EntityConfigurationBlockedReason.EntityTimedOut, 
                    peerEntityIDs.Select(x => x.getValue()).ToList())
                    );
            }
        }

        /* pending operation callback codes */
        public override void onReset(Controller controller, UniqueIdentifier entityID, UniqueIdentifierVector listenerIDs)
        {
            // Adds a Sentry breadcrumb as well as the log line, so the reset is listed in the
            // trail of any later Sentry report.
            SentrySdk.AddBreadcrumb($"controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, length(listenerIDs)={listenerIDs.Count}", "LaAutomationControlledObserver", type: "debug");
            _logger.Debug($"LaAutomationControllerObserver.onReset: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, length(listenerIDs)={listenerIDs.Count}");

            if (PendingOperationStateChanged != null)
            {
                // The listener IDs are used only for the count in the log line and breadcrumb; the
                // event carries only the entity ID and the operation name.
                PendingOperationStateChanged(this, new PendingOperationEvent(entityID.getValue(), "ENTITY_CONFIGURATION_RESET", PendingOperationState.Finished));
            }
        }

        public override void onDisable(Controller controller, UniqueIdentifier entityID, UniqueIdentifierVector listenerIDs)
        {
            // Same breadcrumb, log and event pattern as onReset, with the operation name
            // ENTITY_CONFIGURATION_DISABLE.
            SentrySdk.AddBreadcrumb($"controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, length(listenerIDs)={listenerIDs.Count}", "LaAutomationControlledObserver", type: "debug");
            _logger.Debug($"LaAutomationControllerObserver.onDisable: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, length(listenerIDs)={listenerIDs.Count}");

            if (PendingOperationStateChanged != null)
            {
                PendingOperationStateChanged(this, new PendingOperationEvent(entityID.getValue(), "ENTITY_CONFIGURATION_DISABLE", PendingOperationState.Finished));
            }
        }

        public override void onEnable(Controller controller, UniqueIdentifier entityID, UniqueIdentifierVector listenerIDs)
        {
            // Same breadcrumb, log and event pattern as onReset, with the operation name
            // ENTITY_CONFIGURATION_ENABLE.
            SentrySdk.AddBreadcrumb($"controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, length(listenerIDs)={listenerIDs.Count}", "LaAutomationControlledObserver", type: "debug");
            _logger.Debug($"LaAutomationControllerObserver.onEnable: controllerID={controller.getID().getValue():X}, entityID={entityID.getValue():X}, length(listenerIDs)={listenerIDs.Count}");

            if (PendingOperationStateChanged != null)
            {
                PendingOperationStateChanged(this, new PendingOperationEvent(entityID.getValue(), "ENTITY_CONFIGURATION_ENABLE", PendingOperationState.Finished));
            }
        }
        
        /// <summary>
        /// Builds a single log fragment from all listener IDs; for example, IDs with values 0x10
        /// and 0xFF give "listenerIDs=10,FF", and an empty vector gives "listenerIDs=".
        /// </summary>
        private static string getLogMsgForAllListenerIDs(UniqueIdentifierVector listenerIDs)
        {
            // Each ID is written as uppercase hex with no prefix and joined with commas and no
            // spaces.
            var listenerIDStr = String.Join(',', listenerIDs.Select(x => x.getValue().ToString("X")));
            return $"listenerIDs={listenerIDStr}";
        }

    }
}
