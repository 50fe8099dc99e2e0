/*
 * Pairs a status bar user control with its XAML markup, and its constructor builds that
 * markup-defined content.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Threading;
using TelbeVo.Controls.Common;
using ViewModels.MainWindow;

namespace TelbeVo.Controls.MainWindow;

public partial class AppStatusBar : UserControl
{
    public AppStatusBar()
    {
        // Must run before any other code uses the control, because the markup's child elements
        // exist only after it loads them.
        InitializeComponent();
    }
}
