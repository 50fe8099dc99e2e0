/*
 * Talker-side settings: mappings, plus presentation times, names and formats, each keyed by a
 * ushort stream index.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model;

public interface ITalkerConfiguration
{
	ICollection<ChannelMapping> ChannelMappings { get; set; }
	Dictionary<ushort, uint> PresentationTimes { get; set; }
	IDictionary<ushort, string> StreamNames { get; set; }
	IDictionary<ushort, ulong> StreamFormats { get; set; }
}
