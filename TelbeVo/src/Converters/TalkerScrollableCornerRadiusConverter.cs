/*
 * Picks the corner radius for one stream's element from the stream and the ordered list of talkers
 * it belongs to, rounding the outer left corners of the list. It needs exactly two multibinding
 * values. It returns a zero radius while either value is not yet of the expected type.
 */
using Avalonia;
using Avalonia.Data.Converters;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Linq;
using ViewModels.Overview;

namespace TelbeVo.Converters;

public class TalkerScrollableCornerRadiusConverter : IMultiValueConverter
{
    [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "<Pending>")]
    public object? Convert(IList<object?> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        if (values.Count != 2)
        {
            throw new ArgumentException("Multibinding for TalkerScrollableCornerRadiusConverter must have exactly two values.");
        }

        if (values[0] is not ViewStream stream)
        {
            return default(CornerRadius);
        }

        if (values[1] is not IReadOnlyList<ViewStream> talkers)
        {
            return default(CornerRadius);
        }

        // A lone talker rounds both left corners: top-left and bottom-left, in CornerRadius order
        // (top-left, top-right, bottom-right, bottom-left). This check comes first because that
        // single item is both first and last.
        if (talkers.Count == 1)
        {
            return new CornerRadius(8, 0, 0, 8);
        }

        // The comparison uses ViewStream's == operator. The first item rounds only top-left and
        // the last only bottom-left. Middle items, a stream not in the list, and an empty list,
        // where FirstOrDefault is null, get a zero radius.
        if (talkers.FirstOrDefault() == stream)
        {
            return new CornerRadius(8, 0, 0, 0);
        }

        if (talkers.LastOrDefault() == stream)
        {
            return new CornerRadius(0, 0, 0, 8);
        }
        else
        {
            return default(CornerRadius);
        }
    }
}
