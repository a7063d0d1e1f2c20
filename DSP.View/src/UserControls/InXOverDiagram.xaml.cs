/*
 * Draws an input crossover as two filter response curves over the coordinate area supplied by
 * EQBase, and lets the user drag one handle to shift both corner frequencies together. Each render
 * pass recomputes both curves from the bound InXOver model through Filters2.filters_freqz and
 * stores them in point lists. It then strokes them, fills each one when its bypass flag is set,
 * and draws the handle when CanChangeValue is true. The handle lives in middlePoint:
 * RenderInXOverGraph sets its frequency and DrawMiddleControlPoints gives it a hit box. The mouse
 * handlers test that box, so a drag can only start after the handle has been drawn once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Common;
using static DSP.Common.Filters2;
using DSP.Theme.Controls;
using DSP.Config;

namespace DSP.View.UserControls
{
    /// <summary>
    /// Logique d'interaction pour InXOverDiagram.xaml
    /// </summary>
    public partial class InXOverDiagram : EQBase
    {
        public enum ParamType
        {
            HIGH,
            LOW,
            MIDDLe
        }

        /// <summary>
        /// Handle state: freq is the frequency at its centre, point is the centre in control
        /// coordinates, and rectPoint is the box used for hit testing.
        /// </summary>
        public class XOverPointParam
        {
            public Rect rectPoint;
            public ParamType paramType;
            public float freq;
            public float gain;
            public Point point;
        }

        private Point[] LimitLines;
        private Point[] YZero;

        /// <summary>
        /// The initial instance is not subscribed to; only assigning XOverModel hooks
        /// PropertyChanged, so changes to this default model do not trigger a redraw.
        /// </summary>
        private DSP.Models.InXOver _inXOver = new DSP.Models.InXOver();
        public DSP.Models.InXOver XOverModel
        {
            get { return _inXOver; }
            set
            {
                _inXOver = value;
                InvalidateVisual();
                // Both calls act on the new value, so assigning the same instance again still
                // leaves exactly one subscription on it.
                _inXOver.PropertyChanged -= Eq_PropertyChanged;
                _inXOver.PropertyChanged += Eq_PropertyChanged;
            }

        }

        private void Eq_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Null until the first render or InitPoint call, which is why the mouse handlers check it
        /// before use.
        /// </summary>
        XOverPointParam middlePoint;

        List<Point> hiPointsList = new List<Point>();
        List<Point> lowPointsList = new List<Point>();
        List<Point> fillPointList = new List<Point>();
        byte fillAlpha = 255;
        byte lineAlpha = 255;
        public InXOverDiagram()
        {
            InitializeComponent();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            //Draw main graph
            fillAlpha = (byte)(IsFlat ? 20 : 50);
            lineAlpha = (byte)(IsFlat ? 60 : 180);
            // A fully transparent brush still makes the coordinate area hit-testable in WPF, so
            // mouse events reach the control over the whole graph, not only over the curves.
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)),
                                new Pen(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), 1.0),
                                CoordinateRect);
            // Recomputing the curves here also refreshes middlePoint.freq, which the handle
            // drawing below reads.
            RenderInXOverGraph();
            RenderPoints(drawingContext);
            if (CanChangeValue == true)
            {
                RenderDiagram(drawingContext);
            }
        }
        //Create Param Points
        private void InitFilterPoints()
        {
            var rect = CoordinateRect;
            List<Point> pointsList = new List<Point>();
            List<Point> pointsLine = new List<Point>();
            // Steps one pixel at a time from the left edge to the x of 24000 Hz; every point sits
            // at the y of value 0, so both arrays hold the same flat line.
            for (double x = rect.Left; x <= GetX(24000); x++)
            {
                pointsList.Add(new Point(x, (int)GetY(0)));
                pointsLine.Add(new Point(x, (int)GetY(0)));
            }
            LimitLines = pointsList.ToArray();
            YZero = pointsLine.ToArray();
        }
        private void InitPoint()
        {
            InitFilterPoints();
            if (middlePoint == null)
                middlePoint = new XOverPointParam();
            // The handle frequency is the screen-x midpoint between the two corner frequencies,
            // converted back with GetF, which need not equal the arithmetic mean of the two
            // frequencies.
            middlePoint.freq = GetF((GetX(XOverModel.HighFreq) + GetX(XOverModel.LowFreq)) / 2);
            middlePoint.gain = 0;
        }
        //Update points
        private void RenderInXOverGraph()
        {
            // Number of samples requested from filters_freqz for each curve.
            const int POINTS = 2400;
            //Calc High Cut
            double[] freqResp1 = new double[POINTS];
            double[] phase1 = new double[POINTS];
            filter_t filterHigh = default(filter_t);
            filterHigh.q = (float)XOverModel.HighQ;
            filterHigh.freq = XOverModel.HighFreq;
            filterHigh.fs = 48000;
            filterHigh.gain = XOverModel.HighGain;
            filterHigh.filter_type = FilterType.eq_lowshelf;
            filterHigh.smpl = POINTS;
            // filters_freqz fills both arrays in place; the loop below uses the first as each
            // point's frequency for x and the second as its value for y.
            Filters2.filters_freqz(ref filterHigh, freqResp1, phase1, true);
            hiPointsList.Clear();
            for (int i = 0; i < freqResp1.Length; i++)
            {
                // Points whose y value is below -48 or whose frequency is zero or less are
                // dropped, so the list can start partway through the arrays or end up empty.
                if (phase1[i] >= -48 && freqResp1[i] > 0)
                {
                    hiPointsList.Add(new Point(GetX(freqResp1[i]), GetY(phase1[i])));
                }
            }


            //Calc Low Cut
            double[] freqResp2 = new double[POINTS];
            double[] phase2 = new double[POINTS];
            filter_t filterLow = default(filter_t);
            filterLow.q = (float)XOverModel.LowQ;
            filterLow.freq = XOverModel.LowFreq;
            filterLow.fs = 48000;
            filterLow.gain = XOverModel.LowGain;
            filterLow.filter_type = FilterType.eq_highshelf;
            filterLow.smpl = POINTS;
            Filters2.filters_freqz(ref filterLow, freqResp2, phase2, true);
            lowPointsList.Clear();
            for (int i = 0; i < freqResp2.Length; i++)
            {
                if (phase2[i] >= -48 && freqResp2[i] > 0)
                {
                    Point point = new Point(GetX(freqResp2[i]), GetY(phase2[i]));
                    lowPointsList.Add(point);
                }
            }
            // Same recomputation as InitPoint, so the handle follows HighFreq and LowFreq after
            // every model change.
            if (middlePoint == null)
                middlePoint = new XOverPointParam();
            middlePoint.freq = GetF((GetX(XOverModel.HighFreq) + GetX(XOverModel.LowFreq)) / 2);
            middlePoint.gain = 0;
        }
        //Draw Frequency Response Graphs
        private void RenderPoints(DrawingContext ctx)
        {
            PlotHiPoints(ctx);
            PlotLowPoints(ctx);
        }
        private void PlotHiPoints(DrawingContext ctx)
        {
            // With no points, First below would throw, so nothing is drawn.
            if (hiPointsList.Count == 0)
            {
                return;
            }

            var image = new StreamGeometry();
            using (var ctx2 = image.Open())
            {
                // The curve is stroked through all points. Two unstroked segments then drop to the
                // bottom at the 24000 Hz x and run back to the left edge, so the fill covers the
                // region under the curve, since a filled figure is closed implicitly.
                ctx2.BeginFigure(hiPointsList.First(), true /* is filled */, false /* is closed */);
                ctx2.PolyLineTo(hiPointsList.ToArray(), true /* is stroked */, false /* is smooth join */);

                var farR = GetX(24000);
                ctx2.LineTo(new Point(farR, CoordinateRect.Bottom), false /* is stroked */, false /* is smooth join */);
                ctx2.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false /* is stroked */, true /* is smooth join */);
                // The default fill has alpha 0, so the region under the curve only shows when
                // HighBypass is true, using the fillAlpha chosen in OnRender.
                var fillColor = new SolidColorBrush(Color.FromArgb(0, 91, 91, 91));
                var lineColor = new SolidColorBrush(Color.FromArgb((byte)(lineAlpha), 52, 204, 226));
                if (XOverModel.HighBypass == true)
                {
                    fillColor = new SolidColorBrush(Color.FromArgb(fillAlpha, 52, 204, 226));
                }
                ctx.DrawGeometry(fillColor, new Pen(lineColor, 1.0), image);
            }

        }
        /// <summary>
        /// Builds the same geometry as PlotHiPoints from lowPointsList, filling it only when
        /// LowBypass is true.
        /// </summary>
        private void PlotLowPoints(DrawingContext ctx)
        {
            if (lowPointsList.Count == 0)
            {
                return;
            }

            var image = new StreamGeometry();
            using (var ctx2 = image.Open())
            {
                ctx2.BeginFigure(lowPointsList.First(), true /* is filled */, false /* is closed */);
                ctx2.PolyLineTo(lowPointsList.ToArray(), true /* is stroked */, false /* is smooth join */);

                var farR = GetX(24000);
                ctx2.LineTo(new Point(farR, CoordinateRect.Bottom), false /* is stroked */, false /* is smooth join */);
                ctx2.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false /* is stroked */, true /* is smooth join */);
                var fillColor = new SolidColorBrush(Color.FromArgb(0, 91, 91, 91));
                var lineColor = new SolidColorBrush(Color.FromArgb((byte)(lineAlpha), 52, 204, 226));
                if (XOverModel.LowBypass == true)
                {
                    fillColor = new SolidColorBrush(Color.FromArgb(fillAlpha, 52, 204, 226));
                }
                ctx.DrawGeometry(fillColor, new Pen(lineColor, 1.0), image);
            }

        }
        //Render InXOver Handle
        private void RenderDiagram(DrawingContext ctx)
        {
            DrawMiddleControlPoints(ctx);
        }
        /// <summary>
        /// Relies on middlePoint having been set by RenderInXOverGraph earlier in the same OnRender
        /// pass.
        /// </summary>
        private void DrawMiddleControlPoints(DrawingContext ctx)
        {
            double x = GetX(middlePoint.freq);
            double y = GetY(0);
            middlePoint.point = new Point(x, y);
            // The 12 by 12 hit box encloses the outer 6-pixel circle; MouseDown and MouseMove test
            // the pointer against it.
            middlePoint.rectPoint = new Rect(x - 6, y - 6, 12, 12);
            var circleGeo = new EllipseGeometry(middlePoint.point, 6, 6);
            var circleGeo2 = new EllipseGeometry(middlePoint.point, 4, 4);
            var drawGroup = new GeometryGroup();
            // EvenOdd leaves the overlap of the two circles unfilled, so the fill paints a ring
            // between radius 4 and 6, and the pen, with alpha 0, adds nothing visible.
            drawGroup.FillRule = FillRule.EvenOdd;
            drawGroup.Children.Add(circleGeo);
            drawGroup.Children.Add(circleGeo2);
            var strokeColor = Color.FromArgb(255, 52, 204, 226);
            ctx.DrawGeometry(new SolidColorBrush(strokeColor), new Pen(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), 1.0), drawGroup);

        }
        /// <summary>
        /// Stopwatch time in milliseconds of the last applied drag step, used to throttle moves to
        /// one per 20 ms.
        /// </summary>
        private long lastTick2 = 0;
        private double xDelta;
        private Boolean isMouseDown = false;
        private bool isChangingSize = false;
        private void CurveDisplay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (middlePoint == null)
                return;
            // A press outside the hit box starts no drag and leaves the event unhandled; inside
            // it, mouse capture keeps moves and the release arriving even when the pointer leaves
            // the control.
            if (middlePoint.rectPoint.Contains(e.GetPosition(this)))
            {
                isMouseDown = true;
                xDelta = e.GetPosition(this).X;
                e.Handled = true;
                this.CaptureMouse();
                this.Cursor = System.Windows.Input.Cursors.SizeAll;
            }
        }
        private void CurveDisplay_MouseMove(object sender, MouseEventArgs e)
        {
            // The work is queued on the dispatcher and runs after this event returns, reading the
            // pointer position from the event args at that point.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isMouseDown == true)
                {
                    // Masking with long.MaxValue clears the sign bit, so both times and their
                    // difference stay non-negative; moves within 20 ms of the last applied step
                    // are ignored.
                    var timer = ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;
                    var delta = (timer - (lastTick2 & long.MaxValue)) & long.MaxValue;
                    if (delta < 20)
                    {
                        return;
                    }
                    lastTick2 = ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;
                    // The pointer is clamped to the x range of 0 to 20000 Hz.
                    var graphRight = GetX(20000);
                    var graphLeft = GetX(0);
                    var mouseX = e.GetPosition(this).X;
                    if (mouseX > graphRight)
                        mouseX = graphRight;
                    else if (mouseX < graphLeft)
                        mouseX = graphLeft;
                    // The drag step is measured in frequency, not pixels. xDelta holds the x of
                    // the last step that moved the frequencies, so each step adds only the change since then.
                    var deltaX = GetF(mouseX) - GetF(xDelta);
                    // Casting to short truncates toward zero, so both frequencies shift by the
                    // same whole number of hertz. A 0.6 Hz change adds nothing and leaves xDelta
                    // as it is, so movement keeps accumulating. A 1.7 Hz change adds 1 and moves
                    // xDelta, dropping the 0.7.
                    XOverModel.HighFreq += (short)deltaX;
                    XOverModel.LowFreq += (short)deltaX;
                    if ((short)deltaX != 0)
                        xDelta = mouseX;
                    this.Cursor = System.Windows.Input.Cursors.SizeAll;
                }
                else
                {
                    // Without a drag, the cursor only shows whether the pointer is over the
                    // handle.
                    if (middlePoint != null && middlePoint.rectPoint.Contains(e.GetPosition(this)))
                    {
                        this.Cursor = System.Windows.Input.Cursors.SizeAll;
                    }
                    else
                    {
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                }
            }));

        }
        /// <summary>
        /// Ends any drag unconditionally and releases the capture taken in MouseDown.
        /// </summary>
        private void CurveDisplay_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            this.ReleaseMouseCapture();

        }
        /// <summary>
        /// Only sets isChangingSize; curve points are not kept between renders, since OnRender
        /// recomputes them on every pass.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            isChangingSize = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }


    }
}
