using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Messaging;
using EntityModels.Entities.MeasureConfigurations;
using Microsoft.Extensions.Logging;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.AddRemoveDialog;
using TelbeVo.Controls.Common.LangPaths;
using TelbeVo.Controls.Common.StackEditPanel;
using TelbeVo.Controls.Common.Utils;
using TelbeVo.Controls.Common.AddRemoveDialog.Factories;
using TelbeVo.Controls.StackPointsPanel;
using TelbeVo.Controls.Utils;
using Model;
using TelbeVo.Converters;
using TelbeVo.Messages;
using EntityModels;
using Communication;

namespace TelbeVo.DialogsAndWindows;

public partial class DragableWindow : FocusableWindow
{
    public DragableWindow() : base()
    {
        PropertyChanged += OnPropertyChanged;
    }
    
    public DragableWindow(string someId, ServiceContext serviceContext) : base(someId, serviceContext)
    {
        PropertyChanged += OnPropertyChanged;
    }

    private void OnPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Property == WindowDecorationsProperty)
        {
            // Decorations can change after load, so the margin is recomputed on every change
            // rather than once.
            UpdateTitleBarMargin();
        }
    }

    private void UpdateTitleBarMargin()
    {
        // Can be null before the markup is built; skipping here leaves the margin to be set on a
        // later change.
        if (DialogRoot == null)
            return;

        // Full decorations provide a system title bar, so no inset; any other mode gets a 16,8
        // inset for the custom title area.
        DialogRoot.TitleBarControl.Margin = WindowDecorations switch
        {
            WindowDecorations.Full => new Thickness(0, 0, 0, 0),
            _ => new Thickness(16, 8, 0, 0),
        };
    }

    private void DragableWindow_OnLoaded(object? sender, RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // Every press on the element starts a move drag, whichever pointer button is pressed.
        GetDragableElement().PointerPressed += (s, e) => BeginMoveDrag(e);
        if (OperatingSystem.IsWindows() && WindowDecorations == WindowDecorations.BorderOnly)
        {
            // Only Windows with border-only decorations gets the class, so styles keyed on it
            // affect no other platform or mode.
            Classes.Add("WindowsResizeFix");
        }
    }

    public class NoDragableElementException : Exception
    {
        public NoDragableElementException(string? message) : base(message)
        {

        }
    }
}
