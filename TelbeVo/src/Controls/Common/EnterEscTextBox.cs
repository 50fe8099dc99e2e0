/*
 * Edits a copy of a bound SourceText value. On focus it selects all the text, or clears it first
 * when ClearTextOnFocus is set. Enter passes the edited text and DataContext to Command, Escape
 * drops the edit, and both then move focus to the nearest focusable logical ancestor. Losing focus
 * always resets Text from SourceText, so an edit only stays if the command changes SourceText.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia;
using System.Windows.Input;
using System.Linq;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using TelbeVo.Utils;
using ViewModels.CommandArgs;

namespace TelbeVo.Controls.Common;

public class EnterEscTextBox : TextBox
{
    public static readonly StyledProperty<string> SourceTextProperty = AvaloniaProperty.Register<EnterEscTextBox, string>(
        "SourceText");

    public static readonly StyledProperty<bool> ClearTextOnFocusProperty = AvaloniaProperty.Register<EnterEscTextBox, bool>(
        "ClearTextOnFocus");

    public static readonly StyledProperty<ICommand> CommandProperty = AvaloniaProperty
        .Register<EnterEscTextBox, ICommand>(nameof(Command));

    public static readonly StyledProperty<bool> CanStartEditProperty = AvaloniaProperty.Register<EnterEscTextBox, bool>(
        nameof(CanStartEdit), true);

    /// <summary>
    /// Uses the stock TextBox style, so this subclass looks like a plain TextBox.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(TextBox);

    protected override void OnInitialized()
    {
        base.OnInitialized();
        Text = SourceText;
    }

    public string SourceText
    {
        get => GetValue(SourceTextProperty);
        set => SetValue(SourceTextProperty, value);
    }

    public ICommand? Command
    {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public bool ClearTextOnFocus
    {
        get => GetValue(ClearTextOnFocusProperty);
        set => SetValue(ClearTextOnFocusProperty, value);
    }

    public bool CanStartEdit
    {
        get => GetValue(CanStartEditProperty);
        set => SetValue(CanStartEditProperty, value);
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);
        Text = SourceText;
        SelectionStart = 0;
        SelectionEnd = 0;
        // CanStartEdit changes are not applied while focused, so the latest value takes effect
        // here.
        IsEnabled = CanStartEdit;
    }

    protected override void OnGotFocus(GotFocusEventArgs e)
    {
        base.OnGotFocus(e);
        if (ClearTextOnFocus)
        {
            Text = null;
        }

        // Posted so the select-all runs after the current focus handling has finished. It selects
        // nothing when Text is null.
        Dispatcher.UIThread.Post(() =>
        {
            if (Text == null)
            {
                return;
            }

            SelectionStart = 0;
            SelectionEnd = Text.Length;
        });
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        var source = e.Source as Control;
        if (source == null)
        {
            return;
        }

        var topLevel = TopLevel.GetTopLevel(source);
        if (topLevel == null)
        {
            return;
        }

        if (e.Key == Key.Escape)
        {
            Dispatcher.UIThread.Post(() =>
            {
                // Moving focus away triggers OnLostFocus, which puts SourceText back and so throws
                // away the unsaved edit.
                FirstFocusableParent()?.Focus();
            });
            e.Handled = true;
        }
        else if (e.Key == Key.Enter)
        {
            if (Command == null)
            {
                return;
            }

            // No CanExecute check is made here.
            Command.Execute(new NameChangedCommandArgs(Text!, DataContext!));
            Dispatcher.UIThread.Post(() =>
            {
                FirstFocusableParent()?.Focus();
            });
            e.Handled = true;
        }
    }

    private IInputElement? FirstFocusableParent()
    {
        // Searches logical ancestors nearest first. Returns null when none is focusable, enabled
        // and visible, and then focus stays here.
        return this.GetLogicalAncestors().OfType<InputElement>()
            .FirstOrDefault(x => x.Focusable && x.IsEffectivelyEnabled && x.IsEffectivelyVisible);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.Name == nameof(CanStartEdit) && e.NewValue is bool canStartEdit && !IsFocused)
        {
            IsEnabled = canStartEdit;
        }

        // While focused, a new SourceText is not copied into Text, so the user's edit is kept
        // until focus leaves.
        if (e.Property == SourceTextProperty && !IsFocused)
        {
            Text = SourceText;
        }
    }
}
