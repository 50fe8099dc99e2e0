using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
    /// <summary>
    /// Record equality compares the two list references, not their contents.
    /// </summary>
    public record ConnectedInterfaces
    {
        private List<uint> _indexOfEachNetworkInterfaceConnectionIsActiveOn;
        private List<uint> _higherProtocolInterfaceIndexesHasBeenConnectedTo;

        /// <summary>
        /// Interfaces of the entity connected through the primary controller.
        /// </summary>
        public List<uint> PrimaryController
        {
            get => _indexOfEachNetworkInterfaceConnectionIsActiveOn;
            set => _indexOfEachNetworkInterfaceConnectionIsActiveOn = value;
        }

        /// <summary>
        /// Interfaces of the entity connected through the secondary controller.
        /// </summary>
        public List<uint> SecondaryController
        {
            get => _higherProtocolInterfaceIndexesHasBeenConnectedTo;
            set => _higherProtocolInterfaceIndexesHasBeenConnectedTo = value;
        }
    }
}
