/*
 * Lets views learn when a dragged control starts or stops moving, and shares one app-specific
 * string drag format.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace TelbeVo.Utils;

public interface IDragDropAware
{
    public static readonly DataFormat<string> AppTextFormat = DataFormat.CreateStringApplicationFormat("data");
    
    void NotifyDraggingEnded(Control draggedElement);
    void NotifyDraggingStarted(Control draggedElement);
}
