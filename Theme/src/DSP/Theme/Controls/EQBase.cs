using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 均衡、分频曲线图的基类：横轴 20 Hz～20 kHz（对数），纵轴 -24～24 dB。
    /// 子类在 OnRender 里用 GetX/GetY 画曲线，用 GetF/GetD 把鼠标位置换回频率、增益。
    /// </summary>
    public class EQBase : UserControl
    {
        private const double MinFreq = 20;
        private const double MaxFreq = 20000;
        private const double MindB = -24;
        private const double MaxdB = 24;
        private static readonly double[] GridFreqs = { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };

        public bool IsFlat { get; set; }

        public bool CanChangeValue { get; set; } = true;

        /// <summary>
        /// 为 true 时，鼠标在坐标区内移动会显示十字线和当前频率、增益。
        /// </summary>
        public bool IsFollow { get; set; } = true;

        public int ChanIndex { get; set; }

        public Thickness RectPadding { get; set; } = DiagramBase.Padding;

        public Rect CoordinateRect
        {
            get { return DiagramBase.PlotRect(this, RectPadding); }
        }

        /// <summary>
        /// 低于 20 Hz 的频率（包括 0）都落在左边界。
        /// </summary>
        public double GetX(double freq)
        {
            Rect r = CoordinateRect;
            return r.Left + r.Width * Math.Log10(Math.Max(freq, MinFreq) / MinFreq) / Math.Log10(MaxFreq / MinFreq);
        }

        public float GetF(double x)
        {
            Rect r = CoordinateRect;
            return (float)(MinFreq * Math.Pow(MaxFreq / MinFreq, (x - r.Left) / r.Width));
        }

        public double GetY(double dB)
        {
            Rect r = CoordinateRect;
            return r.Top + r.Height * (MaxdB - dB) / (MaxdB - MindB);
        }

        public float GetD(double y)
        {
            Rect r = CoordinateRect;
            return (float)(MaxdB - (y - r.Top) / r.Height * (MaxdB - MindB));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rect r = CoordinateRect;
            foreach (double freq in GridFreqs)
            {
                DiagramBase.DrawGridLine(drawingContext, IsFlat, new Point(GetX(freq), r.Top), new Point(GetX(freq), r.Bottom), freq >= 1000 ? freq / 1000 + "k" : freq.ToString());
            }
            for (double dB = MindB; dB <= MaxdB; dB += 6)
            {
                DiagramBase.DrawGridLine(drawingContext, IsFlat, new Point(r.Left, GetY(dB)), new Point(r.Right, GetY(dB)), dB.ToString());
            }
        }
    }
}
