/*
 * Design-time markup extension that gives every XAML use the same static no-op relay command.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.Input;

namespace TelbeVo.XamlUtils.DesignData;

/// <summary>
/// Replaces commands with dummy that always does nothing
/// </summary>
public class PlaceholderCommandExtension : MarkupExtension
{
    public static readonly IRelayCommand DummyCommand = new RelayCommand(() => { });
    public static readonly IAsyncRelayCommand DummyAsyncCommand = new AsyncRelayCommand(() => Task.CompletedTask);

    /// <summary>
    /// Always the synchronous command; the async one can only be reached through its static field.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider) => DummyCommand;
}
