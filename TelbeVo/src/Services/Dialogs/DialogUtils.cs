/*
 * Picks the first open window whose Tag equals the given tag, otherwise the application's main
 * window; windows without a Tag are never chosen.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using System.Linq;

namespace TelbeVo.Services.Dialogs
{
    public static class DialogUtils
    {
        public static Window ResolveParentWindow(string? tag)
        {
            var DefaultParent = App.Current.MainWindow;
            var parent = App.Current.AllWindows.FirstOrDefault(w =>
            {
                if (w.Tag is null) return false;

                return w.Tag.Equals(tag);
            }) ?? DefaultParent;

            return parent;
        }
    }
}
