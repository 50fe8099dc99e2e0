/*
 * Multi-binding OR converter that returns true if any bound value is boolean true. Otherwise it
 * returns false, unless a set value is not a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Data.Converters;

namespace TelbeVo.Converters.Logical
{
    public class LogicalOrMultiConverter : IMultiValueConverter
    {
        public object Convert(IList<object?> values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A true value wins even if other values are not booleans, so the type check below
            // runs only when no value is true.
            if (values.Contains(true))
            {
                return true;
            }
            
            // Unset values are ignored, so a list of only unset values yields false. A null is
            // kept, and since null is not bool, it makes the check below throw.
            var containedElements = values.Where(v => v is not UnsetValueType);
            
            if (!containedElements.Any())
            {
                return false;
            }

            if (containedElements.Any(x => x is not bool))
            {
                throw new ArgumentException("All values provided to LogicalOrMultiConverter must be boolean types");
            }

            return false;
        }
    }
}
