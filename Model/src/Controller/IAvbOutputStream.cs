using System.Collections.Generic;
using System.Threading.Tasks;
using Model.StreamInfo;

namespace Model.Controller;

/// <summary>
/// Description of a AVB source stream descriptor
/// </summary>
public interface IAvbOutputStream : IAvbStream
{
    /// <summary>
    /// The dynamic information about this AVB stream, this object will update itself 
    /// </summary>
    OutputStreamDynamicInfo DynamicInfo { get; }
    
    /// <summary>
    /// If supported, signaling can explicitly define that a channel is non-audio
    /// </summary>
    bool SignalingSupported { get; }

    /// <summary>
    /// List of signaling values for each channel
    /// </summary>
    IReadOnlyDictionary<ushort, bool> SignalingInfo { get; }
    
    /// <summary>
    /// Collection of AVB clusters mapped to stream channel indexes
    /// </summary>
    IReadOnlyDictionary<uint, IAudioOutputCluster> Mappings { get; }

    /// <summary>
    /// Gets signaling status (if channel is audio) for a given index
    /// </summary>
    /// <param name="channelIndex">Index of a channel</param>
    /// <returns>Flag whether the channel is audio</returns>
    bool GetSignalingValue(ushort channelIndex);
    
    /// <summary>
    /// Writes the presentation time on the stream; the returned task completes when the request
    /// completes.
    /// </summary>
    Task SetPresentationTime(PresentationTime presentationTime);
}
