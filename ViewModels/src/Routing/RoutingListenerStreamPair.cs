/*
 * Pairs a listener device with one of its input streams as a routing entry. The entry shows a
 * display name and flags whether the listener's system lies outside the selected system. The
 * constructor sets both values once. Subscribe attaches handlers that refresh the name when either
 * object changes and recompute the flag when the selected system changes, and Dispose detaches
 * them again.
 */
using System;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.StreamInfo;
using Model.SystemId;
using ViewModels.CommonObservables;

namespace ViewModels.Routing
{
    public sealed partial class RoutingListenerStreamPair : ObservableObject, IDisposable
    {
        private readonly IDeviceSystemService _deviceSystemService;
        private readonly ObservableDevice _listener;
        private readonly ObservableInputStream _listenerStream;

        [ObservableProperty] private bool _isFromDifferentSystem;

        [ObservableProperty] private string _name;

        private bool _isSubscribed;

        public RoutingListenerStreamPair(ObservableDevice listener, ObservableInputStream listenerStream, IDeviceSystemService deviceSystemService)
        {
            _listener = listener;
            _listenerStream = listenerStream;
            _deviceSystemService = deviceSystemService;
            // The field is set directly, so no change notification is raised during construction;
            // the flag is true when the selected system does not contain the listener's system.
            _isFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(listener.SystemInfo);
            UpdateName();
        }

        public ObservableDevice Listener => _listener;

        public ObservableInputStream ListenerStream => _listenerStream;

        public bool HasRedundantMsrpOverLatency => ListenerStream.HasRedundantMsrpOverLatency;

        public MsrpLatency MaxRedundantAccumulatedLatency => ListenerStream.MaxRedundantAccumulatedLatency;

        public void Subscribe()
        {
            // This guard stops the handlers from being attached twice, so each event runs one
            // handler per pair; Dispose clears the flag so a later Subscribe can attach again.
            if (_isSubscribed)
            {
                return;
            }

            _isSubscribed = true;
            Listener.PropertyChanged += ViewListener_PropertyChanged;
            ListenerStream.PropertyChanged += ViewInputStream_PropertyChanged;
            _deviceSystemService.SelectedSystemChanged += DeviceSystemService_SelectedSystemChanged;
            // Rebuilds the name because either source may have changed while no handlers were
            // attached.
            UpdateName();
        }

        public void Dispose()
        {
            // Calling Dispose before Subscribe, or calling it twice, does nothing.
            if (!_isSubscribed)
            {
                return;
            }

            _isSubscribed = false;
            Listener.PropertyChanged -= ViewListener_PropertyChanged;
            ListenerStream.PropertyChanged -= ViewInputStream_PropertyChanged;
            _deviceSystemService.SelectedSystemChanged -= DeviceSystemService_SelectedSystemChanged;
        }

        public override bool Equals(object obj)
        {
            // Two pairs are equal when their listeners share an EntityId and their streams share
            // an Index; null or another type gives false.
            var other = obj as RoutingListenerStreamPair;
            if (other is null)
            {
                return false;
            }

            if (Listener.EntityId != other.Listener.EntityId)
            {
                return false;
            }

            return ListenerStream.Index == other.ListenerStream.Index;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Listener, ListenerStream);
        }

        /// <summary>
        /// The listener's name with the stream's name, e.g. "Stage box: Input 1".
        /// </summary>
        private void UpdateName()
        {
            // Setting the generated property raises PropertyChanged only when the new text differs
            // from the current one.
            Name = $"{Listener.Name}: {ListenerStream.CommonName}";
        }

        private void ViewListener_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the listener rebuilds the name, not only a change to its
            // Name.
            UpdateName();
        }

        private void ViewInputStream_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateName();
        }

        private void DeviceSystemService_SelectedSystemChanged(object sender, SelectedDeviceSystemChangedEventArgs e)
        {
            // Setting the generated property notifies bindings, unlike the field assignment in the
            // constructor.
            IsFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(Listener.SystemInfo);
        }
    }
}
