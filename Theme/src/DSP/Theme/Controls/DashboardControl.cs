using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 灵敏度表盘：居中显示 SensitivityNum。
    /// </summary>
    public class DashboardControl : Control
    {
        public static readonly DependencyProperty SensitivityNumProperty = DependencyProperty.Register("SensitivityNum", typeof(int), typeof(DashboardControl), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));

        public int SensitivityNum
        {
            get { return (int)GetValue(SensitivityNumProperty); }
            set { SetValue(SensitivityNumProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            FormattedText text = new FormattedText(SensitivityNum.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Tahoma"), 14, Foreground ?? Brushes.White);
            drawingContext.DrawText(text, new Point((ActualWidth - text.Width) / 2, (ActualHeight - text.Height) / 2));
        }
    }
}
