/*
 * Builds tooltip text when the XAML is loaded, by formatting the shared HotKey_ToolTip resource
 * with the tooltip text and a shortcut label.
 */
using Avalonia.Markup.Xaml;
using TelbeVo.Properties;
using System;

#nullable enable

namespace TelbeVo.XamlUtils
{
    public class HotKeyToolTipExtension : MarkupExtension
    {
        private readonly string _toolTip;

        private readonly string? _hotKey;

        private string? _macOS;

        public HotKeyToolTipExtension(string toolTip, string hotKey)
        {
            _toolTip = toolTip;
            _hotKey = hotKey;
        }

        public string? macOS
        {
            get => _macOS;
            set => _macOS = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // On macOS, a set macOS label replaces hotKey. For example, hotKey "Ctrl+S" with macOS
            // "Cmd+S" shows the Cmd form there. On other systems, or when macOS is unset, hotKey
            // is used.
            if (macOS != null && OperatingSystem.IsMacOS())
            {
                return string.Format(Resources.HotKey_ToolTip, _toolTip, macOS);
            }

            return string.Format(Resources.HotKey_ToolTip, _toolTip, _hotKey);
        }
    }
}
