using System;
using System.Collections.Generic;
using System.ComponentModel;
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
        private readonly ScrollViewerCoordinator _scrollViewerCoordinator;
        public static readonly StyledProperty<ChannelRoutingViewModel> ViewModelProperty;
        public static readonly StyledProperty<ObservableDevice> SelectedTalkerProperty;
        public static readonly StyledProperty<ICollection<ObservableCBRListener>> SelectedListenersProperty;
        public static readonly StyledProperty<ICommand> CloseViewCommandProperty;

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
            // Subscribes to the new view model only; handlers on a replaced view model are never
            // removed here, so it keeps raising events into this control.
            if (change.Property == ViewModelProperty) 
            {
                // Column layout and visibility are pushed on assignment because the view model may
                // change after the control is already shown.
                if (ViewModel != null) 
                {
                    ViewModel.PropertyChanged += ViewModelPropertyChanged;
                    ViewModel.ValidateInputsRequested += ValidateInputsRequested;
                    ViewModel.ScrollToItemsRequested += ScrollToItemsRequested;
                    ViewModel.AssignScrollViewerCoordinator(_scrollViewerCoordinator);
                    ViewModel.SetIsViewVisible(IsVisible);
                    UpdateColumnDefinitions(ViewModel.ShowStreams);
                }
            }
            if (change.Property == SelectedTalkerProperty) 
            {
                if (ViewModel != null)
                    ViewModel.SelectedTalker = SelectedTalker;
            }
            // Unlike the talker branch this has no null check, so SelectedListeners must not be
            // set before ViewModel.
            if (change.Property == SelectedListenersProperty) 
            {
                ViewModel.SelectedListeners = SelectedListeners;
            }
            if (change.Property == IsVisibleProperty)
            {
                // NewValue is boxed; anything other than a true bool is reported as hidden.
                ViewModel?.SetIsViewVisible(change.NewValue is bool isVisible && isVisible);
            }
        }
        private void ViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // ShowStreams is only tracked for the concrete ChannelRoutingViewModel; other
            // IChannelRoutingViewModel implementations never update the columns after assignment.
            var viewModel = ViewModel as ChannelRoutingViewModel;
            if (viewModel != null)
            {
                if (e.PropertyName == nameof(viewModel.ShowStreams))
                    UpdateColumnDefinitions(viewModel.ShowStreams);
            }
            // Focus moves to the filter box only when filters open, not when they close.
            if (e.PropertyName == nameof(IChannelRoutingViewModel.AreFiltersOpen) && ViewModel?.AreFiltersOpen == true)
                Dispatcher.UIThread.Invoke(() => xe_TalkerChannelFilterTextBox?.Focus());
        }
        /// <summary>
        /// Forwards the view model's request to the graph, which owns the connection inputs.
        /// </summary>
        private void ValidateInputsRequested(object? sender, EventArgs e)
        {
            xe_NavigliGraph.ValidateConnectionInputs();
        }
    }
}
