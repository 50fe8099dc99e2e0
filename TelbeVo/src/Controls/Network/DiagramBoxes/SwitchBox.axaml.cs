using TelbeVo.Controls.Common;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace TelbeVo.Controls.Network.DiagramBoxes;

/// <summary>
/// The StyledElement for rendering a switch
/// </summary>
public partial class SwitchBox : UserControl
{
    public SwitchBox()
    {
        // Loads the markup; selected, error and identify colours come from classes bound to
        // SwitchViewModel.
        InitializeComponent();
    }
}
