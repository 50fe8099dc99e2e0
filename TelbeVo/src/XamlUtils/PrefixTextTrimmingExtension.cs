/*
 * Supplies a leading-prefix TextTrimming to XAML from the PrefixLength and EllipsisCharacter set
 * on it. Instances are cached in a static dictionary keyed by that pair, so equal settings share
 * one object, and the default pair maps to Avalonia's built-in PrefixCharacterEllipsis.
 */
using System;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using System.Collections.Generic;

namespace TelbeVo.XamlUtils;

public class PrefixTextTrimmingExtension : MarkupExtension
{
    private static readonly int _defaultPrefixLength = 8;
    private static readonly string _defaultEllipsisCharacter = "…";
    private static readonly Dictionary<ValueTuple<int, string>, TextTrimming> _instancePool = new() {
        // use default trimming from avalonia's TextLeadingPrefixTrimming if input values are not explicitly specified
        { (_defaultPrefixLength, _defaultEllipsisCharacter), TextTrimming.PrefixCharacterEllipsis },
    };

    public int PrefixLength { get; set; } = _defaultPrefixLength;
    public string EllipsisCharacter { get; set; } = _defaultEllipsisCharacter;

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // On a miss, such as PrefixLength 4 with the default ellipsis, a new
        // TextLeadingPrefixTrimming is built and stored, so later uses of that pair return the
        // same object.
        if (!_instancePool.TryGetValue((PrefixLength, EllipsisCharacter), out TextTrimming trimming)) {
            trimming = new TextLeadingPrefixTrimming(EllipsisCharacter, PrefixLength);
            _instancePool[(PrefixLength, EllipsisCharacter)] = trimming;
        }
        return trimming;
    }
}
