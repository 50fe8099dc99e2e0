using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
    /// <summary>
    /// Record equality compares the two list references, not their contents.
    /// </summary>
    public record ConnectedInterfaces
    {
        private readonly List<uint> _indexOfEachNetworkInterfaceConnectionIsActiveOn;
        private readonly List<uint> _higherProtocolInterfaceIndexesHasBeenConnectedTo;

        /// <summary>
        /// Init-only property, but the list itself stays mutable after construction.
        /// </summary>
        public List<uint> IndexOfEachNetworkInterfaceConnectionIsActiveOn
        {
            get => _indexOfEachNetworkInterfaceConnectionIsActiveOn;
            init => _indexOfEachNetworkInterfaceConnectionIsActiveOn = value;
        }

        public List<uint> HigherProtocolInterfaceIndexesHasBeenConnectedTo
        {
            get => _higherProtocolInterfaceIndexesHasBeenConnectedTo;
            init => _higherProtocolInterfaceIndexesHasBeenConnectedTo = value;
        }
    }
}
