/*
 * Defines a private state holder nested in the channel routing view model, with a routing view
 * model, a mappings service and two nullable lists.
 */
using ViewModels.RawView.Visualization;
using System.Collections.Generic;
using System.Collections.Immutable;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using Model.DynamicMappings;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

  public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>

  {
    /// <summary>
    /// Private and sealed, so only the enclosing view model can create or use it.
    /// </summary>
    private sealed class ChannelBasedRoutingHighlightState
    {
      private readonly IChannelRoutingViewModel _routingVM;

      private readonly IDynamicMappingsService _dynamicMappingsService;

      /// <summary>
      /// Starts as null, so code that reads it must handle null apart from an empty list.
      /// </summary>
      private List<IRoutingItem>? _currentConnectedToHovered;

      private List<MapChannelConnection>? _currentHighlightedLines;
    }
  }
