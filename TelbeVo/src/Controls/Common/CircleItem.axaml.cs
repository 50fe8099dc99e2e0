/*
 * Keeps the templated border rounded as it resizes, with its corner radius always half its height,
 * so it draws as a circle or a capsule.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace TelbeVo.Controls.Common
{
    public partial class CircleItem : UserControl
    {
        public CircleItem()
        {
            InitializeComponent();
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            var border = e.NameScope.Find("xe_Border") as Border;
            if (border != null)
            {
                border.SizeChanged += (sender, args) =>
                {
                    // A border 12 wide and 20 high gets MinWidth 20 and radius 10, which makes it
                    // a 20-by-20 circle.
                    if (args.NewSize.Height > args.NewSize.Width)
                    {
                        border.MinWidth = args.NewSize.Height;
                        border.CornerRadius = new CornerRadius(args.NewSize.Height / 2d);
                    }
                    else
                    {
                        // Wider borders keep their width, so a radius of half the height rounds
                        // both ends into a capsule.
                        border.CornerRadius = new CornerRadius(args.NewSize.Height / 2d);
                    }
                };
            }
        }
    }
}
