using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace TelbeVo.Controls.Common
{
    /// <summary>
    /// A standardized device context menu for the Milan Controller application.
    /// </summary>
    public partial class DeviceContextMenu : NavigliMenu
    {
        #region Public Bindable Avalonia Properties

        /// <summary>
        /// Provides a command parameter for general commands.
        /// </summary>
        public static readonly StyledProperty<object?> CommandParameterProperty;

        /// <summary>
        /// Provides a command parameter for the CopyConnections and PasteConnections commands.
        /// </summary>
        public static readonly StyledProperty<object?> CopyPasteConnectionsParameterProperty;

        /// <summary>
        /// Controls the display/hide state of the Identify menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsIdentifyDisplayedProperty;

        /// <summary>
        /// Controls the enabled/disabled state of the Identify menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsIdentifyEnabledProperty;

        /// <summary>
        /// Contains the command bound to the Identify menu item.
        /// </summary>
        public static readonly StyledProperty<ICommand?> IdentifyCommandProperty;
        
        /// <summary>
        /// Controls the display/hide state of the Firmware Upgrade menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsFirmwareUpgradeDisplayedProperty;

        /// <summary>
        /// Controls the enabled/disabled state of the Firmware Upgrade menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsFirmwareUpgradeEnabledProperty;
        
        /// <summary>
        /// Determines if the current device supports firmware upgrade. This specifically controls the menu item's css class, and thus the styling of the text.
        /// </summary>
        public static readonly StyledProperty<bool> IsFirmwareUpgradeSupportedProperty;
        
        /// <summary>
        /// Contains the command bound to the Firmware Upgrade menu item.
        /// </summary>
        public static readonly StyledProperty<ICommand?> FirmwareUpgradeCommandProperty;

        /// <summary>
        /// Controls the display/hide state of the Reset Configuration menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsResetConfigurationDisplayedProperty;

        /// <summary>
        /// Controls the enabled/disabled state of the Reset Configuration menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsResetConfigurationEnabledProperty;

        /// <summary>
        /// Contains the command bound to the Reset Configuration menu item.
        /// </summary>
        public static readonly StyledProperty<ICommand?> ResetConfigurationCommandProperty;

        /// <summary>
        /// Controls the display/hide state of the Unload Entity menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsUnloadEntityDisplayedProperty;
        
        /// <summary>
        /// Determines if the device firmware mismatch. This is when the currently-online device being configured is different than the device where the configuration was 
        /// read from and thus could create compatibility issues.
        /// </summary>
        public static readonly StyledProperty<bool> IsFirmwareUpdateDevicesMismatchProperty;

        /// <summary>
        /// Contains the command bound to the UnloadEntity menu item.
        /// </summary>
        public static readonly StyledProperty<ICommand?> UnloadEntityCommandProperty;

        /// <summary>
        /// Controls the display/hide state of the CopyConnections menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsCopyConnectionsDisplayedProperty;

        /// <summary>
        /// Controls the enabled/disabled state of the CopyConnections menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsCopyConnectionsEnabledProperty;

        /// <summary>
        /// Contains the command bound to the CopyConnections menu item.
        /// </summary>
        public static readonly StyledProperty<ICommand?> CopyConnectionsCommandProperty;

        /// <summary>
        /// Controls the display/hide state of the PasteConnections menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsPasteConnectionsDisplayedProperty;

        /// <summary>
        ///  Controls the enabled/disabled state of the PasteConnections menu item.
        /// </summary>
        public static readonly StyledProperty<bool> IsPasteConnectionsEnabledProperty;

        /// <summary>
        /// Controls the tooltip text of the PasteConnections menu item.
        /// </summary>
        public static readonly StyledProperty<string?> PasteConnectionsToolTipProperty;

        /// <summary>
        /// Contains the command bound to the PasteConnections menu item.
        /// </summary>
        public static readonly StyledProperty<ICommand?> PasteConnectionsCommandProperty;

        #endregion Public Bindable Avalonia Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets the command parameter for general commands.
        /// </summary>
        public object? CommandParameter
        {
            // CommandParameter is shared by Identify, Firmware Upgrade, Reset Configuration and
            // Unload Entity. Changing it affects all four items.
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Gets or sets the command parameter for the CopyConnections and PasteConnections commands.
        /// </summary>
        public object? CopyPasteConnectionsParameter
        {
            // Copy and Paste receive this value rather than CommandParameter. Both items get the
            // same object.
            get => GetValue(CopyPasteConnectionsParameterProperty);
            set => SetValue(CopyPasteConnectionsParameterProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the Identify menu item is displayed.
        /// </summary>
        public bool IsIdentifyDisplayed
        {
            get => GetValue(IsIdentifyDisplayedProperty);
            set => SetValue(IsIdentifyDisplayedProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the Identify menu item is enabled.
        /// </summary>
        public bool IsIdentifyEnabled
        {
            get => GetValue(IsIdentifyEnabledProperty);
            set => SetValue(IsIdentifyEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the command bound to the Identify menu item.
        /// </summary>
        public ICommand? IdentifyCommand
        {
            get => GetValue(IdentifyCommandProperty);
            set => SetValue(IdentifyCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the Firmware Upgrade menu item is displayed.
        /// </summary>
        public bool IsFirmwareUpgradeDisplayed
        {
            get => GetValue(IsFirmwareUpgradeDisplayedProperty);
            set => SetValue(IsFirmwareUpgradeDisplayedProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the Firmware Upgrade menu item is enabled.
        /// </summary>
        public bool IsFirmwareUpgradeEnabled
        {
            get => GetValue(IsFirmwareUpgradeEnabledProperty);
            set => SetValue(IsFirmwareUpgradeEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the current device supports firmware upgrade.
        /// </summary>
        public bool IsFirmwareUpgradeSupported
        {
            // The XAML binds the negation of this value to the isNotSupported class. True gives
            // the normal upgrade header; false gives the "disabled" header text. It does not
            // change IsEnabled, which is controlled separately.
            get => GetValue(IsFirmwareUpgradeSupportedProperty);
            set => SetValue(IsFirmwareUpgradeSupportedProperty, value);
        }

        /// <summary>
        /// Gets or sets the command bound to the Firmware Upgrade menu item.
        /// </summary>
        public ICommand? FirmwareUpgradeCommand
        {
            get => GetValue(FirmwareUpgradeCommandProperty);
            set => SetValue(FirmwareUpgradeCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the Reset Configuration menu item is displayed.
        /// </summary>
        public bool IsResetConfigurationDisplayed
        {
            get => GetValue(IsResetConfigurationDisplayedProperty);
            set => SetValue(IsResetConfigurationDisplayedProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the Reset Configuration menu item is enabled.
        /// </summary>
        public bool IsResetConfigurationEnabled
        {
            get => GetValue(IsResetConfigurationEnabledProperty);
            set => SetValue(IsResetConfigurationEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the command bound to the Reset Configuration menu item.
        /// </summary>
        public ICommand? ResetConfigurationCommand
        {
            get => GetValue(ResetConfigurationCommandProperty);
            set => SetValue(ResetConfigurationCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the Unload Entity menu item is displayed.
        /// </summary>
        public bool IsUnloadEntityDisplayed
        {
            get => GetValue(IsUnloadEntityDisplayedProperty);
            set => SetValue(IsUnloadEntityDisplayedProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the online device differs from the device the configuration was read from.
        /// </summary>
        public bool IsFirmwareUpdateDevicesMismatch
        {
            // When true, the upgrade item's header switches to the mismatch text. If the
            // isNotSupported class is also applied, the mismatch style is declared later in the
            // same Styles collection, so its Header setter takes precedence.
            get => GetValue(IsFirmwareUpdateDevicesMismatchProperty);
            set => SetValue(IsFirmwareUpdateDevicesMismatchProperty, value);
        }

        /// <summary>
        /// Gets or sets the command bound to the UnloadEntity menu item.
        /// </summary>
        public ICommand? UnloadEntityCommand
        {
            get => GetValue(UnloadEntityCommandProperty);
            set => SetValue(UnloadEntityCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the CopyConnections menu item is displayed.
        /// </summary>
        public bool IsCopyConnectionsDisplayed
        {
            get => GetValue(IsCopyConnectionsDisplayedProperty);
            set => SetValue(IsCopyConnectionsDisplayedProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the CopyConnections menu item is enabled.
        /// </summary>
        public bool IsCopyConnectionsEnabled
        {
            get => GetValue(IsCopyConnectionsEnabledProperty);
            set => SetValue(IsCopyConnectionsEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the command bound to the CopyConnections menu item.
        /// </summary>
        public ICommand? CopyConnectionsCommand
        {
            get => GetValue(CopyConnectionsCommandProperty);
            set => SetValue(CopyConnectionsCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the PasteConnections menu item is displayed.
        /// </summary>
        public bool IsPasteConnectionsDisplayed
        {
            get => GetValue(IsPasteConnectionsDisplayedProperty);
            set => SetValue(IsPasteConnectionsDisplayedProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the PasteConnections menu item is enabled.
        /// </summary>
        public bool IsPasteConnectionsEnabled
        {
            get => GetValue(IsPasteConnectionsEnabledProperty);
            set => SetValue(IsPasteConnectionsEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the tooltip text of the PasteConnections menu item.
        /// </summary>
        public string? PasteConnectionsToolTip
        {
            // The tooltip is shown even while the paste item is disabled.
            get => GetValue(PasteConnectionsToolTipProperty);
            set => SetValue(PasteConnectionsToolTipProperty, value);
        }

        /// <summary>
        /// Gets or sets the command bound to the PasteConnections menu item.
        /// </summary>
        public ICommand? PasteConnectionsCommand
        {
            get => GetValue(PasteConnectionsCommandProperty);
            set => SetValue(PasteConnectionsCommandProperty, value);
        }

        #endregion Public Properties

        /// <summary>
        /// All bindable properties are registered here rather than in field initializers. The
        /// fields are readonly and must be assigned before the XAML in InitializeComponent binds to
        /// them. The default values given here are what a host gets when it sets nothing.
        /// </summary>
        static DeviceContextMenu()
        {
            // Both parameters default to null. Identify, Firmware Upgrade, Reset Configuration and
            // Unload Entity all receive CommandParameter. Copy and Paste share
            // CopyPasteConnectionsParameter instead, so a host can give the connection commands a
            // different argument from the device commands.
            CommandParameterProperty = AvaloniaProperty.Register<DeviceContextMenu, object?>(nameof(CommandParameter));
            CopyPasteConnectionsParameterProperty = AvaloniaProperty.Register<DeviceContextMenu, object?>(nameof(CopyPasteConnectionsParameter));

            // Identify is the only item displayed by default. Every other item starts hidden and
            // must be switched on by the host.
            IsIdentifyDisplayedProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsIdentifyDisplayed), true);
            IsIdentifyEnabledProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsIdentifyEnabled), true);
            IdentifyCommandProperty = AvaloniaProperty.Register<DeviceContextMenu, ICommand?>(nameof(IdentifyCommand));

            // Firmware Upgrade defaults to hidden and disabled. Unlike the other items, showing it
            // is not enough; IsFirmwareUpgradeEnabled must also be set to true before it can be
            // clicked.
            IsFirmwareUpgradeDisplayedProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsFirmwareUpgradeDisplayed), false);
            IsFirmwareUpgradeEnabledProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsFirmwareUpgradeEnabled), false);
            // The default of false means the XAML applies the isNotSupported class unless the host
            // sets this to true. An upgrade item that is shown with no further setup therefore
            // carries the "disabled" header text.
            IsFirmwareUpgradeSupportedProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsFirmwareUpgradeSupported), false);
            FirmwareUpgradeCommandProperty = AvaloniaProperty.Register<DeviceContextMenu, ICommand?>(nameof(FirmwareUpgradeCommand));

            IsResetConfigurationDisplayedProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsResetConfigurationDisplayed), false);
            // Reset Configuration is enabled by default, so displaying it is enough to make it
            // usable.
            IsResetConfigurationEnabledProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsResetConfigurationEnabled), true);
            ResetConfigurationCommandProperty = AvaloniaProperty.Register<DeviceContextMenu, ICommand?>(nameof(ResetConfigurationCommand));

            // Unload Entity has no matching enabled property. Its XAML item binds only visibility,
            // command and parameter, so nothing in this control disables it.
            IsUnloadEntityDisplayedProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsUnloadEntityDisplayed), false);
            // This flag belongs to the Firmware Upgrade item, not to Unload Entity, even though it
            // is registered in this group. It toggles the isFirmwareUpdateDevicesMismatch class on
            // MenuItem_Upgrade.
            IsFirmwareUpdateDevicesMismatchProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsFirmwareUpdateDevicesMismatch), false);
            UnloadEntityCommandProperty = AvaloniaProperty.Register<DeviceContextMenu, ICommand?>(nameof(UnloadEntityCommand));

            // Copy Connections is hidden by default but enabled. Once it is displayed it is
            // clickable without further setup.
            IsCopyConnectionsDisplayedProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsCopyConnectionsDisplayed), false);
            IsCopyConnectionsEnabledProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsCopyConnectionsEnabled), true);
            CopyConnectionsCommandProperty = AvaloniaProperty.Register<DeviceContextMenu, ICommand?>(nameof(CopyConnectionsCommand));

            // Paste Connections follows the same pattern: hidden by default and enabled.
            IsPasteConnectionsDisplayedProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsPasteConnectionsDisplayed), false);
            IsPasteConnectionsEnabledProperty = AvaloniaProperty.Register<DeviceContextMenu, bool>(nameof(IsPasteConnectionsEnabled), true);
            // The tooltip defaults to null. The XAML sets ToolTip.ShowOnDisabled, so this text
            // still appears when the item is disabled. That makes it the place to explain why
            // pasting is unavailable.
            PasteConnectionsToolTipProperty = AvaloniaProperty.Register<DeviceContextMenu, string?>(nameof(PasteConnectionsToolTip));
            PasteConnectionsCommandProperty = AvaloniaProperty.Register<DeviceContextMenu, ICommand?>(nameof(PasteConnectionsCommand));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceContextMenu"/> class.
        /// </summary>
        public DeviceContextMenu()
        {
            // This loads the XAML. Each item binds through #thisControl, the x:Name on the root,
            // so all bindings resolve against this instance's properties rather than the
            // DataContext.
            this.InitializeComponent();
        }
    }
}
