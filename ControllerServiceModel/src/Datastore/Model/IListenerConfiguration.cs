using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
	/// <summary>
	/// Saved listener state of one entity: its connections, mappings, stream names and formats.
	/// </summary>
	public interface IListenerConfiguration
	{
		/// <summary>
		/// Local connections
		/// </summary>
		ICollection<IAvdeccConnection> Connections { get; }
		ICollection<ChannelMapping> ChannelMappings { get; }
		Dictionary<ushort, string> StreamNames { get; set; }

		/// <summary>
		/// The initial format set from the device (DUT)
		/// </summary>
		Dictionary<ushort, ulong> DisconnectedStreamFormats { get; set; }

		/// <summary>
		/// Adding a mapping can displace an existing one, which comes back through removedMapping.
		/// </summary>
		void AddChannelMapping(ChannelMapping newMapping, out ChannelMapping removedMapping);
		void RemoveAllChannelMappingToStream(ushort streamIndex);
		/// <summary>
		/// Aggreagted clusers are based on clusterOffset. <paramref name="clusterIndex"/> must match the base channel index
		/// </summary>
		/// <param name="clusterIndex"></param>
		/// <returns></returns>
		ChannelMapping RemoveChannelMapping(ushort clusterIndex);
        /// <summary>
        /// Rewrites listener entity ids using the old-to-new id map.
        /// </summary>
        void ReplaceListeners(IDictionary<ulong, ulong> oldToNewEntityId);
    }
}
