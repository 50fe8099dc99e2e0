/*
 * Builds at runtime the objects for several parts of the ChannelRouting control's markup: a
 * listener cluster item wired to commands on the root element's data context, a Bezier connection
 * line coloured from a dynamic brush resource, a data template whose content is created later, and
 * three converter instances. Each builder makes a fresh context from the given service provider
 * and returns the new object. The element builders push the object onto the context's parent stack
 * while its bindings and resources are resolved, and pop it before returning. They also bracket
 * the work with BeginInit and EndInit. Two shared helpers build bindings that start at the element
 * named by RootElementName and set the context's target property while a binding is provided.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Converters;
using System;
using System.ComponentModel;
using XamlContext = CompiledAvaloniaXaml.XamlIlContext.Context<TelbeVo.Controls.ChannelBasedRouting.ChannelRouting>;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ChannelRouting : UserControl
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Bindings from CreateRootDataContextBinding start at the element with this name in
            /// the context's name scope, not at the bound item's own data context. This lets an
            /// item inside a template reach the root view model, but it needs an element with this
            /// name in that scope.
            /// </summary>
            private const string RootElementName = "xe_RootElement";

            /// <summary>
            /// The path has four steps in order: an optional negation, the named root element, its
            /// DataContext read as an Avalonia property, and finally the given property read
            /// through INotifyPropertyChanged. A change to either the root's data context or that
            /// property therefore updates the target.
            /// </summary>
            private static CompiledBindingExtension CreateRootDataContextBinding(XamlContext xamlIlContext, IPropertyInfo property, bool negate)
            {
                CompiledBindingPathBuilder builder = new CompiledBindingPathBuilder();
                // With negate true the boolean result is inverted. For example, a source value of
                // true sets the target to false. This is used for IsEnabled and
                // DisplayConnectionStatus below.
                if (negate)
                {
                    builder = builder.Not();
                }

                CompiledBindingPath path = builder
                    .ElementName(xamlIlContext.AvaloniaNameScope, RootElementName)
                    .Property((IPropertyInfo)StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build();
                return new CompiledBindingExtension(path);
            }

            /// <summary>
            /// ProvideTargetProperty is set only around ProvideValue so the extension knows which
            /// property it serves. Clearing it afterwards keeps a later extension on the same
            /// shared context from seeing a stale target.
            /// </summary>
            private static void BindToTarget(XamlContext xamlIlContext, AvaloniaObject target, AvaloniaProperty property, CompiledBindingExtension bindingExtension)
            {
                xamlIlContext.ProvideTargetProperty = property;
                CompiledBinding binding = bindingExtension.ProvideValue(xamlIlContext);
                xamlIlContext.ProvideTargetProperty = null;
                target.Bind(property, binding);
            }

            /// <summary>
            /// The ref parameters hand back the item, its event trigger and its command action.
            /// Most bindings go to commands and flags on the root data context, so every item talks
            /// to one shared view model.
            /// </summary>
            private static object BuildListenerClusterItem(ref int xamlIlFieldIntHintVariable, ref int xamlIlFieldIntHintIndex, ref int xamlIlFieldIntHintP, ref XamlContext xamlIlContext, ref ListenerClusterItem broadcastListener, ref EventTriggerBehavior pseudoClassesTrigger, ref InvokeCommandAction routingCommandAction, IServiceProvider xamlIlServiceProviderDoc)
            {
                xamlIlContext = CreateContext(xamlIlServiceProviderDoc);
                xamlIlContext.IntermediateRoot = new ListenerClusterItem();
                object root = xamlIlContext.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                broadcastListener = (ListenerClusterItem)root;
                xamlIlContext.PushParent(broadcastListener);
                ListenerClusterItem item = broadcastListener;

                // The item is enabled only when the bound root property is false, because negate
                // is true here.
                BindToTarget(xamlIlContext, item, InputElement.IsEnabledProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.gdi(), true));

                // This path has no element name, so it resolves against the item's own data
                // context and not the root's.
                BindToTarget(xamlIlContext, item, PortContainer.IsConnectedToHoveredProperty,
                    new CompiledBindingExtension(new CompiledBindingPathBuilder()
                        .Property(CompiledAvaloniaXaml.XamlIlHelpers.gcb(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                        .Build()));

                BindToTarget(xamlIlContext, item, ListenerClusterItem.RemoveConnectionCommandProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.gfb(), false));

                BindToTarget(xamlIlContext, item, ListenerClusterItem.NavigateToTalkerCommandProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.euw(), false));

                BindToTarget(xamlIlContext, item, ListenerClusterItem.ChangeClusterNameCommandProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.dgc(), false));

                BindToTarget(xamlIlContext, item, ListenerClusterItem.DisplayConnectionStatusProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.fod(), true));

                BindToTarget(xamlIlContext, item, ListenerClusterItem.CursorUpdateDelegateProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.fwc(), false));

                BindToTarget(xamlIlContext, item, ListenerClusterItem.DropCommandProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.eki(), false));

                // This wiring raises the root command from the binding below each time the item
                // raises PseudoClassesChanged. The command input first passes through the
                // converter found under the resource key.
                BehaviorCollection behaviors = Interaction.GetBehaviors(item);
                EventTriggerBehavior trigger = new EventTriggerBehavior();
                ((ISupportInitialize)trigger).BeginInit();
                pseudoClassesTrigger = trigger;
                // The trigger is pushed and then the action is pushed, so resource lookups made
                // while configuring the action walk action, trigger, item.
                xamlIlContext.PushParent(trigger);
                trigger.EventName = "PseudoClassesChanged";

                InvokeCommandAction commandAction = new InvokeCommandAction();
                ((ISupportInitialize)commandAction).BeginInit();
                routingCommandAction = commandAction;
                xamlIlContext.PushParent(commandAction);

                BindToTarget(xamlIlContext, commandAction, InvokeCommandActionBase.CommandProperty,
                    CreateRootDataContextBinding(xamlIlContext, CompiledAvaloniaXaml.XamlIlHelpers.fqr(), false));

                // A static resource is resolved once, here, against the parent stack, which is why
                // the action is still pushed at this point. The value does not follow later
                // changes to the resource.
                StaticResourceExtension converterResource = new StaticResourceExtension("PseudoClassesToRoutingCommandConverter");
                xamlIlContext.ProvideTargetProperty = InvokeCommandActionBase.InputConverterProperty;
                object inputConverter = converterResource.ProvideValue(xamlIlContext);
                xamlIlContext.ProvideTargetProperty = null;
                CompiledAvaloniaXaml.XamlDynamicSetters.gnr(commandAction, inputConverter);

                // Pops mirror the pushes in reverse order: action, trigger, item. Each object gets
                // EndInit before it is added to its owner, so it is attached already initialised.
                xamlIlContext.PopParent();
                ((ISupportInitialize)commandAction).EndInit();
                trigger.Actions.Add(commandAction);
                xamlIlContext.PopParent();
                ((ISupportInitialize)trigger).EndInit();
                behaviors.Add(trigger);
                xamlIlContext.PopParent();
                ((ISupportInitialize)root).EndInit();
                xamlIlFieldIntHintIndex = 0;
                return root;
            }

            /// <summary>
            /// The line is configured only with fixed values and theme brushes and has no bindings
            /// to data. The ref parameter returns it to the caller.
            /// </summary>
            private static object BuildConnectionLine(ref int xamlIlFieldIntHintVariable, ref int xamlIlFieldIntHintIndex, ref int xamlIlFieldIntHintP, ref XamlContext xamlIlContext, ref ConnectionLine portReceiver, IServiceProvider xamlIlServiceProviderDoc)
            {
                xamlIlContext = CreateContext(xamlIlServiceProviderDoc);
                xamlIlContext.IntermediateRoot = new ConnectionLine();
                object root = xamlIlContext.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                portReceiver = (ConnectionLine)root;
                xamlIlContext.PushParent(portReceiver);
                ConnectionLine line = portReceiver;

                // ZIndex 3 draws the line above siblings that have a lower ZIndex.
                line.ZIndex = 3;
                line.StrokeThickness = 1D;

                // Stroke and Fill each get their own DynamicResourceExtension for the same key.
                // Because these are bindings rather than one-time lookups, both follow the
                // resource when it is replaced.
                DynamicResourceExtension strokeResource = new DynamicResourceExtension("Purple4Brush");
                xamlIlContext.ProvideTargetProperty = Shape.StrokeProperty;
                BindingBase strokeBinding = strokeResource.ProvideValue(xamlIlContext);
                xamlIlContext.ProvideTargetProperty = null;
                line.Bind(Shape.StrokeProperty, strokeBinding);

                DynamicResourceExtension fillResource = new DynamicResourceExtension("Purple4Brush");
                xamlIlContext.ProvideTargetProperty = Shape.FillProperty;
                BindingBase fillBinding = fillResource.ProvideValue(xamlIlContext);
                xamlIlContext.ProvideTargetProperty = null;
                line.Bind(Shape.FillProperty, fillBinding);

                // The line is drawn as a Bezier curve with an arrow, starting along the horizontal
                // direction.
                line.ShapeType = ConnectionLineShapeType.Bezier;
                line.DrawArrow = true;
                line.DrawingDirection = ConnectionLineDrawingDirection.HorizontalFirst;
                xamlIlContext.PopParent();
                ((ISupportInitialize)root).EndInit();
                xamlIlFieldIntHintIndex = 0;
                return root;
            }

            /// <summary>
            /// The converter builders only create a context and a new instance. Nothing is pushed
            /// or initialised because a converter is not placed in the element tree.
            /// </summary>
            private static object BuildIsEqualEnumConverter(ref int xamlIlFieldIntHintVariable, ref int xamlIlFieldIntHintIndex, ref int xamlIlFieldIntHintP, ref XamlContext xamlIlContext, IServiceProvider xamlIlServiceProviderDoc)
            {
                xamlIlContext = CreateContext(xamlIlServiceProviderDoc);
                IsEqualEnumConverter isEqualEnumConverter = new IsEqualEnumConverter();
                xamlIlFieldIntHintIndex = 0;
                return isEqualEnumConverter;
            }

            /// <summary>
            /// The method is unsafe because it passes a function pointer to Build_12. The
            /// template's content is not built here; the deferred factory calls Build_12 each time
            /// the template is applied, using the context captured at this point.
            /// </summary>
            private static unsafe object BuildListenerDataTemplate(ref int xamlIlFieldIntHintVariable, ref int xamlIlFieldIntHintIndex, ref int xamlIlFieldIntHintP, ref XamlContext xamlIlContext, ref DataTemplate dataTemplate, IServiceProvider xamlIlServiceProviderDoc)
            {
                xamlIlContext = CreateContext(xamlIlServiceProviderDoc);
                DataTemplate template = new DataTemplate();
                dataTemplate = template;
                xamlIlContext.PushParent(dataTemplate);
                dataTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_12, xamlIlContext);
                xamlIlContext.PopParent();
                xamlIlFieldIntHintIndex = 0;
                return template;
            }

            private static object BuildDoubleToGridLengthConverter(ref int xamlIlFieldIntHintVariable, ref int xamlIlFieldIntHintIndex, ref int xamlIlFieldIntHintP, ref XamlContext xamlIlContext, IServiceProvider xamlIlServiceProviderDoc)
            {
                xamlIlContext = CreateContext(xamlIlServiceProviderDoc);
                DoubleToGridLengthConverter doubleToGridLengthConverter = new DoubleToGridLengthConverter();
                xamlIlFieldIntHintIndex = 0;
                return doubleToGridLengthConverter;
            }

            private static object BuildMathAddConverter(ref int xamlIlFieldIntHintVariable, ref int xamlIlFieldIntHintIndex, ref int xamlIlFieldIntHintP, ref XamlContext xamlIlContext, IServiceProvider xamlIlServiceProviderDoc)
            {
                xamlIlContext = CreateContext(xamlIlServiceProviderDoc);
                MathAddConverter mathAddConverter = new MathAddConverter();
                xamlIlFieldIntHintIndex = 2;
                return mathAddConverter;
            }
        }
    }
}
