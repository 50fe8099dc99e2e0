/*
 * Mutable holder for an entity's name, clock source, system ID, cluster names and optional talker
 * and listener configurations. Each property reads and writes its own backing field with no
 * checks, so callers get back exactly what was set.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
    public class EntityConfiguration : IEntityConfiguration
    {
        private string _localizedStringId;
        private IClockSource _clockSourceOfThisEntitysTime;
        private IDeviceSystemId _avdeccId;
        private Dictionary<ushort, string> _vendorEntityIdToNameMap;
        private ITalkerConfiguration _talkerCapabilities;
        private IListenerConfiguration _listenerCapabilities;

        /// <summary>
        /// Only the talker and listener parts are set here, and either argument may be null.
        /// EntityName, ClockSource, DeviceSystemId and ClusterNames stay null until assigned.
        /// </summary>
        public EntityConfiguration(IListenerConfiguration? listenerConfiguration, ITalkerConfiguration? talkerConfiguration)
        {
            _listenerCapabilities = listenerConfiguration;
            _talkerCapabilities = talkerConfiguration;
        }

        public string EntityName
        {
            get => _localizedStringId;
            set => _localizedStringId = value;
        }

        public IClockSource ClockSource
        {
            get => _clockSourceOfThisEntitysTime;
            set => _clockSourceOfThisEntitysTime = value;
        }

        public IDeviceSystemId DeviceSystemId
        {
            get => _avdeccId;
            set => _avdeccId = value;
        }

        /// <summary>
        /// The dictionary is stored by reference, so later edits through the caller's reference
        /// show up here.
        /// </summary>
        public Dictionary<ushort, string> ClusterNames
        {
            get => _vendorEntityIdToNameMap;
            set => _vendorEntityIdToNameMap = value;
        }

        public ITalkerConfiguration? TalkerConfiguration
        {
            get => _talkerCapabilities;
            set => _talkerCapabilities = value;
        }

        public IListenerConfiguration? ListenerConfiguration
        {
            get => _listenerCapabilities;
            set => _listenerCapabilities = value;
        }
    }
}
