/*
 * Wraps an inner progress bar as a level meter, with dependency properties whose change callbacks
 * forward each new value to the bar. LevelValue and DuckerLevel both write the bar's CurrentValue,
 * so whichever changed last sets what is shown. A reversed level, and any DuckerLevel other than
 * -120, is shown as the bar's MinValue minus the level. IsShowMark sets the width of the mark
 * column.
 */
using DSP.Theme.Controls;

using System;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// Meter.xaml 的交互逻辑
    /// </summary>
    public partial class Meter : UserControl
    {
        /// <summary>
        /// Registered in the static constructor with defaults of level -72, reverse false, max 0,
        /// min -72 and ducker -72. All of these bind two-way by default; the brush defaults to
        /// null.
        /// </summary>
        public static readonly DependencyProperty LevelValueProperty;
        public static readonly DependencyProperty IsLevelReverseProperty;
        public static readonly DependencyProperty MaxValueProperty;
        public static readonly DependencyProperty MinValueProperty;
        public static readonly DependencyProperty DuckerLevelProperty;

        public static readonly DependencyProperty MeterBarBrushProperty;//进度条颜色

        public float DuckerLevel
        {
            get { return (float)GetValue(DuckerLevelProperty); }
            set { SetValue(DuckerLevelProperty, value); }
        }

        public System.Windows.Media.SolidColorBrush MeterBarBrush
        {
            get { return (System.Windows.Media.SolidColorBrush)GetValue(MeterBarBrushProperty); }
            set { SetValue(MeterBarBrushProperty, value); }
        }

        public float LevelValue
        {
            get { return (float)GetValue(LevelValueProperty); }
            set {
                // Runs only when code sets the property directly. Bindings and XAML call SetValue
                // themselves, so the bar update lives in LevelValueChanged.
                Console.WriteLine(value);
                SetValue(LevelValueProperty, value); }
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

        public Meter()
        {
            // Writes the field, not IsShowMark, because column_mark does not exist until
            // InitializeComponent has run.
            isShowMark = true;

            this.InitializeComponent();
        }

    

        /// <summary>
        /// Writing this public field directly does not resize the mark column; only the IsShowMark
        /// setter does.
        /// </summary>
        public bool isShowMark;
        public bool IsShowMark
        {
            get { return isShowMark; }
            set
            {
                isShowMark = value;
                if (value)
                {
                    // A 26-pixel column shows the marks, and a zero width hides them.
                    column_mark.Width = new GridLength(26);
                }
                else
                {
                    column_mark.Width = new GridLength(0);
                }
            }
        }

        static Meter()
        {
            LevelValueProperty = System.Windows.DependencyProperty.
                Register("LevelValue", typeof(float), typeof(Meter),
                new FrameworkPropertyMetadata(-72f, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,new System.Windows.PropertyChangedCallback(LevelValueChanged)));

            IsLevelReverseProperty = System.Windows.DependencyProperty.
                Register("IsLevelReverse", typeof(bool), typeof(Meter),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(IsLevelReverseChanged)));

            MaxValueProperty = System.Windows.DependencyProperty.
                Register("MaxValue", typeof(double), typeof(Meter),
                new FrameworkPropertyMetadata(0d,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new System.Windows.PropertyChangedCallback(MaxValueChanged)));

            MinValueProperty = System.Windows.DependencyProperty.
                Register("MinValue", typeof(double), typeof(Meter),
                new FrameworkPropertyMetadata(-72d,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new System.Windows.PropertyChangedCallback(MinValueChanged)));

            DuckerLevelProperty = 
                System.Windows.DependencyProperty.Register("DuckerLevel", typeof(float), typeof(Meter),
                new FrameworkPropertyMetadata(-72f, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,new System.Windows.PropertyChangedCallback(DuckerLevelChanged)));

            MeterBarBrushProperty =
                System.Windows.DependencyProperty.Register("MeterBarBrush", typeof(System.Windows.Media.SolidColorBrush), typeof(Meter),
                new PropertyMetadata(null));
        }

        /// <summary>
        /// A change callback runs only when the value differs from the previous one, so the default
        /// -72 is never pushed to the bar unless it is set explicitly.
        /// </summary>
        private static void LevelValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter meter = (Meter)d;
            if (meter.IsLevelReverse)
            {
                // Uses the bar's own MinValue. Example: MinValue -72 and level -20 give -72 -
                // (-20) = -52.
                meter.progressBar.CurrentValue = meter.progressBar.MinValue - (float)e.NewValue;
            }
            else
            {
                meter.progressBar.CurrentValue = (double)(float)e.NewValue;
            } 
        }

        private static void IsLevelReverseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter meter = (Meter)d;

            // Only true is forwarded; setting it back to false leaves the bar's IsUpToDown as it
            // was.
            if ((bool)e.NewValue)
            {
                meter.progressBar.IsUpToDown = (bool)e.NewValue;
            }
        }

        private static void MaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter meter = (Meter)d;
            // The default 0 is not forwarded until MaxValue actually changes, so until then the
            // bar keeps its own maximum.
            meter.progressBar.MaxValue = (double)e.NewValue;
        }

        private static void MinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter meter = (Meter)d;
            // This sets the base that the reversed level and ducker formulas subtract from.
            meter.progressBar.MinValue = (double)e.NewValue;
        }

        private static void DuckerLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter meter = (Meter)d;

            // -120 is passed through unchanged. Any other value is mapped as MinValue minus the
            // level, e.g. MinValue -72 and ducker -10 give -62.
            if ((float)e.NewValue == -120f)
            {
                meter.progressBar.CurrentValue = -120f;
            }
            else
            {
                meter.progressBar.CurrentValue = meter.progressBar.MinValue - (float)e.NewValue;
            }
        }
    }
}
