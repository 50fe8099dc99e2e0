/*
 * Sets up the systems menu when the control initializes: it registers three converters as
 * resources, then gives the systems list a template that makes each item a menu button which runs
 * the selection command with that item and closes its flyout.
 */
using Avalonia.Controls;
using Avalonia.Controls.Converters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using TelbeVo.XamlUtils;

namespace TelbeVo.Controls.MainWindow;

public partial class AppMenuBar : UserControl, ICustomKeyboardNavigation
{
    protected override void OnInitialized()
    {
        base.OnInitialized();

        Resources["SystemNameConverter"] = new DeviceSystemNameConverter();
        Resources["IsGreaterThanZeroConverter"] = new IsGreaterThanZeroConverter();
        Resources["EnumToBoolConverter"] = new EnumToBoolConverter();

        if (xe_SystemsList != null)
            xe_SystemsList.ItemTemplate = CreateSystemItemTemplate();
    }

    private IDataTemplate CreateSystemItemTemplate() =>
        new FuncDataTemplate<object>((_, _) =>
        {
            var systemButton = new NavigliButton
            {
                HorizontalContentAlignment = HorizontalAlignment.Stretch
            };
            systemButton.Classes.Add("MenuItemButton");
            // Source is this control, so the command comes from its DataContext, not the item's.
            systemButton.Bind(Button.CommandProperty,
                new Binding("DataContext.SelectSystemCommand") { Source = this });
            // An empty binding passes the item itself as the parameter.
            systemButton.Bind(Button.CommandParameterProperty, new Binding());
            FlyoutBehaviors.SetCloseOnInvoke(systemButton, true);
            // The converter is looked up by the key registered in OnInitialized.
            systemButton.Bind(ContentControl.ContentProperty,
                new Binding { Converter = (IValueConverter?)this.FindResource("SystemNameConverter") });
            return systemButton;
        });
}
