using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(Tests.TelbeVoViews.TestAppBuilder))]

namespace Tests.TelbeVoViews;

/// <summary>
/// The headless view tests run in the program's own application (App.axaml: the Fluent theme and
/// the application resources). Without a desktop lifetime it starts none of the program's services.
/// </summary>
public static class TestAppBuilder
{
    static TestAppBuilder() => Avalonia.Controls.Window.WindowOpenedEvent.AddClassHandler<Avalonia.Controls.Window>((window, _) =>
    {
        lock (Jobs.ProgramChain.ShownWindows)
            Jobs.ProgramChain.ShownWindows.Add(window);
    });

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<global::TelbeVo.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
