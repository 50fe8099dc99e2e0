/*
 * Holds one stream channel for data binding; its name, flag, cluster item and signaling value
 * raise change notifications, while index and type stay fixed after construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.Routing;

public partial class StreamChannel : ObservableObject
{
    private readonly ChannelType type;

    /// <summary>
    /// The toolkit's source generator makes each such field a public property that raises
    /// PropertyChanged.
    /// </summary>
    [ObservableProperty]
    private bool _isDistincted;

    [ObservableProperty]
    private string _name;
    
    [ObservableProperty]
    private ObservableAudioClusterItem _channelItem;

    [ObservableProperty]
    private SignalingValue _signalingValue;
    /// <summary>
    /// Backs Index and is set only by the constructor.
    /// </summary>
    private readonly int raiseId;

    public StreamChannel(string name, int index, ChannelType type = default)
    {
        _name = name;
        raiseId = index;
        this.type = type;
    }

    /// <summary>
    /// The channel's index in its stream.
    /// </summary>
    public int Index => raiseId;

    public ChannelType Type => type;

}
