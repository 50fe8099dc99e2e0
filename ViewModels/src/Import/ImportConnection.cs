/*
 * Links one saved device to one target device and keeps IsError current. It subscribes to property
 * changes on both devices, and every change recomputes the flag. The saved device is told about
 * this link when the link is built, and told again, with null, by Disconnect.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.Import
{
    public partial class ImportConnection : ObservableObject
    {
        private readonly SavedDevice _savedDevice;
        private readonly TargetDevice _targetDevice;

        [ObservableProperty]
        private bool _isError;

        public ImportConnection(SavedDevice savedDevice, TargetDevice targetDevice)
        {
            _savedDevice = savedDevice;
            _targetDevice = targetDevice;
            _savedDevice.PropertyChanged += OnDevicePropertyChanged;
            _targetDevice.PropertyChanged += OnDevicePropertyChanged;
            // Registers the link on the saved device before the first evaluation, so the saved
            // device already refers to this connection.
            SavedDevice.SetConnectedTo(this);
            // Sets the initial flag, because no change event has fired yet.
            UpdateState();
        }

        public SavedDevice SavedDevice => _savedDevice;

        public TargetDevice TargetDevice => _targetDevice;

        public void Disconnect()
        {
            SavedDevice.SetConnectedTo(null);
            TargetDevice.NotifyConnectionChanged(null);
        }

        private void OnDevicePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            // Also an error when neither device reports one but the target is offline.
            IsError = TargetDevice.IsError || SavedDevice.IsError || !TargetDevice.IsOnline;
        }
    }
}
