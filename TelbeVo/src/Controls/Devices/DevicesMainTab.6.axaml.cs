/*
 * Builds parts of the devices tab in code instead of markup. It makes a right-aligned panel for
 * the current sampling rate with a warning icon, a text template for sampling-rate items, a panel
 * with vendor and device-type text, and two converter factories. Named elements are registered in
 * the passed name scope so they can be looked up by name. Most bindings resolve against each
 * element's inherited DataContext.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using ViewModels.Devices;

namespace TelbeVo.Controls.Devices;

public partial class DevicesMainTab : UserControl
{
    /// <summary>
    /// The warning icon and two alternative rate texts share one horizontal panel, in the order
    /// they are added.
    /// </summary>
    private Control CreateCurrentSamplingRatePanel(INameScope nameScope, IServiceProvider serviceProvider)
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 2.0,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0.0, 0.0, 24.0, 0.0)
        };

        var warningItem = new CircleItem();
        panel.Children.Add(warningItem);
        warningItem.Classes.Add("warningIcon");
        // The icon shows only when SamplingRate.HasWarning is true.
        warningItem.Bind(Visual.IsVisibleProperty, new Binding("SamplingRate.HasWarning"));
        warningItem.Margin = new Thickness(0.0, 0.0, 6.0, 0.0);
        // Taking the brush as a resource observable lets the background follow later changes to
        // the Orange4Brush resource.
        warningItem.Bind(TemplatedControl.BackgroundProperty, warningItem.GetResourceObservable("Orange4Brush"));
        // The tooltip text comes from converting the whole SamplingRate object. If the resource is
        // missing or is not an IValueConverter, the cast gives null and the binding runs without a
        // converter.
        warningItem.Bind(ToolTip.TipProperty, new Binding("SamplingRate")
        {
            Converter = this.FindResource("SamplingRateStateToStringConverter") as IValueConverter
        });

        var warningImage = new Svg(serviceProvider)
        {
            Name = "Image_Device_Current_Sampling_Rate_Warning"
        };
        warningItem.Content = warningImage;
        // Registering the image lets name lookups in this scope find it, which the Name property
        // alone does not do for controls built in code.
        nameScope.Register("Image_Device_Current_Sampling_Rate_Warning", warningImage);
        warningImage.Path = "/Assets/Icons/ic-warning-minimal.svg";

        var samplingRateText = new TextBlock
        {
            Name = "TextBlock_Device_Current_Sampling_Rate"
        };
        panel.Children.Add(samplingRateText);
        nameScope.Register("TextBlock_Device_Current_Sampling_Rate", samplingRateText);
        samplingRateText.Classes.Add("SamplingRateValue");
        // This block is visible when State differs from FETCHED_FROM_DEVICE. The source-rate block
        // below uses the same parameter with IsEqualEnumConverter, so visibility switches between
        // the two on that state.
        samplingRateText.Bind(Visual.IsVisibleProperty, new Binding("SamplingRate.State")
        {
            Converter = this.FindResource("IsNotEqualEnumConverter") as IValueConverter,
            ConverterParameter = AudioUnitSamplingRateState.FETCHED_FROM_DEVICE
        });
        samplingRateText.Bind(TextBlock.TextProperty, new Binding("CurrentSamplingRate.Value")
        {
            StringFormat = TelbeVo.Properties.Resources.DevicesTab_SamplingRate_Format
        });

        var sourceSamplingRateText = new TextBlock
        {
            Name = "TextBlock_Device_Current_Sampling_Rate_Src"
        };
        panel.Children.Add(sourceSamplingRateText);
        nameScope.Register("TextBlock_Device_Current_Sampling_Rate_Src", sourceSamplingRateText);
        sourceSamplingRateText.Classes.Add("SamplingRateValue");
        sourceSamplingRateText.Bind(Visual.IsVisibleProperty, new Binding("SamplingRate.State")
        {
            Converter = this.FindResource("IsEqualEnumConverter") as IValueConverter,
            ConverterParameter = AudioUnitSamplingRateState.FETCHED_FROM_DEVICE
        });
        // This path starts from the element named thisControl rather than the local DataContext,
        // so it reads SrcSamplingRate from that control's view model.
        sourceSamplingRateText.Bind(TextBlock.TextProperty, new Binding("DataContext.SrcSamplingRate.Value")
        {
            ElementName = "thisControl",
            StringFormat = TelbeVo.Properties.Resources.DevicesTab_SamplingRate_Format_SRC
        });

        return panel;
    }

    private static DeviceSystemNameConverter CreateDeviceSystemNameConverter()
    {
        return new DeviceSystemNameConverter();
    }

    private static Control CreateSamplingRateItem()
    {
        var textBlock = new TextBlock();
        // Each item shows its Frequency through the format string. For example, a Frequency of 48
        // is displayed as "48 kHz".
        textBlock.Bind(TextBlock.TextProperty, new Binding("Frequency")
        {
            StringFormat = "{0} kHz"
        });
        return textBlock;
    }

    private static SelectableClockSourcesConverter CreateSelectableClockSourcesConverter()
    {
        return new SelectableClockSourcesConverter();
    }

    private static Control CreateDeviceInformationPanel(INameScope nameScope)
    {
        // ClipToBounds cuts off long vendor or type text at the panel edge instead of letting it
        // draw past it.
        var panel = new StackPanel
        {
            Margin = new Thickness(12.0, 0.0, 12.0, 0.0),
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Left,
            ClipToBounds = true
        };

        var vendorText = new TextBlock
        {
            Name = "TextBlock_DeviceVendor"
        };
        panel.Children.Add(vendorText);
        nameScope.Register("TextBlock_DeviceVendor", vendorText);
        vendorText.Bind(TextBlock.TextProperty, new Binding("Vendor"));
        vendorText.Classes.Add("InformationCell");

        var deviceTypeText = new TextBlock
        {
            Name = "TextBlock_DeviceType"
        };
        panel.Children.Add(deviceTypeText);
        nameScope.Register("TextBlock_DeviceType", deviceTypeText);
        deviceTypeText.Bind(TextBlock.TextProperty, new Binding("DeviceType"));
        deviceTypeText.Classes.Add("InformationCell");

        return panel;
    }
}
