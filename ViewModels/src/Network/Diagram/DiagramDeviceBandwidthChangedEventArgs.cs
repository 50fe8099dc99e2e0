/*
 * Carries the diagram device and the bandwidth information that a bandwidth change event reports.
 */
using System;

namespace ViewModels.Network.Diagram
{
    public class DiagramDeviceBandwidthChangedEventArgs(DiagramDevice diagramDevice, IBandwidthInfo bandwidthInfo)
        : EventArgs
    {
        public DiagramDevice DiagramDevice => diagramDevice;

        public IBandwidthInfo BandwidthInfo => bandwidthInfo;
    }
}
