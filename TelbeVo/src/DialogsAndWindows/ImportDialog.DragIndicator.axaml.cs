/*
 * Sets up two parts of the import dialog: a converter registered as a window resource, and a drag
 * indicator that nests a channel indicator inside a container, coloured from a theme resource and
 * bound to the data context.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using TelbeVo.Converters;
using ChannelDragIndicator = TelbeVo.Controls.ChannelBasedRouting.DragIndicator;
using NavigliDragIndicator = TelbeVo.Controls.Common.NavigliDragDrop.DragIndicator;

namespace TelbeVo.DialogsAndWindows;

public partial class ImportDialog : DragableWindow
{
    private void AddYesNoConverterResource()
    {
        // Assigning by key replaces any earlier entry under that key.
        Resources["YesNoConverter"] = new YesNoConverter();
    }

    private static Control CreateDragIndicator()
    {
        var container = new NavigliDragIndicator();

        var indicator = new ChannelDragIndicator
        {
            Margin = new Thickness(-20, -55, 0, 0),
            IsCountVisible = false
        };
        container.Children.Add(indicator);

        // A dynamic resource keeps the background in step if the brush changes at runtime.
        indicator.Bind(ChannelDragIndicator.IndicatorBackgroundProperty, new DynamicResourceExtension("Purple1Brush"));
        // The # prefix starts the path at the element named thisControl.
        indicator.Bind(ChannelDragIndicator.IsInvalidProperty, new Binding("#thisControl.DataContext.CompareChannelData"));

        return container;
    }
}
