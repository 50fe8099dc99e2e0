namespace TelbeVo.DialogsAndWindows;

/// <summary>
/// Organises devices into systems: the systems on the left, the devices of the selected one on the
/// right; selected devices move to the system whose arrow is pressed.
/// </summary>
public partial class OrganiseDevicesDialog : DragableWindow
{
    public OrganiseDevicesDialog()
    {
        InitializeComponent();
    }
}
