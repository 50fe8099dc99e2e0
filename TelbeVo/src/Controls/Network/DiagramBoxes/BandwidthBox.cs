/*
 * A diagram box control that shows its attached flyout on pointer press, only when its bound
 * bandwidth info has connection text.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using ViewModels.Network.Diagram;

namespace TelbeVo.Controls.Network.DiagramBoxes;

public partial class BandwidthBox : UserControl
{
    public BandwidthBox() : base()
    {
        this.InitializeComponent();
    }

    void OpenFlyout(object? sender, PointerPressedEventArgs e)
    {
        // A null ConnectionsInfoText gives a null length, so the comparison is false and no flyout
        // opens, as with empty text.
        if (sender is Control control && control.DataContext is IBandwidthInfo info && info.ConnectionsInfoText?.Length > 0)
            FlyoutBase.ShowAttachedFlyout(control);
    }
}
