/*
 * An Avalonia control exposing one styled property that carries its section view model for binding
 * or styling.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using TelbeVo.Controls.Common;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing;

public partial class RoutingDevicesSection : UserControl
{
    /// <summary>
    /// No default value is passed at registration, so the property reads null until a binding or
    /// setter assigns it.
    /// </summary>
    public static readonly StyledProperty<IRoutingDevicesSectionViewModel> ViewModelProperty =
        AvaloniaProperty.Register<RoutingDevicesSection, IRoutingDevicesSectionViewModel>(
            nameof(ViewModel));
}
