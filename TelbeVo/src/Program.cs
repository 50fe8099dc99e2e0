using System;
using Avalonia;
using Sentry;

namespace TelbeVo;

class Program
{
    /// <summary>
    /// Initialization code. Don't use any Avalonia, third-party APIs or any
    /// SynchronizationContext-reliant code before AppMain is called: things aren't initialized
    /// yet and stuff might break.
    /// </summary>
    /// <param name="args">The arguments.</param>
#pragma warning disable CA1506
    [STAThread]
    static void Main(string[] args)
    {
        // Reporting is initialised before Avalonia starts so that failures during start-up are
        // captured too. Global mode keeps one shared scope for the whole process.
        SentrySdk.Init(options =>
        {
            options.Dsn = "https://00000000000000000000000000000000@o0.ingest.sentry.io/0";
            options.Debug = true;
            options.AutoSessionTracking = true;
            options.IsGlobalModeEnabled = true;
            // A rate of 1.0 samples every transaction.
            options.TracesSampleRate = 1.0;
        });

        // Blocks until the desktop lifetime ends, which happens when the main window closes.
        BuildAvaloniaApp()
            .StartWithClassicDesktopLifetime(args);
    }
#pragma warning restore CA1506

    /// <summary>
    /// Avalonia configuration, don't remove; also used by visual designer.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .LogToTrace();
}
