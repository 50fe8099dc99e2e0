using System.Collections.Generic;

namespace Model.Controller;

/// <summary>
/// Description of a AVB sink stream descriptor
/// </summary>
public interface IAvbInputStream : IAvbStream
{
	/// <summary>
	/// The dynamic information about this AVB stream, this object will update itself 
	/// </summary>
	StreamInfo.InputStreamDynamicInfo DynamicInfo { get; }
	
	/// <summary>
	/// Collection of sets of AVB clusters mapped to stream channel indexes, identify indexes of all current connections
	/// </summary>
	IReadOnlyDictionary<uint, IReadOnlySet<IAudioInputCluster>> Mappings { get; }
}
