using Model.Controller;

namespace ViewModels.Network.Diagram
{
    /// <summary>
    /// Switch.
    /// </summary>
    /// <remarks>
    /// Center part of diagram.
    /// </remarks>
    public class DiagramSwitch : DiagramDevice
    {
        /// <summary>
        /// GrandmasterIdentity is not set here; it is only supplied through an object initializer
        /// and keeps its default otherwise.
        /// </summary>
        public DiagramSwitch(string vendor, ClockId clockIdentity, ClockId topOfAsPathClockId)
        {
            Vendor = vendor;
            MacAddress = MacAddress.FromClockId(clockIdentity);
            ClockIdentity = clockIdentity;
            TopOfAsPathClockId = topOfAsPathClockId;
            Name = vendor;
        }

        /// <summary>
        /// Goes through Equals, so two distinct instances with the same ClockIdentity compare
        /// equal, and two nulls compare equal.
        /// </summary>
        public static bool operator ==(DiagramSwitch? left, DiagramSwitch? right)
            => EqualityComparer<DiagramSwitch>.Default.Equals(left, right);

        public static bool operator !=(DiagramSwitch? left, DiagramSwitch? right) => !(left == right);

        /// <summary>
        /// Vendor of switch, found from its clock identity.
        /// </summary>
        public override string Vendor { get; }

        public override ClockId TopOfAsPathClockId { get; }

        /// <summary>
        /// ClockIdentity of switch.
        /// </summary>
        public override ClockId ClockIdentity { get; }

        /// <summary>
        /// MacAddress of switch.
        /// </summary>
        public MacAddress MacAddress { get; }

        /// <summary>
        /// Grandmaster ClockIdentity of switch.
        /// </summary>
        public ClockId GrandmasterIdentity { get; init; }

        /// <summary>
        /// Identity is the clock identity alone. Name, MacAddress and GrandmasterIdentity are
        /// ignored, so switches differing only in those fields count as duplicates in sets and
        /// dictionaries.
        /// </summary>
        public override bool Equals(object? obj) => obj is DiagramSwitch sw && sw.ClockIdentity == ClockIdentity;

        /// <summary>
        /// Hashes the same single field Equals compares, which keeps hashing consistent with
        /// equality.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(ClockIdentity);
    }
}
