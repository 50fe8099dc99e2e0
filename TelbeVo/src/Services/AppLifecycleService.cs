using System.Diagnostics;
using Avalonia.Controls.ApplicationLifetimes;

namespace TelbeVo.Services;

public class AppLifecycleService : ViewModels.Services.Interfaces.IAppLifecycleService

{

    public void Exit()

    {

        var lifetime = Avalonia.Application.Current!.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;

        lifetime?.TryShutdown();

    }



    /// <summary>
    /// Starts a new copy of this program with the same arguments, then shuts this one down. Does
    /// nothing outside the classic desktop lifetime.
    /// </summary>
    public void Restart()

    {

        var currentLifetime = Avalonia.Application.Current!.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;

        if (currentLifetime == null)

            return;

        var currentExecutablePath = Environment.ProcessPath;

        string[] args = currentLifetime.Args ?? Array.Empty<string>();

        // Run by the dotnet host (no native launcher), the new copy is the host given the program's dll first.
        if (Path.GetFileNameWithoutExtension(currentExecutablePath) == "dotnet")
            args = [Environment.GetCommandLineArgs()[0], .. args];

        if (currentExecutablePath != null)

            Process.Start(currentExecutablePath, args);

        // Runs even when the executable path is unknown, so the app then exits without starting a
        // new copy.
        currentLifetime.Shutdown();

    }

}
