/*
 * Avalonia user control with no logic beyond its markup.
 */
using Avalonia.Controls;

namespace TelbeVo.Controls.Overview;

public partial class OverviewMainTab : UserControl
{
    public OverviewMainTab()
    {
        // Builds the visual tree declared in the paired AXAML file.
        InitializeComponent();
    }
}
