/*
 * A meter control that forwards level, direction and range values to its progressBar and can hide
 * its column_mark column. Each dependency property's change callback copies the new value onto
 * progressBar. LevelValue becomes progressBar.CurrentValue, mirrored against progressBar.MinValue
 * when IsLevelReverse is true.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    public partial class Meter_SPLLevel : UserControl
    {

        /// <summary>
        /// Change callbacks run only when a value changes, so the defaults (-72 for level and
        /// MinValue, 0 for MaxValue) are never pushed to progressBar. Bindings to these properties
        /// are two-way by default.
        /// </summary>
        public static readonly DependencyProperty LevelValueProperty = DependencyProperty.Register("LevelValue", typeof(float), typeof(Meter_SPLLevel),
                       new FrameworkPropertyMetadata(-72f, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLevelValueChanged));

        public static readonly DependencyProperty IsLevelReverseProperty = DependencyProperty.Register("IsLevelReverse", typeof(bool), typeof(Meter_SPLLevel),
                       new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsLevelReverseChanged));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(Meter_SPLLevel),
               new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMaxValueChanged));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(Meter_SPLLevel),
               new FrameworkPropertyMetadata(-72.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMinValueChanged));

        /// <summary>
        /// Backing field for IsShowMark; writing it directly leaves the column width as it is.
        /// </summary>
        public bool isShowMark;

        public float LevelValue
        {
            get { return (float)this.GetValue(LevelValueProperty); }
            set { this.SetValue(LevelValueProperty, value); }
        }
        public bool IsLevelReverse
        {
            get { return (bool)this.GetValue(IsLevelReverseProperty); }
            set { this.SetValue(IsLevelReverseProperty, value); }
        }
        public double MaxValue { get { return (double)this.GetValue(MaxValueProperty); } set { this.SetValue(MaxValueProperty, value); } }
        public double MinValue { get { return (double)this.GetValue(MinValueProperty); } set { this.SetValue(MinValueProperty, value); } }

        public Meter_SPLLevel()
        {
            // Only the field is set here, so column_mark keeps its markup width until the
            // IsShowMark property is assigned.
            isShowMark = true;
            InitializeComponent();
        }
        public bool IsShowMark
        {
            get
            {
                return isShowMark;
            }
            set
            {
                isShowMark = value;
                if (value)
                {
                    // A width of 26 shows the mark column, and 0 collapses it.
                    column_mark.Width = new GridLength(26);
                }
                else
                {
                    column_mark.Width = new GridLength(0);
                }
            }
        }
        private static void OnLevelValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            Meter_SPLLevel control = (Meter_SPLLevel)d;
            // Reverse mode mirrors against progressBar.MinValue, not this control's MinValue. For
            // example, a minimum of -72 and a level of -10 give -72 - (-10) = -62.
            if (control.IsLevelReverse)
            {
                control.progressBar.CurrentValue = control.progressBar.MinValue - ((float)e.NewValue);
            }
            else
            {
                control.progressBar.CurrentValue = (float)e.NewValue;
            }
        }
        private static void OnIsLevelReverseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_SPLLevel control = (Meter_SPLLevel)d;

            // Only a true value reaches IsUpToDown. The level is not recomputed here, so the
            // mirrored value appears only at the next LevelValue change.
            if ((bool)e.NewValue)
            {
                control.progressBar.IsUpToDown = (bool)e.NewValue;
            }
        }

        private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_SPLLevel control = (Meter_SPLLevel)d;
            // Passed straight to progressBar with no comparison against MinValue.
            control.progressBar.MaxValue = (double)e.NewValue;
        }
        private static void OnMinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter_SPLLevel control = (Meter_SPLLevel)d;
            // This is also the base that OnLevelValueChanged subtracts from in reverse mode.
            control.progressBar.MinValue = (double)e.NewValue;
        }

    }
}
