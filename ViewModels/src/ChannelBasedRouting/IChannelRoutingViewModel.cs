/*
 * Contract the channel-based routing view binds to. Four observable collections hold the talker
 * and listener channels and streams, and the selected talker and listeners decide what they show.
 * Map and channel connections list the existing links. The view hands drags to
 * DragSubmittedCommand and toggles collapsable items, while the view model asks the view to
 * validate inputs or scroll to items through events. Because the interface extends
 * INavigationAware, navigation requests reach it through ProcessNavigation, and it takes a scroll
 * viewer coordinator from the view.
 */
using ViewModels.RawView.Visualization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public interface IChannelRoutingViewModel : INavigationAware
{
   event EventHandler? ValidateInputsRequested;
   event EventHandler<ChannelRoutingScrollToItemRequestEventArgs>? ScrollToItemsRequested;
   event PropertyChangedEventHandler PropertyChanged;
   /// <summary>
   /// Settable by the view, unlike AreFiltersOpen, which the view can only read.
   /// </summary>
   bool ShowStreams { get; set; }
   bool AreFiltersOpen { get; }
   /// <summary>
   /// True while a routing change is on its way to the devices.
   /// </summary>
   bool IsProcessing { get; }

   NavigliObservableCollection<IRoutingItem> TalkerChannels { get; }
   NavigliObservableCollection<IRoutingItem> ListenerChannels { get; }
   NavigliObservableCollection<IRoutingItem> TalkerStreams { get; }
   NavigliObservableCollection<IRoutingItem> ListenerStreams { get; }
   ObservableDevice? SelectedTalker { get; set; }
   List<ObservableDevice> SelectedListeners { get; set; }
   NavigliObservableCollection<MapChannelConnection> MapConnections { get; }
   NavigliObservableCollection<Services.Interfaces.ChannelConnection> ChannelConnections { get; }

   /// <summary>
   /// The view reports its own visibility through this method rather than through a property
   /// setter.
   /// </summary>
   void SetIsViewVisible(bool value);

   IRelayCommand<CollapsableItem?> ToggleItemCommand { get; }
   /// <summary>
   /// A drag from one channel item onto another: { source, target }.
   /// </summary>
   IAsyncRelayCommand<object[]> DragSubmittedCommand { get; }
   IRelayCommand<HotKeyCommandArgs?> ToggleFilterOpenHotkeyCommand { get; }

   void AssignScrollViewerCoordinator(IScrollViewerCoordinator<double> scrollViewerCoordinator);

   /// <summary>
   /// Each streams teaching tip pairs a visibility flag with its commands.
   /// </summary>
   bool TeachingTipCbrStreamsWelcomeIsVisible { get; }
   IRelayCommand TeachingTipCbrStreamsWelcomeDismissCommand { get; }
   IRelayCommand TeachingTipCbrStreamsWelcomeAcceptCommand { get; }

   bool TeachingTipCbrStreamsTalkerChannelIsVisible { get; }
   IRelayCommand TeachingTipCbrStreamsTalkerChannelDismissCommand { get; }
   IRelayCommand TeachingTipCbrStreamsTalkerChannelAcceptCommand { get; }

   bool TeachingTipCbrStreamsStreamConnectionIsVisible { get; }
   IRelayCommand TeachingTipCbrStreamsStreamConnectionDismissCommand { get; }
   IRelayCommand TeachingTipCbrStreamsStreamConnectionAcceptCommand { get; }
   /// <summary>
   /// The listener channel tip has an accept command but no dismiss command, unlike the three tips
   /// above.
   /// </summary>
   bool TeachingTipCbrStreamsListenerChannelIsVisible { get; }
   IRelayCommand TeachingTipCbrStreamsListenerChannelAcceptCommand { get; }
}
