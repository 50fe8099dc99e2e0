/*
 * Represents one input audio cluster whose name is kept in step with the audio clusters service.
 * The constructor reads the current name and subscribes to input name updates. ChangeName only
 * asks the service to rename; the new name comes back through NameUpdated, which stores it and
 * raises PropertyChanged. Dispose removes the subscription.
 */
using System;
using System.Threading.Tasks;
using Model.AudioClusters;

namespace Model.Controller
{
    public class AudioInputCluster : AudioCluster, IAudioInputCluster
    {
        private string _name;

        public AudioInputCluster(EntityId parentEntityId, uint index, string description, uint channelCount,
            uint signalIndex, uint streamPortIndex, IAudioClustersService audioClustersService)
            : base(parentEntityId, index, description, channelCount, signalIndex, streamPortIndex, audioClustersService)
        {
            // If the service returns null for this cluster, the description becomes the starting
            // name.
            _name = audioClustersService.GetInputAudioClusterName(parentEntityId, (ushort)index) ?? description;
            _audioClustersService.InputAudioClusterNameUpdated += NameUpdated;
        }

        /// <summary>
        /// Two input clusters are equal when they share parent entity and index, whatever their
        /// names. GetHashCode combines the same two values.
        /// </summary>
        public override bool Equals(object other)
        {
            return other is AudioInputCluster otherAudioInputCluster &&
                otherAudioInputCluster.ParentEntityId == ParentEntityId && otherAudioInputCluster.Index == Index;
        }

        public override string Name => _name;

        /// <summary>
        /// _name is not set here; Name changes only when the service raises a matching update.
        /// </summary>
        public override Task ChangeName(string newName)
        {
            return _audioClustersService.SetInputAudioClusterName(new[] { ParentEntityId }, (ushort)Index, newName);
        }

        /// <summary>
        /// The service raises this for every input cluster, so updates for another entity or
        /// another index are ignored.
        /// </summary>
        private void NameUpdated(object _, AudioClusterNameUpdatedEventArgs audioClusterNameUpdatedEventArgs)
        {
            if (audioClusterNameUpdatedEventArgs.EntityId != ParentEntityId)
            {
                return;
            }
            if (audioClusterNameUpdatedEventArgs.AudioClusterIndex != (ushort)Index)
            {
                return;
            }
            _name = audioClusterNameUpdatedEventArgs.Name;
            raisePropertyChanged();
        }

        public void Dispose()
        {
            _audioClustersService.InputAudioClusterNameUpdated -= NameUpdated;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(19, ParentEntityId, Index);
        }
    }
}
