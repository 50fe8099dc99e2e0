using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;

namespace TelbeVo;

public partial class App : Application
{
    public static new App Current => (App)Application.Current!;

    public IServiceProvider Services { get; private set; } = null!;

    public bool IsDebug { get; private set; }

    public Window? MainWindow => (ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;

    public IEnumerable<Window> AllWindows =>
        (ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Windows ?? Enumerable.Empty<Window>();

    public Uri BaseUri { get; } = new("avares://TelbeVo/");

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            IsDebug = desktop.Args?.Contains("--debug") ?? false;
            desktop.MainWindow = new Window { Title = "AVB/Milan network controller" };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
