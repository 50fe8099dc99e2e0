/*
 * Adds a clear button to a TextBox that takes the plain TextBox style. The button's Click handler
 * is attached on entering the visual tree and removed on leaving it. A click empties the text and
 * marks the event handled.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia;

namespace TelbeVo.Controls.Common.DataTable;

public partial class TextBoxWithClearButton : TextBox
{
    protected override Type StyleKeyOverride => typeof(TextBox);

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);

        _clearButton.Click += ClearButtonClicked;
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);

        _clearButton.Click -= ClearButtonClicked;
    }

    private void ClearButtonClicked(object? sender, RoutedEventArgs e)
    {
        Clear();
        e.Handled = true;
    }
}
