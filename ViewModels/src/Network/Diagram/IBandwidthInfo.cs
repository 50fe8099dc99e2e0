namespace ViewModels.Network.Diagram
{
    /// <summary>
    /// Bandwidth of a diagram connection, as display text and as numbers in two units.
    /// </summary>
    public interface IBandwidthInfo
    {
        /// <summary>
        /// Human-readable info about connection count and type, ex: 1:1 Gb/s LAN
        /// </summary>
        string ConnectionsInfoText { get; }

        /// <summary>
        /// Returns true if the interface path has unknown format, causing this to return -1
        /// </summary>
        bool HasUnknownFormat { get; }

        /// <summary>
        /// The bandwidth in Mb/s. -1 if <see cref="HasUnknownFormat"/>.
        /// </summary>
        double BandwidthInMbps { get; }

        /// <summary>
        /// The bandwidth in bytes/s. Used elsewhere for convenience.
        /// </summary>
        ulong BandwidthInBytesPerSecond { get; }
    }
}
