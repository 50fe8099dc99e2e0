/*
 * Maps a ConnectionState to the brush that paints an interface indicator. Three states look up
 * named brushes in the application resources, and the Error state uses an image brush rendered
 * from an SVG asset in the static constructor. Any other state value throws, and conversion back
 * is not supported.
 */
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using TelbeVo.Converters.Exceptions;
using SkiaSharp;
using Svg.Skia;
using System;
using System.Globalization;
using System.IO;
using ViewModels.CommonObservables;

namespace TelbeVo.Converters
{
    /// <summary>
    /// ConnectionState to SolidColorBrush converter.
    /// </summary>
    public class InterfaceStateToColorConverter : IValueConverter
    {
        /// <summary>
        /// Shared by all instances and set only in the static constructor, so the SVG asset is
        /// rendered once per process rather than on every conversion.
        /// </summary>
        private static readonly IBrush? _errorBrush;

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not ConnectionState state)
                throw ConverterException.CreateForInvalidValueType(this, value, typeof(ConnectionState));

            return state switch
            {
                ConnectionState.NotRegistered => App.Current.FindResource("Gray4Brush"),
                ConnectionState.Discovered => App.Current.FindResource("Gray0Brush"),
                ConnectionState.Error => _errorBrush,
                ConnectionState.NotAvailable => App.Current.FindResource("Purple4Brush"),

                _ => throw ConverterException.CreateForInvalidValueType(this, value, typeof(ConnectionState))
            };
        }

        private static IBrush InitializeErrorBrush()
        {
            using Stream svgStream = new MemoryStream();
            var svg = SKSvg.CreateFromStream(AssetLoader.Open(new Uri("/Assets/gr-crosspoint-error.svg", UriKind.Relative), App.Current.BaseUri));
            // Renders the SVG to PNG bytes in memory at scale 1 on a transparent background
            // (SKColors.Empty). The position is then reset to 0 so the Bitmap reads the image from
            // its start.
            svg.Save(svgStream, SKColors.Empty, SKEncodedImageFormat.Png, 100, 1f, 1f);
            svgStream.Position = 0;

            var errorBrush = new ImageBrush(new Bitmap(svgStream));
            return errorBrush;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        static InterfaceStateToColorConverter()
        {
            _errorBrush = InitializeErrorBrush();
        }
    }
}
