/*
 * Connects a channel routing view to its view model. A collection-changed handler pushes the
 * current listener-channel selection into the view model. A column rebuild lays out the graph grid
 * and collapses the stream columns when streams are hidden. A nested coordinator reads or sets the
 * vertical scroll offset of the four channel and stream lists by column tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using ViewModels.ChannelBasedRouting;
using ViewModels.CommonObservables;
using ViewModels.Utils;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
	public ChannelRouting()
	{
		InitializeComponent();
		// The coordinator keeps only a reference to this view and reads the list boxes on each
		// call, so it needs InitializeComponent to have run first.
		_scrollViewerCoordinator = new ScrollViewerCoordinator(this);
		xe_MenuButton.Flyout = GetMenu();
	}

	private void OnSelectedListenerChannelsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
	{
		if (sender != null && ViewModel != null)
		{
			// Copies the sender's whole current contents instead of applying the change in e. A
			// sender that is not an ObservableDevice sequence gives an empty list, and nothing is
			// pushed while no view model is attached.
			ViewModel.SelectedListeners = (sender as IEnumerable<ObservableDevice> ?? Array.Empty<ObservableDevice>()).ToList();
		}
	}

	private void UpdateColumnDefinitions(bool showStreams)
	{
		// Clearing first lets this run on every show/hide switch without stacking a second set of
		// columns.
		xe_GraphGrid.ColumnDefinitions.Clear();
		// Thirteen columns either way, so the lists keep their column indices; the stream columns
		// and the spacing around them only open when streams are shown.
		var streamColumnMaxWidth = showStreams ? double.PositiveInfinity : double.Epsilon;
		{
			// Hidden stream columns are clamped to double.Epsilon, so their fixed widths and the
			// star columns 2 and 10 take no space. The freed width goes to the star columns 0, 6
			// and 12. For example, at 1000 px wide the two 42 px columns leave 916. A 9:1:9 split
			// would give the sides about 434 each, so they clamp to 303 and column 6 gets 310.
			xe_GraphGrid.ColumnDefinitions.AddRange(new[]
			{
				new ColumnDefinition
				{
					MinWidth = 222,
					MaxWidth = 303,
					Width = new GridLength(9, GridUnitType.Star),
				},
				new ColumnDefinition(42, GridUnitType.Pixel),
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(1, GridUnitType.Star),
				},
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(21, GridUnitType.Pixel),
				},
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(194, GridUnitType.Pixel),
				},
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(21, GridUnitType.Pixel),
				},
				new ColumnDefinition
				{
					MinWidth = 188,
					Width = new GridLength(1, GridUnitType.Star),
				},
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(21, GridUnitType.Pixel),
				},
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(194, GridUnitType.Pixel),
				},
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(21, GridUnitType.Pixel),
				},
				new ColumnDefinition
				{
					MaxWidth = streamColumnMaxWidth,
					Width = new GridLength(1, GridUnitType.Star),
				},
				new ColumnDefinition(42, GridUnitType.Pixel),
				new ColumnDefinition
				{
					MinWidth = 222,
					MaxWidth = 303,
					Width = new GridLength(9, GridUnitType.Star),
				},
			});
		}
	}

	/// <summary>
	/// Maps the view model's column tags to the four list boxes' scroll viewers and reads each
	/// Scroll on every call.
	/// </summary>
	private class ScrollViewerCoordinator(
		ChannelRouting ParentView) : IScrollViewerCoordinator<double>
	{
		private readonly ChannelRouting _parentView = ParentView;

		public event EventHandler<ScrollViewerCoordinatorOffsetChangedEventArgs<double>>? OffsetChanged;

		public double GetOffsetData(object? columnTag)
		{
			// Tags are matched by Equals. A null or unknown tag, or a list with no Scroll yet,
			// reads as offset 0.
			if (columnTag?.Equals(ChannelRoutingViewModel.TalkerChannelsColumnTag) == true)
			{
				return _parentView.xe_TalkerChannelsListBox.Scroll?.Offset.Y ?? 0;
			}

			if (columnTag?.Equals(ChannelRoutingViewModel.TalkerStreamsColumnTag) == true)
			{
				return _parentView.xe_TalkerStreamsListBox.Scroll?.Offset.Y ?? 0;
			}

			if (columnTag?.Equals(ChannelRoutingViewModel.ListenerChannelsColumnTag) == true)
			{
				return _parentView.xe_ListenerChannelsListBox.Scroll?.Offset.Y ?? 0;
			}

			if (columnTag?.Equals(ChannelRoutingViewModel.ListenerStreamsColumnTag) == true)
			{
				return _parentView.xe_ListenerStreamsListBox.Scroll?.Offset.Y ?? 0;
			}

			return 0;
		}

		public void RequestOffsetChange(object? columnTag, double offset)
		{
			// Only Y changes, because WithY keeps the horizontal offset. An unknown tag or a list
			// without a Scroll makes the request do nothing.
			if (columnTag?.Equals(ChannelRoutingViewModel.TalkerChannelsColumnTag) == true
				&& _parentView.xe_TalkerChannelsListBox.Scroll is { } talkerChannelsScroll)
			{
				talkerChannelsScroll.Offset = talkerChannelsScroll.Offset.WithY(offset);
			}

			if (columnTag?.Equals(ChannelRoutingViewModel.TalkerStreamsColumnTag) == true
				&& _parentView.xe_TalkerStreamsListBox.Scroll is { } talkerStreamsScroll)
			{
				talkerStreamsScroll.Offset = talkerStreamsScroll.Offset.WithY(offset);
			}

			if (columnTag?.Equals(ChannelRoutingViewModel.ListenerChannelsColumnTag) == true
				&& _parentView.xe_ListenerChannelsListBox.Scroll is { } listenerChannelsScroll)
			{
				listenerChannelsScroll.Offset = listenerChannelsScroll.Offset.WithY(offset);
			}

			if (columnTag?.Equals(ChannelRoutingViewModel.ListenerStreamsColumnTag) == true
				&& _parentView.xe_ListenerStreamsListBox.Scroll is { } listenerStreamsScroll)
			{
				listenerStreamsScroll.Offset = listenerStreamsScroll.Offset.WithY(offset);
			}
		}
	}
}
