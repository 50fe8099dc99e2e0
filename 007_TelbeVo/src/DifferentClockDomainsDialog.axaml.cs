using TelbeVo.DialogsAndWindows;

namespace TelbeVo;

public partial class DifferentClockDomainsDialog : DragableWindow
{
    public DifferentClockDomainsDialog()
    {
        // Loads the XAML markup; bindings are uncompiled, so commands resolve from the DataContext
        // at runtime.
        InitializeComponent();
    }
}
