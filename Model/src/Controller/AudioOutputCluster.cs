/*
 * Represents one output audio cluster whose name follows the audio clusters service. The
 * constructor takes the service's current name, or the description when that is null, and listens
 * for output name updates. ChangeName sends the request to the service, and NameUpdated applies
 * the returned name and raises PropertyChanged. Dispose stops listening.
 */
using System;
using System.Threading.Tasks;
using Model.AudioClusters;

namespace Model.Controller
{
    public class AudioOutputCluster : AudioCluster, IAudioOutputCluster
    {
        private string _name;

        public AudioOutputCluster(EntityId parentEntityId, uint index, string description, uint channelCount,
            uint signalIndex, uint streamPortIndex, IAudioClustersService audioClustersService)
            : base(parentEntityId, index, description, channelCount, signalIndex, streamPortIndex, audioClustersService)
        {
            _name = audioClustersService.GetOutputAudioClusterName(parentEntityId, (ushort)index) ?? description;
            _audioClustersService.OutputAudioClusterNameUpdated += NameUpdated;
        }

        /// <summary>
        /// Equality uses parent entity and index only, and requires the other object to be an
        /// AudioOutputCluster, so an input cluster with the same values is never equal.
        /// </summary>
        public override bool Equals(object other)
        {
            return other is AudioOutputCluster otherAudioOutputCluster &&
                otherAudioOutputCluster.ParentEntityId == ParentEntityId && otherAudioOutputCluster.Index == Index;
        }

        public override string Name => _name;

        /// <summary>
        /// The request goes to the service for this single entity; Name stays unchanged until
        /// NameUpdated receives the result.
        /// </summary>
        public override Task ChangeName(string newName)
        {
            return _audioClustersService.SetOutputAudioClusterName(new[] { ParentEntityId }, (ushort)Index, newName);
        }

        /// <summary>
        /// Only updates whose entity and ushort index both match this cluster change the stored
        /// name.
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
            _audioClustersService.OutputAudioClusterNameUpdated -= NameUpdated;
        }

        public override int GetHashCode()
        {
            // The seed 17 differs from the 19 in AudioInputCluster, so input and output clusters
            // with the same entity and index usually hash differently.
            return HashCode.Combine(17, ParentEntityId, Index);
        }
    }
}
