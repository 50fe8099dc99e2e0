/*
 * Drives a routing tab that shows talkers and listeners side by side and filters each list by the
 * selection in the other. Header buttons switch between the full lists, a linked view built from
 * the service provider's lists, a snapshot view model and a graph overview. Each switch sets
 * RoutingMode and RoutingDistance. Every RoutingMode change is turned into one active
 * pseudo-class, so styles can follow the mode. Selection changes reach the filtering methods
 * through subscriptions that are renewed on layout, and losing focus resets both selections and
 * the mode.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Reactive;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Controls.Talker;
using ViewModels;
using ViewModels.ChannelBasedRouting;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTab : UserControl
{
    /// <summary>
    /// Prefix joined with the suffixes ".Default", ".Tapped" and ".Selected" to form the three mode
    /// pseudo-classes.
    /// </summary>
    private static readonly string _routingModePseudoclassName = ":RoutingMode";

    /// <summary>
    /// Kept so the previous SelectedItem subscription can be disposed before a new one replaces it.
    /// </summary>
    private IDisposable? _listenerSelectionSubscription;
    private IDisposable? _talkerSelectionSubscription;

    static ChannelBasedRoutingMainTab()
    {
        // Registered once for the class, so every instance updates its pseudo-classes whenever
        // RoutingMode changes.
        RoutingModeProperty.Changed.AddClassHandler<ChannelBasedRoutingMainTab>(OnRoutingModeChanged);
    }
    
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // This runs on every layout pass, and each pass replaces the previous subscription to
        // SelectedItem, so only one subscription per list is active at a time.
        xe_ListenersListBox.LayoutUpdated += (sender, _) =>
        {
            if (sender is ListBox listBox)
            {
                _listenerSelectionSubscription?.Dispose();
                _listenerSelectionSubscription = listBox.GetObservable(ListBox.SelectedItemProperty)
                    .Subscribe(item => OnSelectedListenerChange());
            }
        };
        xe_TalkersListBox.LayoutUpdated += (sender, _) =>
        {
            if (sender is ListBox listBox)
            {
                _talkerSelectionSubscription?.Dispose();
                _talkerSelectionSubscription = listBox.GetObservable(ListBox.SelectedItemProperty)
                    .Subscribe(item => OnSelectedTalkerChange());
            }
        };
    }

    /// <summary>
    /// Sets exactly one of the three pseudo-classes and clears the other two. For example, Tapped
    /// gives ":RoutingMode.Tapped" true and ".Default" and ".Selected" false. A value outside these
    /// three cases leaves the pseudo-classes as they were.
    /// </summary>
    private static void OnRoutingModeChanged(ChannelBasedRoutingMainTab tab, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.NewValue is ChannelRoutingMode routingMode)
        {
            switch (routingMode)
            {
                case ChannelRoutingMode.None:
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Default", true);
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Tapped", false);
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Selected", false);
                    break;
                case ChannelRoutingMode.Tapped:
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Default", false);
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Tapped", true);
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Selected", false);
                    break;
                case ChannelRoutingMode.Selected:
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Default", false);
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Tapped", false);
                    tab.PseudoClasses.Set(_routingModePseudoclassName + ".Selected", true);
                    break;
            }
        }
    }

    /// <summary>
    /// Selecting all the text after focusing means the next keystroke replaces the whole filter.
    /// </summary>
    private void FocusTalkerNameFilterTextBox()
    {
        xe_TalkerNameFilterTextBox.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
        xe_TalkerNameFilterTextBox.SelectAll();
    }

    public void OnTalkerHeaderButtonClick(object? sender, RoutedEventArgs args)
    {
        DataContext = null;
        // The view model gets copies of the current list contents, or null where a source isn't an
        // ObservableCollection_V. It also gets the mode and distance from before they are reset
        // below, so this call must stay ahead of those two assignments.
        DataContext = new ChannelBasedRoutingViewModel(
            (xe_TalkersListBox.ItemsSource as ObservableCollection_V<TalkerViewModel>)?.ToList(),
            (xe_ListenersListBox.ItemsSource as ObservableCollection_V<ListenerViewModel>)?.ToList(),
            RoutingMode,
            RoutingDistance);

        RoutingDistance = null;
        RoutingMode = ChannelRoutingMode.Selected;
    }
    
    public void OnListenerHeaderButtonClick(object? sender, RoutedEventArgs args)
    {
        var vm = DataContext as ChannelBasedRoutingViewModel;
        // Restores the lists held by the snapshot view model when there is one. Otherwise it falls
        // back to the factory lists.
        if (vm != null && vm.FirstRoutingVM != null)
        {
            xe_TalkersListBox.ItemsSource = vm.FirstRoutingVM.Talkers;
            xe_ListenersListBox.ItemsSource = vm.FirstRoutingVM.Listeners;
        }
        else
        {
            xe_TalkersListBox.ItemsSource = ViewModels.EaviVm.Factory.Talkers;
            xe_ListenersListBox.ItemsSource = ViewModels.EaviVm.Factory.Listeners;
        }

        RoutingDistance = null;
        RoutingMode = ChannelRoutingMode.None;
    }
    
    public void OnLinkedTalkerHeaderButtonClick(object? sender, RoutedEventArgs args)
    {
        // The linked view binds straight to the live service-provider lists. The handlers are
        // removed and then re-added, so repeated clicks leave only one subscription per list.
        RoutingDistance = 1;
        RoutingMode = ChannelRoutingMode.Tapped;
        xe_TalkersListBox.ItemsSource =  AppVm.Instance.ServiceProvider.Talkers;
        xe_ListenersListBox.ItemsSource =  AppVm.Instance.ServiceProvider.Listeners;
        
        (AppVm.Instance.ServiceProvider.Listeners as ObservableCollection_V<ListenerViewModel>).CollectionChanged -=
            XeListenersListBox_CollectionChanged;
        (AppVm.Instance.ServiceProvider.Listeners as ObservableCollection_V<ListenerViewModel>).CollectionChanged +=
            XeListenersListBox_CollectionChanged;

        (AppVm.Instance.ServiceProvider.Talkers as ObservableCollection_V<TalkerViewModel>).CollectionChanged -=
            XeTalkersListBox_CollectionChanged;
        (AppVm.Instance.ServiceProvider.Talkers as ObservableCollection_V<TalkerViewModel>).CollectionChanged +=
            XeTalkersListBox_CollectionChanged;
    }
    
    public void OnOverviewHeaderButtonClick(object? sender, RoutedEventArgs args)
    {
        // The graph works on copied lists. It is handed its graph model only after the channel
        // data is retrieved and the links are recomputed.
        var vm = new ChannelBasedRoutingViewModel(
                AppVm.Instance.ServiceProvider.Talkers.ToList(),
                AppVm.Instance.ServiceProvider.Listeners.ToList());
        vm.RetrieveChannelDataFromServices();
        vm.RecomputeLinksBetweenNodes();
        xe_NavigliGraph.SetViewModel(vm.NavigliGraphViewModel);
        RoutingDistance = null;
        RoutingMode = ChannelRoutingMode.Selected;
    }

    /// <summary>
    /// While the linked view is shown, any change to the service listener list drops it and goes
    /// back to the full lists in None mode. The talker handler below does the same.
    /// </summary>
    private void XeListenersListBox_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // The handler stays attached after leaving the linked view, so this guard keeps it inert
        // in every mode except Tapped.
        if (RoutingMode != ChannelRoutingMode.Tapped)
            return;
        xe_TalkersListBox.ItemsSource = ViewModels.EaviVm.Talkers;
        xe_ListenersListBox.ItemsSource = ViewModels.EaviVm.Listeners;
        RoutingDistance = null;
        RoutingMode = ChannelRoutingMode.None;
    }
    
    private void XeTalkersListBox_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (RoutingMode != ChannelRoutingMode.Tapped)
            return;
        xe_TalkersListBox.ItemsSource = ViewModels.EaviVm.Talkers;
        xe_ListenersListBox.ItemsSource = ViewModels.EaviVm.Listeners;
        RoutingDistance = null;
        RoutingMode = ChannelRoutingMode.None;
    }

    private void OnSelectedListenerChange()
    {
        // Narrows the talker list to the selected listener's linked talkers. The full Talkers list
        // comes back when nothing is selected, the selection isn't a ListenerViewModel, or
        // Listeners is empty.
        xe_TalkersListBox.ItemsSource = Listeners.Any() && xe_ListenersListBox.SelectedItem is ListenerViewModel vm ? 
            vm.LinkedTalkers:
            Talkers;
    }
    
    private void OnSelectedTalkerChange()
    {
        // Mirror of the listener case: a selected talker narrows the listener list to its linked
        // listeners.
        xe_ListenersListBox.ItemsSource = Talkers.Any() && xe_TalkersListBox.SelectedItem is TalkerViewModel vm ? 
            vm.LinkedListeners:
            Listeners;
    }

    public void TalkerNameFilterTextBox_OnKeyUp(object? sender, RoutedEventArgs args)
    {
        // Clearing the listener selection fires the listener subscription, which puts the full
        // Talkers list back, so the talker filter text applies to all talkers.
        xe_ListenersListBox.SelectedItem = null;
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);
        // Clearing both selections also restores both full lists through the selection
        // subscriptions before the mode returns to None.
        xe_TalkersListBox.SelectedItem = null;
        xe_ListenersListBox.SelectedItem = null;
        RoutingDistance = null;
        RoutingMode = ChannelRoutingMode.None;
    }
    
    public void ListenerNameFilterTextBox_OnKeyUp(object? sender, RoutedEventArgs args)
    {
        // Clearing the talker selection restores the full Listeners list through the talker
        // subscription.
        xe_TalkersListBox.SelectedItem = null;
    }
}
