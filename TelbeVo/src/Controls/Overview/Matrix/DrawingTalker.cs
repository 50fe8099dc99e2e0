using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using ViewModels.Overview;

namespace TelbeVo.Controls.Overview.Matrix
{
    /// <summary>
    /// Výkreslovač talkeru.
    /// </summary>
    public sealed class DrawingTalker
    {
        
        /// <summary>
        /// Model zdroje.
        /// </summary>
        private readonly ViewTalker talker;
        
        /// <summary>
        /// Spacing setting held with the talker's data and size limits; the class only stores it.
        /// </summary>
        private readonly double spacing;
        
        /// <summary>
        /// Omezení šířky vykreslovacího prostoru.
        /// </summary>
        private readonly double maxWidth;
        
        /// <summary>
        /// Omezení výšky vykreslovacího prostoru.
        /// </summary>
        private readonly double maxHeight;
        
        /// <summary>
        /// Highlight flag fixed at construction, since the field is readonly.
        /// </summary>
        private readonly bool highlight;

        
        
    }
}
