using System;
using Avalonia;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Tests.TelbeVoViews.TestAppBuilder))]

namespace Tests.TelbeVoViews;

/// <summary>
/// The application the headless view tests run in: the Fluent theme and the program's own
/// application resources (the dictionary that App.axaml merges), none of the program's start
/// (services, controller service, main window).
/// </summary>
public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Resources.MergedDictionaries.Add(new ResourceInclude(new Uri("avares://TelbeVo/"))
        {
            Source = new Uri("avares://TelbeVo/src/XamlUtils/AppResources.axaml"),
        });
    }
}

public static class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
