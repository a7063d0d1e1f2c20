/*
 * Draws a small round indicator in code, defaulting to 12 by 12, with the fill chosen from the
 * Status property each time it renders.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 指示灯：Status 为 1 时亮（绿），0 时灭（灰）。
    /// </summary>
    public class LED : Control
    {
        /// <summary>
        /// AffectsRender makes any change of Status run OnRender again, so the colour follows the
        /// value without further calls.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(int), typeof(LED), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));

        public LED()
        {
            Width = 12;
            Height = 12;
        }

        public int Status
        {
            get { return (int)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Only a Status of exactly 1 gives lime green; 0, 2 or -1 all give gray. The centre
            // and both radii are half the actual size, so the ellipse fills the control, and a
            // control that is not square gives an oval.
            drawingContext.DrawEllipse(Status == 1 ? Brushes.LimeGreen : Brushes.Gray, null, new Point(ActualWidth / 2, ActualHeight / 2), ActualWidth / 2, ActualHeight / 2);
        }
    }
}
