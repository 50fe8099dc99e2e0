/*
 * Exposes bindable values for a network-interface details panel: a header, a list of interfaces
 * with a selection, and IP address, MAC address and controller ID. Each value is a styled property
 * that a parent sets or binds, and the constructor makes the control itself the inner panel's data
 * context so the XAML reads these properties. Only the selection binds two-way by default.
 */
using Avalonia;
using Avalonia.Controls;
using Model.Controller;
using ViewModels.NetworkInterface;

namespace TelbeVo.Controls.Common;

public partial class InterfaceDetails : UserControl
{
    public static readonly StyledProperty<string> HeaderProperty = AvaloniaProperty
        .Register<InterfaceDetails, string>(nameof(Header), string.Empty);

    /// <summary>
    /// Has no default, so it stays null until a parent supplies a collection.
    /// </summary>
    public static readonly StyledProperty<System.Collections.ObjectModel.ObservableCollection<ObservableNetworkInterface>> AvailableInterfacesProperty =
        AvaloniaProperty.Register<InterfaceDetails, System.Collections.ObjectModel.ObservableCollection<ObservableNetworkInterface>>(nameof(AvailableInterfaces));
    /// <summary>
    /// Because this is two-way by default, a choice made inside the control writes back to the
    /// parent's bound property without the parent setting Mode=TwoWay.
    /// </summary>
    public static readonly StyledProperty<ObservableNetworkInterface> SelectedInterfaceProperty =
        AvaloniaProperty.Register<InterfaceDetails, ObservableNetworkInterface>(nameof(SelectedInterface), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    public static readonly StyledProperty<string> IpAddressProperty = AvaloniaProperty
        .Register<InterfaceDetails, string>(nameof(IpAddress), string.Empty);
    /// <summary>
    /// Has no explicit default. The XAML passes this value through DefaultValueConverter, which
    /// supplies the fallback text when no address is set, as while no interface is selected (null).
    /// </summary>
    public static readonly StyledProperty<MacAddress?> MacAddressProperty = AvaloniaProperty
        .Register<InterfaceDetails, MacAddress?>(nameof(MacAddress));
    public static readonly StyledProperty<string> ControllerIdProperty = AvaloniaProperty
        .Register<InterfaceDetails, string>(nameof(ControllerId), string.Empty);

    public string Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public System.Collections.ObjectModel.ObservableCollection<ObservableNetworkInterface> AvailableInterfaces
    {
        get => GetValue(AvailableInterfacesProperty);
        set => SetValue(AvailableInterfacesProperty, value);
    }

    public ObservableNetworkInterface SelectedInterface
    {
        get => GetValue(SelectedInterfaceProperty);
        set => SetValue(SelectedInterfaceProperty, value);
    }

    public string IpAddress
    {
        get => GetValue(IpAddressProperty);
        set => SetValue(IpAddressProperty, value);
    }

    public MacAddress? MacAddress
    {
        get => GetValue(MacAddressProperty);
        set => SetValue(MacAddressProperty, value);
    }

    public string ControllerId
    {
        get => GetValue(ControllerIdProperty);
        set => SetValue(ControllerIdProperty, value);
    }

    public InterfaceDetails()
    {
        // This must run first, because it loads the XAML that creates DetailsPanel.
        InitializeComponent(true);
        // Only the inner panel gets the control as its data context. The control's own DataContext
        // stays inherited, so bindings a parent sets on these properties still resolve against the
        // parent's view model.
        DetailsPanel.DataContext = this;
    }
}
