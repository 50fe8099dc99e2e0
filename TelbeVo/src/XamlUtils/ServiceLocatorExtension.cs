/*
 * Resolves a service by the Type set in XAML from the app's container; an unset Type throws
 * ArgumentException, and an unregistered one makes GetRequiredService throw.
 */
using System;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;

namespace TelbeVo.XamlUtils;

public class ServiceLocatorExtension : MarkupExtension
{
    public Type? Type { get; set; }

    public override object? ProvideValue(IServiceProvider serviceProvider)
    {
        if(Type == null)
            throw new ArgumentException("Type parameter must be set", nameof(Type));
        
        return App.Current.Services.GetRequiredService(Type);
    }
}
