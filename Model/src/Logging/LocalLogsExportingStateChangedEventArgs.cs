/*
 * Carries one flag telling event handlers whether a local log export is running.
 */
using System;

namespace Model.Logging;

public class LocalLogsExportingStateChangedEventArgs(bool isExporting) : EventArgs
{
    public bool IsExporting { get; } = isExporting;
}
