/*
 * Keeps the text of a talker-lost log entry current with the talker device named in the logged
 * connection. The constructor subscribes to device collection changes and resolves the talker by
 * entity id. Assigning Talker moves the PropertyChanged subscription to the new device and
 * rebuilds Message. The collection handler clears or replaces the talker as devices with that id
 * are removed or added. Dispose detaches both subscriptions.
 */
using Model;
using Model.Controller;
using Model.MessageCenter;
using System.Collections.Generic;
using System.Linq;
using ViewModels.Services.Interfaces;

namespace ViewModels.MessageCenter.Messages
{
    public class ConnectionFromTalkerLostEventLogMessage : EventLogMessage
    {
        #region Member Variables

        /// <summary>
        /// Fixed at construction; it is the only way to recognise the talker again after it has
        /// been removed.
        /// </summary>
        private readonly EntityId _talkerEntityId;

        private string _talkerName;


        private IDevice _talker;

        #endregion // Member Variables

        #region Constructors

        public ConnectionFromTalkerLostEventLogMessage(LogMessage logMessage, ILocalizationService localizationService, IDevicesService devicesService)
            : base(logMessage, localizationService, devicesService)
        {
            _talkerEntityId = logMessage.Connection.TalkerEntityId;
            _devicesService.DeviceCollectionChanged += DevicesCollectionChanged;
            // May be null if the talker is not currently known; a later added device with the same
            // id is picked up by DevicesCollectionChanged.
            Talker = _devicesService.GetDevice(_talkerEntityId);
            Message = GetMessageString(logMessage);
        }

        #endregion // Constructors

        #region Properties

        public IDevice Talker
        {
            get => _talker;
            set
            {
                if (Talker != null)
                {
                    Talker.PropertyChanged -= TalkerPropertyUpdated;
                }

                _talker = value;

                // There is no else branch: clearing the talker leaves Message as last built.
                if (Talker != null)
                {
                    Talker.PropertyChanged += TalkerPropertyUpdated;
                    _talkerName = Talker.Name;
                    UpdateMessage();
                }
            }
        }

        #endregion // Properties

        #region Event Handlers

        private void TalkerPropertyUpdated(object? sender, DeviceUpdatedEventArgs e)
        {
            _talkerName = Talker.Name;
            UpdateMessage();
        }

        private void DevicesCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
        {
            // Removal is processed before addition, so an event that removes and adds the same id
            // leaves the added device as Talker.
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

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // The setter detaches TalkerPropertyUpdated from the current device before the
                // service event is unsubscribed.
                Talker = null;
                _devicesService.DeviceCollectionChanged -= DevicesCollectionChanged;
            }
        }

        #endregion // Protected Methods

        #region Private Methods

        /// <summary>
        /// First device whose EntityId equals the logged talker id; null if none.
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
