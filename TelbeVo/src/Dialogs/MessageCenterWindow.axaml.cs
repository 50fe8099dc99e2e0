/*
 * Window that hands its base class the header container found inside the embedded message center
 * section.
 */
using Avalonia.Controls;
using TelbeVo.DialogsAndWindows;

namespace TelbeVo.Dialogs
{
    public partial class MessageCenterWindow : DragableWindow
    {
        public MessageCenterWindow()
        {
            InitializeComponent();
        }

        protected override Control GetHeaderContainer()
        {
            // Relies on InitializeComponent having run, since the named element is created by the
            // loaded markup.
            return xe_MessageCenter.xe_MainSectionContainer.HeaderContainer;
        }
    }
}
