/*
 * Declares the stream change events, mostly in input and output pairs for names, current formats
 * and dynamic info. MSRP errors are input-only and signaling is output-only. EntityOnline carries
 * a bare ulong entity id, while EntityOffline carries an args object.
 */
using System;

namespace ControllerServiceModel.Datastore
{
	public interface IAvdeccStreamInfoProvider
	{
		event EventHandler<ulong> EntityOnline;
		event EventHandler<EntityOfflineEventArgs> EntityOffline;
		event EventHandler<StreamNameChangedEvent> InputStreamNameChanged;
		event EventHandler<StreamNameChangedEvent> OutputStreamNameChanged;
		event EventHandler<StreamCurrentFormatChangedEvent> InputStreamFormatChanged;
		event EventHandler<StreamCurrentFormatChangedEvent> OutputStreamFormatChanged;
		event EventHandler<StreamInputDynamicInfoChangedEvent> InputStreamDynamicInfoChanged;
		event EventHandler<StreamOutputDynamicInfoChangedEvent> OutputStreamDynamicInfoChanged;
		event EventHandler<StreamMsrpLatencyErrorChangedEvent> InputStreamMSRPErrorChanged;
		event EventHandler<StreamOutputSignalingInfoChangedEvent> StreamOutputSignalingInfoChanged;
	}
}
