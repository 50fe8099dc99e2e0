/*
 * Connects a routing tab's devices section to its matrix section so the matrix always shows what
 * is selected in the devices section. When the devices section's SelectedListeners collection
 * changes, a copy of it is pushed to the matrix. When any devices-section property changes, the
 * selection group, the talker and the ShowTalkers flag are pushed to the matrix. Navigation
 * requests go to the devices section first and then to the matrix section.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using System.Collections.Specialized;

namespace ViewModels.Routing;

public partial class RoutingMainTabViewModel : ObservableObject, IRoutingMainTabViewModel
{
	private readonly string _tabNameKey;
	/// <summary>
	/// The collection the handler is attached to, kept so it can be detached before attaching to
	/// another; null until a subscription succeeds.
	/// </summary>
	private INotifyCollectionChanged? _subscribedListeners;

	public string TabName => _tabNameKey;

	[ObservableProperty] private bool _isTabSelected;
	[ObservableProperty] private bool _isTabSelectable;
	[ObservableProperty] private bool _isTabVisible;

	public IRoutingDevicesSectionViewModel DevicesSectionViewModel { get; }
	public IRoutingMatrixSectionViewModel MatrixSectionViewModel { get; }

	private void SubscribeToSelectedListeners()
	{
		// Detaching first keeps a repeat call from attaching a second handler to the same
		// collection.
		if (_subscribedListeners != null)
		{
			_subscribedListeners.CollectionChanged -= ListenersCollectionChanged;
		}

		INotifyCollectionChanged? listeners = DevicesSectionViewModel.SelectedListeners;
		// With no collection nothing is subscribed, and the matrix keeps its empty list until the
		// devices section reports a change.
		if (listeners == null)
		{
			return;
		}

		_subscribedListeners = listeners;
		listeners.CollectionChanged += ListenersCollectionChanged;
	}

	private void ListenersCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
	{
		// Each change builds a new list, so the matrix gets a new reference every time and its
		// generated setter always treats it as a change.
		MatrixSectionViewModel.SelectedListeners = [.. DevicesSectionViewModel.SelectedListeners];
	}

	public void ProcessNavigation(NavigationRequestedEventArgs navigationRequestedEventArgs)
	{
		DevicesSectionViewModel.ProcessNavigation(navigationRequestedEventArgs);
		MatrixSectionViewModel.ProcessNavigation(navigationRequestedEventArgs);
	}

	public RoutingMainTabViewModel(
		string tabNameKey,
		IRoutingDevicesSectionViewModel devicesSectionViewModel,
		IRoutingMatrixSectionViewModel matrixSectionViewModel
		)
	{
		_tabNameKey = tabNameKey;
		DevicesSectionViewModel = devicesSectionViewModel;
		MatrixSectionViewModel = matrixSectionViewModel;
		// Subscribes to the collection instance present at construction.
		SubscribeToSelectedListeners();

		// Any property change on the devices section re-copies the selection group, the selected
		// talker and which matrix shows, not only changes to those properties.
		devicesSectionViewModel.PropertyChanged += (_, _) =>
		{
			matrixSectionViewModel.SelectedSelectionGroup = devicesSectionViewModel.SelectedSelectionGroup;
			matrixSectionViewModel.SelectedTalker = devicesSectionViewModel.SelectedTalker;
			matrixSectionViewModel.ShowTalkers = devicesSectionViewModel.ShowTalkers;
		};
	}
}
