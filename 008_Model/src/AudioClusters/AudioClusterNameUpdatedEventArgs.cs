using System;

namespace Model.AudioClusters {
    /// <summary>
    /// The entity and the cluster index together identify which audio cluster got Name.
    /// </summary>
    public class AudioClusterNameUpdatedEventArgs : EventArgs {
        public Controller.EntityId EntityId { get; }
        public ushort ClusterIndex { get; }
        public string Name { get; }
    }
}
