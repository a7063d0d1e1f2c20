/*
 * Draws a vertical scale of horizontal tick marks, one for each integer in a comma-separated list,
 * spaced evenly from the top to the bottom of the control, with optional numeric labels beside
 * chosen marks. setMarkValues parses the three string properties into integer arrays, once in the
 * constructor for the defaults and again whenever any of them changes. OnRender reads only those
 * arrays. Changes to alignment, label visibility or color just request a redraw. Marks listed in
 * SpecialValues get a line twice as long as the others.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using DSP.Models;

namespace DSP.Theme.Controls
{
    public class MarkLine : Control
    {
        /// <summary>
        /// The default list draws 12 marks; rendering uses the parsed array mMarkValue, not this
        /// string.
        /// </summary>
        public static readonly DependencyProperty MarkValuesProperty = DependencyProperty.RegisterAttached(
            "MarkValues", typeof(string), typeof(MarkLine), new FrameworkPropertyMetadata("12,6,3,0,-3,-6,-12,-24,-36,-48,-60,-72", MarkValuesPropertyChanged));

        /// <summary>
        /// Values here get a text label when IsShowMarkLabel is true; a value missing from
        /// MarkValues has no mark, so it is never labeled.
        /// </summary>
        public static readonly DependencyProperty ShowLabelMarkValuesProperty = DependencyProperty.RegisterAttached(
            "ShowLabelMarkValues", typeof(string), typeof(MarkLine), new FrameworkPropertyMetadata("12,3,6,0,-3,-6,-12,-24,-36,-48,-60", MarkValuesPropertyChanged));

        /// <summary>
        /// Empty by default, so no mark is special until this is set.
        /// </summary>
        public static readonly DependencyProperty SpecialValuesProperty = DependencyProperty.RegisterAttached(
            "SpecialValues", typeof(string), typeof(MarkLine), new FrameworkPropertyMetadata("", MarkValuesPropertyChanged));

        public static readonly DependencyProperty MarkAlignProperty = DependencyProperty.RegisterAttached(
            "MarkAlign", typeof(Enum_MarkAlign), typeof(MarkLine), new FrameworkPropertyMetadata(Enum_MarkAlign.Left, MarkAlignPropertyChanged));

        /// <summary>
        /// Shares the alignment callback because toggling labels needs only a redraw, not a
        /// re-parse.
        /// </summary>
        public static readonly DependencyProperty IsShowMarkLabelProperty = DependencyProperty.RegisterAttached(
            "IsShowMarkLabel", typeof(bool), typeof(MarkLine), new FrameworkPropertyMetadata(true, MarkAlignPropertyChanged));

        /// <summary>
        /// The same brush colors both the tick lines and the label text.
        /// </summary>
        public static readonly DependencyProperty LineColorProperty = DependencyProperty.RegisterAttached(
            "LineColor", typeof(Brush), typeof(MarkLine), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(55, 255, 255, 255)), LineColorPropertyChanged));

        public string MarkValues
        {
            get { return (string)GetValue(MarkValuesProperty); }
            set { SetValue(MarkValuesProperty, value); }
        }

        public string ShowLabelMarkValues
        {
            get { return (string)GetValue(ShowLabelMarkValuesProperty); }
            set { SetValue(ShowLabelMarkValuesProperty, value); }
        }

        public string SpecialValues
        {
            get { return (string)GetValue(SpecialValuesProperty); }
            set { SetValue(SpecialValuesProperty, value); }
        }

        public bool IsShowMarkLabel
        {
            get { return (bool)GetValue(IsShowMarkLabelProperty); }
            set { SetValue(IsShowMarkLabelProperty, value); }
        }

        public Enum_MarkAlign MarkAlign
        {
            get { return (Enum_MarkAlign)GetValue(MarkAlignProperty); }
            set { SetValue(MarkAlignProperty, value); }
        }

        public Brush LineColor
        {
            get { return (Brush)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        /// <summary>
        /// Parsed copies of the three lists; they start empty, so drawMark's loop draws nothing
        /// until they are filled.
        /// </summary>
        private int[] mMarkValue = new int[] { };
        private int[] mSpecialValues = new int[] { };
        private int[] mShowLabelMarkeValues = new int[] { };

        public MarkLine()
        {
            initData();
            // Property-changed callbacks do not fire for metadata defaults, so the default strings
            // must be parsed here or the control would start with no marks.
            setMarkValues();
        }

        private void initData()
        {
            // Set as a local value, which in WPF outranks style setters.
            FontSize = 9;
        }

        /// <summary>
        /// Each list gets an array sized to its comma-separated pieces. A piece that int.TryParse
        /// rejects, such as the empty piece in "3,,6", stays 0, still takes a slot and draws a mark
        /// for 0. A null or empty string skips its block and keeps the array already held.
        /// </summary>
        private void setMarkValues()
        {
            if (!string.IsNullOrEmpty(MarkValues))
            {
                var vStrValues = MarkValues.Split(new char[]{ ',' });
                mMarkValue = new int[vStrValues.Length];

                for (var i = 0; i < vStrValues.Length; i++)
                {
                    int value;

                    if (int.TryParse(vStrValues[i], out value))
                    {
                        mMarkValue[i] = value;
                    }
                }
            }

            if (!string.IsNullOrEmpty(SpecialValues))
            {
                var vStrValues = SpecialValues.Split(new char[]{ ',' });
                mSpecialValues = new int[vStrValues.Length];

                for (var i = 0; i < vStrValues.Length; i++)
                {
                    int value;

                    if (int.TryParse(vStrValues[i], out value))
                    {
                        mSpecialValues[i] = value;
                    }
                }
            }

            if (!string.IsNullOrEmpty(ShowLabelMarkValues))
            {
                var vStrValues = ShowLabelMarkValues.Split(new char[]{ ',' });
                mShowLabelMarkeValues = new int[vStrValues.Length];

                for (var i = 0; i < vStrValues.Length; i++)
                {
                    int value;

                    if (int.TryParse(vStrValues[i], out value))
                    {
                        mShowLabelMarkeValues[i] = value;
                    }
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawMark(drawingContext);
        }

        private void drawMark(DrawingContext g)
        {
            // None hides every mark and label.
            if (MarkAlign == Enum_MarkAlign.None)
            {
                return;
            }

            // The first mark sits at the top edge and the last at the bottom: 12 values on a 110
            // px high control give 11 gaps of 10 px, so the fourth value, 0 by default, sits at y
            // = 30.
            var vHeightPer = ActualHeight / (mMarkValue.Length - 1);

            for (var i = 0; i < mMarkValue.Length; i++)
            {
                var y = i * vHeightPer;
                double x = 0;
                // Default layout for any alignment other than Left: the line runs from the left
                // edge to a third of the width, and the label starts 2 px to its right.
                double lineEndX = ActualWidth / 3;
                double textX = 0;
                var valueStr = mMarkValue[i].ToString();
                var textSize = Common.Lib.Measure(valueStr, FontSize, "Tahoma");
                textX = lineEndX + 2;

                // Nudges the label right by an amount based on the value's range, measured in the
                // label's own width w. For ActualWidth 30 and value 6, textX = 10 + 2 + 2w - 2 =
                // 10 + 2w. Values of -10 and below get no nudge.
                if (mMarkValue[i] >= 10)
                {
                    textX += textSize.Width / 2 - 2;
                }
                else if (mMarkValue[i] < 10 && mMarkValue[i] >= 0)
                {
                    textX += textSize.Width * 2 - 2;
                }
                else if (mMarkValue[i] < 0 && mMarkValue[i] > -10)
                {
                    textX += textSize.Width / 2;
                }

                // Centers the label vertically on its line.
                var textY = y - textSize.Height / 2;
                var special = mSpecialValues.Any(c => c == mMarkValue[i]);

                if (special)
                {
                    // Runs after textX is set, so a special mark gets a longer line but its label
                    // stays in the same place.
                    lineEndX = ActualWidth * 2 / 3;
                }

                // Left mirrors the layout: lines run to the right edge, and the label ends 2 px
                // left of the two-thirds point. x moves to one-third for special marks only after
                // textX is fixed.
                if (MarkAlign == Enum_MarkAlign.Left)
                {
                    x = ActualWidth * 2 / 3;
                    lineEndX = ActualWidth;
                    textX = x - 2 - textSize.Width;

                    if (special)
                    {
                        x = ActualWidth / 3;
                    }
                }

                // A new 1 px pen is made for each mark.
                g.DrawLine(new Pen(LineColor, 1), new Point(x, y), new Point(lineEndX, y));

                // A label needs both the global switch and the mark's value in
                // ShowLabelMarkValues. It is drawn in the same Tahoma font and FontSize that were
                // measured above, so the offsets match the drawn text.
                if (IsShowMarkLabel == true && mShowLabelMarkeValues.Any(c => c == mMarkValue[i]))
                {
                    g.DrawText(new FormattedText(valueStr,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Tahoma"),
                        FontSize,
                        LineColor), new Point(textX, textY));
                }
            }
        }

        /// <summary>
        /// Handles alignment and label visibility, which affect drawing only.
        /// </summary>
        private static void MarkAlignPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            MarkLine mark = (MarkLine)dependencyObject;
            mark.InvalidateVisual();
        }

        /// <summary>
        /// Used by all three string properties; it re-parses every list, not just the changed one,
        /// then has WPF call OnRender again.
        /// </summary>
        private static void MarkValuesPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            MarkLine mark = (MarkLine)dependencyObject;
            mark.setMarkValues();
            mark.InvalidateVisual();
        }

        private static void LineColorPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            MarkLine mark = (MarkLine)dependencyObject;
            mark.InvalidateVisual();
        }
    }
}
