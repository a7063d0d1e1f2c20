/*
 * Draws a vertical level bar in code: a faint white background over the whole control, then a
 * lime-green bar whose height is the share of CurrentValue between MinValue and MaxValue. The bar
 * grows from the bottom, or hangs from the top when IsUpToDown is set. All four properties are
 * registered with AffectsRender, so changing any of them redraws the bar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 竖直电平条：按 CurrentValue 在 MinValue～MaxValue 间的比例填充，IsUpToDown 时从上往下填。
    /// </summary>
    public class MeterBar : Control
    {
        /// <summary>
        /// The default current value equals the default minimum of -72, so a new bar starts empty
        /// over a default range of -72 to 0.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register("CurrentValue", typeof(double), typeof(MeterBar), new FrameworkPropertyMetadata(-72d, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(MeterBar), new FrameworkPropertyMetadata(-72d, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(MeterBar), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty IsUpToDownProperty = DependencyProperty.Register("IsUpToDown", typeof(bool), typeof(MeterBar), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public double CurrentValue
        {
            get { return (double)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public bool IsUpToDown
        {
            get { return (bool)GetValue(IsUpToDownProperty); }
            set { SetValue(IsUpToDownProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // This is white at an alpha of 50 out of 255, drawn under the level as a faint track.
            // A new brush is made on every render.
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(50, 255, 255, 255)), null, new Rect(0, 0, ActualWidth, ActualHeight));
            // The share is clamped to 0..1. For example, CurrentValue -18 with the range -72..0
            // gives (-18+72)/72 = 0.75, while -80 gives 0 and +3 gives 1.
            double ratio = Math.Max(0, Math.Min(1, (CurrentValue - MinValue) / (MaxValue - MinValue)));
            double height = ActualHeight * ratio;
            // When filling upward, the rectangle starts at ActualHeight - height so that its
            // bottom edge sits on the control's bottom. With an ActualHeight of 100 and a ratio of
            // 0.75, it spans y 25 to 100. When IsUpToDown is set, it spans y 0 to 75.
            drawingContext.DrawRectangle(Brushes.LimeGreen, null, new Rect(0, IsUpToDown ? 0 : ActualHeight - height, ActualWidth, height));
        }
    }
}
