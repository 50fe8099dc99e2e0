using Avalonia.Controls;
using Avalonia.Platform.Storage;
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
        // Loads the XAML, bound to AppUpdateDialogViewModel; LoadedCommand only runs if the
        // DataContext is set before Loaded fires.
        InitializeComponent();
    }
}
