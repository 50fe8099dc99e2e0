/*
 * Keeps the routing devices section in step with its view model. When the data context changes,
 * the control moves its PropertyChanged subscription to the new view model. A selector choice
 * clears the talkers table selection. Replacing the talker collection moves the CollectionChanged
 * subscription and hooks each MediaClockModel in it. An id or name edit on a clock is saved
 * through the media clock service while the clock is disabled, and failures go to the alert
 * service.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using TelbeVo.Controls.Common;
using TelbeVo.Localization;
using TelbeVo.Utilities;
using TelbeVo.XamlUtils;
using TelbeVo.XamlUtils.UserSetting;
using Model.Types;

namespace TelbeVo.Controls.Routing;

public partial class RoutingDevicesSection : UserControl
{
    /// <summary>
    /// The view model currently subscribed to, compared by reference so a repeated
    /// DataContextChanged for the same object changes nothing.
    /// </summary>
    private object? _watchedViewModel;
    /// <summary>
    /// The talker collection currently subscribed to, kept so its handler can be removed once the
    /// view model supplies a different collection.
    /// </summary>
    private object? _watchedCollection;
    protected override void OnInitialized()
    {
        base.OnInitialized();

        this.DataContextChanged += (sender, args) =>
            {
                OnDataContextChanged(sender, args);
            };
    }

    private void OnDataContextChanged(object? sender, EventArgs e)
    {
        // Each view model is subscribed only once; a replaced view model is detached and the new
        // one is watched.
        var viewModel = ViewModel;
        if ( !ReferenceEquals(_watchedViewModel, viewModel) )
        {
            // Detaching first stops a replaced view model from still driving this control.
            if ( _watchedViewModel is System.ComponentModel.INotifyPropertyChanged oldViewModel )
            {
                oldViewModel.PropertyChanged -= OnPropertyChangedViewModelEvent;
            }
            _watchedViewModel = viewModel;
            _isWatching = viewModel is not null;
            if ( viewModel is not null )
            {
                viewModel.PropertyChanged += OnPropertyChangedViewModelEvent;
            }
        }

        this.DataContextChanged -= (sender, args) =>
            {
                OnDataContextChanged(sender, args);
            };
    }

    private void OnPropertyChangedViewModelEvent(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if ( e.PropertyName == ViewModel!.PropertyName(nameof(ViewModel.SelectedSelectorIndex)) )
        {
            var selectedSelectorIndex = ViewModel!.SelectedSelectorIndex;
            // Only a real selection clears the table: index 0 or 2 sets SelectedItem to null,
            // while -1 leaves it as it is.
            if ( selectedSelectorIndex > -1 )
            {
                TalkersDataTable.SelectedItem = null;
            }
        }
        else if ( e.PropertyName == ViewModel!.PropertyName(nameof(ViewModel.TalkerModelCollection)) )
        {
            var collection = ViewModel!.TalkerModelCollection;
            if ( !ReferenceEquals(_watchedCollection, collection) )
            {
                if ( _watchedCollection is System.Collections.Specialized.INotifyCollectionChanged oldCollection )
                {
                    oldCollection.CollectionChanged -= OnCollectionChangedModelCollection;
                }
                _watchedCollection = collection;
                if ( collection is not null )
                {
                    foreach ( object? item in collection )
                    {
                        if ( item is MediaClockModel existingModel )
                        {
                            // Removing before adding keeps at most one copy of this handler on
                            // each model, even if it was hooked before.
                            existingModel.PropertyChanged -= OnPropertyChangedMediaClockModelEvent;
                            existingModel.PropertyChanged += OnPropertyChangedMediaClockModelEvent;
                        }
                    }
                }
            }
            if ( collection is not null )
            {
                // This runs even when the collection reference is unchanged, and the
                // remove-then-add keeps the subscription single.
                collection.CollectionChanged -= OnCollectionChangedModelCollection;
                collection.CollectionChanged += OnCollectionChangedModelCollection;
            }
        }
    }

    private void OnCollectionChangedModelCollection(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Only Add events are handled, so removed items keep their handler.
        if ( ( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add ) &&
            ( e.NewItems is not null ) )
        {
            // Only the first added item is hooked; for a single-item Add this is the new model.
            var lastItem = e.NewItems[0];
            if ( lastItem is MediaClockModel mediaClockModel )
            {
                mediaClockModel.PropertyChanged -= OnPropertyChangedMediaClockModelEvent;
                mediaClockModel.PropertyChanged += OnPropertyChangedMediaClockModelEvent;
            }
        }
    }

    private async void OnPropertyChangedMediaClockModelEvent(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if ( ( sender is MediaClockModel mediaClockModel ) &&
            ( e.PropertyName == ViewModel!.PropertyName(nameof(ViewModel.EntityId))
                || e.PropertyName == ViewModel!.PropertyName(nameof(ViewModel.MediaClockName)) ) )
        {
            try
            {
                // The clock stays disabled while the save is awaited and is re-enabled on both
                // success and failure.
                mediaClockModel.IsEnabled = false;
                await ClientApp.Services!.MediaClockService!.SetAsync(mediaClockModel);
                mediaClockModel.IsEnabled = true;
            }            
            catch ( Exception exception )
            {
                mediaClockModel.IsEnabled = true;
                var eventArgs = new ExceptionEventArgs(exception);
                ClientApp.Services!.AlertService!.OnException(this, eventArgs);
            }            
        }
    }
}
