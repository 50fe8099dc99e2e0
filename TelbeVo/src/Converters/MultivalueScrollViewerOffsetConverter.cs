using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using Model.Utils;

namespace TelbeVo.Converters
{
    /// <summary>
    /// This converter limits the scroll viewer offset values between 0 (upper bond) and the content size - the view port size
    /// It is used to create a bond to a scroll viewer offset binding
    /// </summary>
    public class MultivalueScrollViewerOffsetConverter : IMultiValueConverter
    {
        /// <summary>
        /// Apply a scroll offset vector to a specific axis and get the vector with the limited scroll offsets
        /// </summary>
        /// <param name="values">Three vectors: the original offset, the new offset and the extent size</param>
        /// <param name="targetType">The target Type. Currently just a vector is supported and nothing.</param>
        /// <param name="parameter">Additional parameters: Not used</param>
        /// <param name="culture">Culture info used for the conversion</param>
        /// <exception cref="ArgumentException">If the input count is invalid</exception>
        public object? Convert(IList<object?> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {

            if (values.Count != 3)
                throw new ArgumentException("Multibinding for MultivalueScrollViewerOffsetConverter must have exactly three values.");

            // Each input must be a Vector; the first mismatch is returned as the exception object
            // and later inputs are not checked.
            if (values[0] is not Vector originalVector)
                return ConverterException.CreateForInvalidValueType(this, values[0]!, typeof(Vector));

            if (values[1] is not Vector newVector)
                return ConverterException.CreateForInvalidValueType(this, values[1]!, typeof(Vector));

            if (values[2] is not Vector extentSizeVector)
                return ConverterException.CreateForInvalidValueType(this, values[2]!, typeof(Vector));

            // IsCloseTo is used instead of exact equality to tolerate floating-point drift between
            // offset and extent.
            if (NumericExtensions.IsCloseTo(originalVector.Y, extentSizeVector.Y))
                return extentSizeVector.WithY(originalVector.Y);

            // This check only runs when the Y comparison above did not match, so Y takes
            // precedence.
            if (NumericExtensions.IsCloseTo(newVector.X, extentSizeVector.X))
                return extentSizeVector.WithX(newVector.X);

            // When neither axis matches, the extent vector itself is returned unchanged.
            return extentSizeVector;
        }
    }
}
