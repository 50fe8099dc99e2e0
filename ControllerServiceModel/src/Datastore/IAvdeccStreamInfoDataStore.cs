/*
 * Adds pull-style queries to the push-style events inherited from IAvdeccStreamInfoProvider. Every
 * per-entity query returns a map keyed by a ushort stream index, holding names, dynamic info,
 * ulong formats or MSRP error flags. Output signaling nests a second ushort-keyed bool map inside
 * each entry.
 */
using ControllerServiceModel.Datastore.Model;
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore
{
	public interface IAvdeccStreamInfoDataStore : IAvdeccStreamInfoProvider
	{
		IDictionary<ushort, string> GetInputStreamNames(ulong entityId);
		IDictionary<ushort, string> GetOutputStreamNames(ulong entityId);
		IDictionary<ushort, StreamInputDynamicInfo> GetInputStreamDynamicInfo(ulong entityId);
		IDictionary<ushort, StreamOutputDynamicInfo> GetOutputStreamDynamicInfo(ulong entityId);

		ICollection<ulong> GetEntityIds();
		IDictionary<ushort, ulong> GetInputStreamFormats(ulong entityId);
		IDictionary<ushort, ulong> GetOutputStreamFormats(ulong entityId);
		IDictionary<ushort, bool> GetInputStreamMSRPErrors(ulong entityId);
		IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> GetOutputStreamSignaling(ulong entityId);
	}
}
