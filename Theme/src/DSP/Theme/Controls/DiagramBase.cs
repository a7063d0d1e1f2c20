using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 动态处理（压缩、限幅、门限……）曲线图的基类：横轴为输入电平、纵轴为输出电平，都是 -90～0 dB。
    /// 子类在 OnRender 里用 GetX/GetY 画曲线，用 GetFreq/GetdB 把鼠标位置换回电平。
    /// </summary>
    public class DiagramBase : UserControl
    {
        private const double MindB = -90;
        private const double MaxdB = 0;
        internal static readonly Thickness Padding = new Thickness(30, 10, 10, 20);
        private int chanIndex;

        public bool IsFlat { get; set; }

        public bool CanChangeValue { get; set; } = true;

        public event RoutedEventHandler ChanIndexChanged;

        public int ChanIndex
        {
            get { return chanIndex; }
            set
            {
                if (chanIndex == value)
                    return;
                chanIndex = value;
                ChanIndexChanged?.Invoke(this, new RoutedEventArgs());
            }
        }

        public Rect CoordinateRect
        {
            get { return PlotRect(this, Padding); }
        }

        public double GetMinFreq() { return MindB; }

        public double GetMaxFreq() { return MaxdB; }

        public double GetMindB() { return MindB; }

        public double GetX(double dB)
        {
            Rect r = CoordinateRect;
            return r.Left + r.Width * (dB - MindB) / (MaxdB - MindB);
        }

        public double GetY(double dB)
        {
            Rect r = CoordinateRect;
            return r.Bottom - r.Height * (dB - MindB) / (MaxdB - MindB);
        }

        /// <summary>
        /// 横坐标换回输入电平。
        /// </summary>
        public double GetFreq(double x)
        {
            Rect r = CoordinateRect;
            return MindB + (x - r.Left) / r.Width * (MaxdB - MindB);
        }

        public double GetFreq_1(double x)
        {
            return GetFreq(x);
        }

        /// <summary>
        /// 纵坐标换回输出电平。
        /// </summary>
        public double GetdB(double y)
        {
            Rect r = CoordinateRect;
            return MindB + (r.Bottom - y) / r.Height * (MaxdB - MindB);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            for (double dB = MindB; dB <= MaxdB; dB += 10)
            {
                DrawGridLine(drawingContext, IsFlat, new Point(GetX(dB), CoordinateRect.Top), new Point(GetX(dB), CoordinateRect.Bottom), dB.ToString());
                DrawGridLine(drawingContext, IsFlat, new Point(CoordinateRect.Left, GetY(dB)), new Point(CoordinateRect.Right, GetY(dB)), dB.ToString());
            }
        }

        internal static Rect PlotRect(FrameworkElement element, Thickness padding)
        {
            return new Rect(padding.Left, padding.Top,
                System.Math.Max(0, element.ActualWidth - padding.Left - padding.Right),
                System.Math.Max(0, element.ActualHeight - padding.Top - padding.Bottom));
        }

        /// <summary>
        /// 画一条网格线，刻度文字写在竖线的下端或横线的左端。
        /// </summary>
        internal static void DrawGridLine(DrawingContext dc, bool isFlat, Point from, Point to, string label)
        {
            Brush brush = new SolidColorBrush(Color.FromArgb((byte)(isFlat ? 20 : 50), 255, 255, 255));
            dc.DrawLine(new Pen(brush, 1), from, to);
            FormattedText text = new FormattedText(label, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Tahoma"), 9, brush);
            dc.DrawText(text, from.X == to.X ? new Point(from.X - text.Width / 2, to.Y + 2) : new Point(from.X - text.Width - 2, from.Y - text.Height / 2));
        }
    }
}
