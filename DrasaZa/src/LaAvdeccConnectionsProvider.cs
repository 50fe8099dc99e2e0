using System;
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity.model;
using NLog;

namespace DrasaZa
{
    class LaAvdeccConnectionsProvider : ControllerObserver, IAvdeccConnectionsProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        // Keep track of connections in case a remote Controller reboots without emitting a leave message
        // and AVDECC C++ Controller doesn't emit remote controller offline messages properly in these cases
        private HashSet<UInt64> _remoteControllersOnline;

        public event EventHandler<ConnectedEvent> InputStreamConnected;
        public event EventHandler<DisconnectedEvent> InputStreamDisconnected;

        /* ================================================================================================= */
        /* Controller::Observer overrides                                                                          */
        /* ================================================================================================= */
        public override void onStreamInputConnectionChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputConnectionInfo connectionInfo, bool changedByOtherController)
        {
            // Only Milan entities raise events; changes on any other entity are ignored.
            if (!IsMilan(entity))
            {
                return;
            }

            var _ = $"Connection change for {entity.getEntityDescription().entityName} stream #{streamIndex} : talkerId = {connectionInfo.talkerStream.entityID}, state = {connectionInfo.state}, isListenerRequest: {!changedByOtherController}";

            if (connectionInfo.state == StreamInputConnectionInfo.State.Connected)
            {
                // A Connected state for a stream index missing from the current configuration
                // raises no event.
                if (entity.getCurrentConfigurationNode().streamInputs.TryGetValue(streamIndex, out var inputStreamNode))
                {
                    var ofType = GetStreamType(inputStreamNode);
                    var inputStreamConnected = new ConnectedEvent(GetEntityId(entity), streamIndex, connectionInfo.talkerStream.entityID.getValue(), connectionInfo.talkerStream.streamIndex, ofType);
                    InputStreamConnected?.Invoke(this, inputStreamConnected);
                }
            }
            else
            {
                // Not connected and fast-connecting (bound to a talker that is not there) both
                // leave the listener stream without a connection.
                var inputStreamDisconnected = new DisconnectedEvent(GetEntityId(entity), streamIndex);
                InputStreamDisconnected?.Invoke(this, inputStreamDisconnected);
            }
        }

        public override void onEntityOnline(Controller controller, ControlledEntity entity)
        {
            if (IsMilan(entity) && IsListener(entity))
            {
                // Report the current state of every input stream
                foreach (var streamInput in entity.getCurrentConfigurationNode().streamInputs)
                {
                    // Replaying each stored connection through the change handler gives a newly
                    // joined listener the same Connected or Disconnected events as a live change
                    // would.
                    onStreamInputConnectionChanged(controller, entity, streamInput.Key, streamInput.Value.dynamicModel.connectionInfo, true);
                }
            }

            // Only entities that are controllers and neither listener nor talker are tracked; a
            // repeated online for the same id leaves the set unchanged.
            if (IsController(entity) && !IsListener(entity) && !IsTalker(entity))
            {
                // Keep track of remote controllers
                _remoteControllersOnline.Add(GetEntityId(entity));
            }
        }

        public override void onEntityOffline(Controller controller, ControlledEntity entity)
        {
            ForgetEntity(GetEntityId(entity), null);
        }

        public override void onControllerOffline(Controller controller, ControlledEntity entity)
        {
            // Track offline controllers
            _remoteControllersOnline.Remove((entity.getEntityDescription().entityID).getValue());
        }

        /* ================================================================================================= */
        /* Helpers                                                                                           */
        /* ================================================================================================= */
        private AvdeccConnectionType GetStreamType(StreamInputNode inputStreamNode)
        {
            // A missing node yields None rather than a guessed type.
            if (inputStreamNode == null)
            {
                return AvdeccConnectionType.None;
            }

            List<StreamFormat> bySupportedStreamFormats = inputStreamNode.staticModel.formats.ToList();
            // TrueForAll returns true on an empty list, so a stream that lists no supported
            // formats is reported as Audio, and the CRF check is never reached.
            if (bySupportedStreamFormats.TrueForAll(item => {return StreamFormatHelper.IsAudioFormat(item.getValue());}))
            {
                // Streams format supported are all of the Audio types. Assume it is an Audio stream.
                return AvdeccConnectionType.Audio;
            }
            else if (bySupportedStreamFormats.TrueForAll(item => {return StreamFormatHelper.IsCRFFormat(item.getValue());}))
            {
                // Streams format supported are all of the CRF types. Assume it is an CRF stream.
                return AvdeccConnectionType.CRF;
            }
            else
            {
                // Return the Stream Type something which should fail to meet the criterion in AudioStreamConnection
                return AvdeccConnectionType.None;
            }
        }

        public LaAvdeccConnectionsProvider()
        {
            // Events start with no subscribers; raising them uses ?. so a change with nobody
            // listening is simply dropped.
            InputStreamConnected = null;
            InputStreamDisconnected = null;

            _remoteControllersOnline = new HashSet<ulong>();
        }
    }
}
