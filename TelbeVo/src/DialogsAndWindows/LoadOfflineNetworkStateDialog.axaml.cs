/*
 * Builds a dialog window, derived from DragableWindow, whose content is loaded from its paired
 * XAML markup when constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ViewModels.Import;

namespace TelbeVo.DialogsAndWindows;

public partial class LoadOfflineNetworkStateDialog : DragableWindow
{
    public LoadOfflineNetworkStateDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// AvaloniaXamlLoader.Load(this) fills this window with the controls declared in its XAML file.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
