using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;

namespace ViewModels.Routing;

public partial class RoutingMatrixSectionViewModel : ObservableObject, IRoutingMatrixSectionViewModel
{
	[ObservableProperty] private bool _showTalkers;
	[ObservableProperty] private ObservableDevice? _selectedTalker;
	[ObservableProperty] private IList<ObservableDevice> _selectedListeners;
	[ObservableProperty] private IDeviceSelectionGroup? _selectedSelectionGroup;

	public IListenersRoutingMatrixViewModel ListenersMatrixViewModel { get; }
	public ITalkersRoutingMatrixViewModel TalkersMatrixViewModel { get; }

	partial void OnShowTalkersChanged(bool value)
	{
		// Only hiding is forwarded; showing the talkers matrix again sends nothing to it.
		if (!value)
		{
			TalkersMatrixViewModel.NotifyViewModelInvisible();
		}
	}

	partial void OnSelectedTalkerChanged(ObservableDevice? value)
	{
		TalkersMatrixViewModel.SelectedDevice = value;
	}

	/// <summary>
	/// The matrix keeps the same list reference it was handed, so later edits to that list are not
	/// announced.
	/// </summary>
	partial void OnSelectedListenersChanged(IList<ObservableDevice> value)
	{
		ListenersMatrixViewModel.SelectedDevices = value;
	}

	partial void OnSelectedSelectionGroupChanged(IDeviceSelectionGroup? value)
	{
		ListenersMatrixViewModel.SelectedSelectionGroup = value;
	}

	public void ProcessNavigation(NavigationRequestedEventArgs navigationRequestedEventArgs)
	{
		// Requests for any other place are ignored by both matrices.
		if (navigationRequestedEventArgs.TargetPlace == ApplicationPlace.RoutingTabTalkers)
		{
			TalkersMatrixViewModel.ProcessNavigation(navigationRequestedEventArgs);
		}
		else if (navigationRequestedEventArgs.TargetPlace == ApplicationPlace.RoutingTabListeners)
		{
			ListenersMatrixViewModel.ProcessNavigation(navigationRequestedEventArgs);
		}
	}
}
