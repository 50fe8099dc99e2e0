/*
 * Keeps a connection log entry's Message text in step with the devices at both ends of the logged
 * connection. The constructor subscribes to device collection changes and looks up the talker by
 * the logged entity id. Assigning Talker picks its output stream by the logged talker stream
 * index, and UpdateDeviceInfo picks the input stream of the base class's Device by the logged
 * listener stream index. Each setter moves PropertyChanged subscriptions from the old object to
 * the new one, and any change rebuilds Message through GetMessageString. Dispose clears the three
 * properties through their setters, so each handler is detached, before leaving the service event.
 */
using Model;
using Model.Controller;
using Model.MessageCenter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ViewModels.Services.Interfaces;

namespace ViewModels.MessageCenter.Messages
{
    /// <summary>
    /// Unlike the talker-lost message, this one also follows the audio streams on both sides of the
    /// connection.
    /// </summary>
    public class ConnectionEventLogMessage : EventLogMessage
    {
        #region Member Variables

        /// <summary>
        /// Set once from the log; it is the only key for finding the talker again in added or
        /// removed devices, because Talker may be null.
        /// </summary>
        private readonly EntityId _talkerEntityId;

        private string _talkerName;

        private string _inputStreamName;

        private string _outputStreamName;

        /// <summary>
        /// While set, each stream has StreamPropertyUpdated attached; the setters move that
        /// subscription when the value is replaced.
        /// </summary>
        private IAvbStream _inputAudioStream;
        private IAvbStream _outputAudioStream;

        #endregion // Member Variables



        private IDevice? _talker;

        public ConnectionEventLogMessage(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
            : base(logMessage, localizationService, devicesService)
        {
            // As in the talker-lost message: the talker is matched by the logged id, and one that
            // appears later is picked up from the collection changes.
            _talkerEntityId = logMessage.Connection.TalkerEntityId;
            _devicesService.DeviceCollectionChanged += DevicesCollectionChanged;
            // Assigning through the setter, not the field, so the output stream is resolved and
            // handlers are attached; if no device has the id yet, Talker and OutputAudioStream
            // stay null.
            Talker = _devicesService.GetDevice(_talkerEntityId);
            UpdateDeviceInfo();
            UpdateMessage();
        }

        #region Properties

        public IAvbStream InputAudioStream
        {
            get => _inputAudioStream;
            set
            {
                // Detaching the old stream and its redundant partner first stops events from a
                // replaced stream from rebuilding the message.
                if (InputAudioStream != null)
                {
                    InputAudioStream.PropertyChanged -= StreamPropertyUpdated;
                    var oldRedundantStream = InputAudioStream.GetRedundantStream();
                    if (oldRedundantStream != null)
                    {
                        oldRedundantStream.PropertyChanged -= StreamPropertyUpdated;
                    }
                }

                _inputAudioStream = value;

                if (InputAudioStream != null)
                {
                    UpdateMessage();
                    InputAudioStream.PropertyChanged += StreamPropertyUpdated;
                    // The redundant partner is subscribed too, so a change on either stream of the
                    // pair rebuilds the message; only the partner present at assignment is
                    // tracked.
                    var newRedundantStream = InputAudioStream.GetRedundantStream();
                    if (newRedundantStream != null)
                    {
                        newRedundantStream.PropertyChanged += StreamPropertyUpdated;
                    }

                    // A null Name leaves the previously captured name in place.
                    if (InputAudioStream?.Name != null)
                    {
                        _inputStreamName = InputAudioStream.Name;
                    }
                }
            }
        }

        public IAvbStream OutputAudioStream
        {
            get => _outputAudioStream;
            set
            {
                // Only the stream itself is tracked here; no redundant partner is subscribed for
                // the output side.
                if (OutputAudioStream != null)
                {
                    OutputAudioStream.PropertyChanged -= StreamPropertyUpdated;
                }

                _outputAudioStream = value;

                if (OutputAudioStream != null)
                {
                    UpdateMessage();
                    OutputAudioStream.PropertyChanged += StreamPropertyUpdated;

                    if (OutputAudioStream?.Name != null)
                    {
                        _outputStreamName = OutputAudioStream.Name;
                    }
                }
            }
        }

        public IDevice? Talker
        {
            get => _talker;
            set
            {
                if (Talker != null)
                {
                    Talker.PropertyChanged -= TalkerPropertyUpdated;
                }

                _talker = value;

                if (Talker != null)
                {
                    // Example: a logged TalkerStreamIndex of 2 selects the talker output stream
                    // whose Index is 2; with no match FirstOrDefault gives null, which the setter
                    // treats as clearing.
                    OutputAudioStream = Talker.OutputAudioStreams.FirstOrDefault(s => s.Index == _logMessage.Connection.TalkerStreamIndex);
                    Talker.PropertyChanged += TalkerPropertyUpdated;
                    _talkerName = Talker.Name;
                    UpdateMessage();
                }
                else
                {
                    // Losing the talker also detaches from its output stream.
                    OutputAudioStream = null;
                }
            }
        }

        #endregion // Properties

        #region Event Handlers

        /// <summary>
        /// Shared by the input stream, its redundant partner and the output stream, so both names
        /// are refreshed whichever one raised the event.
        /// </summary>
        private void StreamPropertyUpdated(object? sender, PropertyChangedEventArgs e)
        {
            if (OutputAudioStream?.Name != null)
            {
                _outputStreamName = OutputAudioStream.Name;
            }

            if (InputAudioStream?.Name != null)
            {
                _inputStreamName = InputAudioStream.Name;
            }

            UpdateMessage();
        }

        private void TalkerPropertyUpdated(object? sender, DeviceUpdatedEventArgs e)
        {
            _talkerName = Talker.Name;
            UpdateMessage();
        }

        /// <summary>
        /// Removal is handled before addition, so when one event both removes and adds a device
        /// with the talker id, the added instance ends up as Talker.
        /// </summary>
        private void DevicesCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
        {
            if (FindTalkerIn(e.RemovedDevices) != null)
            {
                Talker = null;
            }

            var talker = FindTalkerIn(e.AddedDevices);
            if (talker != null)
            {
                Talker = talker;
            }
        }

        #endregion // Event Handlers

        #region Protected Methods

        protected override void UpdateDeviceInfo()
        {
            base.UpdateDeviceInfo();

            if (Device != null)
            {
                // Matches the logged ListenerStreamIndex against the input streams of Device; if
                // Device is null the input stream is left as it was.
                InputAudioStream = Device.InputAudioStreams.FirstOrDefault(s => s.Index == _logMessage.Connection.ListenerStreamIndex);
                UpdateMessage();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Clearing through the setters removes every PropertyChanged subscription before
                // the service subscription is dropped.
                InputAudioStream = null;
                OutputAudioStream = null;
                Talker = null;
                _devicesService.DeviceCollectionChanged -= DevicesCollectionChanged;
            }
        }

        #endregion // Protected Methods

        #region Private Methods

        /// <summary>
        /// Returns the first device with the logged talker id, or null when none matches or the
        /// sequence is empty.
        /// </summary>
        private IDevice FindTalkerIn(IEnumerable<IDevice> devices)
        {
            return devices.FirstOrDefault(device => device.EntityId == _talkerEntityId);
        }

        private void UpdateMessage()
        {
            Message = GetMessageString(_logMessage);
        }

        #endregion // Private Methods
    }
}
