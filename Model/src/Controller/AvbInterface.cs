/*
 * Holds the gPTP and identity data of one AVB interface, built from a DTO through Create. The MAC
 * address, clock identity and information warning are set once. Propagation delay, as-path and
 * grand leader can be refreshed later through UpdateFromDto, which reports each field it changes.
 */
using System.Collections.Generic;
using System.Linq;

using Communication.Dto.Controller;

using Model.StreamInfo;
using Model.Utils;

namespace Model.Controller {
    public partial class AvbInterface : IAvbInterface {
        private readonly MacAddress _macAddress;
        private uint _propagationDelay;
        private readonly ClockId _clockIdentity;
        private List<ClockId> _asPath;
        private ClockId _gptpGrandLeader;
        private readonly bool _incorrectInformationWarning;

        /// <summary>
        /// Wraps the raw DTO values in MacAddress and ClockId and builds a new as-path list element
        /// by element.
        /// </summary>
        public static AvbInterface Create(AvbInterfaceDto avbInterfaceDto) => new AvbInterface(
            new MacAddress(avbInterfaceDto.macAddress),
            new ClockId(avbInterfaceDto.clockIdentity),
            avbInterfaceDto.propagationDelay,
            avbInterfaceDto.asPath.Select(x => new ClockId(x)).ToList(),
            new ClockId(avbInterfaceDto.gptpgrandleader),
            avbInterfaceDto.incorrectInformationWarning);

        /// <summary>
        /// Private, so instances are only made through Create.
        /// </summary>
        private AvbInterface(MacAddress macAddress, ClockId clockIdentity, uint propagationDelay, List<ClockId> asPath,
            ClockId gptpGrandLeader, bool incorrectInformationWarning) {
            _macAddress = macAddress;
            _clockIdentity = clockIdentity;
            _propagationDelay = propagationDelay;
            _asPath = asPath;
            _gptpGrandLeader = gptpGrandLeader;
            _incorrectInformationWarning = incorrectInformationWarning;
        }

        /// <summary>
        /// Takes the gPTP values that change while the device is online (propagation delay, as-path,
        /// grand leader) and lists each change.
        /// </summary>
        public bool UpdateFromDto(AvbInterfaceDto avbInterfaceDto, out IReadOnlyList<IPropertyChangedDetails> propertyChanges) {
            // Checks run in a fixed order (delay, as-path, grand leader), which sets the order of
            // the reported changes. If only the grand leader differs, the list holds one entry and
            // the method returns true. If nothing differs, it returns false with an empty list.
            var changes = new List<IPropertyChangedDetails>();
            if (PropertyUtils.AssignIfDifferent(ref _propagationDelay, avbInterfaceDto.propagationDelay, nameof(PropagationDelay), out var propagationDelayChange))
                changes.Add(propagationDelayChange);
            // A fresh ClockId list is built from the DTO on every call before comparing it with
            // the stored path.
            if (PropertyUtils.AssignListIfDifferent(ref _asPath, avbInterfaceDto.asPath.Select(x => new ClockId(x)).ToList(), nameof(AsPath), out var asPathChange))
                changes.Add(asPathChange);
            if (PropertyUtils.AssignIfDifferent(ref _gptpGrandLeader, new ClockId(avbInterfaceDto.gptpgrandleader), nameof(GptpGrandLeader), out var grandLeaderChange))
                changes.Add(grandLeaderChange);
            propertyChanges = changes;
            return changes.Count > 0;
        }

        public MacAddress MacAddress => _macAddress;
        public ClockId ClockIdentity => _clockIdentity;
        public uint PropagationDelay => _propagationDelay;
        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<ClockId> AsPath => _asPath;
        public ClockId GptpGrandLeader => _gptpGrandLeader;
        public bool IncorrectInformationWarning => _incorrectInformationWarning;
    }
}
