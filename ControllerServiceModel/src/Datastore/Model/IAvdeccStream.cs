/*
 * Contract for a stream descriptor: index, default name, formats, redundant stream indexes, AVB
 * interface and signaling support. It also holds subtype character constants that are shared and
 * read through the interface name.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
    public interface IAvdeccStream
    {
        public static readonly char CRF_SUBTYPE = '\u0004';
        public static readonly char AAF_SUBTYPE = '\u0002';
        public static readonly char IEC_61883_6_SUBTYPE = '\0';

        string DefaultName { get; }

        ushort Index { get; }
        ICollection<ushort> RedundantStreamIndexes { get; }
        ICollection<ulong> Formats { get; }
        ushort AvbInterfaceIndex { get; }
        bool SignalingSupported { get; }
    }
}
