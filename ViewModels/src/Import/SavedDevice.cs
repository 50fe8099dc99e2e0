/*
 * Describes one device loaded from a saved preload record, so that it can be matched against a
 * live or newly created target device. The constructor copies the record's fields.
 * HasSameCapabilities compares the two sides' configuration, clusters, interface-0 stream indexes
 * and formats. SetConnectedTo records or clears the match and moves the property-change
 * subscription to the new target. It also snapshots the target's online state.
 * TargetPropertyChanged later compares that snapshot and the bound talkers against the target to
 * decide the unbound-talker flag.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using Model;
using Model.Controller;
using Communication.Dto.Controller;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.SamplingRate;

namespace ViewModels.Import
{
    public partial class SavedDevice : ImportDevice
    {
        private bool? _isCounterpartOnline;
        private bool _hasUnboundTalkerIds;

        [ObservableProperty]
        private bool _isDragged;

        public SavedDevice(PreloadEntityDto preloadEntity) : base(new EntityId(preloadEntity.Id))
        {
            Name = preloadEntity.Name;
            Vendor = preloadEntity.Vendor;
            Type = preloadEntity.Model;
            MacAddress = new MacAddress(preloadEntity.MacAddress);
            IsRedundant = preloadEntity.IsRedundant;
            EntityModelId = preloadEntity.EntityModelId;
            // Duplicate ids in the record collapse into one entry here, and SetEquals later
            // compares only which talkers are present.
            BoundTalkersId = new HashSet<EntityId>(preloadEntity.BoundTalkersId.Select(static id => new EntityId(id)));
            AudioUnitSamplingRate = new Freq(preloadEntity.AudioUnitSamplingRate);
            ConfigurationIndex = preloadEntity.ConfigurationIndex;
            InputClusterIndexes = preloadEntity.InputClusterIndexes;
            OutputClusterIndexes = preloadEntity.OutputClusterIndexes;
            // Each stream gets its current format as its only supported format. A target built
            // from this device therefore supports exactly the saved formats, and the format checks
            // in HasSameCapabilities pass for it.
            InputStreamInfos = preloadEntity.InputStreamInfos.ToDictionary(
                static kvp => kvp.Key,
                static kvp => new ImportStreamInfo(kvp.Value.CurrentFormat, [kvp.Value.CurrentFormat], kvp.Value.AvbInterfaceIndex, kvp.Value.RedundantIndexes));
            OutputStreamInfos = preloadEntity.OutputStreamInfos.ToDictionary(
                static kvp => kvp.Key,
                static kvp => new ImportStreamInfo(kvp.Value.CurrentFormat, [kvp.Value.CurrentFormat], kvp.Value.AvbInterfaceIndex, kvp.Value.RedundantIndexes));
            // The connection map is keyed by input stream index. HasSameCapabilities looks each
            // key up in InputStreamInfos.
            Connections = preloadEntity.Connections;
        }

        public HashSet<EntityId> BoundTalkersId { get; private set; }

        public Freq AudioUnitSamplingRate { get; private set; }

        public ulong ConfigurationIndex { get; private set; }

        public uint BufferHeight { get; set; }

        public IReadOnlySet<uint> InputClusterIndexes { get; private set; }

        public IReadOnlySet<uint> OutputClusterIndexes { get; private set; }

        public IReadOnlyDictionary<uint, PreloadConnectionDto> Connections { get; private set; }

        public bool HasUnboundTalkersIds => _hasUnboundTalkerIds;

        public TargetDevice? MatchingTarget => _matching?.TargetDevice;

        /// <summary>
        /// True when matched to an online target of the same model, type and redundancy.
        /// </summary>
        public bool MatchingStatus => IsTargetOnline && !IsRedundantModelMismatch && !IsTargetModelIdMismatch && !IsDeviceTypeMismatch;

        /// <summary>
        /// True when the matched target's bound talkers or state changed since the match.
        /// </summary>
        public bool ActionInfo => _hasUnboundTalkerIds;

        /// <summary>
        /// Automatic matching is offered only while no match is recorded, so a device is never
        /// matched twice without first clearing it.
        /// </summary>
        public bool CanAutomaticallyMatch => _matching is null;

        /// <summary>
        /// Applying needs both a match and equal capabilities. TargetPropertyChanged also reads
        /// this before it clears the unbound-talker flag.
        /// </summary>
        public bool CanGateApply => _matching is not null && HasSameCapabilities(_matching.TargetDevice);

        public bool IsMatchedToAnyDevice => _matching is not null;

        public bool IsTargetOnline => _matching?.TargetDevice.IsOnline ?? false;

        /// <summary>
        /// Whether the matched target can be controlled; true while unmatched, as a target device is.
        /// </summary>
        public bool IsControllable => _matching?.TargetDevice.IsControllable ?? true;

        public bool IsRedundantModelMismatch => _matching is not null && _matching.TargetDevice.IsRedundantModelMismatch;

        /// <summary>
        /// Every mismatch check is false while unmatched, so an unmatched device reports no
        /// mismatch.
        /// </summary>
        public bool IsTargetModelIdMismatch => _matching is not null && _matching.TargetDevice.EntityModelId != EntityModelId;

        public bool IsDeviceTypeMismatch => _matching is not null && _matching.TargetDevice.VendorAndType != VendorAndType;

        public TargetDevice CreateTargetDevice()
        {
            // The stream dictionaries are new copies, so adding or removing keys on the target
            // leaves this device's maps unchanged.
            var target = new TargetDevice(Id)
            {
                Name = Name,
                Vendor = Vendor,
                Type = Type,
                MacAddress = MacAddress,
                IsRedundant = IsRedundant,
                EntityModelId = EntityModelId,
                InputClusterIndexes = InputClusterIndexes,
                OutputClusterIndexes = OutputClusterIndexes,
                InputStreamInfos = new Dictionary<uint, ImportStreamInfo>(InputStreamInfos),
                OutputStreamInfos = new Dictionary<uint, ImportStreamInfo>(OutputStreamInfos),
                ConfigurationIndex = ConfigurationIndex
            };
            // Both overloads register the new target as counterpart before returning it.
            SetCounterpart(target);
            return target;
        }

        public TargetDevice CreateTargetDevice(IDevice device)
        {
            var target = new TargetDevice(device);
            SetCounterpart(target);
            return target;
        }

        public bool HasSameCapabilities(TargetDevice target)
        {
            // Only streams on AVB interface 0 are compared by index. For example, saved inputs {0:
            // interface 0, 1: interface 1} against target inputs {0: interface 0} give {0} = {0},
            // so the interface-1 stream does not block the match.
            return ConfigurationIndex == target.ConfigurationIndex
                && InputClusterIndexes.SetEquals(target.InputClusterIndexes)
                && OutputClusterIndexes.SetEquals(target.OutputClusterIndexes)
                && StreamIndexesMatchForAvbInterfaceIndex(InputStreamInfos, target.InputStreamInfos, 0u)
                && StreamIndexesMatchForAvbInterfaceIndex(OutputStreamInfos, target.OutputStreamInfos, 0u)
                && OutputStreamInfos
                    .Where(static kvp => kvp.Value.AvbInterfaceIndex == 0u)
                    .All(kvp => target.OutputStreamInfos.TryGetValue(kvp.Key, out var targetInfo)
                        && targetInfo.SupportedFormats.Contains(kvp.Value.CurrentFormat))
                && Connections.All(kvp =>
                {
                    // A connection whose key has no saved input stream makes the whole device
                    // incompatible.
                    if (!InputStreamInfos.TryGetValue(kvp.Key, out var sourceInfo))
                    {
                        return false;
                    }

                    // Connections on streams of other interfaces are accepted without checking the
                    // target.
                    if (sourceInfo.AvbInterfaceIndex != 0u)
                    {
                        return true;
                    }

                    return target.InputStreamInfos.TryGetValue(kvp.Key, out var targetInfo)
                        && targetInfo.SupportedFormats.Contains(sourceInfo.CurrentFormat);
                });
        }

        private static bool StreamIndexesMatchForAvbInterfaceIndex(
            IReadOnlyDictionary<uint, ImportStreamInfo> source,
            IReadOnlyDictionary<uint, ImportStreamInfo> target,
            uint avbInterfaceIndex)
        {
            // Collects the stream keys on the given interface from each side and compares them as
            // sets, so order and the other interfaces do not matter.
            var sourceIndexes = new HashSet<uint>(source
                .Where(kvp => kvp.Value.AvbInterfaceIndex == avbInterfaceIndex)
                .Select(static kvp => kvp.Key));
            var targetIndexes = new HashSet<uint>(target
                .Where(kvp => kvp.Value.AvbInterfaceIndex == avbInterfaceIndex)
                .Select(static kvp => kvp.Key));
            return sourceIndexes.SetEquals(targetIndexes);
        }

        public void SetConnectedTo(ImportConnection? connection)
        {
            // Unsubscribe from the previous target first; otherwise it would keep changing this
            // device's flags after being replaced.
            if (_matching is not null)
            {
                _matching.TargetDevice.PropertyChanged -= TargetPropertyChanged;
            }

            _matching = connection;

            if (_matching is not null)
            {
                // The target's warning reads this match, so the target is told once it is recorded,
                // and before it is watched: its own match notices are no later change of it.
                _matching.TargetDevice.NotifyConnectionChanged(_matching);
                _matching.TargetDevice.PropertyChanged += TargetPropertyChanged;
            }
            else
            {
                // With no match there is nothing to be out of date, so the flag resets. The later
                // notices then refresh bindings with the cleared value.
                _hasUnboundTalkerIds = false;
            }

            OnPropertyChanged(nameof(MatchingStatus));
            OnPropertyChanged(nameof(IsWarning));
            OnPropertyChanged(nameof(ActionInfo));
            OnPropertyChanged(nameof(MatchingTarget));
            OnPropertyChanged(nameof(CanAutomaticallyMatch));
            OnPropertyChanged(nameof(IsDeviceTypeMismatch));
            OnPropertyChanged(nameof(IsRedundantModelMismatch));
            // This snapshot is the online state at match time, or null when unmatched.
            // TargetPropertyChanged compares later states against it.
            _isCounterpartOnline = _matching?.TargetDevice.IsOnline;
        }

        private void TargetPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (_matching is null)
            {
                _hasUnboundTalkerIds = false;
                return;
            }

            // The flag clears only for an IsOnline or Name change, and only when all of these
            // hold: online state equals the match-time snapshot, capabilities still match, and
            // bound talker sets are equal. For example, a target that goes offline after matching
            // online sets the flag. Any other property name also sets it.
            if ((e.PropertyName is nameof(TargetDevice.IsOnline) or nameof(TargetDevice.Name)) &&
                (_matching.TargetDevice.IsOnline == _isCounterpartOnline) &&
                CanGateApply && BoundTalkersId.SetEquals(_matching.TargetDevice.BoundTalkersId))
            {
                _hasUnboundTalkerIds = false;
            }
            else
            {
                _hasUnboundTalkerIds = true;
            }

            // Only the warning and action properties depend on the flag, so only they are
            // re-announced.
            OnPropertyChanged(nameof(IsWarning));
            OnPropertyChanged(nameof(ActionInfo));
        }
    }
}
