using Avalonia.Controls;

namespace TelbeVo.Controls.Common.NavigliDragDrop
{
    ///<summary>
    /// Represents the panel that is shown as indicator when a DragEmitter is dragged.
    ///</summary>
    public class DragIndicator : Panel
    {
        /// <summary>
        /// Set by the code that creates the indicator; DragItemSnapshot reads it to find what to
        /// render.
        /// </summary>
        private DragEmitter? _parentEmitter;

        public DragEmitter? ParentEmitter
        {
            get { return _parentEmitter; }
            set { _parentEmitter = value; }
        }
    }
}
