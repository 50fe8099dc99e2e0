/*
 * Supplies the version resource as a format, filled with the current formatted application
 * version.
 */
using System;
using Avalonia.Markup.Xaml;
using ViewModels.Utils;

namespace TelbeVo.XamlUtils;

public class AppVersionExtension : MarkupExtension
{
    public override object ProvideValue(IServiceProvider serviceProvider)
        => string.Format(Properties.Resources.AppVersion, AppVersionUtils.CurrentFormattedString);
}
