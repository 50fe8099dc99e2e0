/*
 * Nested types of the channel routing view model: an immutable record bundling update flags with a
 * navigation request, and a request holder that carries navigation targets and can expand
 * collapsible items.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting {
	public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double> {
		private sealed record CBRUpdateStateData(bool UpdateTalkers, bool UpdateListeners, bool UpdateDataState, bool UpdateTalkersScroll, bool UpdateListenersScroll, CBRNavigationRequestData NavigationRequest);

		private sealed partial class CBRNavigationRequestData {
			private bool _isResolved;

			public ViewModels.Navigation.NavigationRequestedEventArgs Src { get; }
			public bool ToStreams { get; }
			public MultitalkerCollapsableStream TalkerStream { get; set; }
			public MultilistenerCollapsableStream ListenerStream { get; set; }
			public MultitalkerCollapsableChannel TalkerChannel { get; set; }
			public MultilistenerCollapsableChannel ListenerChannel { get; set; }

			/// <summary>
			/// Calls Expand only on items not yet expanded and returns true if any was expanded;
			/// empty or fully expanded input returns false. Three items with one collapsed give one
			/// Expand call and true.
			/// </summary>
			public bool ExpandAll(IEnumerable<CollapsableItem> items) {
				bool expanded = false;
				foreach (CollapsableItem item in items) {
					if (item.IsExpanded) continue;
					item.Expand();
					expanded = true;
				}
				return expanded;
			}
		}
	}
}
