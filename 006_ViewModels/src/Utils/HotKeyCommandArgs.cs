namespace ViewModels.Utils
{
    /// <summary>
    /// Carries whatever value the hot-key binding supplies; the receiving command must check its
    /// type.
    /// </summary>
    public readonly record struct HotKeyCommandArgs(object? Value);
}
