/*
 * Supplies the application name and version, using the joined name and version resources as a
 * format filled with the current formatted version.
 */
using System;
using Avalonia.Markup.Xaml;
using ViewModels.Utils;

namespace TelbeVo.XamlUtils;

public class AppNameWithVersionExtension : MarkupExtension
{
    public override object ProvideValue(IServiceProvider serviceProvider)
        => string.Format(Properties.Resources.AppName + " " + Properties.Resources.AppVersion, AppVersionUtils.CurrentFormattedString);
}
