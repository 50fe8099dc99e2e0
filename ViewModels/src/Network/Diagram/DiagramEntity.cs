/*
 * Wraps one device and one of its AVB interfaces as a diagram node, copying the device's name,
 * flags and gPTP state into observable properties. The constructor reads the interface's clock
 * identity and propagation delay once, runs Update, and then subscribes to device property changes
 * and system selection changes. Each later device change reruns Update, and each selection change
 * reruns only the different-system check. Cleanup detaches both handlers and clears bandwidth.
 * Equality and hashing use the entity id alone, so entities built for different interfaces of the
 * same device compare equal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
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
        /// <summary>
        /// Snapshot of the interface's AS path, replaced on every Update; it is empty when the
        /// interface is absent.
        /// </summary>
        private ImmutableList<ClockId> _lastAsPath;
        protected ushort _avbInterfaceIndex;
        /// <summary>
        /// Clock identity of another interface of the same device, or null when the device has no
        /// other interface.
        /// </summary>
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

        public override string Vendor => _device.Vendor;

        public string DeviceType => _device.Type;

        public override ClockId ClockIdentity { get; }

        /// <summary>
        /// The first clock of the AS path, or the default ClockId when the path is empty.
        /// </summary>
        public override ClockId TopOfAsPathClockId => _lastAsPath.Count > 0 ? _lastAsPath[0] : default;

        public ClockId InternalSwitchClockId { get; set; }

        public PropagationDelay PropagationDelay { get; }

        public string? EntityName { get; set; }

        public ClockId GrandmasterClockId => _grandmasterClockId;

        public ClockId? SecondClockIdentity => _secondClockIdentity;

        public ImmutableList<ClockId> LastAsPath => _lastAsPath;

        public IDevice Device => _device;

        protected DiagramEntity(IDevice device, ushort avbInterfaceIndex, IDeviceSystemService deviceSystemService)
        {
            _device = device;
            _avbInterfaceIndex = avbInterfaceIndex;
            _deviceSystemService = deviceSystemService;
            // A missing interface index yields null, so clock identity and delay fall back to
            // defaults; Update does not refresh either value later.
            var avbInterface = device.AvbInterfaces.GetValueOrDefault(avbInterfaceIndex);
            ClockIdentity = avbInterface?.ClockIdentity ?? default;
            PropagationDelay = new PropagationDelay(avbInterface?.PropagationDelay ?? 0);
            Update(device);
            _deviceSystemService.SelectedSystemChanged += SelectedSystemChanged;
            _device.PropertyChanged += DevicePropertyChanged;
        }

        /// <summary>
        /// Reads the device's name, flags (identifying among them) and gPTP state of this entity's AVB interface.
        /// </summary>
        public void Update(IDevice device)
        {
            Name = device.Name;
            IsVirtual = device.IsVirtual;
            // Locked whenever any controller entity id holds the lock.
            IsLocked = device.LockingControllerEntityId is not null;
            IsIdentifying = device.IsIdentifying;
            var avbInterface = device.AvbInterfaces.GetValueOrDefault(_avbInterfaceIndex);
            // When the interface is missing, the path becomes empty rather than null, which keeps
            // TopOfAsPathClockId safe to read.
            _lastAsPath = avbInterface?.AsPath.ToImmutableList() ?? ImmutableList<ClockId>.Empty;
            _grandmasterClockId = avbInterface?.GptpGrandLeader ?? default;
            // The plain fields set here raise no notification of their own, so the change is
            // raised by hand.
            OnPropertyChanged(nameof(IsGrandMaster));
            // Takes the first other interface in enumeration order; with interfaces 0 and 1 and
            // this entity on 0, it yields interface 1's clock.
            _secondClockIdentity = device.AvbInterfaces.Where(pair => pair.Key != _avbInterfaceIndex).Select(pair => (ClockId?)pair.Value.ClockIdentity).FirstOrDefault();
            UpdateIsFromDifferentSystem();
        }

        private void DevicePropertyChanged(object? sender, DeviceUpdatedEventArgs e)
        {
            Update(_device);
        }

        private void Unsubscribe()
        {
            ClearBandwidth();
        }

        /// <summary>
        /// Requires a non-empty path, because an empty path would index at -1.
        /// </summary>
        public ClockId LastAsPathClockId => _lastAsPath[_lastAsPath.Count - 1];

        /// <summary>
        /// Sum of both counters, for example 3 interface errors and 4 global errors gives 7; both
        /// fields notify this property.
        /// </summary>
        public ulong ErrorCounter => InterfaceErrorCounter + GlobalErrorCounter;

        /// <summary>
        /// True whenever the registration state differs from its default value.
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

        protected void UpdateIsFromDifferentSystem()
        {
            // The entity counts as foreign when the selected system does not contain the device's
            // system info.
            IsFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(_device.SystemInfo);
        }

        private void SelectedSystemChanged(object? sender, SelectedDeviceSystemChangedEventArgs e)
        {
            UpdateIsFromDifferentSystem();
        }

        public void Cleanup()
        {
            _deviceSystemService.SelectedSystemChanged -= SelectedSystemChanged;
            // Detaching both handlers keeps the device and the service from calling into a
            // discarded node.
            _device.PropertyChanged -= DevicePropertyChanged;
            Unsubscribe();
        }

        public override bool Equals(object? obj)
        {
            var other = obj as DiagramEntity;
            if (other == null)
            {
                return false;
            }

            return EntityId == other.EntityId;
        }

        public override int GetHashCode()
        {
            // Hashes only the entity id, to match Equals.
            return HashCode.Combine(EntityId);
        }
    }
}
