/*
 * Finds the NLog log files of the front end and the service, collects app, runtime, OS, CPU and
 * screen details, and packs the chosen items into a zip file. Log lookup starts from the rendered
 * path of the first NLog FileTarget and lists the .log files in that folder, filtered by file-name
 * substrings and creation times. Export runs on a thread-pool task and writes each chosen item
 * into a random temp folder. It then replaces the target zip, deletes the temp folder, and raises
 * the exporting-state event with true at the start and false at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform;
using Microsoft.Win32;
using TelbeVo;
using Model.Controller;
using Model.Logging;
using Model.MessageCenter;
using NLog;
using NLog.Targets;
using Sentry;
using ViewModels.Utils;
using Environment = System.Environment;

namespace TelbeVo.Services;

public class LocalLogsService : ILocalLogsService
{
    /// <summary>
    /// Both CPU lookups return this text on failure, so StaticInfo still gets a CPU value.
    /// </summary>
    private static readonly string _cannotGetCpuError = "Could not retrieve cpu name";

    /// <summary>
    /// These two are checked with Contains against the whole rendered target path, directories
    /// included, not just the file name.
    /// </summary>
    private static readonly string _currentFrontendFileDeterminant = "Front";
    private static readonly string _currentBackendFileDeterminant = "Service";
    /// <summary>
    /// These two are checked only against the file name without its extension, so any file whose
    /// name contains them matches.
    /// </summary>
    private static readonly string _frontendFileDeterminant = "CalvetroFront";
    private static readonly string _backendFileDeterminant = "CalvetroService";

    private readonly IMessageCenterService _messageCenterService;
    private readonly IControllerService _controllerService;

    private bool _isExporting;
    public event EventHandler<LocalLogsExportingStateChangedEventArgs>? ExportingStateChanged;

    public LocalLogsService(IMessageCenterService messageCenterService, IControllerService controllerService)
    {
        _messageCenterService = messageCenterService;
        _controllerService = controllerService;
    }

    /// <summary>
    /// The folder comes from the first non-blank FileTarget path whatever its name. With no NLog
    /// configuration or file target, that path is null, Path.GetDirectoryName returns null, and the
    /// result is an empty list.
    /// </summary>
    private static List<string> GetLogsFiles(Predicate<string> isLogFileName)
    {
        var logFile = GetCurrentLoggingFile(_ => true);
        var logFilesDirectory = Path.GetDirectoryName(logFile);
        if (logFilesDirectory == null)
            return new List<string>();
        
        // Lists only the top folder, not subfolders. The ".log" comparison is case-sensitive, so a
        // file ending in ".LOG" is left out.
        var logFiles = Directory.GetFiles(logFilesDirectory)
            .Where(file => Path.GetExtension(file) == ".log")
            .Where(file => isLogFileName(file))
            .ToList();
        
        return logFiles;
    }

    private static string? GetCurrentLoggingFile(Predicate<string> isLogFileName)
    {
        // Each layout is rendered with an empty event, so parts that depend on event properties
        // render as they would for no event. The caller's predicate also sees blank names before
        // FirstOrDefault drops them.
        var logFile = LogManager.Configuration?.AllTargets
            .OfType<FileTarget>()
            .Select(fileTarget => fileTarget.FileName.Render(LogEventInfo.CreateNullEvent()))
            .Where(filename => isLogFileName(filename))
            .FirstOrDefault(filename => !string.IsNullOrWhiteSpace(filename));

        return logFile;
    }

    public string? GetCurrentLogsFolder()
    {
        return Path.GetDirectoryName(GetCurrentLoggingFile(_ => true));
    }

    public string? GetCurrentFrontendLogsFile()
    {
        var frontendFile = GetCurrentLoggingFile(path =>
            path.Contains(_currentFrontendFileDeterminant));

        return frontendFile;
    }

    public string? GetCurrentBackendLogsFile()
    {
        var backendFile = GetCurrentLoggingFile(path =>
            path.Contains(_currentBackendFileDeterminant));

        return backendFile;
    }

    public string? GetPreviousFrontendLogsFile()
    {
        // Sorted newest first, Skip(1) takes the second-newest match, treating the newest as the
        // one in use. With fewer than two matches the result is null.
        var previousFrontendFile = GetLogsFiles(path =>
                Path.GetFileNameWithoutExtension(path).Contains(_frontendFileDeterminant))
            .OrderByDescending(path => File.GetCreationTime(path))
            .Skip(1)
            .FirstOrDefault();

        return previousFrontendFile;
    }

    public string? GetPreviousBackendLogsFile()
    {
        var previousBackendFile = GetLogsFiles(path =>
                Path.GetFileNameWithoutExtension(path).Contains(_backendFileDeterminant))
            .OrderByDescending(path => File.GetCreationTime(path))
            .Skip(1)
            .FirstOrDefault();

        return previousBackendFile;
    }

    public IList<string> GetFrontendLogsFiles(DateTimeOffset startDate)
    {
        // The comparison is strict. Creation times are local DateTime values, so they take the
        // local offset when compared with startDate.
        var frontendFiles = GetLogsFiles(path =>
            Path.GetFileNameWithoutExtension(path).Contains(_frontendFileDeterminant)
            && new DateTimeOffset(File.GetCreationTime(path)) > startDate);
        
        return frontendFiles;
    }

    public IList<string> GetBackendLogsFiles(DateTimeOffset startDate)
    {
        var backendFiles = GetLogsFiles(path =>
            Path.GetFileNameWithoutExtension(path).Contains(_backendFileDeterminant)
            && new DateTimeOffset(File.GetCreationTime(path)) > startDate);
        
        return backendFiles;
    }
    
    public async Task<StaticInfo> GetStaticInfo()
    {
        StaticInfo staticInfo = new()
        {
            AppInfo = new AppInfo { Version = AppVersionUtils.CurrentFormattedString },
            RuntimeInfo = new RuntimeInfo { ClrVersion = Environment.Version.ToString() },
            SystemInfo = new SystemInfo
            {
                Is64Bit = Environment.Is64BitOperatingSystem,
                OsVersion = System.Environment.OSVersion.VersionString
            },
        };
        
        HardwareInfo hardwareInfo = new();
        // Awaited because on macOS the lookup starts an external process.
        var cpu = await TryGetCpuName();
        hardwareInfo.Cpu = cpu;
        staticInfo.HardwareInfo = hardwareInfo;
        
        staticInfo.DisplayInfo = GetDisplayInfo();

        return staticInfo;
    }

    private DisplayInfo GetDisplayInfo()
    {
        // With no main window, Screens is an empty list rather than null.
        return new DisplayInfo
        {
            Screens = App.Current.MainWindow?.Screens.All.Select(screen => new ScreenInfo
            {
                Bounds = new Rectangle
                {
                    X = screen.Bounds.X,
                    Y = screen.Bounds.Y,
                    Width = screen.Bounds.Size.Width,
                    Height = screen.Bounds.Size.Height,
                },
                WorkingArea = new Rectangle
                {
                    X = screen.WorkingArea.X,
                    Y = screen.WorkingArea.Y,
                    Width = screen.WorkingArea.Size.Width,
                    Height = screen.WorkingArea.Size.Height,
                },
                Scaling = screen.Scaling,
                IsPrimary = screen.IsPrimary,
            }).ToList() ?? new List<ScreenInfo>()
        };
    }

    public Task ExportToZipFile(string path, TimeSpan period, ExportLocalLogsDetails exportDetails)
    {
        // Copying, serializing and zipping run off the calling thread. The returned task completes
        // when the zip is written or faults with the first exception.
        return Task.Run(async () =>
        {
            OnExportingStateChanged(true);
            
            // TimeSpan.MaxValue means everything, which also avoids an out-of-range exception from
            // Now minus MaxValue. For example, a one-day period at 10:00 keeps files created after
            // 10:00 the day before.
            var startDate = period == TimeSpan.MaxValue 
                ? DateTimeOffset.MinValue 
                : DateTimeOffset.Now - period;

            // The random name's extension is dropped, so the folder name has no dot.
            var tempDirectory =
                Path.Combine(
                    Path.GetTempPath(),
                    Path.GetFileNameWithoutExtension(Path.GetRandomFileName())
                );

            try
            {
                Directory.CreateDirectory(tempDirectory);

                if (exportDetails.ShouldExportNetworkDump)
                {
                    var filePath = Path.Combine(tempDirectory, "NetworkDump.mmns");
                    await _controllerService.ExportNetworkState(filePath, true);
                }

                if (exportDetails.ShouldExportEventLogs)
                {
                    var filePath = Path.Combine(tempDirectory, "EventLog.csv");
                    await _messageCenterService.SaveMessages(new Uri(filePath));
                }

                if (exportDetails.ShouldExportAppLogs)
                {
                    foreach (var frontendLogFile in GetFrontendLogsFiles(startDate))
                    {
                        // Copies keep their original names in the flat temp folder, and File.Copy
                        // without overwrite throws if a name already exists there.
                        File.Copy(frontendLogFile, Path.Combine(tempDirectory, Path.GetFileName(frontendLogFile)));
                    }
                    
                    foreach (var backendLogFile in GetBackendLogsFiles(startDate))
                    {
                        File.Copy(backendLogFile, Path.Combine(tempDirectory, Path.GetFileName(backendLogFile)));
                    }
                }
                
                if (exportDetails.ShouldExportSystemInfo)
                {
                    // System info is serialized with the default JsonSerializer options.
                    var staticInfo = await this.GetStaticInfo();
                    
                    var json = JsonSerializer.Serialize(staticInfo);
                    await File.WriteAllTextAsync(Path.Combine(tempDirectory, "StaticInfo.json"), json);
                }
                
                // ZipFile.CreateFromDirectory throws if the destination exists, so an old file at
                // that path is removed first.
                if(File.Exists(path))
                    File.Delete(path);
                
                ZipFile.CreateFromDirectory(tempDirectory, path);
            }
            finally
            {
                // A cleanup failure goes to Sentry instead of being thrown, so it doesn't hide an
                // earlier exception or skip the state reset below.
                try
                {
                    Directory.Delete(tempDirectory, true);
                }
                catch (Exception e)
                {
                    SentrySdk.CaptureException(e);
                }

                // Runs after both success and failure, so a true state event is always followed by
                // a false one.
                OnExportingStateChanged(false);
            }
        });
    }

    private static async Task<string> TryGetCpuName()
    {    
        // Windows is checked first because the Registry API only works there. Platforms other than
        // Windows and macOS get a fixed text.
        if (OperatingSystem.IsWindows())
            return TryGetWindowsCpuName();

        if (OperatingSystem.IsMacOS())
            return await TryGetMacOsCpuName();

        return "Not supported OS";
    }

    private static string TryGetWindowsCpuName()
    {
        try
        {
            // Reads the first processor's key. A missing key or a value that isn't a string gives
            // the error text.
            return Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0\")?.GetValue("ProcessorNameString")
                as string ?? _cannotGetCpuError;
        }
        catch (Exception e)
        {
            SentrySdk.CaptureException(e);

            return _cannotGetCpuError;
        }
    }

    private static async Task<string> TryGetMacOsCpuName()
    {
        try
        {
            // With -n, sysctl prints only the value, without the key name.
            var processStartInfo = new ProcessStartInfo { FileName = "/usr/sbin/sysctl", Arguments = "-n machdep.cpu.brand_string", RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true };
            using var process = Process.Start(processStartInfo);
            
            if (process == null)
            {
                return _cannotGetCpuError;
            }

            await process.WaitForExitAsync();

            // Trim removes the trailing newline from sysctl's output.
            var output = (await process.StandardOutput.ReadToEndAsync()).Trim();
            
            return output;
        }
        catch (Exception e)
        {
            SentrySdk.CaptureException(e);
            return _cannotGetCpuError;
        }
    }

    /// <summary>
    /// The setter raises ExportingStateChanged on every assignment, even when the value doesn't
    /// change.
    /// </summary>
    public bool IsCurrentlyExporting
    {
        get => _isExporting;
        set
        {
            _isExporting = value;
            ExportingStateChanged?.Invoke(this, new LocalLogsExportingStateChangedEventArgs(value));
        }
    }

    /// <summary>
    /// The export path sets the state only through this method.
    /// </summary>
    private void OnExportingStateChanged(bool state)
    {
        IsCurrentlyExporting = state;
    }
}
