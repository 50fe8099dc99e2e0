/*
 * Lets markup add data templates to a control through an attached property. A static subscription
 * handles each new value by appending it to the control's DataTemplates, whether it is resource
 * keys, a DataTemplates collection or one IDataTemplate.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Reactive;

namespace TelbeVo.XamlUtils;

public class Templates
{
    public static readonly AttachedProperty<object> AddProperty =
        AvaloniaProperty.RegisterAttached<Templates, StyledElement, object>("Add");

    /// <summary>
    /// The handler is registered once, when the class is first initialized, and then runs for
    /// changes on any element.
    /// </summary>
    static Templates() => AddProperty.Changed.Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<object>>(e =>
        HandleTemplatesChanged(e.Sender, e.NewValue.GetValueOrDefault<object>())));

    private static void HandleTemplatesChanged(AvaloniaObject d, object e)
    {
        // A null value, for example when the property is cleared, adds nothing.
        if (e == null)
        {
            return;
        }

        if (d is not Control control)
        {
            throw new InvalidOperationException("Templates property can only be attached to Control types.");
        }

        if (e is string keyedTemplate)
        {
            // Keys are resolved from the control's resource scope in order, so "A B" adds A's
            // templates before B's.
            var keys = keyedTemplate.Split(' ');

            for (int i = 0; i < keys.Length; i++)
            {
                var key = keys[i];
                var resource = control.FindResource(key);

                if (resource is DataTemplates s)
                {
                    control.DataTemplates.AddRange(s);
                }
                else if (resource is IDataTemplate dataTemplate)
                {
                    control.DataTemplates.Add(dataTemplate);
                }
                else
                {
                    // An unresolvable key stops the loop, but templates from earlier keys stay
                    // added.
                    throw new ArgumentException($"Couldn't resolve template with key={key}.");
                }
            }
        }
        else if (e is DataTemplates templates)
        {
            control.DataTemplates.AddRange(templates);
        }
        else if (e is IDataTemplate template)
        {
            control.DataTemplates.Add(template);
        }
    }

    public static void SetAdd(AvaloniaObject d, object value) => d.SetValue(AddProperty, value);

    public static object GetAdd(AvaloniaObject d) => d.GetValue(AddProperty);
}
