using Avalonia.Controls;
using Avalonia.Platform.Storage;
using TelbeVo.Classes;
using TelbeVo.Exceptions;
using TelbeVo.Helpers;
using TelbeVo.ViewModelsProxies;
using TelbeVo.Properties;
using NLog;
using NetSparkleUpdater.Events;

namespace TelbeVo.DialogsAndWindows;

/// <summary>
/// Window offering an application update together with its release notes
/// </summary>
public partial class AppUpdateDialog : DragableWindow
{
    public AppUpdateDialog()
    {
        // Loads the XAML; bindings resolve at runtime, so LoadedCommand only runs if the
        // DataContext is set before Loaded fires.
        InitializeComponent();
    }
}
