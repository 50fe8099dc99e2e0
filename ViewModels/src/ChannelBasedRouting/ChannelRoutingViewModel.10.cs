/*
 * Maintains the channel-based routing screen's talker caches, listener channel list and drag
 * selection. Talker channel and stream items are cached per device, and listener items are cached
 * before ListenerChannels is rebuilt from the selected listeners. After the rebuild, the layout's
 * current item may be pointed at a grouped channel's first branch. When a drag starts, the dragged
 * item is turned into a one-item selection, and DraggingCount is set from it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Communication;
using Communication.Exceptions;
using Newtonsoft.Json;
using NLog;
using Sentry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
#pragma warning disable RCS1046 // Asynchronous method name should end with 'Async'.
	public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
#pragma warning restore RCS1046 // Asynchronous method name should end with 'Async'.
	{
		#region Private Members

		/// <summary>
		/// Keyed by device EntityId; CacheTalkerItems replaces a device's entry rather than merging
		/// into it.
		/// </summary>
		private readonly Dictionary<int, ItemsCacheInfo> _talkerChannelsCache = [];
		private readonly Dictionary<int, ItemsCacheInfo> _talkerStreamsCache = [];

		private readonly INavigliDialogService _navigliDialogService;
		[ObservableProperty]
		private bool _teachingTipCbrStreamsTalkerChannelIsVisible;
		[ObservableProperty]
		private object _draggedSourceContext;
		[ObservableProperty]
		private List<object> _selectedTypedTalkerClusters = [];
		[ObservableProperty]
		private string _talkerStreamFilter;
		[ObservableProperty]
		private string _listenerStreamFilter;
		[ObservableProperty]
		private bool _isProcessing;

		#endregion

		#region Getters

		/// <summary>
		/// Returns the first collapsable listener channel whose ClusterIndex matches, or null when
		/// none does.
		/// </summary>
		private IRoutingItem GetChannelUsingClusterIndex(int clusterIndex)
		{
			var collapsableItem = (CollapsableChannel)ListenerChannels.FirstOrDefault(x => x is CollapsableChannel y && y.ClusterIndex == clusterIndex);
			if (collapsableItem == null)
			{
				Debug.WriteLine("Channel not found");
				return null;
			}
			Debug.WriteLine("Channel found");
			return collapsableItem;
		}

		#endregion

		#region Method

		private void CacheTalkerItems(ObservableDevice device)
		{
			_talkerChannelsCache[device.EntityId] = CreateItemsCacheInfo(TalkerChannels, TalkerChannelsColumnTag);
			_talkerStreamsCache[device.EntityId] = CreateItemsCacheInfo(TalkerStreams, TalkerStreamsColumnTag);
		}

		private void UpdateListenerChannelsWithClusterProducers()
		{
			// Snapshot the outgoing listeners' items before ListenerChannels is rebuilt; a null
			// listener set counts as empty.
			CacheCurrentItemsForListeners(_currentListeners ?? []);
			var selectedListeners = SelectedListeners;

			ListenerChannels.UpdateWith(CreateListenerChannelItems(selectedListeners), out var lostItems, out var correctedItems, true, null);

			// Items that UpdateWith reports as corrected are disposed if they implement
			// IDisposable.
			foreach (var disposable in correctedItems.OfType<IDisposable>())
			{
				disposable.Dispose();
			}

			// Current item in Layout Manager needs to be set immediately
			if (ListenerChannels is [GroupedCollapsableChannel { PreviouslyModifiedCollapsableStream.Length: > 0 } gcc, ..]
				&& gcc.FirstOrDefault(x => x is GroupedCollapsableChannelBranch) is GroupedCollapsableChannelBranch initialBranch && ListenerChannels[0].Label != initialBranch.Label)
			{
				// Only reached when the first entry is a grouped channel with previously modified
				// streams and its first branch's label differs from that entry's label.
				CurrentItem.Source = initialBranch;
			}
		}

		private void UpdateDraggingCount(IRoutingItem item)
		{
			// Counts the entries by folding over them; both paths below return a one-element list,
			// so the count is 1.
			DraggingCount = GetSelectedItemsBasedOnDraggingType(item).Aggregate(0, (count, _) => count + 1);
		}

		public List<IRoutingItem> GetSelectedItemsBasedOnDraggingType(IRoutingItem item)
		{
			return item is MultitalkerCluster multitalkerCluster ? InitializeListForMultiTalkerCluster(multitalkerCluster) : InitializeListForNonMultiTalkerCluster(item);

		}

		private List<IRoutingItem> InitializeListForMultiTalkerCluster(MultitalkerCluster multitalkerCluster)
		{
			// The cluster and its selected talker channels are combined into one counterpart
			// structure, so the drag carries a single item.
			var selectedItems = new List<IRoutingItem> {
				multitalkerCluster.ProduceCounterpartStructure(GetSelectedTalkerChannels(multitalkerCluster).ToArray())
			};

			return selectedItems;
		}

		private static List<IRoutingItem> InitializeListForNonMultiTalkerCluster(IRoutingItem item)
		{
			var selectedItems = new List<IRoutingItem>(){ item };
			// Add item(filter is empty),can't drag multiple items at the same time
			if (item is MultilistenerCollapsableStream multilistenerCollapsableStream)
			{
				selectedItems = [multilistenerCollapsableStream];

				// With exactly one item, the drag narrows to the first channel key of the first
				// descriptor's output stream; if that key is not an IOutputStream, the list holds
				// null.
				if (multilistenerCollapsableStream.Items.Count == 1)
				{
					var deviceStreamDescriptor = multilistenerCollapsableStream.ChannelSpanDictionary.FirstOrDefault();
					return [(deviceStreamDescriptor.Key as IOutputStream)?.ChannelSpanDictionary.FirstOrDefault().Key];
				}
			}

			return selectedItems;
		}
		#endregion
	}
}
