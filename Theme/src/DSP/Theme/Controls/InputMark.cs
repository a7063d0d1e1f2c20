/*
 * Draws a vertical scale of evenly spaced horizontal tick lines, with optional numeric labels, on
 * a WPF control. Three comma-separated string properties are parsed into integer arrays by
 * setMarkValues, both at construction and whenever any of the three changes. OnRender then walks
 * the parsed marks top to bottom and draws one line per value, with position and labelling set by
 * MarkAlign. The other properties only trigger a repaint, and never re-parse.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using DSP.Common;

namespace DSP.Theme.Controls
{
    public class InputMark : System.Windows.Controls.Control
    {

        /// <summary>
        /// Parsed copies of MarkValues, SpecialValues and ShowLabelMarkValues. drawMark reads only
        /// these arrays, never the strings, so they must be refreshed by setMarkValues before a
        /// repaint.
        /// </summary>
        private int[] mMarkValue = new int[0];
        private int[] mSpecialValues = new int[0];
        private int[] mShowLabelMarkeValues = new int[0];

        /// <summary>
        /// Property-changed callbacks do not fire for default values, so the explicit setMarkValues
        /// call is what parses the default mark lists into the arrays.
        /// </summary>
        public InputMark()
        {
            initData();
            setMarkValues();
        }
        private void initData()
        {
            FontSize = 9;
        }

        #region Attach Properties
        /// <summary>
        /// Each comma-separated value becomes one tick, in order from top to bottom. The default
        /// gives twelve ticks.
        /// </summary>
        public static readonly DependencyProperty MarkValuesProperty =
        DependencyProperty.RegisterAttached("MarkValues", typeof(string), typeof(InputMark), new FrameworkPropertyMetadata("12,6,3,0,-3,-6,-12,-24,-36,-48,-60,-72", new PropertyChangedCallback(MarkValuesPropertyChanged)));

        /// <summary>
        /// All three string properties share MarkValuesPropertyChanged, so changing any one of them
        /// re-parses all three.
        /// </summary>
        public static readonly DependencyProperty ShowLabelMarkValuesProperty =
        DependencyProperty.RegisterAttached("ShowLabelMarkValues", typeof(string), typeof(InputMark), new FrameworkPropertyMetadata("12,6,3,0,-3,-6,-12,-24,-36,-48,-60,-72", new PropertyChangedCallback(MarkValuesPropertyChanged)));

        public static readonly DependencyProperty SpecialValuesProperty =
        DependencyProperty.RegisterAttached("SpecialValues", typeof(string), typeof(InputMark), new FrameworkPropertyMetadata("", new PropertyChangedCallback(MarkValuesPropertyChanged)));

        

        public static readonly DependencyProperty MarkAlignProperty =
        DependencyProperty.RegisterAttached("MarkAlign", typeof(Enum_MarkAlign), typeof(InputMark), new FrameworkPropertyMetadata(Enum_MarkAlign.Left, new PropertyChangedCallback(MarkAlignPropertyChanged)));

        /// <summary>
        /// IsShowMarkLabel shares the repaint-only callback used by MarkAlign.
        /// </summary>
        public static readonly DependencyProperty IsShowMarkLabelProperty =
        DependencyProperty.RegisterAttached("IsShowMarkLabel", typeof(bool), typeof(InputMark), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(MarkAlignPropertyChanged)));

        /// <summary>
        /// The default brush is white with alpha 55. The same brush also colours the label text.
        /// </summary>
        public static readonly DependencyProperty LineColorProperty =
        DependencyProperty.RegisterAttached("LineColor", typeof(Brush), typeof(InputMark), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(55, 255, 255, 255)), new PropertyChangedCallback(LineColorPropertyChanged)));

        #endregion

        #region Properties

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

        #endregion

        /// <summary>
        /// An empty or null string leaves the matching array as it was. It is not cleared.
        /// </summary>
        private void setMarkValues()
        {
            if (!string.IsNullOrEmpty(MarkValues))
            {
                string[] markValues = MarkValues.Split(',');
                mMarkValue = new int[markValues.Length];
                for (int i = 0; i < markValues.Length; i++)
                {
                    int value;
                    // An entry that does not parse keeps the array default of 0, so "12,,3" gives
                    // {12, 0, 3}. The tick still takes a slot and is drawn as 0.
                    if (int.TryParse(markValues[i], out value))
                    {
                        mMarkValue[i] = value;
                    }
                }
            }

            if (!string.IsNullOrEmpty(SpecialValues))
            {
                string[] specialValues = SpecialValues.Split(',');
                mSpecialValues = new int[specialValues.Length];
                for (int i = 0; i < specialValues.Length; i++)
                {
                    int value;
                    if (int.TryParse(specialValues[i], out value))
                    {
                        mSpecialValues[i] = value;
                    }
                }
            }

            if (!string.IsNullOrEmpty(ShowLabelMarkValues))
            {
                string[] showLabelMarkeValues = ShowLabelMarkValues.Split(',');
                mShowLabelMarkeValues = new int[showLabelMarkeValues.Length];
                for (int i = 0; i < showLabelMarkeValues.Length; i++)
                {
                    int value;
                    if (int.TryParse(showLabelMarkeValues[i], out value))
                    {
                        mShowLabelMarkeValues[i] = value;
                    }
                }
            }
        }

        /// <summary>
        /// The base rendering runs first, and the marks are drawn over it.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawMark(drawingContext);
        }

        private void drawMark(DrawingContext g)
        {
            // With None, nothing is drawn at all.
            if (MarkAlign == Enum_MarkAlign.None)
                return;

            // The first mark sits at the top edge and the last at the bottom. For example, 12
            // marks in a height of 220 give a spacing of 220 / 11 = 20, so the ticks are at y = 0,
            // 20, …, 220.
            double height = this.ActualHeight / (mMarkValue.Length - 1);
            double border_y;
            double text_y;
            double line_x;
            double line_x2;
            double text_x;
            for (int i = 0; i < mMarkValue.Length; i++)
            {
                border_y = i * height;
                line_x = 0;
                line_x2 = this.ActualWidth / 3;
                text_x = 0;


                string markValueText = mMarkValue[i].ToString();
                // The measured size is taken for Tahoma at the control's FontSize. The same font
                // and size are used later to draw the text, so the measurement matches what is
                // drawn.
                System.Windows.Size size = Lib.Measure(markValueText, FontSize, "Tahoma");
                text_x = line_x2 + 2;

                if (mMarkValue[i] >= 10){

                    text_x += (size.Width / 2) - 2;
                }
                else if (mMarkValue[i] < 10 && mMarkValue[i] >= 0){

                    text_x += (size.Width * 2)-2;

                }
                else if((mMarkValue[i] < 0) && ( mMarkValue[i] > -10))
                {
                    text_x += size.Width / 2;
                }
                
                

                // Subtracting half the text height centres the label vertically on its tick line.
                text_y = border_y - (size.Height / 2);
                bool isSpecial = mSpecialValues.Any(c => c == mMarkValue[i]);
                if (isSpecial)
                {
                    line_x2 = this.ActualWidth * 2 / 3;
                }
                // Left draws the line over the right third of the width and right-aligns the label
                // so it ends 2 px before the line. For example, width 30 gives a line from 20 to
                // 30, and a label 10 px wide starts at 20 - 2 - 10 = 8.
                if (MarkAlign == Enum_MarkAlign.Left)
                {
                    line_x = this.ActualWidth * 2 / 3;
                    line_x2 = this.ActualWidth;
                    text_x = line_x - 2 - size.Width;
                    g.DrawLine(new Pen(LineColor, 1), new Point(line_x, border_y), new Point(line_x2, border_y));

                    // A label is drawn only when labels are enabled and this value is also listed
                    // in ShowLabelMarkValues. Every tick still gets its line.
                    if (IsShowMarkLabel && mShowLabelMarkeValues.Any(c => c == mMarkValue[i]))
                        g.DrawText(new FormattedText(markValueText, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Tahoma"), FontSize, LineColor), new Point(text_x, text_y));
                }
                else if (MarkAlign == Enum_MarkAlign.Right)
                {
                    // Right draws no labels. The line runs from two thirds of the width to four
                    // thirds of it, so it extends past the control's right edge: with width 30 it
                    // spans 20 to 40.
                    line_x = this.ActualWidth * 2 / 3;
                    line_x2 = this.ActualWidth + (this.ActualWidth / 3);
                    text_x = line_x - 2 - size.Width;
                    g.DrawLine(new Pen(LineColor, 1), new Point(line_x, border_y), new Point(line_x2, border_y));
                }
            }
        }

        #region PropertyChanged

        /// <summary>
        /// Alignment and label visibility only affect drawing, so a repaint is enough.
        /// </summary>
        private static void MarkAlignPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            InputMark inputMark = (InputMark)dependencyObject;
            inputMark.InvalidateVisual();
        }

        /// <summary>
        /// The arrays are re-parsed before the visual is invalidated, so the next OnRender sees the
        /// new values.
        /// </summary>
        private static void MarkValuesPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            InputMark inputMark = (InputMark)dependencyObject;
            inputMark.setMarkValues();
            inputMark.InvalidateVisual();
        }

        /// <summary>
        /// The brush is read at draw time, so a repaint picks up the new colour for both lines and
        /// text.
        /// </summary>
        private static void LineColorPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            InputMark inputMark = (InputMark)dependencyObject;
            inputMark.InvalidateVisual();
        }
        #endregion
    }
}
