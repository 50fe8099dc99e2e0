/*
 * Read-only preview of an entity's stored state. Sets hold bound talkers and cluster indexes, so
 * duplicates collapse. Stream info and connections are maps keyed by a ushort index.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model;

public interface IPreloadEntityPreview
{
	ulong EntityId { get; }
	ulong EntityModelId { get;}
	string Name { get; }
	string VendorName { get; }
	string ModelType { get; }
	ulong MacAddress { get; }
	bool IsMilanCompilant { get; }
	ushort CurrentConfigurationIndex { get; }
	uint CurrentSamplingRate { get; }
	bool IsRedundant { get; }

	HashSet<ulong> BoundTalkers { get; }

	HashSet<ushort> InputClusterIndexes { get; }
	HashSet<ushort> OutputClusterIndexes { get; }

	Dictionary<ushort, PreloadEntityInputStreamInfo> InputStreamInfos { get; }
	Dictionary<ushort, PreloadEntityOutputStreamInfo> OutputStreamInfos { get; }

	Dictionary<ushort, PreloadTalkerStream> Connections { get; }
}
