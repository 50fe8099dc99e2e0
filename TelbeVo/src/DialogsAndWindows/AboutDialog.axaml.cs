/*
 * Defines an about window whose layout is loaded from its XAML when constructed.
 */
using Avalonia.Controls;
using TelbeVo.Controls.Common;

namespace TelbeVo.DialogsAndWindows
{
    public partial class AboutDialog : DragableWindow
	{
		public AboutDialog()
		{
			this.InitializeComponent();
		}
	}
}
