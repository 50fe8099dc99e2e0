/*
 * Holds the state of one AVB interface of an entity: its MAC address, its own clock identity, the
 * gPTP grand leader and grandmaster, the path of clock identities, the propagation delay and the
 * link state. The first constructor takes values from the avdecc library and normalizes the path
 * through UpdateAsPath, which needs the clock identity already stored. The second copies another
 * interface, and takes type, nesting and link state only when that source is also an AvbInterface.
 * Fields are read and written through small static helpers. AppendGM puts a new grandmaster at the
 * head of the path and makes it the grand leader.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;
using la.avdecc;
using la.avdecc.entity.model;

namespace DrasaZa
{
    public partial class AvbInterface : IAvbInterface, IDebugAvbInterface
    {
        private readonly UInt64 ethernetAddress;
        private List<UInt64>? _asPath;
        private UInt32 _interfaceType;
        private readonly Boolean _isNested;
        private readonly UInt64 ourClockIdentity;
        private UInt64 _gptpGrandMaster;
        private UInt32 _propagationDelay;
        /// <summary>
        /// Starts true. After construction only SetIsLinkUp changes it, apart from the copy
        /// constructor taking the source's value.
        /// </summary>
        private Boolean _isLinkUp = true;

        public AvbInterface(UInt64 ethernetAddress, UInt64 clockIdentity, UInt64 gptpGrandMaster, UInt32 interfaceType, Boolean isNested, la.avdecc.entity.model.AsPath? asPath, UInt32 propagationDelay)
        {
            this.ethernetAddress = ethernetAddress;
            // Must be stored before UpdateAsPath below, because a path that ends up empty is
            // filled with ClockIdentity, which reads this field.
            ourClockIdentity = clockIdentity;
            _isNested = isNested;
            SetInterfaceType(this, interfaceType);
            // Grandmaster and grand leader start from the same value.
            SetGptpGrandMaster(this, gptpGrandMaster);
            SetGptpGrandLeader(this, gptpGrandMaster);
            // The null-forgiving operator only silences the warning, since UpdateAsPath itself
            // checks for a null path.
            UpdateAsPath(this, asPath!);
            _propagationDelay = propagationDelay;
        }

        public AvbInterface(IAvbInterface other)
        {
            ethernetAddress = other.MacAddress;
            ourClockIdentity = other.ClockIdentity;
            GPTPGrandLeader = other.GPTPGrandLeader;
            // Both gPTP fields take the source's grand leader value.
            _gptpGrandMaster = other.GPTPGrandLeader;
            // A new list, so adding to or removing from one interface's path does not change the
            // other's.
            _asPath = new List<UInt64>(other.AsPath);
            _propagationDelay = other.PropagationDeley;
            // For any other IAvbInterface, the interface type stays 0, nesting stays false and the
            // link stays up.
            if (other is AvbInterface avbInterface)
            {
                _interfaceType = GetInterfaceType(avbInterface);
                _isNested = GetIsNested(avbInterface);
                _isLinkUp = avbInterface._isLinkUp;
            }
        }

        public UInt64 MacAddress => GetEthernetAddress(this);

        public List<UInt64> AsPath
        {
            // With a null field, a fresh empty list is returned each time, so items added to it
            // are not kept.
            get => GetAsPath(this) ?? new List<UInt64>();
            // Stores the caller's list without copying it.
            set => SetAsPath(this, value);
        }

        public UInt32 PropagationDeley
        {
            get => _propagationDelay;
            set => _propagationDelay = value;
        }

        public UInt64 ClockIdentity => GetClockIdentity(this);

        public UInt64 GPTPGrandLeader { get; set; }

        /// <summary>The grand leader seen on the interface differs from the one its path starts with.</summary>
        public Boolean IncorrectGPTPInformation => GetAsPath(this) is { Count: > 0 } path && path[0] != GPTPGrandLeader && path[0] != ClockIdentity;

        public Boolean IsLinkUp => _isLinkUp;

        /// <summary>Sets the link state; tells whether it changed.</summary>
        public Boolean SetIsLinkUp(Boolean isLinkUp)
        {
            if (_isLinkUp == isLinkUp)
                return false;
            _isLinkUp = isLinkUp;
            return true;
        }

        /// <summary>
        /// Example: with path [7], AppendGM(3) gives [3, 7] and sets GPTPGrandLeader to 3. The
        /// stored grandmaster is not changed.
        /// </summary>
        public void AppendGM(UInt64 newGM) => PrependGptpGrandMaster(this, newGM);
        /// <summary>
        /// Rebuilds the path from scratch, dropping zero identifiers and consecutive repeats, so
        /// [5, 5, 0, 7] becomes [5, 7].
        /// </summary>
        private static void UpdateAsPath(AvbInterface i, la.avdecc.entity.model.AsPath asPath)
        {
            // Replaces any existing path. The new list is then filled in place through the AsPath
            // getter, which returns this same list.
            i.AsPath = new List<UInt64>();
            if (asPath != null)
            {
                foreach (var identifier in asPath.sequence)
                {
                    var value = identifier.getValue();
                    // Only the last entry is compared, so a value that recurs after a different
                    // one is kept, as in [5, 7, 5].
                    if ((i.AsPath.Count == 0 || i.AsPath[i.AsPath.Count - 1] != value) && value != 0)
                    {
                        i.AsPath.Add(identifier.getValue());
                    }
                }
            }
            // A null, empty or all-zero path falls back to this interface's own clock identity, so
            // the path is never left empty.
            if (i.AsPath.Count == 0)
            {
                i.AsPath.Add(i.ClockIdentity);
            }
        }

        private static void SetAsPath(AvbInterface i, List<ulong> _asPath)
        {
            i._asPath = _asPath;
        }

        private static IAvbInterface CreateCopy(IAvbInterface i)
        {
            return new AvbInterface(i);
        }

        private static UInt32 GetInterfaceType(AvbInterface i)
        {
            return i._interfaceType;
        }

        private static UInt64 GetEthernetAddress(AvbInterface i)
        {
            return i.ethernetAddress;
        }

        private static void SetGptpGrandLeader(AvbInterface i, UInt64 gptpGrandLeader)
        {
            i.GPTPGrandLeader = gptpGrandLeader;
        }

        private static void SetGptpGrandMaster(AvbInterface i, UInt64 gptpGrandMaster)
        {
            i._gptpGrandMaster = gptpGrandMaster;
        }

        private static void SetInterfaceType(AvbInterface i, UInt32 _interfaceType)
        {
            i._interfaceType = _interfaceType;
        }

        private static Boolean GetIsNested(AvbInterface i)
        {
            return i._isNested;
        }

        private static List<UInt64>? GetAsPath(AvbInterface i)
        {
            return i._asPath;
        }

        private static UInt64 GetClockIdentity(AvbInterface i)
        {
            return i.ourClockIdentity;
        }

        private static UInt64 GetGptpGrandMaster(AvbInterface i)
        {
            return i._gptpGrandMaster;
        }

        /// <summary>
        /// Builds a new list with the grandmaster first, so a list handed out earlier keeps its old
        /// contents; the grand leader is then set to match that head.
        /// </summary>
        private static void PrependGptpGrandMaster(AvbInterface sequence, UInt64 gptpGrandMaster)
        {
            sequence.AsPath = [gptpGrandMaster, .. sequence.AsPath];
            sequence.GPTPGrandLeader = gptpGrandMaster;
        }
    }
}
