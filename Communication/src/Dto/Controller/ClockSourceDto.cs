/*
 * Immutable record describing a clock source by index, name, type and origin signal index.
 */
using System;
using System.Net.NetworkInformation;

namespace Communication.Dto.Controller
{
    public record ClockSourceDto(
        ushort Index,
        string Name,
        ClockSourceTypeDto Type,
        uint OriginSignalIndex);
}
