/*
 * Contract for checking, downloading and scheduling application updates. It also exposes the
 * current and available versions and a background check whose start and completion raise events.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Model.AutoUpdate;

public interface IUpdateService
{
	event EventHandler BackgroundCheckStarted;
	event EventHandler BackgroundCheckPerformed;
	
	Version CurrentVersion { get; }
	
	UpdateVersionInfo AvailableVersion { get; }
	
	bool IsInstallerAvailable { get; }
	
	bool IsCheckingUpdate { get; }

	void StartBackgroundCheck();
	void StopBackgroundCheck();

	Task<UpdateCheckResult> CheckUpdates();

	void SkipAvailableVersion();

	/// <summary>
	/// useMostRecentIfNoVersionFound defaults to false, so a caller must pass true to allow that
	/// fallback.
	/// </summary>
	Task<ReleaseNotesDownloadResult> TryDownloadReleaseNotes(UpdateVersionInfo versionInfo, bool useMostRecentIfNoVersionFound = false);

	Task<string> TryDownloadUpdate();

	/// <summary>
	/// This overload adds progress reporting and a cancellation token, which defaults to
	/// CancellationToken.None when omitted.
	/// </summary>
	Task<string> TryDownloadUpdate(IProgress<UpdateDownloadProgress> progress, CancellationToken cancellationToken = default);

	void ScheduleUpdateOnClose();
}
