/*
 * An empty ComboBoxItem subclass; the dropdown uses it for every item container.
 */
using Avalonia.Controls;

namespace TelbeVo.Controls.Common
{
    public class NavigliDropDownItem : ComboBoxItem
    {
        
    }
}
