/*
 * Supplies the application name resource as a XAML markup value.
 */
using System;
using Avalonia.Markup.Xaml;

namespace TelbeVo.XamlUtils;

public class AppNameExtension : MarkupExtension
{
    public override object ProvideValue(IServiceProvider serviceProvider)
        => Properties.Resources.AppName;
}
