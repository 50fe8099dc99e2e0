/*
 * Holds the connections and channel mappings that a disconnect removed.
 */
using System.Collections.Generic;
using ControllerService;

namespace ControllerServiceModel.Datastore.Model
{
	/// <summary>
	/// The constructor keeps both lists as given, without copying them. Because List uses reference
	/// equality, two results compare equal only when they hold the same list instances.
	/// </summary>
	public record DisconnectChannelsResult
	{
		public DisconnectChannelsResult(List<IAvdeccConnection> removedConnections, List<ChannelMapping> removedMappings)
		{
			RemovedConnections = removedConnections;
			RemovedMappings = removedMappings;
		}
		
		public List<IAvdeccConnection> RemovedConnections { get; init; }
		
		public List<ChannelMapping> RemovedMappings { get; init; }
		
		/// <summary>
		/// Lets callers write var (connections, mappings) = result.
		/// </summary>
		public void Deconstruct(out List<IAvdeccConnection> removedConnections, out List<ChannelMapping> removedMappings)
		{
			removedConnections = RemovedConnections;
			removedMappings = RemovedMappings;
		}
	}
}
