/*
 * Builds two table-cell controls in code, both bound to the row's data context: an SVG
 * certification icon and a configuration drop-down wrapped in a panel. The icon's style classes
 * follow the row's MilanCompliance value. The selector reads the view model of the control named
 * "thisControl" through this control's name scope. It passes the enclosing
 * DataTableCellsPresenter's data context as its command parameter.
 */
using Avalonia.Controls;
using TelbeVo.Controls.Common;
using System;
using Avalonia.Controls.Documents;
using TelbeVo.Common;
using TelbeVo.Avalonia;
using Avalonia.Interactivity;
using TelbeVo.ViewModels.Common;
using TelbeVo.ViewModels.Devices;
using TelbeVo.ViewModels.Main;
using TelbeVo.Context;
using Avalonia.Controls.Primitives;
using TelbeVo.ViewModels.Simulator;
using Avalonia.Collections;
using Avalonia.Threading;
using ViewModels;
using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using TelbeVo.Controls.Common.DataTable;
using Model;
using SvgIcon = TelbeVo.Controls.Common.Svg;

namespace TelbeVo.Controls.Devices
{
    public partial class DevicesMainTab : UserControl
    {
        private Control BuildCertificationIcon()
        {
            var icon = new SvgIcon(new Uri("avares://TelbeVo/"))
            {
                Name = "Svg_CertificationIcon",
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(12, 0, 12, 0)
            };

            // Each class is switched by passing MilanCompliance through the IsEqualEnumConverter
            // resource with its own enum value as parameter, so styles can target Compliant and
            // Certified separately.
            icon.BindClass("isMilan", new Binding("MilanCompliance")
            {
                Converter = (IValueConverter)this.FindResource("IsEqualEnumConverter"),
                ConverterParameter = MilanCompliance.Compliant
            }, null);

            icon.BindClass("isMilanCertified", new Binding("MilanCompliance")
            {
                Converter = (IValueConverter)this.FindResource("IsEqualEnumConverter"),
                ConverterParameter = MilanCompliance.Certified
            }, null);

            return icon;
        }

        private Control BuildConfigurationSelector()
        {
            // Captured here so the ElementName bindings below resolve "thisControl" in this
            // control's scope, wherever the built cell ends up in the tree; Binding.NameScope
            // takes a WeakReference.
            var rootScope = new WeakReference<INameScope>(NameScope.GetNameScope(this)!);

            var panel = new Panel();

            var enableBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)this.FindResource("EnableConfigConverter")
            };
            // Enablement combines three inputs in this order for EnableConfigConverter: the view
            // model's IsConfigurationEditable, the row item itself, and
            // PendingConfigurationChanges.
            enableBinding.Bindings.Add(new Binding("DataContext.IsConfigurationEditable")
            {
                ElementName = "thisControl",
                NameScope = rootScope
            });
            // A path-less binding yields the row's own data context as the converter's middle
            // value.
            enableBinding.Bindings.Add(new Binding());
            enableBinding.Bindings.Add(new Binding("DataContext.PendingConfigurationChanges")
            {
                ElementName = "thisControl",
                NameScope = rootScope
            });
            panel.Bind(InputElement.IsEnabledProperty, enableBinding);

            var dropDown = new NavigliDropDown();
            panel.Children.Add(dropDown);

            dropDown.Bind(ItemsControl.ItemsSourceProperty, new Binding("Configurations"));
            dropDown.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("CurrentConfiguration"));
            // Visibility comes from CollectionCountOverConverter on Configurations with parameter
            // "1".
            dropDown.Bind(Visual.IsVisibleProperty, new Binding("Configurations")
            {
                Converter = (IValueConverter)this.FindResource("CollectionCountOverConverter"),
                ConverterParameter = "1"
            });
            dropDown.Classes.Add("Level3");
            dropDown.Classes.Add("DropDownSelectionTint");
            dropDown.VerticalAlignment = VerticalAlignment.Center;
            dropDown.Margin = new Thickness(12, 0, 12, 0);
            // The leading "!" negates IsBusy, so the drop-down is disabled while the controller is
            // busy, independently of the panel's enablement.
            dropDown.Bind(InputElement.IsEnabledProperty, new Binding("!DataContext.Controller.IsBusy")
            {
                ElementName = "thisControl",
                NameScope = rootScope
            });
            dropDown.Bind(NavigliDropDown.CommandProperty, new Binding("DataContext.SelectConfigurationCommand")
            {
                ElementName = "thisControl",
                NameScope = rootScope
            });
            // Resolved by walking up to the nearest DataTableCellsPresenter, so the command
            // receives that presenter's data context rather than this cell's binding source.
            dropDown.Bind(NavigliDropDown.CommandParameterProperty, new Binding("DataContext")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(DataTableCellsPresenter)
                }
            });
            dropDown.SupressSelectionChangedEventWhenCommandInvoked = true;

            // The panel is returned so its enable binding wraps the drop-down.
            return panel;
        }
    }
}
