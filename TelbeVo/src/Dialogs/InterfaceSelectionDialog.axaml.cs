/*
 * Code-behind for a dialog window built on DragableWindow, whose only work of its own is loading
 * its layout from the paired Avalonia markup when constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Rendering;
using TelbeVo;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using TelbeVo.DialogsAndWindows;
using TelbeVo.Dialogs;
using TelbeVo.XamlUtils;
using TelbeVo.Properties;
using Avalonia.Controls.Primitives;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using ViewModels.NetworkInterface;

namespace TelbeVo.Dialogs;



public partial class InterfaceSelectionDialog :  
    DragableWindow
{
    /// <summary>
    /// Takes no arguments and adds no setup beyond loading the markup.
    /// </summary>
    public InterfaceSelectionDialog()
    {
        // Builds the controls declared in the markup; any named control on this window is unusable
        // until this call has run.
        InitializeComponent();
    }
}
