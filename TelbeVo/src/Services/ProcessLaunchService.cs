using System.Diagnostics;
using Model;
using NLog;
using ViewModels.Services.Interfaces;
using System;
using System.IO;
using System.ComponentModel;
using Sentry;

namespace TelbeVo.Services;

/// <summary>
/// Service class that lets a ViewModel open a file using the default program on the OS.
/// </summary>
public class ProcessLaunchService : IProcessLaunchService
{
	private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Only paths under the application base directory are opened; web links passed here are joined
    /// as file paths and fail the existence check.
    /// </summary>
    public bool OpenRelativeToExec(string filenameResourceOrWebLink)
    {
        // File packaged as an application resource:
        string path = Path.Join(AppContext.BaseDirectory ?? "", filenameResourceOrWebLink);
        if (File.Exists(path))
        {
            return this.Open(path);
        }

        this._logger.Warn("Cannot open file because it does not exist: " + path);
        return false;
    }

    /// <summary>
    /// Shell execution is required for the OS to pick the default program; without it,
    /// non-executable files cannot be started.
    /// </summary>
    public bool Open(string pathOrUrl)
    {
        // https://github.com/dotnet/runtime/issues/17938

        try
        {
            Process.Start(new ProcessStartInfo(pathOrUrl)
            {
                UseShellExecute = true
            });

             return true;
        }
        catch (Exception ex) when (ex is FileNotFoundException || ex is Win32Exception)
        {
            SentrySdk.CaptureException(ex);
        }

        return false;
    }
}
