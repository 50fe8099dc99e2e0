using Avalonia.Data.Converters;
using System;
using System.Collections;
using System.Collections.Generic;
using Avalonia;

namespace TelbeVo.Converters;

    /// <summary>
    /// This converter is used to set the corner radius of a listbox Item depending on its position in the Items
    /// Intended to bind the CornerRadius Property of an listbox item
    /// </summary>
    public class ListItemCornerRadiusMultivalueConverter : IMultiValueConverter
    {
        /// <summary>
        /// All corner radii are built from this one value, so changing it changes every rounded
        /// corner the converter returns.
        /// </summary>
        private static readonly double _radiusValue = 8d;
        /// <summary>
        /// The default CornerRadius has all four corners at zero, used for middle items and for
        /// unusable input.
        /// </summary>
        private static readonly CornerRadius _noRadius = new CornerRadius();
        private static readonly CornerRadius _leftTop = new CornerRadius(_radiusValue, 0, 0, 0);
        private static readonly CornerRadius _leftBottom = new CornerRadius(0, 0, 0, _radiusValue);
        private static readonly CornerRadius _leftTopBottom = new CornerRadius(_radiusValue, 0, 0, _radiusValue);
        private static readonly CornerRadius _rightTop = new CornerRadius(0, _radiusValue, 0, 0);
        private static readonly CornerRadius _rightBottom = new CornerRadius(0, 0, _radiusValue, 0);
        private static readonly CornerRadius _rightTopBottom = new CornerRadius(0, _radiusValue, _radiusValue, 0);

        /// <summary>
        /// Converts a given multivalue input into a Corner radius
        /// Multibinding has two inputs. They must be in the order: CurrentItem, Items
        /// </summary>
        /// <param name="values"> CurrentItem and Items: Exactly two inputs are required</param>
        /// <param name="targetType">Type of Target. Has to be CornerRadius</param>
        /// <param name="parameter">If passed, the right corners are used, otherwise the left corners</param>
        /// <param name="culture">Culture info for conversion. Not used</param>
        /// <returns>Resulting corner radius</returns>
        /// <exception cref="ArgumentException">If the input count is invalid</exception>
        public object? Convert(IList<object?> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Any other binding count throws, so the multibinding must supply exactly the current
            // item and the list.
            if (values.Count != 2)
                throw new ArgumentException(String.Format($"Multibinding for {this.GetType().Name} must have exactly two values."));

            var targetItemIndex = values[0];
            // Anything that is not an IList, including null, leads to no rounding rather than an
            // error.
            var itemCount = values[1] as IList;

            if (itemCount == null)
                return _noRadius;

            if (itemCount.Count < 1)
                return _noRadius;

            if (itemCount.Count == 1)
                return parameter != null ? _rightTopBottom : _leftTopBottom;

            // This is a reference comparison on object, so boxed value types never match and equal
            // but distinct items are not treated as the first one.
            if (targetItemIndex == itemCount[0])
                return parameter != null ? _rightTop : _leftTop;

            // When the same instance is both first and last, the first-item check above wins and
            // only the top corner is rounded.
            if (targetItemIndex == itemCount[^1])
                return parameter != null ? _rightBottom : _leftBottom;

            return _noRadius;
        }
    }
