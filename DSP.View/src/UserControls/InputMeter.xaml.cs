/*
 * Wraps an inner progressBar as a level meter with four bindable dependency properties:
 * LevelValue, IsLevelReverse, MaxValue and MinValue. Each property's change callback pushes the
 * new value straight into the inner bar, so the meter keeps no state of its own beyond the
 * dependency property store. In reverse mode, a level is shown as the bar's minimum minus the
 * level. A separate plain property shows or collapses the mark element.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// InputMeter.xaml 的交互逻辑
    /// </summary>
    public partial class InputMeter : UserControl
    {
        /// <summary>
        /// All four properties bind two-way by default; level and minimum default to -72 and
        /// maximum to 0. WPF does not run the change callbacks for these defaults, so the inner bar
        /// receives a value only once one is set.
        /// </summary>
        public static readonly DependencyProperty LevelValueProperty = DependencyProperty.Register("LevelValue", typeof(float), typeof(InputMeter), new FrameworkPropertyMetadata((float)-72, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LevelValueCallback));
        public static readonly DependencyProperty IsLevelReverseProperty = DependencyProperty.Register("IsLevelReverse", typeof(bool), typeof(InputMeter), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsLevelReverseCallback));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(InputMeter), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, MaxValueCallback));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(InputMeter), new FrameworkPropertyMetadata((double)-72, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, MinValueCallback));

        public float LevelValue
        {
            get { return (float)GetValue(LevelValueProperty); }
            set { SetValue(LevelValueProperty, value); }
        }
        public bool IsLevelReverse
        {
            get { return (bool)GetValue(IsLevelReverseProperty); }
            set { SetValue(IsLevelReverseProperty, value); }
        }
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public InputMeter()
        {
            // Assigned to the field rather than the property, because mark does not exist until
            // InitializeComponent runs.
            isShowMark = true;
            InitializeComponent();
        }
        public bool isShowMark;

        public bool IsShowMark
        {
            get { return isShowMark; }
            set
            {
                isShowMark = value;
                if (value)
                {
                    mark.Visibility = Visibility.Visible;
                }
                else
                {
                    mark.Visibility = Visibility.Collapsed;
                }
            }
        }

        private static void LevelValueCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputMeter meter = (InputMeter)d;

            // The reverse reading uses the inner bar's current minimum: with MinValue -72 and
            // level -10, the bar shows -62. The mapping is applied only when the level changes,
            // not when IsLevelReverse or MinValue change later.
            if (meter.IsLevelReverse)
                meter.progressBar.CurrentValue = meter.progressBar.MinValue - (float)e.NewValue;
            else
                meter.progressBar.CurrentValue = (float)e.NewValue;
        }

        private static void IsLevelReverseCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputMeter meter = (InputMeter)d;
            // Only true is passed on; setting false leaves IsUpToDown as it was.
            if ((bool)e.NewValue) meter.progressBar.IsUpToDown = (bool)e.NewValue;
        }

        private static void MaxValueCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputMeter meter = (InputMeter)d;
            meter.progressBar.MaxValue = (double)e.NewValue;
        }

        private static void MinValueCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputMeter meter = (InputMeter)d;
            meter.progressBar.MinValue = (double)e.NewValue;
        }
    }
}
