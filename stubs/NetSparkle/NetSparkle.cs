// Stand-in for the NetSparkleUpdater package (not served here): the members that the program calls.
// It reads an appcast (RSS with sparkle:version on each enclosure), compares versions with the
// installed one, downloads an installer, checks its Ed25519 signature and reports progress. No update
// server is reachable here, so a check ends in UpdateStatus.CouldNotDetermine.
using System.Diagnostics;
using System.Reflection;
using System.Xml.Linq;
using NetSparkleUpdater.AppCastHandlers;
using NetSparkleUpdater.Downloaders;
using NetSparkleUpdater.Enums;
using NetSparkleUpdater.Events;
using NetSparkleUpdater.Interfaces;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace NetSparkleUpdater
{
    /// <summary>
    /// SparkleUpdater runs a check in a fixed order: UpdateCheckStarted, then the appcast text
    /// through AppCastDataDownloader (a new web downloader when that is null), then parsing by
    /// XMLAppCastGenerator. Items above InstalledVersion are kept, a skipped version is dropped
    /// unless ignoreSkippedVersions is set, and items the ISignatureVerifier rejects are dropped.
    /// The rest are sorted newest first, UpdateDetected is raised with the first as the latest, and
    /// UpdateCheckFinished follows unless an exception of an unlisted type escapes. Versions are
    /// compared after cutting at the first '-' or '+', with a missing or unreadable one taken as
    /// 0.0.0, so "1.2.0-beta" ranks with 1.2.0. StartLoop passes forceInitialCheck to every check
    /// as ignoreSkippedVersions. A download goes to a temp file named after the link's last segment
    /// and counts as finished only once the verifier passes it. InstallUpdate checks it again
    /// before starting it and raises CloseApplication either way.
    /// </summary>
    public delegate void CloseApplication();
    public delegate void UpdateCheckStarted(object sender);
    public delegate void UpdateCheckFinished(object sender, UpdateStatus status);
    public delegate void DownloadEvent(AppCastItem item, string path);
    public delegate void DownloadErrorEvent(AppCastItem item, string path, Exception exception);

    public class AppCastItem
    {
        public string? Version { get; set; }
        public string? Title { get; set; }
        public string? DownloadLink { get; set; }
        public string? ReleaseNotesLink { get; set; }
        public string? DownloadSignature { get; set; }
    }

    public class AppCast
    {
        public List<AppCastItem> Items { get; } = new();
    }

    public class UpdateInfo
    {
        public UpdateInfo(UpdateStatus status, List<AppCastItem>? updates = null)
        {
            Status = status;
            Updates = updates ?? new List<AppCastItem>();
        }

        public UpdateStatus Status { get; }
        public List<AppCastItem> Updates { get; }
    }

    public class Configuration
    {
        private string? _versionToSkip;

        public Configuration(string? installedVersion) => InstalledVersion = installedVersion;

        public string? InstalledVersion { get; }

        public void SetVersionToSkip(string version) => _versionToSkip = version;

        internal bool IsSkipped(string? version) => version != null && version == _versionToSkip;
    }

    public class ReleaseNotesGrabber
    {
        private readonly IAssemblyAccessor _assemblyAccessor;
        private readonly HttpClient _client = new();

        public ReleaseNotesGrabber(IAssemblyAccessor assemblyAccessor) => _assemblyAccessor = assemblyAccessor;

        /// <summary>The release notes of every item newer than the installed version, up to the target.</summary>
        public async Task<string> DownloadAllReleaseNotes(List<AppCastItem> items, AppCastItem latest)
        {
            var installed = SparkleUpdater.ParseVersion(_assemblyAccessor.AssemblyVersion);
            var notes = new System.Text.StringBuilder();
            foreach (var item in items.Where(i => SparkleUpdater.ParseVersion(i.Version) > installed
                                                   && SparkleUpdater.ParseVersion(i.Version) <= SparkleUpdater.ParseVersion(latest.Version)))
            {
                if (item.ReleaseNotesLink != null)
                    notes.Append(await _client.GetStringAsync(item.ReleaseNotesLink));
            }
            return notes.ToString();
        }
    }

    /// <summary>A version string read as its numeric version, without a "-suffix" or "+build".</summary>
    public class SemVerLike
    {
        private SemVerLike(Version version) => Version = version;

        public Version Version { get; }

        public static SemVerLike Parse(string? input) => new(SparkleUpdater.ParseVersion(input));
    }

    public class SparkleUpdater
    {
        private readonly string _appCastUrl;
        private readonly ISignatureVerifier _signatureVerifier;
        private CancellationTokenSource? _loop;
        private CancellationTokenSource? _download;

        public SparkleUpdater(string appCastUrl, ISignatureVerifier signatureVerifier)
        {
            _appCastUrl = appCastUrl;
            _signatureVerifier = signatureVerifier;
            Configuration = new Configuration(Assembly.GetEntryAssembly()?.GetName().Version?.ToString());
        }

        public event UpdateDetected? UpdateDetected;
        public event UpdateCheckStarted? UpdateCheckStarted;
        public event UpdateCheckFinished? UpdateCheckFinished;
        public event EventHandler<ItemDownloadProgressEventArgs>? DownloadMadeProgress;
        public event DownloadEvent? DownloadFinished;
        public event DownloadErrorEvent? DownloadHadError;
        public event CloseApplication? CloseApplication;

        public Configuration Configuration { get; }
        public IAppCastDataDownloader? AppCastDataDownloader { get; set; } = new WebRequestAppCastDataDownloader();
        public XMLAppCastGenerator AppCastGenerator { get; } = new();
        public bool IsUpdateLoopRunning => _loop != null;

        internal static Version ParseVersion(string? version) =>
            Version.TryParse((version ?? "0.0.0").Split('-', '+')[0], out var v) ? v : new Version(0, 0, 0);

        public async Task<UpdateInfo> CheckForUpdatesQuietly(bool ignoreSkippedVersions = false)
        {
            UpdateCheckStarted?.Invoke(this);
            UpdateInfo info;
            try
            {
                string data = await (AppCastDataDownloader ?? new WebRequestAppCastDataDownloader()).DownloadAndGetAppCastDataAsync(_appCastUrl);
                AppCast appCast = await AppCastGenerator.DeserializeAppCastAsync(data);
                var installed = ParseVersion(Configuration.InstalledVersion);
                var updates = appCast.Items
                    .Where(i => ParseVersion(i.Version) > installed)
                    .Where(i => ignoreSkippedVersions || !Configuration.IsSkipped(i.Version))
                    .Where(i => _signatureVerifier.IsAccepted(i))
                    .OrderByDescending(i => ParseVersion(i.Version)).ToList();
                info = new UpdateInfo(updates.Count > 0 ? UpdateStatus.UpdateAvailable : UpdateStatus.UpdateNotAvailable, updates);
                if (updates.Count > 0)
                    UpdateDetected?.Invoke(this, new UpdateDetectedEventArgs(updates[0], updates));
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or System.Xml.XmlException or InvalidOperationException)
            {
                info = new UpdateInfo(UpdateStatus.CouldNotDetermine);
            }
            UpdateCheckFinished?.Invoke(this, info.Status);
            return info;
        }

        public void StartLoop(bool doInitialCheck, bool forceInitialCheck, TimeSpan checkFrequency)
        {
            StopLoop();
            var loop = _loop = new CancellationTokenSource();
            _ = Task.Run(async () =>
            {
                if (!doInitialCheck) await Task.Delay(checkFrequency, loop.Token);
                while (!loop.IsCancellationRequested)
                {
                    await CheckForUpdatesQuietly(forceInitialCheck);
                    await Task.Delay(checkFrequency, loop.Token);
                }
            }, loop.Token);
        }

        public void StopLoop()
        {
            _loop?.Cancel();
            _loop = null;
        }

        public Task<string> GetDownloadPathForAppCastItem(AppCastItem item)
        {
            string name = Path.GetFileName(new Uri(item.DownloadLink ?? "file:///update").LocalPath);
            return Task.FromResult(Path.Combine(Path.GetTempPath(), name));
        }

        public async void InitAndBeginDownload(AppCastItem item)
        {
            string path = await GetDownloadPathForAppCastItem(item);
            var download = _download = new CancellationTokenSource();
            try
            {
                using var client = new HttpClient();
                using var response = await client.GetAsync(item.DownloadLink, HttpCompletionOption.ResponseHeadersRead, download.Token);
                response.EnsureSuccessStatusCode();
                long total = response.Content.Headers.ContentLength ?? -1;
                await using var source = await response.Content.ReadAsStreamAsync(download.Token);
                await using var target = File.Create(path);
                var buffer = new byte[81920];
                long received = 0;
                int read;
                while ((read = await source.ReadAsync(buffer, download.Token)) > 0)
                {
                    await target.WriteAsync(buffer.AsMemory(0, read), download.Token);
                    received += read;
                    DownloadMadeProgress?.Invoke(this, new ItemDownloadProgressEventArgs(total > 0 ? (int)(received * 100 / total) : 0, received, total));
                }
            }
            catch (Exception e)
            {
                DownloadHadError?.Invoke(item, path, e);
                return;
            }
            if (!_signatureVerifier.VerifySignatureOfFile(item.DownloadSignature, path))
            {
                DownloadHadError?.Invoke(item, path, new InvalidDataException($"The signature of {path} does not verify."));
                return;
            }
            DownloadFinished?.Invoke(item, path);
        }

        public void CancelFileDownload() => _download?.Cancel();

        /// <summary>Starts the downloaded installer when its signature verifies, then asks the program to close.</summary>
        public void InstallUpdate(AppCastItem item, string installerPath)
        {
            if (_signatureVerifier.VerifySignatureOfFile(item.DownloadSignature, installerPath))
                Process.Start(new ProcessStartInfo(installerPath) { UseShellExecute = true });
            CloseApplication?.Invoke();
        }
    }
}

namespace NetSparkleUpdater.Enums
{
    public enum UpdateStatus { UpdateAvailable, UpdateNotAvailable, UserSkipped, CouldNotDetermine }
    public enum SecurityMode { Unsafe, UseIfPossible, Strict, OnlyVerifySoftwareDownloads }
}

namespace NetSparkleUpdater.Events
{
    public class UpdateDetectedEventArgs : EventArgs
    {
        public UpdateDetectedEventArgs(AppCastItem latestVersion, List<AppCastItem> appCastItems)
        {
            LatestVersion = latestVersion;
            AppCastItems = appCastItems;
        }

        public AppCastItem LatestVersion { get; }
        public List<AppCastItem> AppCastItems { get; }
    }

    public delegate void UpdateDetected(object? sender, UpdateDetectedEventArgs e);

    public class ItemDownloadProgressEventArgs : EventArgs
    {
        public ItemDownloadProgressEventArgs(int progressPercentage, long bytesReceived, long totalBytesToReceive)
        {
            ProgressPercentage = progressPercentage;
            BytesReceived = bytesReceived;
            TotalBytesToReceive = totalBytesToReceive;
        }

        public int ProgressPercentage { get; }
        public long BytesReceived { get; }
        public long TotalBytesToReceive { get; }
    }
}

namespace NetSparkleUpdater.Interfaces
{
    public interface IAppCastDataDownloader
    {
        Task<string> DownloadAndGetAppCastDataAsync(string url);
    }

    public interface IAssemblyAccessor
    {
        string AssemblyCompany { get; }
        string AssemblyCopyright { get; }
        string AssemblyDescription { get; }
        string AssemblyTitle { get; }
        string AssemblyProduct { get; }
        string AssemblyVersion { get; }
    }

    public interface ISignatureVerifier
    {
        SecurityMode SecurityMode { get; }

        /// <summary>Whether an appcast item may be offered under this verifier's mode.</summary>
        bool IsAccepted(AppCastItem item);

        /// <summary>Whether the file may be installed: its signature verifies, or this verifier's mode asks for none.</summary>
        bool VerifySignatureOfFile(string? signature, string path);
    }
}

namespace NetSparkleUpdater.SignatureVerifiers
{
    /// <summary>
    /// Checks Ed25519 signatures (base64) of downloaded files against the public key (base64). In
    /// strict mode it offers only items that carry a signature.
    /// </summary>
    public class Ed25519Checker : ISignatureVerifier
    {
        private readonly string _publicKey;

        public Ed25519Checker(SecurityMode mode, string publicKey)
        {
            SecurityMode = mode;
            _publicKey = publicKey;
        }

        public SecurityMode SecurityMode { get; }

        public bool IsAccepted(AppCastItem item) =>
            SecurityMode != SecurityMode.Strict || !string.IsNullOrEmpty(item.DownloadSignature);

        /// <summary>
        /// Unsafe mode checks nothing; a missing signature passes only in UseIfPossible mode; a
        /// signature or key that is no base64 of the right length, or a file that can't be read, fails.
        /// </summary>
        public bool VerifySignatureOfFile(string? signature, string path)
        {
            if (SecurityMode == SecurityMode.Unsafe) return true;
            if (string.IsNullOrEmpty(signature)) return SecurityMode == SecurityMode.UseIfPossible;
            try
            {
                var signer = new Ed25519Signer();
                signer.Init(false, new Ed25519PublicKeyParameters(Convert.FromBase64String(_publicKey)));
                byte[] data = File.ReadAllBytes(path);
                signer.BlockUpdate(data, 0, data.Length);
                return signer.VerifySignature(Convert.FromBase64String(signature));
            }
            catch (Exception e) when (e is FormatException or ArgumentException or IOException or UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}

namespace NetSparkleUpdater.Downloaders
{
    public class WebRequestAppCastDataDownloader : IAppCastDataDownloader
    {
        protected virtual HttpClient CreateHttpClient(HttpClientHandler handler) => new(handler);

        public async Task<string> DownloadAndGetAppCastDataAsync(string url)
        {
            using var client = CreateHttpClient(new HttpClientHandler());
            return await client.GetStringAsync(url);
        }
    }
}

namespace NetSparkleUpdater.AppCastHandlers
{
    public class XMLAppCastGenerator
    {
        private static readonly XNamespace Sparkle = "http://www.andymatuschak.org/xml-namespaces/sparkle";

        /// <summary>Reads the items of an RSS appcast; an empty text gives an empty appcast.</summary>
        public Task<AppCast> DeserializeAppCastAsync(string data)
        {
            var appCast = new AppCast();
            if (string.IsNullOrWhiteSpace(data)) return Task.FromResult(appCast);
            foreach (var item in XDocument.Parse(data).Descendants("item"))
            {
                var enclosure = item.Element("enclosure");
                appCast.Items.Add(new AppCastItem
                {
                    Title = item.Element("title")?.Value,
                    Version = (string?)enclosure?.Attribute(Sparkle + "version") ?? item.Element(Sparkle + "version")?.Value,
                    DownloadLink = (string?)enclosure?.Attribute("url"),
                    DownloadSignature = (string?)enclosure?.Attribute(Sparkle + "signature"),
                    ReleaseNotesLink = item.Element(Sparkle + "releaseNotesLink")?.Value,
                });
            }
            return Task.FromResult(appCast);
        }
    }
}
