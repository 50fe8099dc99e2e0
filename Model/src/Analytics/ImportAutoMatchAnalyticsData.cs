namespace Model.Analytics
{
    /// <summary>
    /// Unlike the import record, these properties have public setters, so counts can be raised step
    /// by step during automatic matching. Record equality still compares values, so a copy changed
    /// after comparison will no longer equal the original.
    /// </summary>
    public record ImportAutoMatchAnalyticsData
    {
        /// <summary>
        /// Number of nodes that is saved at the end of import.
        /// </summary>
        public int SavedPresetCount { get; set; }

        /// <summary>
        /// Count number of online and phisical nodes matched by EntityId
        /// </summary>
        public int MatchesByEntityId { get; set; }

        /// <summary>
        /// Count number of online and phisical nodes matched by EntityModelId
        /// </summary>
        public int MatchesByEntityModelId { get; set; }

        /// <summary>
        /// Count number of online and phisical nodes matched by Capabilities
        /// </summary>
        public int MatchesByCapabilities { get; set; }

        /// <summary>
        /// Number of nodes present both in the online system and in the import file.
        /// </summary>
        public int MatchesFoundForPhysicalDevicesCount { get; set; }
    }
}
