/*
 * Wraps a NetSparkle updater to check a signed appcast feed for new versions, download the
 * installer, fetch release notes and run the installer when the desktop app shuts down. The
 * updater's events feed private state. The update-detected handler stores the latest detection and
 * its installer path, and the check-started and check-finished handlers toggle the checking flag
 * and raise this service's events. Downloading, skipping, release notes, the available version and
 * install-on-close all read that stored detection, so they do little until a check has detected a
 * differing version. Starting a download stops the background check loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using NLog;
using NetSparkleUpdater;
using NetSparkleUpdater.AppCastHandlers;
using NetSparkleUpdater.Enums;
using Model.AutoUpdate;
using NetSparkleUpdater.Events;
using NetSparkleUpdater.Interfaces;
using NetSparkleUpdater.SignatureVerifiers;
using Sentry;
using ViewModels.Utils;

namespace TelbeVo.Services.AutoUpdate;

/// <summary>
/// Service class implementing checking, downloading and running updates. 
/// This is where you can adjust the URL of the AppCast file.
/// </summary>
public class SparkleUpdateService : IUpdateService
{
    private static readonly string _windowsAppCastUrl = "https://updates.example/releases/download/Autoupdate/appcast_windows.xml";
    private static readonly string _macAppCastUrl = "https://updates.example/releases/download/Autoupdate/appcast_mac.xml";
    private static readonly string _publicKey = "igklS2mzG3D9p/N0TOhV6Iq7zb8gaJMk0QtYKsLevFA=";
    private static readonly string _defaultVersionString = "0.0.0";
    /// <summary>
    /// Interval passed to the updater's loop by StartBackgroundCheck.
    /// </summary>
    private static readonly TimeSpan _updateCheckFrequency = TimeSpan.FromMinutes(30);
    
    private readonly Logger _logger;
    
    #pragma warning disable SYSLIB0014
    private readonly SparkleUpdater _sparkle;
    #pragma warning restore SYSLIB0014
    
    private readonly ReleaseNotesGrabber _releaseNotesGrabber;
    
    /// <summary>
    /// Set only when a detected version differs from the installed one, and cleared by
    /// SkipAvailableVersion; null means no update is known.
    /// </summary>
    private UpdateDetectedEventArgs? _lastUpdateDetectedEventArgs;
    /// <summary>
    /// Filled on detection with the updater's download path for the latest item, then overwritten
    /// with the path reported when a download finishes.
    /// </summary>
    private string? _downloadPath;

    /// <summary>
    /// Set both by the updater's check events and around manual checks, so CheckUpdates can refuse
    /// to overlap a background check.
    /// </summary>
    private bool _isCheckingUpdate;
    public event EventHandler? BackgroundCheckStarted;
    public event EventHandler? BackgroundCheckPerformed;

    /// <summary>
    /// Service responsible for checking and running updates
    /// </summary>
    public SparkleUpdateService()
    {
        _logger = LogManager.GetCurrentClassLogger();
        
        // Items are verified with Ed25519 in strict mode against the embedded key; macOS uses its
        // own feed and every other OS uses the Windows feed.
        _sparkle = new SparkleUpdater(OperatingSystem.IsMacOS() ? _macAppCastUrl : _windowsAppCastUrl, new Ed25519Checker(SecurityMode.Strict, _publicKey));
        _sparkle.UpdateDetected += OnUpdateDetected;
        _sparkle.UpdateCheckStarted += OnUpdateCheckStarted;
        _sparkle.UpdateCheckFinished += OnUpdateCheckFinished;
        _releaseNotesGrabber = new ReleaseNotesGrabber(new NavigliAssemblyAccessor());
    }

    private string ResolveAppCastUrl()
    {
        return OperatingSystem.IsMacOS() ? _macAppCastUrl : _windowsAppCastUrl;
    }

    private void OnUpdateCheckStarted(object sender)
    {
        _logger.Info("Update background check started...");
        _isCheckingUpdate = true;
        BackgroundCheckStarted?.Invoke(this, EventArgs.Empty);
    }

    private void OnUpdateCheckFinished(object sender, UpdateStatus status)
    {
        _logger.Info("Update background check finished.");
        _isCheckingUpdate = false;
        BackgroundCheckPerformed?.Invoke(this, EventArgs.Empty);
    }

    public async Task<UpdateCheckResult> CheckUpdates()
    {
        _logger.Info("Manual update check requested...");

        // A check already running, manual or background, ends this call at once with a false
        // result without touching the updater.
        if (IsCheckingUpdate)
        {
            return new UpdateCheckResult(false);
        }
        
        _isCheckingUpdate = true;
        
        UpdateInfo updateInfo = await _sparkle.CheckForUpdatesQuietly(true);
        _isCheckingUpdate = false;

        _logger.Info($"Update check finished with result = {updateInfo.Status}");

        // The result flag is true only when the updater reports CouldNotDetermine.
        return new UpdateCheckResult(updateInfo.Status == UpdateStatus.CouldNotDetermine);
    }

    /// <summary>
    /// Parses both version strings and compares only their Version parts; when they are equal the
    /// detection is treated as nothing new.
    /// </summary>
    private bool ShouldIgnoreNewVersion(UpdateDetectedEventArgs args)
    {
        SemVerLike installedVersion = SemVerLike.Parse(_sparkle.Configuration.InstalledVersion);
        SemVerLike latestVersion = SemVerLike.Parse(args.LatestVersion.Version);

        return installedVersion.Version.Equals(latestVersion.Version);
    }

    private async void OnUpdateDetected(object? sender, UpdateDetectedEventArgs e)
    {
        _logger.Info("Current version: " + _sparkle.Configuration.InstalledVersion);

        // An ignored detection leaves any earlier stored detection and path in place.
        if (ShouldIgnoreNewVersion(e))
        {
            _logger.Info("Update detected: with latest version: " + e.LatestVersion.Version);
            return;
        }

        _logger.Info($"Update detected: available appcasts:{e.AppCastItems.Count}, with latest version: {e.LatestVersion.Version}");
        // Args are stored before the await, so the available version is visible even while the
        // download path is still being resolved.
        _lastUpdateDetectedEventArgs = e;
        _downloadPath = await _sparkle.GetDownloadPathForAppCastItem(e.LatestVersion);
    }

    public bool IsInstallerAvailable
    {
        // File.Exists returns false for a null path, so this stays false until a path is known and
        // the file is actually on disk.
        get => System.IO.File.Exists(_downloadPath);
    }

    /// <summary>
    /// Turns the updater's event-based download into a task whose result is the installer path on
    /// success, or null on error or when nothing has been detected.
    /// </summary>
    public Task<string?> TryDownloadUpdate(IProgress<UpdateDownloadProgress>? progress,
        CancellationToken cancellationToken)
    {
        if (_lastUpdateDetectedEventArgs == null)
        {
            _logger.Warn($"Cannot download installer because {nameof(_lastUpdateDetectedEventArgs)} is null");
            return Task.FromResult<string?>(null);
        }

        // Keeps background checks from running during the download; the loop is not restarted
        // here.
        _sparkle.StopLoop();

        TaskCompletionSource<string?> tsc = new TaskCompletionSource<string?>();
        // Cancelling only asks the updater to stop the file download; the returned task still
        // completes only through the finished or error handlers below.
        cancellationToken.Register(() =>
        {
            _sparkle.CancelFileDownload();
        });

        void OnSparkleOnDownloadMadeProgress(object? sender, ItemDownloadProgressEventArgs e)
        {
            progress?.Report(new UpdateDownloadProgress(e.ProgressPercentage));
        }
        
        void OnSparkleOnDownloadFinished(AppCastItem item, string path)
        {
            _logger.Info($"Installer downloaded successfully ({path})");
            _sparkle.DownloadHadError -= OnSparkleOnDownloadHadError;
            // TrySetResult is used because the task may already have been completed by the other
            // handler.
            tsc.TrySetResult(path);

            _downloadPath = path;
        }

        void OnSparkleOnDownloadHadError(AppCastItem item, string path, Exception exception)
        {
            _logger.Error(exception, $"Download error occured ({path})");
            _sparkle.DownloadHadError -= OnSparkleOnDownloadHadError;

            // Removes the partial file so IsInstallerAvailable will not report a broken installer.
            TryRemoveInstaller(path);

            tsc.TrySetResult(default);
        }
        
        _sparkle.DownloadMadeProgress += OnSparkleOnDownloadMadeProgress;
        _sparkle.DownloadFinished += OnSparkleOnDownloadFinished;
        _sparkle.DownloadHadError += OnSparkleOnDownloadHadError;

        _sparkle.InitAndBeginDownload(_lastUpdateDetectedEventArgs.LatestVersion);
        return tsc.Task;
    }

    /// <summary>
    /// IO and access errors are logged and sent to Sentry instead of thrown; other exceptions
    /// propagate to the caller.
    /// </summary>
    private void TryRemoveInstaller(string path)
    {
        _logger.Info($"Trying to remove downloaded installer ({path})...");
        if (!File.Exists(path))
        {
            _logger.Warn("Installer does not exist");
            return;
        }

        try
        {
            File.Delete(path);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            _logger.Error(e, "Couldn't remove installer");
            SentrySdk.CaptureException(e);
        }
    }

    /// <summary>
    /// After this, AvailableVersion is null and downloads return null until another detection
    /// arrives.
    /// </summary>
    public void SkipAvailableVersion()
    {
        string? version = _lastUpdateDetectedEventArgs?.LatestVersion.Version;
        if (version == null) return;

        _sparkle.Configuration.SetVersionToSkip(version);
        _lastUpdateDetectedEventArgs = null;
    }

    /// <summary>
    /// Finds the detected appcast item whose version equals the requested one, treating an item
    /// without a version as 0.0.0. If none matches and the flag is set, it downloads this
    /// platform's feed, takes its first item and uses that item alone as the list. The result wraps
    /// the notes, the HttpRequestException, or an ArgumentException when nothing was found.
    /// </summary>
    public async Task<ReleaseNotesDownloadResult> TryDownloadReleaseNotes(UpdateVersionInfo versionInfo,
        bool useMostRecentIfNoVersionFound)
    {
        List<AppCastItem>? appCastItems = _lastUpdateDetectedEventArgs?.AppCastItems;
        var targetItem = _lastUpdateDetectedEventArgs?.AppCastItems.Find(item => new System.Version(item.Version ?? _defaultVersionString).Equals(versionInfo.Version));

        if (targetItem == null && useMostRecentIfNoVersionFound)
        {
            // Without a data downloader, an empty string is deserialized instead.
            string appCastData = await (_sparkle.AppCastDataDownloader?.DownloadAndGetAppCastDataAsync(ResolveAppCastUrl()) ?? Task.FromResult(string.Empty));
            NetSparkleUpdater.AppCast appCast = await _sparkle.AppCastGenerator.DeserializeAppCastAsync(appCastData);
            targetItem = appCast.Items.FirstOrDefault();
            appCastItems = new List<AppCastItem> { targetItem! };
        }

        if (appCastItems != null && targetItem != default)
        {
            try
            {
                var releaseNotes = await _releaseNotesGrabber.DownloadAllReleaseNotes(appCastItems, targetItem);
                return new ReleaseNotesDownloadResult(releaseNotes);
            }
            catch (HttpRequestException e)
            {
                _logger.Error(e, "Exception thrown during downloading release notes");
                return new ReleaseNotesDownloadResult(e);
            }
        }
        else
        {
            _logger.Warn("Couldn't download release notes because either _lastUpdateDetectedEventArgs or targetItem is null");
            return new ReleaseNotesDownloadResult(new ArgumentException($"Couldn't find release notes for version {versionInfo?.Version}"));
        }
    }

    public Task<string?> TryDownloadUpdate()
    {
        return TryDownloadUpdate(null, default);
    }

    /// <summary>
    /// Registers a shutdown handler only under a classic desktop lifetime and only when an update
    /// has been detected. On shutdown, the request is cancelled, the updater installs the stored
    /// version from the stored path, and the updater's CloseApplication callback performs the real
    /// shutdown with exit code 0.
    /// </summary>
    public void ScheduleUpdateOnClose()
    {
        if (_sparkle == null || _lastUpdateDetectedEventArgs == null)
        {
            return;
        }

        IApplicationLifetime? applicationLifetime = (Application.Current as App)!.ApplicationLifetime;

        if (applicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop)
        {
            return;
        }
        
        desktop.ShutdownRequested += (sender, e) =>
        {
            // Cancelling keeps the app alive until the updater asks it to close.
            e.Cancel = true;

            _sparkle.CloseApplication += new CloseApplication(() =>
            {
                desktop.Shutdown(0);
            });

            _sparkle.InstallUpdate(_lastUpdateDetectedEventArgs!.LatestVersion, _downloadPath!);
        };
    }

    public Version CurrentVersion
    {
        // A missing installed version is reported as 0.0.0.
        get => new Version(_sparkle.Configuration.InstalledVersion ?? _defaultVersionString);
    }

    public UpdateVersionInfo? AvailableVersion
    {
        // Null whenever there is no stored detection or its latest item has no version string.
        get => _lastUpdateDetectedEventArgs?.LatestVersion?.Version == null ? null : new UpdateVersionInfo(_lastUpdateDetectedEventArgs.LatestVersion.Version);
    }

    public void StartBackgroundCheck()
    {
        // A second start while the loop runs is a no-op.
        if (_sparkle.IsUpdateLoopRunning) return;

        _sparkle.StartLoop(true, true, _updateCheckFrequency);
    }

    public bool IsCheckingUpdate => _isCheckingUpdate;

    public void StopBackgroundCheck()
    {
        if (!_sparkle.IsUpdateLoopRunning) return;

        _sparkle.StopLoop();
    }

    public bool IsLoopingUpdates => _sparkle.IsUpdateLoopRunning;

    /// <summary>
    /// Supplies assembly details to the release notes grabber, with the version taken from
    /// AppVersionUtils.CurrentFormattedString.
    /// </summary>
    private class NavigliAssemblyAccessor : IAssemblyAccessor
    {
        private readonly string _name;

        public string AssemblyCompany => "Milan Manager";

        public string AssemblyCopyright => string.Empty;

        public string AssemblyDescription => string.Empty;

        public string AssemblyTitle => _name;

        public string AssemblyProduct => _name;

        public string AssemblyVersion => AppVersionUtils.CurrentFormattedString;
    }
}
