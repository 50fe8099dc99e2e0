/*
 * Gives XAML the application's IsDebug flag as a markup value, read when the markup is loaded.
 */
using Avalonia.Markup.Xaml;
using System;

#nullable enable

namespace TelbeVo.XamlUtils
{
    public class IsDebugExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return App.Current.IsDebug;
        }
    }
}
