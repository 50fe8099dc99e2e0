using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using ViewModels.Import;

namespace TelbeVo.Converters;

public class ImportDialogValidDropMultivalueConverter : IMultiValueConverter
{
    /// <summary>
    /// This converter is super generic and is very easy to make mistakes with. Recommended you don't use this
    /// converter. Create a converter that has a much more narrow scope and a lot less room for mistakes to be made.
    /// </summary>
    /// <param name="values"></param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        // Expected order: validity flag, target device, saved device, then the comparison
        // delegate.
        if (values.Count == 4)
        {
            Func<object, object, bool>? binaryFunc = values[3] as Func<object, object, bool>;
            if (binaryFunc == null)
            {
                throw new ArgumentException("Parameter type mismatch.");
            }

            object? nullableBool = values[0];
            // Anything other than a boolean true, including null, counts as invalid and produces
            // null instead of a result.
            bool isValid = nullableBool is bool flag && flag;
            TargetDevice? targetDevice = values[1] as TargetDevice;
            SavedDevice? savedDevice = values[2] as SavedDevice;

            if (isValid)
            {
                // The devices are passed as saved device first and target second, and either one
                // may be null if the binding value had another type.
                return binaryFunc(savedDevice!, targetDevice!);
            }
            
            return null;
        }

        throw new ArgumentException("Multibinding for ImportDialogValidDropMultivalueConverter must have exactly four values.");
    }
}
