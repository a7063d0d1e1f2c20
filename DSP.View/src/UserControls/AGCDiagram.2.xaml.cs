/*
 * Draws a WPF diagram for an automatic gain control model on top of the DiagramBase drawing
 * helpers, and redraws it whenever the control's size, its DataContext or any model property
 * changes. The constructor builds fixed geometry (a point table, Bezier segments, centre values,
 * caption style) and hooks the events. Each redraw runs OnRender, then CreateDiagramByModel, then
 * DrawLegend, then base.OnRender. Positions are abstract units scaled by _CoefX and _CoefY, and
 * heights are subtracted from _CenterY or _BaseLinePoint.Y because screen y grows downward. The
 * mouse handlers only record the cursor or move the calibration marker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Theme;
using System.ComponentModel;
using DSP.Models;
using DSP.View.Resources;
using DSP.Theme.Controls;

namespace DSP.View.UserControls
{
    public partial class AGCDiagram : DiagramBase
    {
        /// <summary>
        /// Table of 21 points filled by the constructor. Only _Points[3] is read after
        /// construction: its Y plus 4.2, times _CoefY, sets the height of every full-height marker
        /// in the diagram.
        /// </summary>
        private PointParam[] _Points;

        /// <summary>
        /// Assigning this property directly does not subscribe to PropertyChanged. Only the
        /// DataContextChanged handler wires up change notification, so a model set here redraws
        /// only on resize or context change.
        /// </summary>
        public AGC AGCModel
        {
            get;
            set;
        }

        public AGCDiagram()
        {
            InitializeComponent();

            // Part is 5. It fixes the point count (Count = 20), the horizontal step X = 325 / 5 =
            // 65 and the vertical spacing of the initial guide points (Part * 2 = 10).
            int Part = 10 / 2;

            int Count = (int)(Part * 4);
            // 150 / 5 + 1 = 31 guide points, which span 150 units from _CenterY - 150 down to
            // _CenterY.
            int CountNull = 150 / Part + 1;

            // Count + 1 = 21 slots, because the last loop pass (I = 17) writes up to index I + 3 =
            // 20.
            _Points = new PointParam[Count + 1];

            _SegmentPoints = new PathSegmentCollection();

            // Y stays 0, so every point built below lies on y = 0, including _Points[3]. That
            // makes the marker height (Y + 4.2) * _CoefY equal to 4.2 * _CoefY.
            double X = 325.0 / Part, Y = 0;

            // These are starting values only. OnRender replaces _CenterX with half the image width
            // on every redraw.
            _CenterY = 200.0;
            _CenterX = 325.0;
            _AmplitudeFactor = 0.4;

            for (int I = 1; I < Count; I += 4)
            {
                _Points[I - 1] = new PointParam { Point = new Point(X * I, Y) };
                _Points[I] = new PointParam { Point = new Point(X * I + X / 2, Y) };
                _Points[I + 1] = new PointParam { Point = new Point((X * (I + 1)), Y) };
                _Points[I + 2] = new PointParam { Point = new Point((X * (I + 1)), -Y) };
                _Points[I + 3] = new PointParam { Point = new Point(X * I + X / 2, -Y) };

                // J is not used inside this loop, so the same two cubic segments (start, control,
                // end) are added on each of the four passes. That gives 5 × 4 × 2 = 40 segments in
                // all.
                for (int J = 0; J < 4; J++)
                {
                    _SegmentPoints.Add(new BezierSegment(_Points[I - 1 + 0].Point, _Points[I - 1 + 1].Point, _Points[I - 1 + 2].Point, true));
                    _SegmentPoints.Add(new BezierSegment(_Points[I - 1 + 2].Point, _Points[I - 1 + 3].Point, _Points[I - 1 + 4].Point, true));
                }
            }

            _BaseLinePoint.Y = _CenterY;
            _BaseLinePoint.X = _CenterX;


            // This list is cleared and rebuilt by OnRender, so these 31 points last only until the
            // first redraw.
            for (int i = 0; i < CountNull; i++)
                _PointsForVertLine.Add(new Point(_CenterX, _CenterY - 150.0 + i * Part * 2.0));

            _CaptionText.Pen.Thickness = 1;
            _CaptionText.Pen.Brush = Brushes.Red;
            _CaptionText.Text = "АРУ";
            _CaptionText.Brush = Brushes.Blue;
            _CaptionText.FontSize = 22;

            _IsAspectRatio = false;

            this.MouseDown += new MouseButtonEventHandler(AGCDiagram_MouseDown);
            this.MouseMove += new MouseEventHandler(AGCDiagram_MouseMove);
            this.MouseUp += new MouseButtonEventHandler(AGCDiagram_MouseUp);
            this.SizeChanged += new SizeChangedEventHandler(AGCDiagram_SizeChanged);
            // The old model is detached before the new one is read. Without that, a replaced model
            // would keep triggering redraws and stay referenced through its event. A DataContext
            // that is not an AGC leaves AGCModel null, and drawing then stops at the null check.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler((sender, e) =>
                {
                    if (AGCModel != null)
                        AGCModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(AGCModel_PropertyChanged);

                    AGCModel = this.DataContext as AGC;

                    if (AGCModel != null)
                        AGCModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AGCModel_PropertyChanged);

                    // Redraws are started by calling OnRender directly with a null DrawingContext,
                    // so the drawing helpers receive null as dc on these paths.
                    OnRender((DrawingContext)null);
                });
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rebuilds the guide as 16 points at y = 15, 35, … 315 on the new horizontal centre.
            _PointsForVertLine.Clear();

            _CenterX = _DrawingImage.ActualWidth / 2.0;

            for (int i = 0; i < 16; i++)
                _PointsForVertLine.Add(new Point(_CenterX, 15 + i * 20));

            // This counts how many 325-unit areas fit after a 90-pixel margin, plus one. For a
            // width of 740: (740 - 90) / 325 = 2, which gives 3. Convert.ToInt32 rounds to the
            // nearest integer, with halves going to even, instead of truncating; for example 1.5
            // becomes 2.
            _CountAreaOG = Convert.ToInt32((_DrawingImage.ActualWidth - 90) / 325) + 1;

            // The geometry is drawn before base.OnRender runs.
            CreateDiagramByModel(drawingContext, _Points[3]);
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Draws the diagram for the current model.
        /// </summary>
        /// <param name="dc"></param>
        private void CreateDiagramByModel(DrawingContext dc, PointParam PP)
        {
            // There is no model until a DataContext of type AGC is set. Until then only the base
            // rendering runs.
            if (AGCModel == null)
                return;

            Pen pen = new Pen { Thickness = 1, Brush = ForegroundGreenBrush };

            // The model line's x is 325 - Gr / Vos * 100 units, scaled and then shifted by
            // _CenterX. For Gr / Vos = 1.5 it sits at 325 - 150 = 175 units. The line rises from
            // _CenterY by the common marker height.
            DrawLine(dc, pen,
                new Point((325 - AGCModel.Gr / AGCModel.Vos * 100) * _CoefX + _CenterX, _CenterY),
                new Point((325 - AGCModel.Gr / AGCModel.Vos * 100) * _CoefX + _CenterX, _CenterY - (PP.Point.Y + 4.2) * _CoefY));

            DrawLegend(dc);

        }

        private void DrawLegend(DrawingContext dc)
        {
            Pen pen2 = new Pen { Thickness = 1, Brush = ForegroundGreenBrush };
            // This vertical marker sits 30 pixels from the right edge. Its top carries the
            // horizontal tick drawn next.
            Point pt1 = new Point(_DrawingImage.ActualWidth - 30, _CenterY);
            Point pt2 = new Point(_DrawingImage.ActualWidth - 30, _CenterY - (_Points[3].Point.Y + 4.2) * _CoefY);

            DrawLine(dc, pen2, pt1, pt2);

            Point pt3 = new Point(_DrawingImage.ActualWidth - 35, _CenterY - (_Points[3].Point.Y + 4.2) * _CoefY);
            Point pt4 = new Point(_DrawingImage.ActualWidth - 10, _CenterY - (_Points[3].Point.Y + 4.2) * _CoefY);

            DrawLine(dc, pen2, pt3, pt4);

            Point pt5 = new Point(_DrawingImage.ActualWidth - 35, _CenterY - (_Points[3].Point.Y + 4.2) * _CoefY);
            Point pt6 = new Point(_DrawingImage.ActualWidth - 10, _CenterY - (_Points[3].Point.Y + 4.2) * _CoefY);

            DrawLine(dc, pen2, pt5, pt6);

            // The Uout value is printed with three decimals. It is black while Uout lies within
            // uout_min and uout_max, both ends included, and red otherwise.
            DrawPixelText(dc, new Point(includes.Width - 50, _BaseLinePoint.Y - (_Points[3].Point.Y + 4.2) * _CoefY), AGCModel.Uout.ToString("f3"), 10, (AGCModel.Uout >= AGCModel.uout_min && AGCModel.Uout <= AGCModel.uout_max ? Brushes.Black : Brushes.Red));

            // These three lines form a bracket from 150 * _CoefX + 10 to 165 * _CoefX, hanging
            // 20–30 pixels below the centre line.
            Point pt7 = new Point(150 * _CoefX + 10, _CenterY + 20);
            Point pt8 = new Point(150 * _CoefX + 10, _CenterY + 30);

            Pen pen = new Pen { Thickness = 1, Brush = ForegroundGreenBrush };

            DrawLine(dc, pen, pt8, pt7);

            Point pt1P = new Point(165 * _CoefX, _CenterY + 20);
            Point pt2P = new Point(165 * _CoefX, _CenterY + 30);

            DrawLine(dc, pen, pt1P, pt2P);

            Point pt3P = new Point(150 * _CoefX + 10, _CenterY + 20);
            Point pt4P = new Point(165 * _CoefX, _CenterY + 20);

            DrawLine(dc, pen, pt3P, pt4P);

            DrawPixelText(dc, new Point(_CenterX + 10, _BaseLinePoint.Y + 20), AGCModel.Vos.ToString("f2") + "мВ", 10, Brushes.Black);

            // This y value is 0.4 * _CoefY measured from the top of the control, not from the base
            // line.
            Point pt5P = new Point(165 * _CoefX, _AmplitudeFactor * _CoefY);
            Point pt6P = new Point(150 * _CoefX, _AmplitudeFactor * _CoefY);

            DrawLine(dc, pen, pt5P, pt6P);
            DrawPixelText(dc, new Point(150 * _CoefX + 10, _AmplitudeFactor * _CoefY + 10), AGCModel.Gr.ToString() + "дБ", 10, Brushes.Black);

            // This slanted line rises from 0.4 to 2.4 units above the base line (0.4 × 6).
            // Together with the flat line after it, it draws the step whose times are marked
            // below.
            Point pt9 = new Point(includes.Width - 45, _BaseLinePoint.Y - _CoefY * 0.4);
            Point pt10 = new Point(includes.Width - 65, _BaseLinePoint.Y - _CoefY * 0.4 * 6.0);

            Pen pen10 = new Pen { Thickness = 1, Brush = ForegroundBrush };

            DrawLine(dc, pen10, pt9, pt10);

            Point pt11 = new Point(includes.Width - 50, _BaseLinePoint.Y - _CoefY * 0.4 * 6.0);
            Point pt12 = new Point(includes.Width - 75, _BaseLinePoint.Y - _CoefY * 0.4 * 6.0);

            DrawLine(dc, pen10, pt11, pt12);

            // The crossTime marker runs vertically between crossTime and 2 units above the base
            // line, with a tick at 2 units.
            Point pt15 = new Point(includes.Width - 60 , _BaseLinePoint.Y - _CoefY * AGCModel.crossTime);
            Point pt16 = new Point(includes.Width - 60, _BaseLinePoint.Y - _CoefY * 2);

            Pen pen11 = new Pen { Thickness = 1, Brush = ForegroundBrush };

            DrawLine(dc, pen11, pt15, pt16);

            Point pt17 = new Point(includes.Width - 65, _BaseLinePoint.Y - _CoefY * 2);
            Point pt18 = new Point(includes.Width - 55, _BaseLinePoint.Y - _CoefY * 2);

            DrawLine(dc, pen11, pt17, pt18);

            // When crossTime is above 2, the "t" label sits 0.3 units below crossTime. For
            // crossTime = 3 that is 2.7 units. Otherwise it sits at half of crossTime minus 0.1;
            // crossTime = 1 gives 0.4 units.
            if (AGCModel.crossTime > 2)
                DrawPixelText(dc, new Point(includes.Width - 60, _BaseLinePoint.Y - _CoefY * (AGCModel.crossTime - 0.3)), "t", 12, Brushes.Black);

            else DrawPixelText(dc, new Point(includes.Width - 60, _BaseLinePoint.Y - _CoefY * (AGCModel.crossTime / 2.0 - 0.1)), "t", 12, Brushes.Black);
            // Like the crossTime marker, but between brakeTime and 6 units, with its tick at 6
            // units.
            Point pt19 = new Point(includes.Width - 60, _BaseLinePoint.Y - _CoefY * AGCModel.brakeTime);
            Point pt20 = new Point(includes.Width - 60, _BaseLinePoint.Y - _CoefY * 6.0);

            DrawLine(dc, pen11, pt19, pt20);

            Point pt21 = new Point(includes.Width - 65, _BaseLinePoint.Y - _CoefY * 6.0);
            Point pt22 = new Point(includes.Width - 55, _BaseLinePoint.Y - _CoefY * 6.0);

            DrawLine(dc, pen11, pt21, pt22);

            // When brakeTime is above 2, the "0.5" label sits 0.1 units below brakeTime.
            if (AGCModel.brakeTime > 2)
                DrawPixelText(dc, new Point(includes.Width - 60, _BaseLinePoint.Y - _CoefY * (AGCModel.brakeTime - 0.1)), "0.5", 12, Brushes.Black);

            else DrawPixelText(dc, new Point(includes.Width - 60, _BaseLinePoint.Y - _CoefY * (AGCModel.crossTime / 2.0 - 0.08)), "0.5", 12, Brushes.Black);
            Point pt29 = new Point(165 * _CoefX, _CenterY);
            Point pt30 = new Point(165 * _CoefX, _CenterY - (_Points[3].Point.Y + 4.2) * _CoefY);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt29, pt30);
            // This label is placed with _BaseLineCoefY rather than _CoefY. It appears 15 pixels
            // above the marker height measured that way.
            DrawPixelText(dc, new Point(includes.Width - 50, _BaseLinePoint.Y - (_Points[3].Point.Y + 4.2) * _BaseLineCoefY - 15), "1.0", 10, Brushes.Black);

            // The decay value is compared exactly against three literals, which pick the fast,
            // automatic or slow release label. Any other value, including one that is merely
            // close, draws no mode label.
            if (AGCModel.decay == 0.032) DrawPixelText(dc, new Point(includes.Width - 75, 5), "ПБ: Быстрое", 10, Brushes.Black);

            else if (AGCModel.decay == 0.0025) DrawPixelText(dc, new Point(includes.Width - 75, 5), "ПБ: Автоматическое", 10, Brushes.Black);

            else if (AGCModel.decay == 0.32) DrawPixelText(dc, new Point(includes.Width - 75, 5), "ПБ: Медленное", 10, Brushes.Black);

            DrawPixelText(dc, new Point(includes.Width - 85, 20), "АРУ: " + AGCModel.Gu.ToString()+"дБ", 10, Brushes.Black);
            Point pt245 = new Point(includes.Width - 60, _BaseLinePoint.Y - (_Points[3].Point.Y + 4.2) * _BaseLineCoefY - 16);
            Point pt255 = new Point(includes.Width - 45, _BaseLinePoint.Y - (_Points[3].Point.Y + 4.2) * _BaseLineCoefY - 16);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt245, pt255);

            DrawPixelText(dc, new Point(70, _DrawingImage.ActualWidth - 20), "Вoc  " + "0.25мкВ", 10, Brushes.Black);
            // From here on, bracket lines and end ticks sit 20 to 12 pixels above the bottom edge.
            // They mark the ranges 63–150, 150–325 and 325–500 units on the scaled x axis.
            Point pt269 = new Point(63 * _CoefX, _DrawingImage.ActualHeight - 20 + 4);
            Point pt59 = new Point(150 * _CoefX, _DrawingImage.ActualHeight - 20 + 4);
            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt269, pt59);

            Point pt61 = new Point(63 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt71 = new Point(63 * _CoefX, _DrawingImage.ActualHeight - 20 + 8);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt61, pt71);

            Point pt81 = new Point(150 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt91 = new Point(150 * _CoefX, _DrawingImage.ActualHeight - 20 + 8);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt81, pt91);


            DrawPixelText(dc, new Point(110, _DrawingImage.ActualWidth), " 50мкВ", 10, Brushes.Black);
            Point pt99 = new Point(150 * _CoefX, _DrawingImage.ActualHeight - 40);
            Point pt109 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 40);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt99, pt109);

            Point pt11n = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt12n = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20 + 8);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt11n, pt12n);

            Point pt13n = new Point(150 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt14n = new Point(150 * _CoefX, _DrawingImage.ActualHeight - 20 + 8);
            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt13n, pt14n);

            // (150 + 325) / 2 is integer division, so the label sits at 237 units, not 237.5.
            // Further down, (325 + 500) / 2 and (500 + 325) / 2 give 412.
            DrawPixelText(dc, new Point((150 + 325) / 2 * _CoefX, _DrawingImage.ActualHeight - 45), "10дБ", 10, Brushes.Black);

            Point pt134 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt144 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20 + 6);
            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt134, pt144);

            Point pt160 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt170 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20 + 6);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt160, pt170);

            Point pt79 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20 + 2);
            Point pt80 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20 + 2);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt80, pt79);

            Point pt810 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt812 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20 + 8);
            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt810, pt812);

            DrawPixelText(dc, new Point((325 + 500) / 2 * _CoefX, _DrawingImage.ActualHeight - 45), "10дБ", 10, Brushes.Black);

            Point pt225 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt235 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20 + 6);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt225, pt235);

            Point pt249 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt259 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20 + 6);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt249, pt259);

            Point pt26 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20 + 2);
            Point pt27 = new Point(500 * _CoefX, _DrawingImage.ActualHeight - 20 + 2);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt26, pt27);


            Point pt279 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20);
            Point pt289 = new Point(325 * _CoefX, _DrawingImage.ActualHeight - 20 + 8);

            DrawLine(dc, new Pen { Thickness = 1, Brush = ForegroundGreenBrush }, pt279, pt289);

            DrawPixelText(dc, new Point((500 + 325) / 2 * _CoefX, _DrawingImage.ActualHeight - 45), "10дБ", 10, Brushes.Black);

        }

        #region events

        private void AGCDiagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every resize repaints immediately, because the centre and the area count depend on
            // the image width.
            OnRender((DrawingContext)null);
        }

        void AGCDiagram_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing any mouse button ends both calibration and dragging.
            _IsCalibration = false;
            _IsDrag = false;
        }

        void AGCDiagram_MouseMove(object sender, MouseEventArgs e)
        {
            // While calibrating, the cursor position is truncated to whole pixels and passed to
            // CalibrationMarker. Otherwise only MouseCoords is updated.
            if (_IsCalibration) CalibrationMarker((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y);
            else
            {
                MouseCoords = e.GetPosition(this);


            }
        }


        void AGCDiagram_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MouseCoords = e.GetPosition(this);
        }


        void AGCModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the model, whatever its name, triggers a full redraw.
            OnRender((DrawingContext)null);
        }

        /// <summary>
        /// Point is a public field, not a property, so the X and Y of an array entry can be
        /// assigned in place. A property would return a copy of the struct instead.
        /// </summary>
        public class PointParam
        {
            public Point Point;

            public PointParam()
            {
                Point = new Point();
            }
        }

        #endregion
    }
}
