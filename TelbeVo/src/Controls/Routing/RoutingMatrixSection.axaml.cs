/*
 * User control whose view model is given by a parent through a bindable styled property, while the
 * constructor loads its markup.
 */
using Avalonia;
using Avalonia.Controls;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing;

public partial class RoutingMatrixSection : UserControl
{
    public static readonly StyledProperty<IRoutingMatrixSectionViewModel> ViewModelProperty =
        AvaloniaProperty.Register<RoutingMatrixSection, IRoutingMatrixSectionViewModel>("ViewModel");

    public RoutingMatrixSection()
    {
        InitializeComponent();
    }

    public IRoutingMatrixSectionViewModel ViewModel
    {
        // Reads from the Avalonia property store, so a value set by a binding or style is returned
        // as well.
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }
}
