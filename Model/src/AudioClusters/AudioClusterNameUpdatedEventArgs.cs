/*
 * Carries the entity id, audio cluster index and new name of a renamed cluster to event handlers;
 * the constructor sets all three values, which are read-only afterwards.
 */
using System;

namespace Model.AudioClusters {
    public class AudioClusterNameUpdatedEventArgs : EventArgs {
        public AudioClusterNameUpdatedEventArgs(Controller.EntityId entityId, ushort audioClusterIndex, string name) {
            EntityId = entityId;
            AudioClusterIndex = audioClusterIndex;
            Name = name;
        }

        public Controller.EntityId EntityId { get; }
        public ushort AudioClusterIndex { get; }
        public string Name { get; }
    }
}
