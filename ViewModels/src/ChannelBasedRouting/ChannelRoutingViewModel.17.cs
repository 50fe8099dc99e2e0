/*
 * Recomputes the routing highlight whenever the selected channel connection changes. The previous
 * highlight is undone first, then a related "microphone" item and a list of related items are
 * found for the new connection, based on the listener item's DeviceType. These are stored in the
 * shared _activeHighlightedMappings and _activeHighlightedMappingsMicrophone fields. Several
 * branches check candidates against _routingVM.MapConnections and against the dynamic input
 * mappings, which link listener devices to speaker streams. The local helpers walk the item trees
 * recursively to collect the candidates.
 */
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.DynamicMappings;
using System.Collections.Concurrent;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel
	: ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
{
	private sealed partial class ChannelBasedRoutingHighlightState
	{
		/// <summary>
		/// Passing null only clears the current highlight. Otherwise the new connection is
		/// highlighted even when no related mappings are found.
		/// </summary>
		public void ChannelBasedRoutingHighlightChanged(MapChannelConnection? mapChannelConnection)
		{
			// Resetting first ensures that at most one connection carries IsHighlighted = true at
			// any time.
			if (_currentHighlightedConnectionItem is not null)
			{
				_currentHighlightedConnectionItem.IsHighlighted = false;
				_currentHighlightedConnectionItem = null;
			}
			
			// Both derived fields are cleared on every call, so a branch that stops early leaves
			// them empty rather than stale.
			_activeHighlightedMappings.Clear();
			_activeHighlightedMappingsMicrophone = null;

			if (mapChannelConnection is null)
			{
				return;
			}

			_currentHighlightedConnectionItem = mapChannelConnection;
			_currentHighlightedConnectionItem.IsHighlighted = true;
			_routingVM.IsDragSourceFired = true;

			// Cluster, Device and StreamChanel listeners match no work below; they keep only the
			// connection highlight. Any other value throws.
			switch (mapChannelConnection.ListenerItem.DeviceType)
			{
				case DeviceType.StreamSource:
					var streamIndex = mapChannelConnection.ListenerItem.Index;
					var streamChanelIndex = mapChannelConnection.SpeakerItem.Index;

					// The speaker streams are searched recursively for a device whose Index equals
					// the listener index and that owns a stream channel with the speaker index.
					// For example, listener 3 and speaker 1 need device 3 to have stream channel
					// 1.
					var audioSourceItem = _routingVM.SpeakerStreams.FirstOrDefaultRecursively(item =>
						(long)item.Index == streamIndex
						&& item is MultilistenerDevice md
						&& md.Children.OfType<MultilistenerStreamChannel>().Any(channel =>
							(long)channel.Index == streamChanelIndex));

					if (audioSourceItem is null)
					{
						break;
					}

					// Only cluster items that also have their own map connection to the same
					// speaker item are kept.
					var connections = _routingVM.ListenerDevices
						.SelectMany(GetConnectedListenerClusterItems)
						.Where(item =>
							_routingVM.MapConnections
								.FirstOrDefault(connection => connection.ListenerItem == item
															  && connection.SpeakerItem == mapChannelConnection.SpeakerItem) is not null);

					_activeHighlightedMappingsMicrophone = audioSourceItem;
					_activeHighlightedMappings.AddRange(connections);
					break;
				case DeviceType.StreamChannel:
				case DeviceType.StreamDevice:
				case DeviceType.StreamCluster:
				case DeviceType.CollapsableChannel:
				case DeviceType.CollapsableDevice:
					streamIndex = mapChannelConnection.ListenerItem.Parent!.Index;
					streamChanelIndex = mapChannelConnection.ListenerItem.Index;
					_activeHighlightedMappingsMicrophone = mapChannelConnection.ListenerItem;
					
					// A listener-side item qualifies when both its own Index and its parent's
					// Index match the selected listener item.
					var audioSourceItems = _routingVM.ListenerDevices
						.SelectMany(GetConnectedListenerClusterItems)
						.Where(listenerItem => listenerItem.Index == mapChannelConnection.ListenerItem.Index 
							&& listenerItem.Parent?.Index == mapChannelConnection.ListenerItem.Parent?.Index);
					
					// The speaker-side item must itself be the selected connection's listener and
					// must appear among the matching listener items.
					connections = _routingVM.SpeakerStreams
						.SelectMany(GetConnectedSpeakerItems)
						.Where(item =>
							_routingVM.MapConnections.FirstOrDefault(connection =>
								connection.ListenerItem == item
								&& connection.ListenerItem == mapChannelConnection.ListenerItem
								&& audioSourceItems
									.Contains(connection.ListenerItem))
							is not null);
					
					_activeHighlightedMappings.AddRange(audioSourceItems);
					_activeHighlightedMappings.AddRange(connections);
					break;
				case DeviceType.Cluster:
				case DeviceType.Device:
				case DeviceType.StreamChanel:
					break;
				case DeviceType.Channel:
					streamIndex = mapChannelConnection.ListenerItem.Parent!.Index;
					streamChanelIndex = mapChannelConnection.SpeakerItem.Index;

					// Only cluster mappings are searched here, not SpeakerStreams, again by device
					// index and stream-channel index.
					audioSourceItem = _routingVM.ClusterMappings
						.SelectMany(pair => pair.Value)
						.FirstOrDefaultRecursively(item =>
							(long)item.Index == streamIndex
							&& item is MultilistenerDevice md
							&& md.Children.OfType<MultilistenerStreamChannel>().Any(channel =>
								(long)channel.Index == streamChanelIndex));


					// The grandparent's entity supplies the dynamic input mappings; the parent's
					// Index selects the stream.
					var streamSourceMapping = _dynamicMappingsService
						.GetDynamicInputMappings(mapChannelConnection.ListenerItem.Parent.Parent!.EntityId)
						.FirstOrDefault(c => c.StreamIndex == mapChannelConnection.ListenerItem.Parent.Index);

					if (audioSourceItem is null || streamSourceMapping is null)
					{
						break;
					}

					var streamChanelConnections = _routingVM.ListenerDevices
						.SelectMany(parent => ProcessClusterChildren(parent))
						.Where(item =>
							_routingVM.MapConnections.FirstOrDefault(connection =>
								connection.ListenerItem == item
								&& connection.SpeakerItem == mapChannelConnection.SpeakerItem
								&& connection.ListenerItem == audioSourceItem) is not null);

					// In this branch the speaker item, not the listener item, is stored as the
					// microphone.
					_activeHighlightedMappingsMicrophone = mapChannelConnection.SpeakerItem;
					_activeHighlightedMappings.AddRange(streamChanelConnections);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			return;
			
			// Finds the first input mapping whose ClusterIndex equals the device parent's Index.
			// It then returns the first flattened speaker-stream item whose Index equals that
			// mapping's StreamIndex, or null if either lookup fails.
			IRoutingItem? GetAudioSource(ObservableDevice device)
			{
				var streamSourceMapping = _dynamicMappingsService
					.GetDynamicInputMappings(device.EntityId)
					.FirstOrDefault(channelMapping => 
						channelMapping.ClusterIndex == device.Parent!.Index);

				if (streamSourceMapping is null)
				{
					return null;
				}

				return _routingVM
					.SpeakerStreams
					.SelectMany(i => i.DeepChildTraverse(f => f.Children))
					.FirstOrDefault(item => item.Index == (long)streamSourceMapping.StreamIndex);
			}

			// Stream channels are the leaves and yield themselves when their mapped stream and
			// channel both exist. Container types recurse through a ToList snapshot of their
			// children. A null source falls to the default case and throws.
			IEnumerable<IRoutingItem> GetConnectedSpeakerItems(IRoutingItem? source)
			{
				switch (source?.DeviceType)
				{
					case DeviceType.StreamChanel:
					case DeviceType.StreamChannel:
						var mapping = _dynamicMappingsService
							.GetDynamicInputMappings(source.Parent!.Parent!.EntityId)
							.First(mapping => (long)mapping.StreamIndex == source.Parent.Index);
						var route = _routingVM.SpeakerStreams
							.SelectMany(i => i.DeepChildTraverse(f => f.Children))
							.FirstOrDefault(item => item.Index == (long)mapping.StreamIndex)?
							.FirstOrDefaultRecursively(item => item.Index == (long)mapping.StreamChannel);

						if (route is not null)
						{
							yield return source;
						}

						break;
					case DeviceType.Cluster:
					case DeviceType.Device:
					case DeviceType.Channel:
					case DeviceType.StreamCluster:
					case DeviceType.StreamDevice:
					case DeviceType.CollapsableChannel:
					case DeviceType.CollapsableDevice:
						foreach (var child in source.ChildItems.ToList())
						{
							foreach (var connectedSpeakerItem in GetConnectedSpeakerItems(child))
							{
								yield return connectedSpeakerItem;
							}
						}
						break;
					case DeviceType.StreamSource:
						foreach (var child in source.ChildItems.ToList())
						{
							foreach (var connectedSpeakerItem in GetConnectedSpeakerItems(child))
							{
								yield return connectedSpeakerItem;
							}
						}
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(source),
							$"Value {source?.DeviceType} is not known in the context of {nameof(ChannelBasedRoutingHighlightState)}");
				}
			}

			// The device to test is the source itself, else its parent, else the first
			// ObservableDevice found above it. The result holds at most one item: the source's
			// parent.
			IEnumerable<IRoutingItem> GetConnectedListenerClusterItems(IRoutingItem source)
			{
				return GetAudioSource(source as ObservableDevice ?? source.Parent as ObservableDevice 
					?? source.DeepParentTraverse(device => (device as ObservableDevice)?.Parent!).OfType<ObservableDevice>().First()) is not null
					? source.Parent is ObservableDevice parent ? [parent] : []
					: [];
			}
			
			// Each child is yielded. Its parent is then yielded too when it has an audio source,
			// so a parent can appear once for every qualifying child.
			IEnumerable<IRoutingItem> ProcessClusterChildren(MultilistenerCluster parent)
			{
				foreach (var child in parent.ChildItems)
				{
					yield return child;

					if (GetAudioSource(child as ObservableDevice ?? child.Parent as ObservableDevice ?? child.DeepParentTraverse(device => (device as ObservableDevice)?.Parent!).OfType<ObservableDevice>().First()) is not null && child.Parent is not null)
					{
						yield return child.Parent;
					}
				}
			}
		}
	}
}
