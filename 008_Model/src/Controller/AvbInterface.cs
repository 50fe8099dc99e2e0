using System.Collections.Generic;
using System.Linq;

using Communication.Dto.Controller;

using Model.StreamInfo;

namespace Model.Controller {
    public partial class AvbInterface : IAvbInterface {
        private readonly MacAddress _macAddress;
        private uint _propagationDelay;
        private readonly ClockId _clockIdentity;
        /// <summary>
        /// Replaced as a whole; consumers get this same list instance through AsPath.
        /// </summary>
        private List<ClockId> _asPath;
        private ClockId _gptpGrandLeader;
        private readonly bool _incorrectInformationWarning;

        /// <summary>
        /// Builds a new MacAddress and new ClockId values from the raw DTO fields. The as-path
        /// keeps the DTO's order, one ClockId per entry.
        /// </summary>
        public static AvbInterface Create(AvbInterfaceDto avbInterfaceDto) => new AvbInterface(
            new MacAddress(avbInterfaceDto.macAddress),
            new ClockId(avbInterfaceDto.clockIdentity),
            avbInterfaceDto.propagationDelay,
            avbInterfaceDto.asPath.Select(x => new ClockId(x)).ToList(),
            new ClockId(avbInterfaceDto.gptpgrandleader),
            avbInterfaceDto.incorrectInformationWarning);

        public MacAddress MacAddress => _macAddress;
        public ClockId ClockIdentity => _clockIdentity;
        public uint PropagationDelay => _propagationDelay;
        public List<ClockId> AsPath => _asPath;
        public ClockId GptpGrandLeader => _gptpGrandLeader;
        public bool IncorrectInformationWarning => _incorrectInformationWarning;
    }
}
