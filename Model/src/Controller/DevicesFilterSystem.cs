/*
 * Decides whether a device passes a filter built from an include set and an exclude set of device
 * systems. A device passes when the include set is empty or some included system contains the
 * device's system, and no excluded system contains it. Devices without system-id support are
 * judged as members of the default system. Equality compares both sets by content.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Model.SystemId;

namespace Model.Controller
{
    public sealed partial class DevicesFilterSystem
    {
        /// <summary>
        /// A set that an object initializer omits stays empty.
        /// </summary>
        private readonly IImmutableSet<DeviceSystem> _include = ImmutableHashSet<DeviceSystem>.Empty;
        /// <summary>
        /// An empty exclude set rejects no device.
        /// </summary>
        private readonly IImmutableSet<DeviceSystem> _exclude = ImmutableHashSet<DeviceSystem>.Empty;

        public IImmutableSet<DeviceSystem> Include
        {
            get => _include;
            init => _include = value;
        }

        public IImmutableSet<DeviceSystem> Exclude
        {
            get => _exclude;
            init => _exclude = value;
        }

        public bool MatchesDefaultSystem =>
            (Include.Count == 0 || Include.Any(dsys => DeviceSystemsUtil.SystemContainsSystem(dsys, DeviceSystem.DefaultSystem))) &&
            !Exclude.Any(dsys => DeviceSystemsUtil.SystemContainsSystem(dsys, DeviceSystem.DefaultSystem));

        public static DevicesFilterSystem Create(DeviceSystem system)
        {
            if (system == null)
            {
                // A null system gives no filter at all, not a filter that matches everything.
                return null;
            }

            return new DevicesFilterSystem
            {
                Include = ImmutableHashSet.Create(system)
            };
        }

        public override int GetHashCode()
        {
            // Only the first element of each set feeds the hash, and an empty set contributes
            // null.
            return HashCode.Combine(Include.FirstOrDefault(), Exclude.FirstOrDefault());
        }

        public override bool Equals(object obj)
        {
            return obj is DevicesFilterSystem other &&
                   Include.SetEquals(other.Include) &&
                   Exclude.SetEquals(other.Exclude);
        }

        /// <summary>
        /// A device that does not support system ids belongs to the default system.
        /// </summary>
        private bool MatchUnsupportedDevice(IDevice device) => MatchesDefaultSystem;

        public bool MatchDevice(IDevice device)
        {
            if (!device.SystemInfo.IsSupported)
            {
                return MatchUnsupportedDevice(device);
            }

            // For example, with Include {A} and a device system that A does not contain, this
            // returns false before Exclude is checked.
            if (Include.Count != 0 && !Include.Any(dsys => DeviceSystemsUtil.SystemContainsSystem(dsys, device.SystemInfo)))
            {
                return false;
            }

            return !Exclude.Any(dsys => DeviceSystemsUtil.SystemContainsSystem(dsys, device.SystemInfo));
        }
    }
}
