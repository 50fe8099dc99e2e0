/*
 * Multi-binding converter that yields true when every bound value equals the first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Data.Converters;

namespace TelbeVo.Converters.Logical
{
    public class LogicalEqualsMultiConverter : IMultiValueConverter
    {
        public object Convert(IList<object?> values, Type targetType, object parameter, CultureInfo culture)
        {
            // On an empty list this is null and the loop never runs, so the result is true. Values
            // are compared with static Equals, so two nulls count as equal.
            var firstValue = values.FirstOrDefault();
            
            foreach (var containedElement in values)
            {
                if (!Equals(firstValue, containedElement))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
