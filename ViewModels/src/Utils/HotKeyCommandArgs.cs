namespace ViewModels.Utils
{
    public readonly record struct HotKeyCommandArgs(object? Value)
    {
        /// <summary>
        /// Whether a command parameter came from a hotkey binding, which passes these args.
        /// </summary>
        public static bool IsHotKeyCommandArgs(object? parameter, out HotKeyCommandArgs args)
        {
            if (parameter is HotKeyCommandArgs hotKeyCommandArgs)
            {
                args = hotKeyCommandArgs;
                return true;
            }

            args = default;
            return false;
        }
    }
}
