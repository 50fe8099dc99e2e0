/*
 * Describes one routing stream row: its channels, index, optional redundant index, connected and
 * expanded state, and distinction calls for the whole stream or one channel.
 */
using System.ComponentModel;

namespace ViewModels.Routing;

public interface IStreamItem : INotifyPropertyChanged, IDisposable
{
    IReadOnlyList<StreamChannel> StreamChannels { get; }
    bool IsConnected { get; }
    int Index { get; }
    int? RedundantIndex { get; }
    bool IsExpanded { get; set; }
    bool CanExpand { get; }

    void SetDistinction();
    void SetDistinction(int channelIndex);
    void ClearDistinction();
}
