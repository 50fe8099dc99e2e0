/*
 * Receives the talker, listener and selection-group choices from the tab and passes each one on to
 * the matrix that uses it. The talker goes to the talkers matrix, and the listeners and selection
 * group go to the listeners matrix. Hiding the talkers view tells the talkers matrix that it is no
 * longer visible. Navigation is sent to one matrix only, depending on its target place.
 */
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

	public IListenersRoutingMatrixViewModel ListenersMatrix { get; }
	public ITalkersRoutingMatrixViewModel TalkersMatrix { get; }

	public RoutingMatrixSectionViewModel(IListenersRoutingMatrixViewModel listenersMatrix, ITalkersRoutingMatrixViewModel talkersMatrix)
	{
		ListenersMatrix = listenersMatrix;
		TalkersMatrix = talkersMatrix;
		// Assigning the field directly skips OnSelectedListenersChanged, so the listeners matrix
		// only receives lists that are set later through the property.
		_selectedListeners = [];
	}

	partial void OnShowTalkersChanged(bool value)
	{
		// Only hiding is reported; when ShowTalkers becomes true the talkers matrix is not called
		// here.
		if (!value)
		{
			TalkersMatrix.NotifyViewModelInvisible();
		}
	}

	partial void OnSelectedTalkerChanged(ObservableDevice? value)
	{
		TalkersMatrix.SelectedDevice = value;
	}

	partial void OnSelectedListenersChanged(IList<ObservableDevice> value)
	{
		ListenersMatrix.SelectedDevices = value;
	}

	partial void OnSelectedSelectionGroupChanged(IDeviceSelectionGroup? value)
	{
		ListenersMatrix.SelectedSelectionGroup = value;
	}

	public void ProcessNavigation(NavigationRequestedEventArgs navigationRequestedEventArgs)
	{
		// Requests for any other place reach neither matrix.
		if (navigationRequestedEventArgs.TargetPlace == ApplicationPlace.RoutingTabTalkers)
		{
			TalkersMatrix.ProcessNavigation(navigationRequestedEventArgs);
		}
		else if (navigationRequestedEventArgs.TargetPlace == ApplicationPlace.RoutingTabListeners)
		{
			ListenersMatrix.ProcessNavigation(navigationRequestedEventArgs);
		}
	}
}
