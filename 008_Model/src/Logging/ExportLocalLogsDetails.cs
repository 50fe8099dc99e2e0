namespace Model.Logging;

/// <summary>
/// Each flag independently selects one kind of content for a local log export; all false is not
/// rejected here.
/// </summary>
public record ExportLocalLogsDetails(bool IncludeProcessingLogs, bool IncludeRemoteLogs, bool IncludeDiagnosticInfo, bool IncludeShipLogs);
