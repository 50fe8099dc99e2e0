/*
 * Immutable stream description whose record equality compares its two collections by reference, so
 * matching contents alone won't make instances equal.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace Communication.Dto.Controller
{
    public record AvbStreamDto(
        uint Index,
        uint AvbInterface,
        ICollection<uint> RedundantStreamIndexes,
        ICollection<ulong> SupportedFormats,
        string DefaultName,
        bool SignalingSupported);
}
