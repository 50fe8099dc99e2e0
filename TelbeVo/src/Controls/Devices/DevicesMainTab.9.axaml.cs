/*
 * Builds a LeaderButton for a devices list entry by hand and wires its properties to data through
 * compiled bindings. The button's own values, such as leader state, lock state and selectable
 * clock sources, come from its data context, which is the list entry. The commands, the enabled
 * state and one input of the group value come from the DevicesMainTabViewModel on the element
 * named "thisControl". Every binding follows the same order: build the extension, set the
 * context's target property, call ProvideValue, clear the target property, then attach the result.
 * A second factory returns a plain ClockDomainNameConverter instance.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using CompiledAvaloniaXaml;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using System;
using System.ComponentModel;
using ViewModels.Devices;

namespace TelbeVo.Controls.Devices {
    public partial class DevicesMainTab : UserControl {
        private partial class XamlClosure_22 {
            /// <summary>
            /// The ref parameters hand the created context, button, clock-source extension and
            /// group MultiBinding back to the caller. The root is returned only after EndInit, with
            /// status set to 0.
            /// </summary>
            private static object BuildLeaderButton(ref int unused, ref int status, ref int reserved, ref XamlIlContext.Context<DevicesMainTab> context, ref LeaderButton leaderButton, ref CompiledBindingExtension clockSourcesBinding, ref MultiBinding groupBinding, IServiceProvider serviceProvider) {
                // Every later ProvideValue call and resource lookup reads the name scope and the
                // parent stack from this context, so it must be created first.
                context = CreateContext(serviceProvider);
                context.IntermediateRoot = new LeaderButton();
                object root = context.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                leaderButton = (LeaderButton)root;
                // Pushing the button makes it the current parent while markup extensions resolve.
                // The final PopParent before EndInit balances this push.
                context.PushParent(leaderButton);
                LeaderButton button = leaderButton;
                button.HorizontalAlignment = HorizontalAlignment.Left;
                button.VerticalAlignment = VerticalAlignment.Center;

                // A path with no element name is resolved against the button's own DataContext, so
                // this value follows the list entry.
                CompiledBindingExtension canBeLeaderExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder().Property(XamlIlHelpers.ftv(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = LeaderButton.CanBeALeaderForSelectedFrequencyProperty;
                CompiledBinding canBeLeaderBinding = canBeLeaderExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                button.Bind(LeaderButton.CanBeALeaderForSelectedFrequencyProperty, canBeLeaderBinding);

                // This is a two-step path through the entry's properties. Each step uses an
                // INotifyPropertyChanged accessor, so a change at either level updates
                // LeaderState.
                CompiledBindingExtension leaderStateExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder().Property(XamlIlHelpers.dwm(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Property(XamlIlHelpers.fdq(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = LeaderButton.LeaderStateProperty;
                CompiledBinding leaderStateBinding = leaderStateExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                button.Bind(LeaderButton.LeaderStateProperty, leaderStateBinding);

                CompiledBindingExtension lockedExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder().Property(XamlIlHelpers.dwm(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Property(XamlIlHelpers.deh(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = LeaderButton.IsLockedToMediaStreamProperty;
                CompiledBinding lockedBinding = lockedExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                button.Bind(LeaderButton.IsLockedToMediaStreamProperty, lockedBinding);

                // Commands resolve through the element named "thisControl" and its DataContext,
                // cast to DevicesMainTabViewModel. The command therefore belongs to the tab's view
                // model, not to the entry.
                CompiledBindingExtension commandExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "thisControl").Property(Avalonia.StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).TypeCast<DevicesMainTabViewModel>().Property(XamlIlHelpers.ghy(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = LeaderButton.CommandProperty;
                CompiledBinding commandBinding = commandExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                button.Bind(LeaderButton.CommandProperty, commandBinding);

                // An extension with no path binds to the DataContext itself, so the whole list
                // entry becomes the command parameter.
                CompiledBindingExtension commandParameterExtension = new CompiledBindingExtension();
                context.ProvideTargetProperty = LeaderButton.CommandParameterProperty;
                CompiledBinding commandParameterBinding = commandParameterExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The parameter binding goes through a setter helper instead of button.Bind,
                // unlike the other properties.
                XamlDynamicSetters.gng(button, commandParameterBinding);

                CompiledBindingExtension flyoutCommandExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "thisControl").Property(Avalonia.StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).TypeCast<DevicesMainTabViewModel>().Property(XamlIlHelpers.ftw(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = LeaderButton.FlyoutCommandProperty;
                CompiledBinding flyoutCommandBinding = flyoutCommandExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                button.Bind(LeaderButton.FlyoutCommandProperty, flyoutCommandBinding);

                CompiledBindingExtension clockSourcesExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder().Property(XamlIlHelpers.fnv(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Property(XamlIlHelpers.dgp(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                // The extension is handed back through the ref parameter before its converter is
                // set.
                clockSourcesBinding = clockSourcesExtension;
                // The extension is the current parent while the static resource resolves.
                // PopParent then returns the stack to the button.
                context.PushParent(clockSourcesBinding);
                StaticResourceExtension clockSourcesConverterResource = new StaticResourceExtension("SelectableClockSourcesConverter");
                context.ProvideTargetProperty = XamlIlHelpers.ehj();
                object clockSourcesConverter = clockSourcesConverterResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The converter must be on the extension before ProvideValue builds the binding.
                // If it were set after that call, the converted value would not reach
                // SelectableClockSources.
                clockSourcesBinding.Converter = (IValueConverter)clockSourcesConverter;
                context.PopParent();
                context.ProvideTargetProperty = LeaderButton.SelectableClockSourcesProperty;
                CompiledBinding selectableClockSourcesBinding = clockSourcesExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                button.Bind(LeaderButton.SelectableClockSourcesProperty, selectableClockSourcesBinding);

                // Not() inverts the final boolean. If the view-model value at the end of this path
                // is true, IsEnabled becomes false, and false enables the button.
                CompiledBindingExtension isEnabledExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder().Not().ElementName(context.AvaloniaNameScope, "thisControl").Property(Avalonia.StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).TypeCast<DevicesMainTabViewModel>().Property(XamlIlHelpers.gbn(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Property(XamlIlHelpers.edl(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = InputElement.IsEnabledProperty;
                CompiledBinding isEnabledBinding = isEnabledExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                button.Bind(InputElement.IsEnabledProperty, isEnabledBinding);

                // The margin is 12 on the left and right and 0 on the top and bottom.
                button.Margin = new Avalonia.Thickness(12.0, 0.0, 12.0, 0.0);

                // The MultiBinding merges one value from the entry and one from the view model
                // into Group, using the ClockDomainNameConverter resource.
                MultiBinding groupMultiBinding = new MultiBinding();
                groupBinding = groupMultiBinding;
                context.PushParent(groupBinding);
                StaticResourceExtension domainNameConverterResource = new StaticResourceExtension("ClockDomainNameConverter");
                context.ProvideTargetProperty = XamlIlHelpers.ddt();
                object domainNameConverter = domainNameConverterResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The converter is set while the MultiBinding is the current parent, before any
                // child bindings are added.
                groupBinding.Converter = (IMultiValueConverter)domainNameConverter;

                CompiledBindingExtension domainNameExtension = new CompiledBindingExtension();
                domainNameExtension.Path = new CompiledBindingPathBuilder().Property(XamlIlHelpers.dwm(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Property(XamlIlHelpers.gea(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build();
                context.ProvideTargetProperty = XamlIlHelpers.ebx();
                CompiledBinding domainNameBinding = domainNameExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // Child bindings reach the converter in the order they are added. Index 0 is this
                // entry value.
                groupBinding.Bindings.Add(domainNameBinding);

                CompiledBindingExtension viewModelExtension = new CompiledBindingExtension();
                // Index 1 is a property of the tab's view model, reached through "thisControl"
                // like the commands are.
                viewModelExtension.Path = new CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "thisControl").Property(Avalonia.StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).TypeCast<DevicesMainTabViewModel>().Property(XamlIlHelpers.dir(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build();
                context.ProvideTargetProperty = XamlIlHelpers.ebx();
                CompiledBinding viewModelBinding = viewModelExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                groupBinding.Bindings.Add(viewModelBinding);
                // This pop matches the push of the MultiBinding. The next pop matches the push of
                // the button.
                context.PopParent();

                // Group is bound only after both child bindings and the converter are in place.
                button.Bind(LeaderButton.GroupProperty, groupMultiBinding);
                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                // Properties are set and bound between BeginInit and EndInit. Status is cleared
                // only after initialization ends.
                status = 0;
                return root;
            }

            /// <summary>
            /// Creates the context from the service provider, then returns a new
            /// ClockDomainNameConverter with no properties set.
            /// </summary>
            private static object CreateClockDomainNameConverter(ref int unused, ref int status, ref int reserved, ref XamlIlContext.Context<DevicesMainTab> context, IServiceProvider serviceProvider) {
                context = CreateContext(serviceProvider);
                ClockDomainNameConverter clockDomainNameConverter = new ClockDomainNameConverter();
                status = 0;
                return clockDomainNameConverter;
            }

            /// <summary>
            /// Runs once, before the class's factories are first used.
            /// </summary>
            static XamlClosure_22() => IsSerializableCodeXmlNamespaceForClrTypeNamespace();
        }
    }
}
