using System;
using System.Collections.Immutable;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.SystemId;

namespace ViewModels.Network.Diagram
{
    public abstract partial class DiagramEntity : DiagramDevice
    {
        private readonly IDevice _device;
        protected readonly IDeviceSystemService _deviceSystemService;
        private ImmutableList<ClockId> _lastAsPath;
        protected ushort _avbInterfaceIndex;
        private ClockId? _secondClockIdentity;
        private ClockId _grandmasterClockId;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ErrorCounter))]
        private ulong _interfaceErrorCounter;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ErrorCounter))]
        private ulong _globalErrorCounter;

        [ObservableProperty]
        private bool _isIdentifying;

        [ObservableProperty]
        private bool _isLocked;

        [ObservableProperty]
        private bool _isVirtual;

        [ObservableProperty]
        private bool _isFromDifferentSystem;

        public IDevice CoreDevice => _device;

        public EntityId EntityId => _device.EntityId;

        public string Vendor => _device.Vendor;

        public string DeviceType => _device.Type;

        public ClockId ClockIdentity { get; }

        public ClockId InternalSwitchClockId { get; set; }

        public PropagationDelay PropagationDelay { get; }

        public string? EntityName { get; set; }

        public ClockId GrandmasterClockId => _grandmasterClockId;

        public ClockId? SecondClockIdentity => _secondClockIdentity;

        public ImmutableList<ClockId> LastAsPath => _lastAsPath;

        /// <summary>
        /// Requires a non-empty LastAsPath; an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public ClockId LastAsPathClockId => _lastAsPath[_lastAsPath.Count - 1];

        /// <summary>
        /// Sum of both counters; an unchecked ulong addition wraps around on overflow.
        /// </summary>
        public ulong ErrorCounter => InterfaceErrorCounter + GlobalErrorCounter;

        /// <summary>
        /// Any non-default registration state counts as registered.
        /// </summary>
        public bool IsUnsolicitedRegistered => CoreDevice.UnsolicitedRegistrationState != default;

        public Task Identify()
        {
            return _device.Identify();
        }

        public void Refresh()
        {
            Update(_device);
        }

        /// <summary>
        /// True when the selected system does not contain this device's system.
        /// </summary>
        protected void UpdateIsFromDifferentSystem()
        {
            IsFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(_device.SystemInfo);
        }

        private void SelectedSystemChanged(object? sender, SelectedDeviceSystemChangedEventArgs e)
        {
            UpdateIsFromDifferentSystem();
        }

        /// <summary>
        /// Detaches the system and device handlers so the service and device stop holding this
        /// entity; call it when the entity leaves the diagram.
        /// </summary>
        public void Cleanup()
        {
            _deviceSystemService.SelectedSystemChanged -= SelectedSystemChanged;
            _device.PropertyChanged -= DevicePropertyChanged;
            Unsubscribe();
        }

        /// <summary>
        /// Entities compare by EntityId alone, so two instances wrapping the same device are equal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            var other = obj as DiagramEntity;
            if (other == null)
            {
                return false;
            }

            return EntityId == other.EntityId;
        }

        /// <summary>
        /// Hashes only EntityId to stay consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(EntityId);
        }
    }
}
