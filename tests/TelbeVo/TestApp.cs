using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Tests.TelbeVoViews.TestAppBuilder))]

namespace Tests.TelbeVoViews;

/// <summary>
/// The application the headless view tests run in: the Fluent theme only, none of the program's
/// start (services, controller service, main window).
/// </summary>
public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());
}

public static class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
