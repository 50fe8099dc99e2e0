/*
 * Settings for exporting local logs: a period chosen from a read-only list and flags for the parts
 * to export, run by an async command that takes a string.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.MessageCenter;

public enum LogsExportingPeriod
{
   AllTimes,
   Day,
   Week,
   Month
}

public interface IExportLocalLogsViewModel
{
   bool IsExporting { get; }

   IReadOnlyList<LogsExportingPeriod> ExportingPeriods { get; }
   LogsExportingPeriod SelectedPeriodValue { get; set; }

   bool CanExport { get; }
   bool ShouldExportAll { get; set; }
   bool ShouldExportAppLogs { get; set; }
   bool ShouldExportEventLogs { get; set; }
   bool ShouldExportSystemInfo { get; set; }
   bool ShouldExportNetworkDump { get; set; }

   IAsyncRelayCommand<string?> ExportLogsCommand { get; }
}
