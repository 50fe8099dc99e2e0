using Avalonia.Controls;
using Avalonia.Input;

namespace TelbeVo.Controls.MainWindow;

public partial class AppMenuBar : UserControl, ICustomKeyboardNavigation
{
    /// <summary>
    /// Markup is built by InitializeComponent; bindings expect an AppMenuBarViewModel DataContext.
    /// </summary>
    public AppMenuBar()
    {
        InitializeComponent();
    }
}
