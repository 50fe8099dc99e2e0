/*
 * Lets a borderless or custom-decorated window be moved by dragging a header element. On load it
 * picks that element in order: the title bar of a DialogRoot content, then a subclass-supplied
 * header, then a control named "TitleBar". If none is found it throws. It also moves the
 * DialogRoot title bar inward whenever the window's system decorations change.
 */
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
using Microsoft.Extensions.Logging;
using TelbeVo.Controls.Common;
using Model;
using TelbeVo.Converters;
using Communication;

namespace TelbeVo.DialogsAndWindows;

public partial class DragableWindow : FocusableWindow
{
    public DragableWindow() : base()
    {
        // Without this handler, changing SystemDecorations after construction would leave the
        // title bar margin unchanged.
        PropertyChanged += OnPropertyChanged;
    }
    
    private void OnPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Property == SystemDecorationsProperty)
        {
            UpdateTitleBarMargin();
        }
    }

    private void UpdateTitleBarMargin()
    {
        if (DialogRoot == null)
            return;

        // Full decorations give the title bar zero margin. Any other value, such as None or
        // BorderOnly, offsets it 16 from the left and 8 from the top.
        DialogRoot.TitleBarControl.Margin = SystemDecorations switch
        {
            SystemDecorations.Full => new Thickness(0, 0, 0, 0),
            _ => new Thickness(16, 8, 0, 0),
        };
    }

    /// <summary>
    /// Re-read from Content on each access, so it is null whenever the content is not a DialogRoot.
    /// </summary>
    private DialogRoot? DialogRoot => Content as DialogRoot;

    /// <summary>
    /// The element a window without a dialog root is dragged by (the message center window: its
    /// section header).
    /// </summary>
    protected virtual Control? GetHeaderContainer() => null;

    /// <summary>
    /// The title bar of the dialog root, else the window's header container, else the element
    /// named "TitleBar" in the window.
    /// </summary>
    private Control GetDragableElement()
    {
        return DialogRoot?.TitleBarControl ?? GetHeaderContainer() ?? this.FindControl<Control>("TitleBar")
            ?? throw new NoDragableElementException($"{GetType().Name} has no title bar to drag the window by.");
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // The handler is attached in OnLoaded, after the content exists, so the lookup can find
        // the element. A press on that element starts the platform's window-move drag.
        GetDragableElement().PointerPressed += (s, e) => BeginMoveDrag(e);
        if (OperatingSystem.IsWindows() && SystemDecorations == SystemDecorations.BorderOnly)
        {
            // Adds the style class only on Windows with BorderOnly decorations, so that styles can
            // target that case.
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
