namespace ViewModels.Services
{
    /// <summary>
    /// Sections of the user guide that can be opened directly.
    /// </summary>
    public enum UserGuideSection
    {
        Introduction,
        Dictionary,
        ConnectToNetwork,
        SaveLoadNetworkState,
        OfflineEditing,
        Overview,
        Routing,
        RoutingListeners,
        RoutingTalkers,
        Devices,
        Network,
        EventLog,
        /// <summary>
        /// Members are used by name, so renaming one changes its meaning in the guide.
        /// </summary>
        Trobuleshooting,
        /// <summary>
        /// How to report a bug: the start-up error dialog's help button opens it.
        /// </summary>
        ReportBugSection
    }
}
