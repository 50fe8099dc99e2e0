using TelbeVo.DialogsAndWindows;

namespace TelbeVo;

public partial class DifferentClockDomainsDialog : DragableWindow
{
    public DifferentClockDomainsDialog()
    {
        // Loads the XAML markup; its bindings are compiled against DifferentClockDomainsDialogViewModel.
        InitializeComponent();
    }
}
