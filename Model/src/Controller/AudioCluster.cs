/*
 * Holds the fixed identity and channel data of one audio cluster of a device entity, leaving Name
 * and renaming to derived classes. Every field is set once in the constructor. Subclasses call
 * raisePropertyChanged when Name changes, which notifies both plain PropertyChanged subscribers
 * and WeakPropertyChanged subscribers, whose handlers are held weakly so that listening does not
 * keep them alive.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Model.AudioClusters;
using WeakEvent;

namespace Model.Controller
{
    public abstract class AudioCluster : IAudioCluster
    {
        private readonly EntityId _parentEntityId;
        private readonly uint _index;
        private readonly string _description;
        private readonly uint _channelCount;
        private readonly uint _signalIndex;

        /// <summary>
        /// Backs WeakPropertyChanged. It is created in the constructor so that raisePropertyChanged
        /// can always call Raise on it.
        /// </summary>
        private readonly WeakEventSource<System.EventArgs> _weakPropertyChangedEventSource;
        protected readonly IAudioClustersService _audioClustersService;

        protected AudioCluster(EntityId parentEntityId, uint index, string description, uint channelCount,
            uint signalIndex, uint streamPortIndex, IAudioClustersService audioClustersService)
        {
            _parentEntityId = parentEntityId;
            _index = index;
            _description = description;
            _channelCount = channelCount;
            _signalIndex = signalIndex;
            StreamPortIndex = streamPortIndex;
            _audioClustersService = audioClustersService;
            _weakPropertyChangedEventSource = new WeakEventSource<System.EventArgs>();
        }

        public EntityId ParentEntityId => _parentEntityId;

        /// <summary>
        /// DefaultName and Description both return the constructor's description, and
        /// AvbDescriptorIndex and SignalIndex both return the signal index.
        /// </summary>
        public string DefaultName => _description;

        public uint AvbDescriptorIndex => _signalIndex;

        public uint StreamPortIndex { get; }

        public uint Index => _index;

        public string Description => _description;

        public uint ChannelCount => _channelCount;

        public uint SignalIndex => _signalIndex;

        public abstract string Name
        {
            get;
        }

        public abstract Task ChangeName(string newName);

        public event System.EventHandler<System.EventArgs> PropertyChanged;

        /// <summary>
        /// Strong subscribers are invoked first, then weak ones, each with its own new EventArgs.
        /// </summary>
        protected void raisePropertyChanged()
        {
            PropertyChanged?.Invoke(this, new System.EventArgs());
            _weakPropertyChangedEventSource.Raise(this, new System.EventArgs());
        }

        public event System.EventHandler<System.EventArgs> WeakPropertyChanged
        {
            add => _weakPropertyChangedEventSource.Subscribe(value);

            remove => _weakPropertyChangedEventSource.Unsubscribe(value);
        }
    }
}
