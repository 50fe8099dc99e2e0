/*
 * Holds a talker's presentation times, channel mappings, stream names and stream formats. Each
 * property reads and writes only its own field, with no copying or null check, so a setter shares
 * the caller's collection.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
	public class TalkerConfiguration : ITalkerConfiguration
	{
		/// <summary>
		/// This value is stored in the field streamFormats. StreamNames is stored in
		/// audioClusterNames, and StreamFormats in audioMapEntries.
		/// </summary>
		public Dictionary<ushort, uint> PresentationTimes
		{
			get => streamFormats;
			set => streamFormats = value;
		}

		public ICollection<ChannelMapping> ChannelMappings
		{
			get => channelMappings;
			set => channelMappings = value;
		}

		public IDictionary<ushort, string> StreamNames
		{
			get => audioClusterNames;
			set => audioClusterNames = value;
		}

		public IDictionary<ushort, ulong> StreamFormats
		{
			get => audioMapEntries;
			set => audioMapEntries = value;
		}

		private Dictionary<ushort, uint> streamFormats;
		
		private ICollection<ChannelMapping> channelMappings;
		
		private IDictionary<ushort, string> audioClusterNames;
		
		private IDictionary<ushort, ulong> audioMapEntries;
	}
}
