namespace Model.Logging;

/// <summary>
/// Each flag independently selects one kind of content for a local log export (the support
/// bundle: app logs, event log, network dump, system info); all false is not rejected here.
/// </summary>
public record ExportLocalLogsDetails
{
    public bool ShouldExportAppLogs { get; init; }

    public bool ShouldExportEventLogs { get; init; }

    public bool ShouldExportNetworkDump { get; init; }

    public bool ShouldExportSystemInfo { get; init; }
}
