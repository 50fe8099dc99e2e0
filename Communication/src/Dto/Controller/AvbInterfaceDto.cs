/*
 * Holds an AVB interface's MAC address, clock identity, propagation delay, path list, grandleader
 * value and a warning flag. With no constructor, values are set through initializers, and
 * Deconstruct returns all six in declaration order.
 */
using System.Collections.Generic;

namespace Communication.Dto.Controller;

/// <summary>State of Avb Interface.</summary>
public record AvbInterfaceDto
{
    public ulong macAddress { get; init; }
    public ulong clockIdentity { get; init; }
    public uint propagationDelay { get; init; }
    /// <summary>
    /// Record equality compares this list by reference, and Deconstruct hands out the same
    /// instance.
    /// </summary>
    public List<ulong> asPath { get; init; }
    public ulong gptpgrandleader { get; init; }
    public bool incorrectInformationWarning { get; init; }

    public void Deconstruct(out ulong macAddress, out ulong clockIdentity, out uint propagationDelay, out List<ulong> asPath, out ulong gptpgrandleader, out bool incorrectInformationWarning)
    {
        macAddress = this.macAddress;
        clockIdentity = this.clockIdentity;
        propagationDelay = this.propagationDelay;
        asPath = this.asPath;
        gptpgrandleader = this.gptpgrandleader;
        incorrectInformationWarning = this.incorrectInformationWarning;
    }
}
