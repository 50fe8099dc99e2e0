/*
 * An Avalonia user control that copies its styled properties into an IChannelRoutingViewModel and
 * carries out requests that view model raises. When a view model is assigned, the control
 * subscribes to its property changes, validation requests and scroll requests. It then gives the
 * view model the scroll coordinator and pushes the current visibility and column layout. Later
 * changes to the talker, the listener selection and visibility are copied into the view model as
 * they happen. View model events drive connection validation in the graph, focus on the filter box
 * and scrolling across the four item columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Interactivity;
using Avalonia.Threading;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliGraph;
using ViewModels.ChannelBasedRouting;
using Avalonia;
using ViewModels.CommonObservables;
using Avalonia.Input;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ChannelRouting : UserControl
    {
        /// <summary>
        /// The same instance is handed to each view model assigned to this control.
        /// </summary>
        private readonly ScrollViewerCoordinator _scrollViewerCoordinator;
        public static readonly StyledProperty<IChannelRoutingViewModel> ViewModelProperty =
            AvaloniaProperty.Register<ChannelRouting, IChannelRoutingViewModel>(nameof(ViewModel));
        public static readonly StyledProperty<ObservableDevice> SelectedTalkerProperty =
            AvaloniaProperty.Register<ChannelRouting, ObservableDevice>(nameof(SelectedTalker));
        public static readonly StyledProperty<ICollection<ObservableCBRListener>> SelectedListenersProperty =
            AvaloniaProperty.Register<ChannelRouting, ICollection<ObservableCBRListener>>(nameof(SelectedListeners));
        public static readonly StyledProperty<ICommand> CloseViewCommandProperty =
            AvaloniaProperty.Register<ChannelRouting, ICommand>(nameof(CloseViewCommand));

        public IChannelRoutingViewModel ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public ObservableDevice SelectedTalker
        {
            get => GetValue(SelectedTalkerProperty);
            set => SetValue(SelectedTalkerProperty, value);
        }

        public ICollection<ObservableCBRListener> SelectedListeners
        {
            get => GetValue(SelectedListenersProperty);
            set => SetValue(SelectedListenersProperty, value);
        }

        public ICommand CloseViewCommand
        {
            get => GetValue(CloseViewCommandProperty);
            set => SetValue(CloseViewCommandProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ViewModelProperty) 
            {
                if (ViewModel != null) 
                {
                    ViewModel.PropertyChanged += ViewModelPropertyChanged;
                    ViewModel.ValidateInputsRequested += ValidateInputsRequested;
                    ViewModel.ScrollToItemsRequested += ScrollToItemsRequested;
                    // The handlers are attached before the initial state is pushed, so ShowStreams
                    // changes raised from here on are reflected in the columns.
                    ViewModel.AssignScrollViewerCoordinator(_scrollViewerCoordinator);
                    // Visibility is pushed here because the IsVisible branch below only runs when
                    // visibility itself changes, not when a view model arrives.
                    ViewModel.SetIsViewVisible(IsVisible);
                    UpdateColumnDefinitions(ViewModel.ShowStreams);
                }
            }
            if (change.Property == SelectedTalkerProperty) 
            {
                // A talker set while no view model is assigned is not forwarded by this branch.
                if (ViewModel != null)
                    ViewModel.SelectedTalker = SelectedTalker;
            }
            if (change.Property == SelectedListenersProperty && ViewModel != null) 
            {
                // The view model receives a copy made by ToList, not the collection itself. A null
                // selection, or one that does not enumerate as ObservableDevice, becomes an empty
                // list.
                ViewModel.SelectedListeners = (SelectedListeners as IEnumerable<ObservableDevice> ?? Array.Empty<ObservableDevice>()).ToList();
                // The selection is a live collection: its later changes reach the view model too.
                if (change.NewValue is INotifyCollectionChanged selectedCbrListeners)
                    selectedCbrListeners.CollectionChanged += OnSelectedListenerChannelsCollectionChanged;
            }
            if (change.Property == IsVisibleProperty)
            {
                // Any new value that is not the boolean true is passed on as not visible.
                ViewModel?.SetIsViewVisible(change.NewValue is bool isVisible && isVisible);
            }
        }
        private void ViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel != null)
            {
                // Compared by name only, so this branch applies to any view model that raises
                // ShowStreams.
                if (e.PropertyName == nameof(viewModel.ShowStreams))
                    UpdateColumnDefinitions(viewModel.ShowStreams);
            }
            // Focus moves only when the filters open. Closing them leaves focus where it is.
            if (e.PropertyName == nameof(IChannelRoutingViewModel.AreFiltersOpen) && ViewModel?.AreFiltersOpen == true)
                Dispatcher.UIThread.Invoke(() => xe_TalkerChannelFilterTextBox?.Focus());
        }
        private void ValidateInputsRequested(object? sender, EventArgs e)
        {
            // Validation is carried out by the graph control; the view model only asks for it.
            xe_NavigliGraph.ValidateConnectionInputs();
        }

        /// <summary>
        /// Brings each requested item to the top of the column that holds it.
        /// </summary>
        private void ScrollToItemsRequested(object? sender, ChannelRoutingScrollToItemRequestEventArgs e)
        {
            // Every requested item is checked against all four list boxes, since the event does
            // not say which column holds it.
            var columns = new[] { xe_TalkerChannelsListBox, xe_TalkerStreamsListBox, xe_ListenerStreamsListBox, xe_ListenerChannelsListBox };
            // Null items are skipped. An item found in two columns scrolls both. For example, a
            // Target present only in the listener-channels ItemsSource moves just that list box.
            foreach (var item in new[] { e.Source, e.SourceDestination, e.Target, e.TargetDestination })
                foreach (var column in columns)
                    if (item != null && column.ItemsSource?.Cast<object>().Contains(item) == true)
                        column.ScrollItemToTop(item);
        }
    }
}
