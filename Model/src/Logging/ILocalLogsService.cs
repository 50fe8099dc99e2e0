using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Model.Logging
{
    /// <summary>
    /// Provides mechanism for integration with local logging structures.
    /// </summary>
    public interface ILocalLogsService
    {
        /// <summary>
        /// Raised when an export starts or ends, following IsCurrentlyExporting.
        /// </summary>
        event EventHandler<LocalLogsExportingStateChangedEventArgs> ExportingStateChanged;

        /// <summary>
        /// Indicates if the service is currently exporting the logs.
        /// </summary>
        bool IsCurrentlyExporting { get; }

        /// <summary>
        /// Returns the location of the logs folder.
        /// Note: it represents the current live one, watched by NLog.
        /// </summary>
        string GetCurrentLogsFolder();

        /// <summary>
        /// Returns the current in progress (NLog) frontend logs file.
        /// </summary>
        string GetCurrentFrontendLogsFile();

        /// <summary>
        /// Returns the current in progress (NLog) backend logs file.
        /// </summary>
        string GetCurrentBackendLogsFile();

        /// <summary>
        /// Returns the previous frontend logs file.
        /// </summary>
        string GetPreviousFrontendLogsFile();

        /// <summary>
        /// Returns the previous backend logs file.
        /// </summary>
        string GetPreviousBackendLogsFile();

        /// <summary>
        /// Returns the list of frontend logs file filtered by the provided startDate
        /// </summary>
        IList<string> GetFrontendLogsFiles(DateTimeOffset startDate);

        /// <summary>
        /// Returns the list of backend logs file filtered by the provided startDate
        /// </summary>
        IList<string> GetBackendLogsFiles(DateTimeOffset startDate);

        /// <summary>
        /// Returns a snapshot of the Static Info.
        /// </summary>
        Task<StaticInfo> GetStaticInfo();

        /// <summary>
        /// Queues a task to export the logs in the given <paramref name="path"/>.
        /// By default it will add the latest $frontend$ log, the latest $backend$ log, always as "current" naming. This
        /// is necessary because concurrent threads are writing on theses files and we need to flush the current content
        /// so it's available on the disk.
        /// No previous logs will be exported different than the current ones.
        /// </summary>
        /// <param name="path">The path of the ZIP file to generate.</param>
        /// <param name="period">The amount of time, starting from "now" minus this <paramref name="period"/> argument,
        /// of the logs to extract.</param>
        /// <param name="exportDetails">Further details about the type of content that should be added. Take into
        /// account that the most recent files are added as "current" for the reasons listed above.</param>
        Task ExportToZipFile(string path, TimeSpan period, ExportLocalLogsDetails exportDetails);
    }
}
