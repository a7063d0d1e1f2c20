/*
 * Draws an interactive crossover plot for an XOver model. On each render it computes a high-pass
 * and a low-pass response over one frequency per pixel column up to 24 kHz, turns them into point
 * lists, and fills the high, low or combined curve according to the two bypass flags. Three ring
 * handles are drawn on top, and their 12-pixel hit rectangles drive mouse dragging: the cross
 * handle shifts HighFreq and LowFreq together, and the other two change HighGain or LowGain.
 * Rendering must run CalculateCurves before DrawCurves and DrawPoints, because those read the
 * lists, indices and handle objects it sets.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Common;
using static DSP.Common.Filters2;
using DSP.Config;
using DSP.Models;
using DSP.Theme.Controls;

#endregion

namespace DSP.View.UserControls
{
    /// <summary>
    ///     OutXOverDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class OutXOverDiagram : EQBase
    {
        /// <summary>
        /// Filled only by InitPointArrays, with one point per pixel column of CoordinateRect, all
        /// at the height of level 0.
        /// </summary>
        private Point[] arrayHigh;
        private Point[] arrayLow;
        /// <summary>
        /// Backing field for XOverModel; its PropertyChanged event is hooked in the setter.
        /// </summary>
        private XOver _xOverModel;
        /// <summary>
        /// Handle for the high band, drawn between HighFreq and 24 kHz at HighGain; dragging it
        /// changes HighGain only.
        /// </summary>
        private XOverPointParam _xOverPointXParam;

        /// <summary>
        /// Handle for the crossing point between the bands; dragging it moves HighFreq and LowFreq
        /// by the same amount.
        /// </summary>
        private XOverPointParam _xOverPointXParamHigh;

        /// <summary>
        /// Handle for the low band, drawn at LowGain; dragging it changes LowGain only.
        /// </summary>
        private XOverPointParam _xOverPointXParamLow;
        /// <summary>
        /// Screen points rebuilt by CalculateCurves on every full pass; an early return there
        /// leaves the previous points in place.
        /// </summary>
        private List<Point> arrLstHigh;
        private List<Point> arrLstLow;
        /// <summary>
        /// Fill alpha for the curve areas; OnRender sets it from IsFlat before any drawing.
        /// </summary>
        private byte backAlpha;
        /// <summary>
        /// Outline alpha for the curve strokes, also set from IsFlat in OnRender.
        /// </summary>
        private byte backAlphaXLH;
        /// <summary>
        /// Index where the high-pass response last stepped up out of a run at or below -24;
        /// DrawCombinedCurve starts its envelope here.
        /// </summary>
        private int backHighIndex;
        /// <summary>
        /// Index where the low-pass response last entered a run at or below -24; DrawCombinedCurve
        /// ends its envelope here.
        /// </summary>
        private int backLowIndex;
        /// <summary>
        /// Frequency of each pixel column from the left edge of CoordinateRect up to the 24 kHz
        /// column.
        /// </summary>
        private double[] freqHigh;
        private double[] htotalHigh;
        private double[] htotalLow;
        /// <summary>
        /// Copy of freqHigh used as the low-pass input, so htotalHigh and htotalLow share indices
        /// and can be compared entry by entry.
        /// </summary>
        private double[] pRtotalHigh;
        /// <summary>
        /// Drag mode flags; the else-if chain in DiagramMouseDown sets at most one, and
        /// DiagramMouseUp clears all three.
        /// </summary>
        private bool xParamClick;
        private bool xParamHighClick;
        private bool xParamLowClick;
        /// <summary>
        /// Holds the last horizontal mouse position for the cross-handle drag, while the two fields
        /// after it hold vertical positions.
        /// </summary>
        private double xParamPointY;
        private double xParamPointYHigh;
        private double xParamPointYLow;
        /// <summary>
        /// Stopwatch time of the last accepted drag step, shared by all three drag modes for the 20
        /// ms throttle.
        /// </summary>
        private long arryCheckTime;
        private bool flgArraySize;

        public XOver XOverModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _xOverModel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null model is stored as well; nothing is invalidated then, and OnRender draws
                // nothing while it stays null.
                _xOverModel = value;
                if (_xOverModel != null)
                {
                    // Removing before adding keeps a reassigned same instance from getting the
                    // handler twice; removing a handler that is not attached does nothing.
                    _xOverModel.PropertyChanged -= XOverModel_PropertyChanged;
                    _xOverModel.PropertyChanged += XOverModel_PropertyChanged;

                    InvalidateVisual();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XOverModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // BeginInvoke queues the redraw on the control's dispatcher, so the event may be
            // raised from another thread, and each change queues its own redraw.
            Dispatcher.BeginInvoke(new Action(RefreshVisual));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OutXOverDiagram()
        {
            
            arrLstHigh = new List<Point>();
            arrLstLow = new List<Point>();
            // Both alphas are overwritten in OnRender, so these starting values only matter before
            // the first render.
            backAlpha = 255;
            backAlphaXLH = 255;
            backHighIndex = 0;
            backLowIndex = 0;

            xParamClick = false;
            xParamHighClick = false;
            xParamLowClick = false;
            arryCheckTime = 0L;
            flgArraySize = false;
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (_xOverModel == null)
            {
                return;
            }

            // Flat style gives alphas 20 and 60; otherwise 50 and 180, out of 255.
            backAlpha = (byte)(IsFlat ? 20 : 50);
            backAlphaXLH = (byte)(IsFlat ? 60 : 180);

            // A fully transparent but non-null brush still takes part in WPF hit testing, so mouse
            // events reach the control over the whole plot rectangle.
            drawingContext.DrawRectangle(
                new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)),
                new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1),
                CoordinateRect);

            CalculateCurves();
            // Either list can be empty only if CalculateCurves has never finished a full pass; the
            // handle objects are created in that same pass, so DrawPoints never sees them null.
            if (arrLstHigh.Count == 0 || arrLstLow.Count == 0)
            {
                return;
            }

            // Curves are drawn first so the handles paint over them.
            DrawCurves(drawingContext);
            DrawPoints(drawingContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitPointArrays()
        {
            Rect rect = CoordinateRect;
            // Capacity equals the pixel width; the loop adds one point per column including both
            // edges, so the list grows by one or two past it.
            List<Point> lst = new List<Point>((int)(rect.Right - rect.Left));
            List<Point> lst1 = new List<Point>((int)(rect.Right - rect.Left));
            double curx = rect.Left;
            while (curx <= rect.Right)
            {
                // The Y is truncated to a whole pixel, unlike the curve points built in
                // CalculateCurves.
                lst.Add(new Point(curx, (int)GetY(0)));
                lst1.Add(new Point(curx, (int)GetY(0)));
                curx++;
            }

            arrayHigh = lst.ToArray();
            arrayLow = lst1.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateCurves()
        {
            // Filter type 2 accepts only levels 12, 24, 36 and 48; any other level leaves the
            // lists and handles as the last full pass left them.
            if (_xOverModel.HighFilterType == 2 &&
                (_xOverModel.HighLevel != 12 && _xOverModel.HighLevel != 24 && _xOverModel.HighLevel != 36 &&
                 _xOverModel.HighLevel != 48))
            {
                return;
            }

            int idxX0 = (int)CoordinateRect.Left;
            // Columns run from the plot's left edge to the 24 kHz column, which is half the 48 kHz
            // rate used below; for example a left edge at 40 and GetX(24000) of 739.2 give 740 -
            // 40 + 1 = 701 entries.
            int idxX1 = (int)Math.Ceiling(GetX(24000));
            freqHigh = new double[idxX1 - idxX0 + 1];
            htotalHigh = new double[idxX1 - idxX0 + 1];
            pRtotalHigh = new double[idxX1 - idxX0 + 1];
            htotalLow = new double[idxX1 - idxX0 + 1];

            for (int i = 0; i <= idxX1 - idxX0; i++)
            {
                // GetF turns the pixel column into the frequency that column stands for.
                freqHigh[i] = GetF(i + idxX0);
                pRtotalHigh[i] = freqHigh[i];
            }

            filter_t BQ_Now;

            BQ_Now = new filter_t();
            // Level is divided by 6 to give the value placed in q; for example 24 gives 4, and a
            // level of 0 gives 0, which skips the response below.
            BQ_Now.q = _xOverModel.HighLevel / 6;
            BQ_Now.filter_type = (Filters2.FilterType)_xOverModel.HighFilterType;
            BQ_Now.freq = _xOverModel.HighFreq;
            BQ_Now.fs = 48000;
            BQ_Now.gain = _xOverModel.HighGain;
            BQ_Now.bandType = TBQType.bqHighPass;

            // When q is 0 the call is skipped and htotalHigh stays all zeros from array creation,
            // so the high curve lies flat at level 0.
            if (BQ_Now.q > 0.0)
            {
                Filters2.filters_freqz(ref BQ_Now, freqHigh, htotalHigh, true);
            }

            // Reaching this return leaves htotalHigh new but the point lists and handles unchanged
            // from the last full pass.
            if (_xOverModel.LowFilterType == 2 &&
                (_xOverModel.LowLevel != 12 && _xOverModel.LowLevel != 24 && _xOverModel.LowLevel != 36 &&
                 _xOverModel.LowLevel != 48))
            {
                return;
            }

            filter_t BQ_Now1;

            BQ_Now1 = new filter_t();
            BQ_Now1.q = _xOverModel.LowLevel / 6;
            BQ_Now1.filter_type = (Filters2.FilterType)_xOverModel.LowFilterType;
            BQ_Now1.freq = _xOverModel.LowFreq;
            BQ_Now1.fs = 48000;
            BQ_Now1.gain = _xOverModel.LowGain;
            BQ_Now1.bandType = TBQType.bqLowPass;

            if (BQ_Now1.q > 0.0)
            {
                // The low-pass response is computed on the same grid as the high-pass one, written
                // into htotalLow.
                Filters2.filters_freqz(ref BQ_Now1, pRtotalHigh, htotalLow, true);
            }

            arrLstHigh.Clear();
            backHighIndex = 0;
            // Points in a run at or below -24 are dropped except the last one of the run; for
            // levels -40, -30, -25, -10 only -25 and -10 are kept, and backHighIndex becomes 2.
            for (int i = 0; i < freqHigh.Length; i++) // low
            {
                if (htotalHigh[i] <= -24 && i + 1 <= htotalHigh.Length - 1 && htotalHigh[i + 1] <= -24)
                {
                    continue;
                }
                else if (htotalHigh[i] <= -24)
                {
                    backHighIndex = i;
                }

                // Columns whose frequency is not positive get no point, since they have no place
                // on the plot.
                if (freqHigh[i] > 0)
                {
                    Point point = new Point(GetX(freqHigh[i]), GetY(htotalHigh[i]));
                    arrLstHigh.Add(new Point(GetX(freqHigh[i]), GetY(htotalHigh[i])));
                }
            }

            arrLstLow.Clear();
            backLowIndex = 0;
            // Mirror of the high loop: only the first point of each run at or below -24 is kept;
            // for -10, -25, -30, -40 the entries at -10 and -25 remain and backLowIndex becomes 1.
            for (int i = 0; i < pRtotalHigh.Length; i++) // high
            {
                if (htotalLow[i] <= -24 && i > 0 && htotalLow[i - 1] <= -24)
                {
                    continue;
                }
                else if (htotalLow[i] <= -24)
                {
                    backLowIndex = i;
                }

                if (pRtotalHigh[i] > 0)
                {
                    Point point1 = new Point(GetX(pRtotalHigh[i]), GetY(htotalLow[i]));
                    arrLstLow.Add(point1);
                }
            }

            // Handles are created here, in the same pass that fills both lists, which is what lets
            // DrawPoints and the mouse handlers use them once curves exist.
            if (_xOverPointXParamHigh == null)
            {
                _xOverPointXParamHigh = new XOverPointParam();
            }

            if (_xOverPointXParamLow == null)
            {
                _xOverPointXParamLow = new XOverPointParam();
            }

            if (_xOverPointXParam == null)
            {
                _xOverPointXParam = new XOverPointParam();
            }

            // The midpoint is taken in pixels and converted back, so it is the geometric middle on
            // the plot; for LowFreq at x 200 and HighFreq at x 400, the handle sits at GetF(300).
            _xOverPointXParamHigh.freq =
                GetF((GetX(_xOverModel.HighFreq) + GetX(_xOverModel.LowFreq)) / 2);
            _xOverPointXParamHigh.gain = (_xOverModel.HighGain + _xOverModel.LowGain) / 2;

            // The high handle sits halfway in pixels between HighFreq and the 24 kHz column.
            _xOverPointXParam.freq = GetF((GetX(_xOverModel.HighFreq) + GetX(24000)) / 2);
            _xOverPointXParam.gain = _xOverModel.HighGain;

            // The pixel coordinate of LowFreq is halved, placing the handle between the control's
            // left edge and LowFreq; LowFreq at x 200 puts it at x 100.
            _xOverPointXParamLow.freq = GetF(GetX(_xOverModel.LowFreq) / 2);
            _xOverPointXParamLow.gain = _xOverModel.LowGain;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawCurves(DrawingContext _context)
        {
            // Equal flags draw the combined curve; otherwise only the band whose flag is set is
            // drawn.
            if (_xOverModel.HighBypass == _xOverModel.LowBypass)
            {
                DrawCombinedCurve(_context);
            }
            else if (_xOverModel.HighBypass)
            {
                DrawHighCurve(_context);
            }
            else if (_xOverModel.LowBypass)
            {
                DrawLowCurve(_context);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHighCurve(DrawingContext _context)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                // The figure is filled but left open; the closing segments below run along the
                // plot bottom back to the left edge.
                ctx.BeginFigure(arrLstHigh.First(), true /* is filled */, false /* is closed */);
                for (int i = 0; i < arrLstHigh.Count; i++)
                {
                    // Points at exactly the -24 or 18 level are joined without a stroke, so they
                    // are still filled but have no outline there.
                    if (arrLstHigh[i].Y == GetY(-24) || arrLstHigh[i].Y == GetY(18))
                    {
                        ctx.LineTo(arrLstHigh[i], false, false);
                    }
                    else
                    {
                        ctx.LineTo(arrLstHigh[i], true, false);
                    }
                }

                double pointX = GetX(24000);

                // Drops to the bottom at the 24 kHz column and then runs to the bottom-left
                // corner, so the fill covers everything under the curve.
                ctx.LineTo(new Point(pointX, CoordinateRect.Bottom), false, false);
                ctx.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false, true);

                SolidColorBrush backColor = new SolidColorBrush(Color.FromArgb(backAlpha, 137, 137, 137));
                SolidColorBrush lineColor = new SolidColorBrush(Color.FromArgb(backAlphaXLH, 255, 255, 255));

                // This method is reached only when HighBypass is set, so the blue brushes are the
                // ones used here.
                if (_xOverModel.HighBypass)
                {
                    backColor = new SolidColorBrush(Color.FromArgb(backAlpha, 6, 190, 250));
                    lineColor = new SolidColorBrush(Color.FromArgb(backAlphaXLH, 6, 190, 250));
                }

                _context.DrawGeometry(backColor, new Pen(lineColor, 1), streamGeometry);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawLowCurve(DrawingContext _context)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                // Unlike the high curve, this figure is closed, so the last segment returns to the
                // first low point.
                ctx.BeginFigure(arrLstLow.First(), true /* is filled */, true /* is closed */);
                for (int i = 0; i < arrLstLow.Count; i++)
                {
                    if (arrLstLow[i].Y == GetY(-24) || arrLstLow[i].Y == GetY(18))
                    {
                        ctx.LineTo(arrLstLow[i], false, false);
                    }
                    else
                    {
                        ctx.LineTo(arrLstLow[i], true, false);
                    }
                }

                // The path goes down under the last low point, along the bottom to the left edge,
                // then up to the LowGain level before closing.
                ctx.LineTo(new Point(arrLstLow.Last().X, CoordinateRect.Bottom), false, true);
                ctx.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false, true);

                ctx.LineTo(new Point(CoordinateRect.Left, GetY(_xOverModel.LowGain)), false, true);

                SolidColorBrush backColor = new SolidColorBrush(Color.FromArgb(backAlpha, 137, 137, 137));
                SolidColorBrush lineColor = new SolidColorBrush(Color.FromArgb(backAlphaXLH, 255, 255, 255));

                // Reached only when LowBypass is set, so the blue brushes apply here as well.
                if (_xOverModel.LowBypass)
                {
                    backColor = new SolidColorBrush(Color.FromArgb(backAlpha, 6, 190, 250));
                    lineColor = new SolidColorBrush(Color.FromArgb(backAlphaXLH, 6, 190, 250));
                }

                _context.DrawGeometry(backColor, new Pen(lineColor, 1), streamGeometry);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawCombinedCurve(DrawingContext _context)
        {
            // An envelope is drawn only when the first high point lies left of the last low point,
            // that is when the two kept ranges overlap; otherwise nothing is drawn.
            double endHHigh = arrLstHigh[0].X;
            double endLHigh = arrLstLow.Last().X;
            if (endHHigh < endLHigh)
            {
                if (backLowIndex == 0)
                {
                    // Zero here means no usable end was recorded, so the envelope runs to the last
                    // column.
                    backLowIndex = pRtotalHigh.Length - 1;
                }

                List<Point> arrLstEach = new List<Point>();
                // At each column the lower of the two responses is kept, giving the band-pass
                // outline where both filters apply.
                for (int i = backHighIndex; i <= backLowIndex; i++)
                {
                    if (htotalHigh[i] < htotalLow[i])
                    {
                        arrLstEach.Add(new Point(GetX(freqHigh[i]), GetY(htotalHigh[i])));
                    }
                    else if (htotalHigh[i] >= htotalLow[i])
                    {
                        arrLstEach.Add(new Point(GetX(pRtotalHigh[i]), GetY(htotalLow[i])));
                    }
                }

                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext ctx = streamGeometry.Open())
                {
                    // With both flags clear the diagram shows only a flat line at level 0 from 10
                    // Hz to 24 kHz.
                    if (!_xOverModel.LowBypass && !_xOverModel.HighBypass)
                    {
                        ctx.BeginFigure(new Point(GetX(10), GetY(0)), true /* is filled */, false /* is closed */);

                        ctx.LineTo(new Point(GetX(24000), GetY(0)), true, false);
                    }
                    else
                    {
                        // DrawCurves calls this only when the flags match, so this branch means
                        // both flags are set.
                        ctx.BeginFigure(arrLstEach.First(), true, false);
                        for (int i = 0; i < arrLstEach.Count; i++)
                        {
                            if (arrLstEach[i].Y == GetY(-24) || arrLstEach[i].Y == GetY(18))
                            {
                                ctx.LineTo(arrLstEach[i], false, false);
                            }
                            else
                            {
                                ctx.LineTo(arrLstEach[i], true, false);
                            }
                        }

                        // Closes the envelope down to the bottom under the last low point before
                        // the corner segments below.
                        ctx.LineTo(
                            new Point(arrLstLow.Last().X, CoordinateRect.Bottom),
                            false,
                            false);
                        if (backHighIndex == 0 && backLowIndex == pRtotalHigh.Length)
                        {
                            double pointX = GetX(24000);
                            ctx.LineTo(new Point(pointX, CoordinateRect.Bottom), false, false);
                            ctx.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false, true);
                            ctx.LineTo(new Point(CoordinateRect.Left, GetY(_xOverModel.LowGain)), false, true);
                        }
                        else if (backHighIndex == 0)
                        {
                            ctx.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false, true);
                            ctx.LineTo(new Point(CoordinateRect.Left, GetY(_xOverModel.LowGain)), false, true);
                        }
                        else if (backLowIndex == pRtotalHigh.Length)
                        {
                            double pointX = GetX(24000);
                            ctx.LineTo(new Point(pointX, CoordinateRect.Bottom), false, false);
                            ctx.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false, true);
                        }
                    }

                    SolidColorBrush backColor = new SolidColorBrush(Color.FromArgb(backAlpha, 137, 137, 137));
                    SolidColorBrush lineColor = new SolidColorBrush(Color.FromArgb(backAlphaXLH, 255, 255, 255));

                    // Blue brushes mark the case where both flags are set; the flat-line case
                    // stays grey and white.
                    if (_xOverModel.HighBypass && _xOverModel.LowBypass)
                    {
                        backColor = new SolidColorBrush(Color.FromArgb(backAlpha, 6, 190, 250));
                        lineColor = new SolidColorBrush(Color.FromArgb(backAlphaXLH, 6, 190, 250));
                    }

                    _context.DrawGeometry(backColor, new Pen(lineColor, 1), streamGeometry);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawPoints(DrawingContext _context)
        {
            // All three handles are redrawn on each render, and each call refreshes its hit
            // rectangle to match the current model values.
            DrawCrossPoint(_context);
            DrawHighPoint(_context);
            DrawLowPoint(_context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawCrossPoint(DrawingContext _context)
        {
            double tranformPointX = GetX(_xOverPointXParamHigh.freq);
            // The cross handle's height is the average of the two gains, matching the gain stored
            // in CalculateCurves.
            double tranformPointY = GetY((_xOverModel.LowGain + _xOverModel.HighGain) / 2);

            _xOverPointXParamHigh.point = new Point(tranformPointX, tranformPointY);
            // A 12 by 12 box centred on the handle is the area the mouse handlers test against.
            _xOverPointXParamHigh.rectPoint = new Rect(tranformPointX - 6, tranformPointY - 6, 12, 12);

            // Under the EvenOdd rule the inner 4-pixel circle cancels part of the 6-pixel one,
            // leaving a 2-pixel-wide ring.
            EllipseGeometry ellipse = new EllipseGeometry(_xOverPointXParamHigh.point, 6, 6);
            EllipseGeometry ellipseInner = new EllipseGeometry(_xOverPointXParamHigh.point, 4, 4);

            GeometryGroup geometryGroup = new GeometryGroup();
            geometryGroup.FillRule = FillRule.EvenOdd;
            geometryGroup.Children.Add(ellipse);
            geometryGroup.Children.Add(ellipseInner);

            Color mycolor = Color.FromArgb(255, 6, 190, 250);
            // The pen has alpha 0, so only the ring fill shows; the cross handle is blue and the
            // band handles are green.
            _context.DrawGeometry(new SolidColorBrush(mycolor),
                new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), geometryGroup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHighPoint(DrawingContext _context)
        {
            double tranformPointX = GetX(_xOverPointXParam.freq);
            double tranformPointY = GetY(_xOverModel.HighGain);

            _xOverPointXParam.point = new Point(tranformPointX, tranformPointY);
            _xOverPointXParam.rectPoint = new Rect(tranformPointX - 6, tranformPointY - 6, 12, 12);

            EllipseGeometry ellipse = new EllipseGeometry(_xOverPointXParam.point, 6, 6);
            EllipseGeometry ellipseInner = new EllipseGeometry(_xOverPointXParam.point, 4, 4);

            GeometryGroup geometryGroup = new GeometryGroup();
            geometryGroup.FillRule = FillRule.EvenOdd;
            geometryGroup.Children.Add(ellipse);
            geometryGroup.Children.Add(ellipseInner);

            Color mycolor = Color.FromArgb(255, 0, 255, 0);
            _context.DrawGeometry(new SolidColorBrush(mycolor),
                new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), geometryGroup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawLowPoint(DrawingContext _context)
        {
            double tranformPointX = GetX(_xOverPointXParamLow.freq);
            double tranformPointY = GetY(_xOverModel.LowGain);

            _xOverPointXParamLow.point = new Point(tranformPointX, tranformPointY);
            _xOverPointXParamLow.rectPoint = new Rect(tranformPointX - 6, tranformPointY - 6, 12, 12);

            EllipseGeometry ellipse = new EllipseGeometry(_xOverPointXParamLow.point, 6, 6);
            EllipseGeometry ellipseInner = new EllipseGeometry(_xOverPointXParamLow.point, 4, 4);

            GeometryGroup geometryGroup = new GeometryGroup();
            geometryGroup.FillRule = FillRule.EvenOdd;
            geometryGroup.Children.Add(ellipse);
            geometryGroup.Children.Add(ellipseInner);

            Color mycolor = Color.FromArgb(255, 0, 255, 0);
            _context.DrawGeometry(new SolidColorBrush(mycolor),
                new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), geometryGroup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The cross handle is tested first, then high, then low, so the first match wins where
            // the boxes overlap.
            if (_xOverPointXParamHigh != null
                && _xOverPointXParamHigh.rectPoint.Contains(e.GetPosition(this)))
            {
                {
                    xParamClick = true;
                    // Horizontal drag only, so the X position is the anchor here.
                    xParamPointY = e.GetPosition(this).X;
                    e.Handled = true;
                    // Capturing keeps move and up events coming even when the pointer leaves the
                    // control during a drag.
                    CaptureMouse();

                    Cursor = Cursors.SizeAll;
                }
            }
            else if (_xOverPointXParam != null
                     && _xOverPointXParam.rectPoint.Contains(e.GetPosition(this)))
            {
                {
                    xParamHighClick = true;
                    xParamPointYHigh = e.GetPosition(this).Y;
                    e.Handled = true;
                    CaptureMouse();

                    Cursor = Cursors.SizeNS;
                }
            }
            else if (_xOverPointXParamLow != null
                     && _xOverPointXParamLow.rectPoint.Contains(e.GetPosition(this)))
            {
                {
                    xParamLowClick = true;
                    xParamPointYLow = e.GetPosition(this).Y;
                    e.Handled = true;
                    CaptureMouse();

                    Cursor = Cursors.SizeNS;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramMouseMove(object sender, MouseEventArgs e)
        {
            // The work is queued on the dispatcher and reads the pointer position when it runs,
            // not when the event fired.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (xParamClick)
                {
                    // Masking with long.MaxValue clears the sign bit, and steps less than 20 ms
                    // after the last accepted one are dropped.
                    long milltimeLastSpan = (ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue) -
                                            (arryCheckTime & long.MaxValue);
                    if ((milltimeLastSpan & long.MaxValue) < 20)
                    {
                        return;
                    }

                    arryCheckTime = ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;

                    // The pointer X is clamped between the 0 Hz and 20 kHz columns before it is
                    // turned into a frequency.
                    double xParamPointMaxX = GetX(20000);
                    double xParamPointMinX = GetX(0);
                    double yParamPointEventX = e.GetPosition(this).X;

                    if (yParamPointEventX > xParamPointMaxX)
                    {
                        yParamPointEventX = xParamPointMaxX;
                    }
                    else if (yParamPointEventX < xParamPointMinX)
                    {
                        yParamPointEventX = xParamPointMinX;
                    }

                    // The shift is the frequency difference between the new and previous pointer
                    // columns, so both corner frequencies keep their pixel spacing.
                    double offsetFreq = GetF(yParamPointEventX) - GetF(xParamPointY);

                    // The cast to short drops the fraction, so a shift of 37.8 adds 37; the anchor
                    // still moves to the new X, so the fraction is not carried into the next step.
                    _xOverModel.HighFreq += (short)offsetFreq;
                    _xOverModel.LowFreq += (short)offsetFreq;
                    xParamPointY = yParamPointEventX;
                    Cursor = Cursors.SizeAll;
                }
                else if (xParamHighClick)
                {
                    long milltimeLastSpan = (ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue) -
                                            (arryCheckTime & long.MaxValue);
                    if ((milltimeLastSpan & long.MaxValue) < 20)
                    {
                        return;
                    }

                    arryCheckTime = ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;

                    // Gain limits are divided by 100 before conversion; the code treats the
                    // minimum gain as the larger pixel Y, so a minimum of -2400 becomes a bottom
                    // limit at level -24.
                    double xParamPointMaxY = GetY(_xOverModel.N_HighGain.min / 100.0);
                    double xParamPointMinY = GetY(_xOverModel.N_HighGain.max / 100.0);
                    double yParamPointEventY = e.GetPosition(this).Y;

                    if (yParamPointEventY > xParamPointMaxY)
                    {
                        yParamPointEventY = xParamPointMaxY;
                    }
                    else if (yParamPointEventY < xParamPointMinY)
                    {
                        yParamPointEventY = xParamPointMinY;
                    }

                    // GetD turns each pixel Y back into a level, and only the difference is added,
                    // so the gain follows the pointer from where the drag started.
                    double offsetGain = GetD(yParamPointEventY) - GetD(xParamPointYHigh);

                    _xOverModel.HighGain += offsetGain;
                    xParamPointYHigh = yParamPointEventY;
                    Cursor = Cursors.SizeNS;
                }
                else if (xParamLowClick)
                {
                    long milltimeLastSpan = (ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue) -
                                            (arryCheckTime & long.MaxValue);
                    if ((milltimeLastSpan & long.MaxValue) < 20)
                    {
                        return;
                    }

                    arryCheckTime = ConfigHelper.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;

                    double xParamPointMaxY = GetY(_xOverModel.N_LowGain.min / 100.0);
                    double xParamPointMinY = GetY(_xOverModel.N_LowGain.max / 100.0);
                    double yParamPointEventY = e.GetPosition(this).Y;

                    if (yParamPointEventY > xParamPointMaxY)
                    {
                        yParamPointEventY = xParamPointMaxY;
                    }
                    else if (yParamPointEventY < xParamPointMinY)
                    {
                        yParamPointEventY = xParamPointMinY;
                    }

                    double offsetGain = GetD(yParamPointEventY) - GetD(xParamPointYLow);

                    _xOverModel.LowGain += offsetGain;
                    xParamPointYLow = yParamPointEventY;
                    Cursor = Cursors.SizeNS;
                }
                else if (_xOverPointXParamHigh != null
                         && _xOverPointXParamHigh.rectPoint.Contains(e.GetPosition(this)))
                {
                    Cursor = Cursors.SizeAll;
                }
                else if (_xOverPointXParam != null
                         && _xOverPointXParam.rectPoint.Contains(e.GetPosition(this)))
                {
                    Cursor = Cursors.SizeNS;
                }
                else if (_xOverPointXParamLow != null
                         && _xOverPointXParamLow.rectPoint.Contains(e.GetPosition(this)))
                {
                    Cursor = Cursors.SizeNS;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }
            }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Every drag mode ends on any button release, and capture is given back to the system.
            xParamClick = false;
            xParamHighClick = false;
            xParamLowClick = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramSizeChanged(object sender, SizeChangedEventArgs e)
        {
            flgArraySize = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DiagramLoaded(object sender, RoutedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshVisual()
        {
            // Marks the control for a new render, which reruns CalculateCurves and all drawing in
            // OnRender.
            InvalidateVisual();
        }

        /// <summary>
        /// Per-handle state: the frequency and gain set in CalculateCurves, plus the centre and hit
        /// box set when the handle is drawn.
        /// </summary>
        public class XOverPointParam
        {
            public Rect rectPoint;
            public ParamType paramType;
            /// <summary>
            /// Stored as float, so frequencies computed as double by GetF lose precision when
            /// assigned here.
            /// </summary>
            public float freq;
            public double gain;
            public Point point;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public XOverPointParam()
            {
                rectPoint = new Rect();
                point = new Point();
            }
        }

        public enum ParamType
        {
            HIGH,
            LOW,
            MIDDLe
        }
    }
}
