/*
 * Avalonia user control whose constructor builds its visual content from the control's markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using Microsoft.Extensions.DependencyInjection;


using TelbeVo.Views;
using TelbeVo.Services;
using TelbeVo.Converters;

using ViewModels.Enumerators;
using ViewModels.Abstract;
using ViewModels.Adapters;

using MODEL = Model;
using VM = ViewModels;
namespace TelbeVo.Controls.Devices;

public partial class DevicesMainTab : UserControl
{
    public DevicesMainTab()
    {
        // Loads the XAML markup; named child controls are reachable only after this call returns.
        InitializeComponent();
    }
}
