/*
 * Remembers which talker and listener view-devices are expanded by keeping their entity ids in two
 * sets, so a view-device created later for the same entity starts in its previous state. Listener
 * property changes are forwarded to ViewDevicePropertyChanged and then written back into the
 * listener set.
 */
using System.ComponentModel;
using Model;
using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.Overview;

/// <summary>
/// The main view-model for the overview tab.
/// </summary>
public partial class OverviewMainTabViewModel
{
    /// <summary>
    /// The container class used to manage the different view-devices and their expanded state.
    /// </summary>
    private sealed partial class ViewDevicesContainer
    {
        /// <inheritdoc cref="ISubsystemViewModel{TViewDevice}.ExpandNone"/>
        public void ExpandNone()
        {
            foreach (var expandAll in Enumerable.Concat<ViewDevice>(_talkers.Values, _listeners.Values))
                expandAll.IsExpanded = false;

            // The sets are emptied after collapsing, so view-devices created later also start
            // collapsed.
            ClearStoredExpandedState();
        }

        private void ClearStoredExpandedState()
        {
            _expandedTalkers.Clear();
            _expandedListeners.Clear();
        }

        private void ForgetVirtualDevices(IEnumerable<IDevice> devices)
        {
            // Only virtual devices lose their stored state; other devices keep it for when they
            // reappear.
            foreach (var id in devices.Where(d => d.IsVirtual).Select(d => d.EntityId))
            {
                _expandedTalkers.Remove(id);
                _expandedListeners.Remove(id);
            }
        }

        private void AddDevices(IReadOnlyCollection<ObservableDevice> devices)
        {
            // Every talker is created before any listener.
            foreach (var device in devices)
                GetOrCreateViewTalker(device);

            foreach (var device in devices)
                GetOrCreateViewListener(device);
        }

        public ViewListener GetOrCreateViewListener(ObservableDevice device)
        {
            // An existing listener is returned as it is, so the stored state is applied only when
            // the listener is first created.
            if (_listeners.TryGetValue(device.EntityId, out var existing))
                return existing;

            var listener = new ViewListener(device.CoreDevice)
            {
                IsExpanded = _expandedListeners.Contains(device.EntityId)
            };

            _listeners.Add(device.EntityId, listener);
            // The handler is attached after the initializer sets IsExpanded, so restoring the
            // state does not write back into the set.
            listener.PropertyChanged += Listener_PropertyChanged;
            return listener;
        }

        private void Talker_PropertyChanged(object? sender, PropertyChangedEventArgs e)
            => ViewDevice_PropertyChangedImpl(sender, e, _expandedTalkers);

        private void Listener_PropertyChanged(object? sender, PropertyChangedEventArgs e)
            => ViewDevice_PropertyChangedImpl(sender, e, _expandedListeners);

        private void ViewDevice_PropertyChangedImpl(object? sender, PropertyChangedEventArgs e, HashSet<EntityId> expandedSet)
        {
            ViewDevicePropertyChanged?.Invoke(sender, e);

            // Any property change re-syncs the set with the sender's current IsExpanded; repeated
            // adds or removes of the same id have no effect, and senders that are not ViewDevice
            // leave the set unchanged.
            if (sender is ViewDevice {IsExpanded: true} viewDevice)
                expandedSet.Add(viewDevice.EntityId);
            else if (sender is ViewDevice viewDevice2)
                expandedSet.Remove(viewDevice2.EntityId);
        }
    }
}
