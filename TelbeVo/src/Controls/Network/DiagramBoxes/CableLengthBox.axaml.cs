/*
 * Avalonia user control that exposes the cable-length measurement mode as a bindable direct
 * property backed by a private field; the constructor loads the control's markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using ViewModels.Network;

namespace TelbeVo.Controls.Network.DiagramBoxes;

public partial class CableLengthBox : UserControl
{
    /// <summary>
    /// A direct property reads and writes through the accessors below; one-way default binding lets
    /// source values flow in without being pushed back.
    /// </summary>
    public static readonly DirectProperty<CableLengthBox, NetworkDiagramMeasurementMode> CableLengthMeasurementModeProperty =
        AvaloniaProperty.RegisterDirect<CableLengthBox, NetworkDiagramMeasurementMode>(
            nameof(CableLengthMeasurementMode),
            x => x.CableLengthMeasurementMode,
            (x, v) => x.CableLengthMeasurementMode = v,
            default,
            BindingMode.OneWay);
    
    private NetworkDiagramMeasurementMode _measurementMode;

    public CableLengthBox()
    {
        InitializeComponent();
    }

    public NetworkDiagramMeasurementMode CableLengthMeasurementMode
    {
        get => _measurementMode;
        // SetAndRaise raises a change notification only when the new value differs from the stored
        // one.
        set => SetAndRaise(CableLengthMeasurementModeProperty, ref _measurementMode, value);
    }
}
