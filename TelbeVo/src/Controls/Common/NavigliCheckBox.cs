/*
 * Declares a CheckBox with two extra styled properties, an icon brush and a checkbox size, which
 * styles and templates can bind to. Each property is registered once in the static constructor,
 * and its CLR wrapper reads and writes it through GetValue and SetValue.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Media;
using Avalonia.Controls;
using Avalonia.Data;

namespace TelbeVo.Controls.Common
{
    public class NavigliCheckBox : CheckBox
    {
        public static readonly StyledProperty<IBrush> IconBrushProperty;
        public static readonly StyledProperty<double> CheckboxSizeProperty;

        static NavigliCheckBox()
        {
            IconBrushProperty = AvaloniaProperty.Register<NavigliCheckBox, IBrush>(nameof(IconBrush), null);
            // CheckboxSize defaults to NaN instead of a number, so no size is set until one is
            // assigned. IconBrush defaults to null.
            CheckboxSizeProperty = AvaloniaProperty.Register<NavigliCheckBox, double>(nameof(CheckboxSize), double.NaN);
        }
        
        public IBrush IconBrush
        {
            set => SetValue(IconBrushProperty, value);
            get => GetValue(IconBrushProperty);
        }

        public double CheckboxSize
        {
            set => SetValue(CheckboxSizeProperty, value);
            get => GetValue(CheckboxSizeProperty);
        }
    }
}
