/*
 * Value changes arrive through the OnValueChanged override and RealValue changes through its
 * property callback. Each one converts the new value and writes it to the other property inside
 * Sync. The syncing flag makes the change notification caused by that write return at once, so the
 * two properties do not keep updating each other.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 分段滑块：设了 DividedPoints 后，滑轨按点数等分（Value 为 0～点数-1 的位置），相邻两点之间线性换算，
    /// RealValue 是换算出的实际值；没设时 RealValue 与 Value 相同。两者互相跟随。
    /// </summary>
    public class MetroSlider : Slider
    {
        public static readonly DependencyProperty RealValueProperty = DependencyProperty.Register("RealValue", typeof(double), typeof(MetroSlider), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((MetroSlider)d).OnRealValueChanged()));

        private double[] dividedPoints;
        private bool syncing;

        public double[] DividedPoints
        {
            get { return dividedPoints; }
            set
            {
                dividedPoints = value;
                Minimum = 0;
                // A table of 5 points gives a thumb range of 0..4, so each whole position sits on
                // one point.
                Maximum = value.Length - 1;
                // This re-derives the thumb position from the current RealValue under the new
                // table, so the real value is kept and the thumb moves.
                OnRealValueChanged();
            }
        }

        public double RealValue
        {
            get { return (double)GetValue(RealValueProperty); }
            set { SetValue(RealValueProperty, value); }
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            Sync(() => RealValue = ToReal(newValue));
        }

        private void OnRealValueChanged()
        {
            Sync(() => Value = ToPosition(RealValue));
        }

        private void Sync(Action update)
        {
            // The flag is set only for the duration of update(), so a nested change raised by that
            // update is ignored.
            if (syncing)
                return;
            syncing = true;
            update();
            syncing = false;
        }

        private double ToReal(double position)
        {
            if (dividedPoints == null || dividedPoints.Length < 2)
                return position;
            // The segment index is clamped to 0..Length-2, so the final position still uses the
            // last segment with a fraction of 1. For example, with the points {-60,-20,0,10},
            // position 1.5 gives i=1 and -20 + 20*0.5 = -10, while position 3 gives i=2 and 0 +
            // 10*1 = 10.
            int i = Math.Max(0, Math.Min(dividedPoints.Length - 2, (int)Math.Floor(position)));
            return dividedPoints[i] + (dividedPoints[i + 1] - dividedPoints[i]) * (position - i);
        }

        private double ToPosition(double real)
        {
            if (dividedPoints == null || dividedPoints.Length < 2)
                return real;
            int i = 0;
            // For ascending points, this walks to the first segment whose upper point is at least
            // the real value. With {-60,-20,0,10} and -10: i moves to 1 because -10 > -20, then
            // stops because -10 is not above 0, and the result is 1 + 10/20 = 1.5.
            while (i < dividedPoints.Length - 2 && real > dividedPoints[i + 1])
                i++;
            return i + (real - dividedPoints[i]) / (dividedPoints[i + 1] - dividedPoints[i]);
        }
    }
}
