/*
 * Bundles the settable parts of an entity's setup. The listener and talker parts are nullable, so
 * a configuration may hold either, both or neither.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
	public interface IEntityConfiguration
	{
		IClockSource ClockSource { get; set; }
		Dictionary<ushort, string> ClusterNames { get; set; }
		string EntityName { get; set; }
		IDeviceSystemId DeviceSystemId { get; set; }
		IListenerConfiguration? ListenerConfiguration { get; set; }
		ITalkerConfiguration? TalkerConfiguration { get; set; }
	}
}
