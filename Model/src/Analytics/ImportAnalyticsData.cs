namespace Model.Analytics
{
    /// <summary>
    /// Value-based record with init-only properties, so each import's statistics are fixed once
    /// built; use a with-expression to derive an adjusted copy. Counts start at zero and flags at
    /// false, so an import that skips a step reports zero or false for it rather than leaving it
    /// out. Nothing here checks that the match counts add up to any total.
    /// </summary>
    public record ImportAnalyticsData
    {
        /// <summary>
        /// Number of nodes that is saved at the end of import.
        /// </summary>
        public int SavedPresetCount { get; init; }

        /// <summary>
        /// Number of online devices which don't exits as physical device when trying to upload.
        /// </summary>
        public int MissingPhisicalDevicesCount { get; init; }

        /// <summary>
        /// Number of online devices that be active but are not saved.
        /// </summary>
        public int NotSavedOnlineDevicesCount { get; init; }

        /// <summary>
        /// Count number of online and phisical nodes matched by EntityId
        /// </summary>
        public int MatchesByEntityId { get; init; }

        /// <summary>
        /// Count number of online and phisical nodes matched by EntityModelId
        /// </summary>
        public int MatchesByEntityModelId { get; init; }

        /// <summary>
        /// Count number of online and phisical nodes matched by Capabilities
        /// </summary>
        public int MatchesByCapabilities { get; init; }

        /// <summary>
        /// Has cleared all matches
        /// </summary>
        public bool ClearAllMatchesUsed { get; init; }

        /// <summary>
        /// Is Automatch done
        /// </summary>
        public bool AutomatchUsed { get; init; }

        /// <summary>
        /// Number of connected channels
        /// </summary>
        public int AddConnectionCount { get; init; }

        /// <summary>
        /// Number of disconnected channels
        /// </summary>
        public int RemoveConnectionCount { get; init; }
    }
}
