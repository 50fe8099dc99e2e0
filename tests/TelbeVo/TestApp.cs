using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Headless;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using TelbeVo.Controls.Common;

[assembly: AvaloniaTestApplication(typeof(Tests.TelbeVoViews.TestAppBuilder))]

namespace Tests.TelbeVoViews;

/// <summary>
/// The application the headless view tests run in: the Fluent theme, none of the program's start
/// (services, controller service, main window). The program has no application resources yet, so
/// this holds the two that the network views read and the plainest control theme for the section
/// container: the header over the content.
/// </summary>
public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Resources["DefaultFontFamily"] = FontFamily.Default;
        Resources["DefaultSectionHeaderButtonsSpacing"] = 8d;
        Resources[typeof(MainSectionContainer)] = new ControlTheme(typeof(MainSectionContainer))
        {
            Setters =
            {
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<MainSectionContainer>((container, scope) =>
                {
                    var header = new ContentPresenter
                    {
                        Name = "PART_MainSectionHeaderContainer",
                        [!ContentPresenter.ContentProperty] = container[!MainSectionContainer.HeaderProperty],
                    }.RegisterInNameScope(scope);
                    DockPanel.SetDock(header, Dock.Top);
                    var content = new ContentPresenter
                    {
                        Name = "PART_ContentPresenter",
                        [!ContentPresenter.ContentProperty] = container[!ContentControl.ContentProperty],
                    }.RegisterInNameScope(scope);
                    return new DockPanel { Children = { header, content } };
                })),
            },
        };
    }
}

public static class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
