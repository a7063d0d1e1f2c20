/*
 * Draws a parametric EQ's combined frequency response and lets the user drag each filter's handle
 * to change its gain and frequency. The sections of the bound PEQ model are written into a string
 * of fields ("freq&gain&q&bypass&type", joined by ';'), and ResetFilter parses that string back
 * into the BiquadParam array. OnRender calls DrawCurve, which runs GetPoint to rebuild the curve,
 * and may then draw the handles and a crosshair readout. Mouse handlers hit-test the handle
 * rectangles stored during the last render, write dragged values back into the model's sections
 * and raise IsParamChanged.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Theme.Controls;
using DSP.View.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DSP.View.UserControls
{
    /// <summary>
    /// PEQDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class PEQDiagram : EQBase
    {
        /// <summary>
        /// Runs after the field initializers, so EQModel here is the default PEQ; this first parse
        /// happens without subscribing to that model's PropertyChanged, which only a model assigned
        /// through the setter gets.
        /// </summary>
        public PEQDiagram()
        {
            IsFilterChanging = false;
            _lastPoints = new Point[2];
            _points = new List<Dictionary<float, float>>();
            _diag = new List<Point[]>();
            _filters = "";
            _drawTheCurve = false;
            _currentPen = new Pen(Brushes.Aqua, 1);
            _currentTypeFace = new Typeface(Strings.Microsoft_YaHei);
            _mouseDownPoint = new Point();
            _preViewMouseMoveTime = 0;
            _initCanvas = false;
            InitializeComponent();
            // Two null placeholders; they stay only if the default model has no sections, because
            // ResetFilter replaces the array otherwise.
            _biquadParams = new BiquadParam[2];
            var orderResetString = new StringBuilder();
            foreach (EQSection eqSection in EQModel.EQSections)
            {
                orderResetString.Append(eqSection.Freq.ToString());
                orderResetString.Append("&");
                orderResetString.Append(eqSection.Gain.ToString());
                orderResetString.Append("&");
                orderResetString.Append(eqSection.Q.ToString());
                orderResetString.Append("&");
                orderResetString.Append(eqSection.Bypass ? "1" : "0");
                orderResetString.Append("&");
                orderResetString.Append(((short)eqSection.EQType).ToString());
                orderResetString.Append(";");
            }
            if (orderResetString.Length > 0)
            {
                // Drops the trailing ';' so that Split in ResetFilter yields no empty last entry,
                // e.g. "1000&3&1&0&0;" becomes "1000&3&1&0&0".
                orderResetString.Remove(orderResetString.Length - 1, 1);
                ResetFilter(orderResetString.ToString());
            }
        }

        PEQ _eqModel = new PEQ();
        public PEQ EQModel
        {
            get { return _eqModel; }
            set
            {
                // The new value is stored before the rebuild, because the handler reads EQModel
                // rather than its sender.
                _eqModel = value;
                if(value != null)
                {
                    // Rebuilds the filters from the new model at once, before any of its
                    // properties change.
                    EQModel_PropertyChanged(null, null);
                    // Removing the handler before adding it keeps it attached once when the same
                    // model is assigned again.
                    _eqModel.PropertyChanged -= EQModel_PropertyChanged;
                    _eqModel.PropertyChanged += EQModel_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Called on every property change of the model; it reserializes all sections, not just the
        /// changed one.
        /// </summary>
        private void EQModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            StringBuilder orderResetString = new StringBuilder();
            int i = 0;
            if (EQModel == null)
                return;
            foreach (var eqSection in EQModel.EQSections)
            {
                orderResetString.Append(eqSection.Freq.ToString());
                orderResetString.Append("&");
                orderResetString.Append(eqSection.Gain.ToString());
                orderResetString.Append("&");
                orderResetString.Append(eqSection.Q.ToString());
                orderResetString.Append("&");
                orderResetString.Append(eqSection.Bypass ? "1" : "0");
                orderResetString.Append("&");
                orderResetString.Append(((short)eqSection.EQType).ToString());
                orderResetString.Append(";");
                i++;
            }
            if (orderResetString.Length > 0)
            {
                orderResetString.Remove(orderResetString.Length - 1, 1);
            }

            // Runs even when the model has no sections; the empty string then splits into one
            // entry, which gives a single default BiquadParam.
            ResetFilter(orderResetString.ToString());
        }

        /// <summary>
        /// Two-way by default; a change only queues a redraw through OnBypassChanged.
        /// </summary>
        public static readonly DependencyProperty BypassProperty =
        DependencyProperty.Register("Bypass", typeof(bool),
            typeof(PEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnBypassChanged)));

        public bool Bypass
        {
            get { return ((bool)GetValue(BypassProperty)); }
            set { SetValue(BypassProperty, value); }
        }


        /// <summary>
        /// Gates the handles: OnRender draws them only when both this and CanChangeValue are true,
        /// and DrawEQPoint treats it as making every handle draggable.
        /// </summary>
        public static readonly DependencyProperty CanChangeGainProperty =
        DependencyProperty.Register("CanChangeGain", typeof(bool),
            typeof(PEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeGainChanged)));
        public bool CanChangeGain
        {
            get { return ((bool)GetValue(CanChangeGainProperty)); }
            set { SetValue(CanChangeGainProperty, value); }
        }

        public static readonly DependencyProperty CanChangeQProperty =
        DependencyProperty.Register("CanChangeQ", typeof(bool),
            typeof(PEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeQChanged)));

        public static readonly DependencyProperty CanChangeFreqProperty =
       DependencyProperty.Register("CanChangeFreq", typeof(bool),
           typeof(PEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeFreqChanged)));
        public bool CanChangeQ
        {
            get { return ((bool)GetValue(CanChangeQProperty)); }
            set { SetValue(CanChangeQProperty, value); }
        }
        public bool CanChangeFreq
        {
            get { return ((bool)GetValue(CanChangeFreqProperty)); }
            set { SetValue(CanChangeFreqProperty, value); }
        }

        /// <summary>
        /// One brush per drawn handle, indexed by the count of non-null filters before it, so it
        /// needs at least as many entries as there are non-null filters.
        /// </summary>
        public static readonly DependencyProperty GainPointColorProperty = DependencyProperty.Register("GainPointColor", typeof(List<Brush>), typeof(PEQDiagram), new PropertyMetadata(new List<Brush>()));



        public List<Brush> GainPointColor
        {
            get { return (List<Brush>)GetValue(GainPointColorProperty); }
            set { SetValue(GainPointColorProperty, value); }
        }

        /// <summary>
        /// Defaults to 2; its change callback does nothing.
        /// </summary>
        public static readonly DependencyProperty FilterNumProperty =
                DependencyProperty.Register("FilterNum", typeof(int),
                    typeof(PEQDiagram), new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnFilterNumChanged)));




        public int FilterNum
        {
            get { return ((int)GetValue(FilterNumProperty)); }
            set { SetValue(FilterNumProperty, value); }
        }

        /// <summary>
        /// True only while ResetFilter rebuilds the filter array.
        /// </summary>
        public bool IsFilterChanging;

        /// <summary>
        /// When true, ResetFilter reads each section's Q field as a bandwidth in hundredths of an
        /// octave and converts it to Q.
        /// </summary>
        public static readonly DependencyProperty IsDBWidthProperty =
       DependencyProperty.Register("IsDBWidth", typeof(bool),
           typeof(PEQDiagram), new FrameworkPropertyMetadata(false));


        public bool IsDBWidth
        {
            get { return ((bool)GetValue(IsDBWidthProperty)); }
            set { SetValue(IsDBWidthProperty, value); }
        }


        /// <summary>
        /// Bubbles up the tree; it is raised from the drag path in OnMouseMove after a section has
        /// been updated.
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent = EventManager.RegisterRoutedEvent(
"IsParamChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PEQDiagram));

        public event RoutedEventHandler IsParamChanged
        {
            add { AddHandler(IsParamChangeEvent, value); }
            remove { RemoveHandler(IsParamChangeEvent, value); }
        }

        /// <summary>
        /// The summed response curve in view coordinates, rebuilt by GetPoint and used by DrawCurve
        /// and the crosshair lookup.
        /// </summary>
        private Point[] _lastPoints;
        /// <summary>
        /// Per non-null filter, a map from rounded pixel X to Y for the shelf and pass filters,
        /// used to add their response into the total.
        /// </summary>
        List<Dictionary<float, float>> _points;
        /// <summary>
        /// Per non-null filter, the points of its own response over the pixel grid.
        /// </summary>
        List<Point[]> _diag;


        /// <summary>
        /// Set by mouse movement and cleared when the mouse leaves; the crosshair is drawn only
        /// while it is true.
        /// </summary>
        bool _drawTheCurve = false;
        /// <summary>
        /// The last string passed to ResetFilter.
        /// </summary>
        string _filters;
        private BiquadParam[] _biquadParams;

        /// <summary>
        /// Alpha of the curve border, chosen in OnRender from IsFlat and BypassAll.
        /// </summary>
        byte _isNoEQColor = 0;
        /// <summary>
        /// Alpha of the area fill under the curve, set in OnRender.
        /// </summary>
        byte _isEQColor;

        Pen _currentPen;
        Typeface _currentTypeFace;
        // Mouse按下时的坐标
        Point _mouseDownPoint;

        /// <summary>
        /// Stopwatch milliseconds of the last handled drag step, used to throttle drag updates to
        /// one per 60 ms.
        /// </summary>
        private long _preViewMouseMoveTime;
        private bool _initCanvas;

        /// <summary>
        /// The filter whose handle was last hit by a mouse press; dragging changes this filter.
        /// </summary>
        public BiquadParam CurrentMoveParam;
        private QParam _curSelQParam;

        /// <summary>
        /// Needs the alpha fields that OnRender sets just before calling it.
        /// </summary>
        public void DrawCurve(DrawingContext g)
        {
            // 坐标边框在view上的矩形
            Rect r = CoordinateRect;

            // Recomputes _lastPoints from the current filters before the outline is built.
            GetPoint();
            
            var bounds = new StreamGeometry();
            using (StreamGeometryContext context = bounds.Open())
            {
                // Filled, closed figure: the response line on top, then edges down to the bottom
                // of the coordinate area.
                context.BeginFigure(_lastPoints.First(), true, true);
                //绘制折线组
                context.PolyLineTo((_lastPoints.ToList()), true, true);
                // 绘制轮廓的下边的线
                double x = GetX(24000);
                // The right edge drops at the X of 24000 Hz, matching how far GetPoint sampled;
                // these bottom edges are not stroked, so the border pen shows only along the
                // response line.
                context.LineTo(new Point(x, r.Bottom), false, true);
                context.LineTo(new Point(r.Left, r.Bottom), false, true);
                context.LineTo(_lastPoints.First(), false, true);

                // 填充和边线颜色
                SolidColorBrush fill = new SolidColorBrush(Color.FromArgb(_isEQColor, 6, 190, 250));
                // The blue fill is kept only while BypassAll is true; otherwise the fill is grey.
                if (!EQModel.BypassAll)
                {
                    fill = new SolidColorBrush(Color.FromArgb(_isEQColor, 137, 137, 137));
                }


                // The border is white unless BypassAll is true, in which case it uses the same
                // blue as the fill.
                SolidColorBrush border = new SolidColorBrush(Color.FromArgb(_isNoEQColor, 255, 255, 255));
                if (EQModel.BypassAll)
                {
                    border = new SolidColorBrush(Color.FromArgb(_isNoEQColor, 6, 190, 250));
                }
                // Draws fill and border in one call with a 1.5 px border.
                g.DrawGeometry(fill, new Pen(border, 1.5), bounds);
            }//end of using  


        }



        /// <summary>
        /// 绘制控制EQ的点
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawEQPoint(DrawingContext drawingContext)
        {
            // 设置点的位置
            int pointIndex = 0;

            //想要绘制的点
            foreach (BiquadParam biquadParam in _biquadParams)
            {
                // Outer and inner ring radii in pixels; the even-odd group of two circles leaves a
                // 2 px ring.
                int big = 10;
                int small = 8;
                SolidColorBrush numColor = Brushes.White;
                if (biquadParam != null)
                {
                    // Once set, canChangeGain stays true here, so a handle stays visible after its
                    // gain returns to 0.
                    if (biquadParam.gain != 0 || CanChangeGain)
                    {
                        biquadParam.canChangeGain = true;
                    }
                    if (biquadParam.canChangeGain)
                    {
                        if (CurrentMoveParam != null && biquadParam.index == CurrentMoveParam.index)
                        {
                            // The selected handle is drawn larger, radius 14 and 12.
                            big = 14;
                            small = 12;
                        }


                        // The handle sits at the filter's centre frequency and gain, not on the
                        // summed curve.
                        Point center1 = new Point(GetX(biquadParam.freq), GetY(biquadParam.gain));

                        EllipseGeometry bigEllipse = new EllipseGeometry(center1, big, big);
                        EllipseGeometry smallBgEllipse = new EllipseGeometry(center1, small, small);

                        // EvenOdd makes the overlap of the two circles hollow, so only the ring is
                        // filled.
                        GeometryGroup wholeEllipse = new GeometryGroup();
                        wholeEllipse.FillRule = FillRule.EvenOdd;

                        wholeEllipse.Children.Add(bigEllipse);
                        wholeEllipse.Children.Add(smallBgEllipse);

                        // The pen is fully transparent, so the ring has no outline.
                        drawingContext.DrawGeometry(GainPointColor[pointIndex], new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), wholeEllipse);
                        // Shifts the label left by about half its width: 5 px for two-digit
                        // numbers (index 9 and up shows "10"), 3 px otherwise; the Y offset of 6
                        // centres it vertically.
                        var addi = (biquadParam.index + 1) > 9 ? 5 : 3;
                        drawingContext.DrawText(new FormattedText((biquadParam.index + 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(Strings.PingFang_SC), 10, numColor), new Point(center1.X - addi, center1.Y - 6));



                        // 保存当前点 将在后面判断鼠标事件是否相交
                        biquadParam.rectPoint = new Rect(center1.X - big, center1.Y - big, big * 2, big * 2);
                    }
                    // Counts every non-null filter, drawn or not, so brush positions follow the
                    // filter order.
                    pointIndex++;
                }
            }

        }

        /// <summary>
        /// Order matters: the fill first, then the handles over it, then the crosshair on top.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // call base first
            base.OnRender(drawingContext);
            if (EQModel == null)
                return;
            // Flat mode uses fainter alphas: fill 20 instead of 50, border 90 or 60 instead of 255
            // or 180.
            _isEQColor = (byte)(IsFlat ? 20 : 50);
            if (EQModel.BypassAll)
            {
                _isNoEQColor = (byte)(IsFlat ? 90 : 255);

            }
            else
            {
                _isNoEQColor = (byte)(IsFlat ? 60 : 180);
            }
            // the drawing (crosshairs and data)
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), CoordinateRect);

            // Also rebuilds the curve through GetPoint, so every render recalculates all filter
            // responses.
            DrawCurve(drawingContext);

            // 画EQ点
            if (CanChangeValue && CanChangeGain)
            {               
                DrawEQPoint(drawingContext);
            }

            // The crosshair follows the curve only when IsFollow is set and the mouse has moved
            // over the control since it last left.
            if (IsFollow && _drawTheCurve)
            {
                Point currentMousePoint = Mouse.GetPosition(this);
                // No crosshair is drawn while the pointer is over a handle.
                BiquadParam currentParam = _biquadParams.FirstOrDefault(c => c != null && c.rectPoint.Contains(currentMousePoint));
                if (currentParam == null)
                {

                    if (_lastPoints.Length > 0)
                    {
                        Point freqPoint = GetFreqLinePoint(currentMousePoint);
                        // A (0,0) result from GetFreqLinePoint means no curve point within 1 px of
                        // the mouse X, so nothing more is drawn.
                        if (freqPoint.X == 0 || freqPoint.Y == 0) return;
                        // The vertical line spans the full height inside the padding at the mouse
                        // X; the horizontal line is at the curve's Y, not the mouse Y.
                        var verticalPointBottom = new Point(currentMousePoint.X, ActualHeight - RectPadding.Bottom);
                        var verticalPointTop = new Point(currentMousePoint.X, RectPadding.Top);
                        drawingContext.DrawLine(_currentPen, verticalPointBottom, verticalPointTop);
                        var horPointLeft = new Point(0 + RectPadding.Left, freqPoint.Y);
                        var horPointRight = new Point(ActualWidth - RectPadding.Right, freqPoint.Y);
                        drawingContext.DrawLine(_currentPen, horPointLeft, horPointRight);

                        var freq = GetF(freqPoint.X);

                        var gain = GetD(freqPoint.Y);
                        string text = $"{Strings.Frequency}:{GetF(freqPoint.X)} {Strings.Gain}:{GetD(freqPoint.Y)}";
                        // Frequencies above 1000 are shown divided by 1000 with a KHz suffix.
                        if (freq > 1000)
                        {
                            text = $"{Strings.Frequency}:{freq / 1000}KHz {Strings.Gain}:{gain}";
                        }
                        FormattedText formattedText =
                               new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _currentTypeFace, 12, Brushes.Black);

                        double padding = 2;
                        double radio = 4;
                        // The label box sits 4 px right of the point and above it, its height plus
                        // 8 px higher, with 2 px padding around the text.
                        Rect backRect = new Rect(freqPoint.X + 4, freqPoint.Y - formattedText.Height - 8, formattedText.Width + padding * 2, formattedText.Height + padding * 2);
                        // If the box would run past the right edge of the control, it is mirrored
                        // to the left of the point.
                        if (freqPoint.X + 4 + (formattedText.Width + padding * 2) > ActualWidth)
                        {
                            backRect = new Rect(freqPoint.X - (formattedText.Width + padding * 2) - 4, freqPoint.Y - formattedText.Height - 8, formattedText.Width + padding * 2, formattedText.Height + padding * 2);
                        }
                        drawingContext.DrawRoundedRectangle(Brushes.Gainsboro, _currentPen, backRect, radio, radio);
                        drawingContext.DrawText(formattedText, new Point(backRect.X + padding, backRect.Y + padding));
                    }
                }
            }



        }

        /// <summary>
        /// Returns the first curve point whose X is within 1 px of the mouse X, scanning in sorted
        /// frequency order.
        /// </summary>
        private Point GetFreqLinePoint(Point currentMousePoint)
        {
            if (_lastPoints.Length < 1) return new Point(0, 0);
            foreach (var item in _lastPoints)
            {
                if (Math.Abs(item.X - currentMousePoint.X) < 0.1)
                {
                    return item;
                }

                // This check also covers the 0.1 px one above, so the first point within 1 px is
                // returned.
                if (Math.Abs(item.X - currentMousePoint.X) < 1)
                {
                    return item;
                }
            }

            // (0,0) stands for no match; OnRender checks for it.
            return new Point(0, 0);
        }


        #region Member
        #region DependencyProperty Changed

        /// <summary>
        /// Bypass属性发生改变
        /// </summary>
        private static void OnBypassChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The redraw is posted at Background priority, so it runs after pending
            // higher-priority dispatcher work and not inside the property change.
            PEQDiagram eqBase = (PEQDiagram)d;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate { eqBase.InvalidateVisual(); }));
            }
        }

        private static void OnCanChangeGainChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PEQDiagram eqBase = (PEQDiagram)d;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate { eqBase.InvalidateVisual(); }));
            }
        }



        private static void OnCanChangeQChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PEQDiagram eqBase = (PEQDiagram)d;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate { eqBase.InvalidateVisual(); }));
            }
        }

        private static void OnCanChangeFreqChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PEQDiagram eqBase = (PEQDiagram)d;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate { eqBase.InvalidateVisual(); }));
            }
        }

        /// <summary>
        /// Has an empty body, so changing FilterNum has no visible effect.
        /// </summary>
        private static void OnFilterNumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
        #endregion


        #region Override
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Hides the crosshair by turning off the follow flag and redrawing.
            this._drawTheCurve = false;
            InvalidateVisual();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// The press point is stored first, even when there is no model.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            _mouseDownPoint.X = e.GetPosition(this).X;
            _mouseDownPoint.Y = e.GetPosition(this).Y;
            if (EQModel == null)
                return;
            if (CurrentMoveParam != null)
            {
                lock (CurrentMoveParam)
                {
                    // Hit-tests against the rectangles DrawEQPoint stored during the last render;
                    // the first matching filter wins where handles overlap.
                    CurrentMoveParam = _biquadParams.FirstOrDefault(_currenParam =>
                    {
                        return _currenParam != null && _currenParam.rectPoint.Contains(_mouseDownPoint);
                    });
                }
            }
            else
            {
                CurrentMoveParam = _biquadParams.FirstOrDefault(_currenParam =>
                    {
                        return _currenParam != null && _currenParam.rectPoint.Contains(_mouseDownPoint);
                    });
                
            }
            // A press that misses every handle hides the current marker on every section.
            if (CurrentMoveParam == null)
            {
                foreach (EQSection section in EQModel.EQSections)
                {
                    section.CurrentVisible = Visibility.Hidden;
                }
            }
            else
            {
                #region q值展示                
                // Pairs the array position with the section at the same position, so this expects
                // _biquadParams and EQSections in the same order with no null entries.
                int i = 0;
                foreach (BiquadParam _currenParam in _biquadParams)
                {
                    // Only the selected filter gets its first Q marker and its section shown; all
                    // others are hidden.
                    if (_currenParam.Equals(CurrentMoveParam))
                    {
                        _currenParam.qParam[0].isShow = true;
                        EQModel.EQSections[i].CurrentVisible = Visibility.Visible;
                    }
                    else
                    {
                        _currenParam.qParam[0].isShow = false;
                        EQModel.EQSections[i].CurrentVisible = Visibility.Hidden;
                    }
                    i++;
                }
                #endregion
                e.Handled = true;
                // Capturing the mouse keeps move events coming while the drag leaves the control;
                // OnMouseUp releases it.
                this.CaptureMouse();
            }
            this.InvalidateVisual();
        }
        /// <summary>
        /// In flat mode only the follow flag is set, so there is no dragging or cursor feedback.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            _drawTheCurve = true;
            if (IsFlat)
            {

            }
            else
            {
                // The work is posted to the dispatcher, and any exception inside it is swallowed.
                this.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    try
                    {
                        //获得当前鼠标在控件中的位置
                        Point currentMousePosition = e.GetPosition(this);


                        BiquadParam currentParam = this._biquadParams.FirstOrDefault(c => c != null && c.rectPoint.Contains(currentMousePosition));

                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            #region
                            // Clearing the sign bit keeps both values non-negative before
                            // subtracting.
                            long dd = (ConfigHelper.StopwatchTimer.ElapsedMilliseconds) & 0x7fffffffffffffff;
                            long aa = _preViewMouseMoveTime & 0x7fffffffffffffff;
                            long now = dd - aa;

                            // Drops drag steps less than 60 ms after the last one handled, e.g. a
                            // move at 1050 ms after one at 1000 ms is skipped.
                            if (now < 60)
                                return;
                            _preViewMouseMoveTime = (ConfigHelper.StopwatchTimer.ElapsedMilliseconds) & 0x7fffffffffffffff;

                            Point pointMoved = e.GetPosition(this);

                            // Limits the drag X to the pixel range of 0 Hz to 20000 Hz, rounding
                            // the upper bound up.
                            double maxTapFreq = GetX(20000);
                            double minTapFreq = GetX(0);

                            if (pointMoved.X > maxTapFreq)
                            {
                                pointMoved.X = Math.Ceiling(maxTapFreq);
                            }
                            else if (pointMoved.X < minTapFreq)
                            {
                                pointMoved.X = minTapFreq;
                            }
                            #endregion
                            // Posted again, so the new values are applied in a later dispatcher
                            // pass.
                            this.Dispatcher.BeginInvoke(new Action(delegate ()
                            {
                                if (CurrentMoveParam != null)
                                {
                                    // CurrentMoveParam is checked again after DoEvents because
                                    // other queued work runs in between.
                                    DispatcherHelper.DoEvents();
                                    if (CurrentMoveParam != null)
                                    {
                                        // SizeAll when both axes can change; SizeNS when frequency
                                        // is locked but this handle's gain can change.
                                        if (CanChangeFreq && CanChangeGain)
                                        {
                                            Cursor = Cursors.SizeAll;
                                        }
                                        else if (CanChangeFreq == false && CurrentMoveParam.canChangeGain)
                                        {
                                            Cursor = Cursors.SizeNS;
                                        }
                                        // Gain always follows the mouse Y and is written to the
                                        // section at the filter's index as a float.
                                        CurrentMoveParam.gain = this.GetD(pointMoved.Y);
                                        this.EQModel.EQSections[CurrentMoveParam.index].Gain = (float)(CurrentMoveParam.gain);

                                        // Frequency follows the mouse X only when CanChangeFreq is
                                        // set.
                                        if (CanChangeFreq)
                                        {
                                            CurrentMoveParam.freq = this.GetF(pointMoved.X);
                                            this.EQModel.EQSections[CurrentMoveParam.index].Freq = CurrentMoveParam.freq;
                                        }

                                        // Dragging a filter un-bypasses it on the handle, but the
                                        // section's Bypass is not changed here.
                                        CurrentMoveParam.bypass = false;
                                        RaiseEvent(new RoutedEventArgs(IsParamChangeEvent));
                                        InvalidateVisual();
                                    }
                                }
                                else if(_curSelQParam != null)
                                {
                                    Cursor = Cursors.SizeWE;
                                }
                            }));
                        }
                        else
                        {
                            // Hover feedback without a button pressed: the cursor shows which axes
                            // a handle under the pointer can move along.
                            if (currentParam != null)
                            {
                                if (CanChangeGain && !CanChangeFreq)
                                {
                                    Cursor = Cursors.SizeNS;
                                }
                                else if (CanChangeGain && CanChangeFreq)
                                {
                                    Cursor = Cursors.SizeAll;
                                }
                            }
                            else
                            {
                                // Off any handle the cursor returns to Arrow, and with IsFollow
                                // the control redraws so the crosshair tracks the mouse.
                                Cursor = Cursors.Arrow;
                                if (IsFollow)
                                {
                                    InvalidateVisual();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }


                }));

            }
        }

        /// <summary>
        /// Only the left button resets the cursor and releases the capture taken in OnMouseDown;
        /// CurrentMoveParam stays set.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.Cursor = Cursors.Arrow;
                this.ReleaseMouseCapture(); //释放鼠标
            }
            base.OnMouseUp(e);
        }
        #endregion


        /// <summary>
        /// Builds _lastPoints by summing the filters' responses in dB across the plot width.
        /// </summary>
        public void GetPoint()
        {
            int intervalNum = 1;
            // One sample per pixel column up to the X of 24000 Hz, plus one per filter, e.g. Left
            // 40 and GetX(24000) of 840.3 give ceil(800.3) = 801, plus 2 filters = 803.
            var len = (int)Math.Ceiling(Math.Ceiling(GetX(24000) - CoordinateRect.Left) / intervalNum);
            len += _biquadParams.Length;

            double[] fre = new double[len];
            List<FreqAndGains> freqAndGains = new List<FreqAndGains>();

            _diag.Clear();
            _points.Clear();
            // f holds the frequency of each pixel column from Left; it is shared by every
            // per-filter entry created below.
            var f = new double[len];
            for (int i = 0; i < f.Length; i++)
            {
                f[i] = GetF(i + CoordinateRect.Left);
            }
            int index = 0;
            // The first slots of fre take each filter's centre frequency, so after sorting the
            // curve includes the exact peak points.
            for (; index < _biquadParams.Length; index++)
            {
                if (_biquadParams[index] != null)
                {
                    fre[index] = _biquadParams[index].freq;
                    // One entry per non-null filter, each with its own gains array but the same f
                    // array.
                    freqAndGains.Add(new FreqAndGains { freqs = f, gains = new double[(f.Length)] });
                    _diag.Add(new Point[2]);
                    _points.Add(new Dictionary<float, float>());
                }
            }
            // The remaining slots take one frequency per pixel; columns past Right repeat the
            // Right frequency.
            var temp = (long)CoordinateRect.Left;
            for (; index < len; temp += intervalNum, index++)
            {
                if (temp > CoordinateRect.Right) temp = (long)CoordinateRect.Right;
                fre[index] = GetF(temp);

            }
            // Sorting merges the centre frequencies into the pixel frequencies so the curve's X
            // values increase.
            Array.Sort(fre);
            var sumds = new double[len];

            for (index = 0; index < sumds.Length; index++)
            {
                sumds[index] = 0;
            }



            for (index = 0; index < _biquadParams.Length; index++)
            {
                // Bypassed and null filters add nothing; their gains arrays stay zero.
                if (_biquadParams[index] != null && !_biquadParams[index].bypass)
                {
                    double gin = _biquadParams[index].bypass ? 0.0 : _biquadParams[index].gain;
                    // Shelf and pass types are evaluated on the pixel grid into their own gains
                    // array; all other types go through RBJBiquad into the shared sum over fre.
                    switch (_biquadParams[index].eqType)
                    {
                        case EQType.eq_lowshelf:
                            LowShelf(DSP.Common.Filters2.FilterType.eq_lowshelf, _biquadParams[index].q, (int)_biquadParams[index].freq, gin, ref freqAndGains[index].freqs, ref freqAndGains[index].gains);
                            break;
                        case EQType.eq_highshelf:
                            LowShelf(DSP.Common.Filters2.FilterType.eq_highshelf, _biquadParams[index].q, (int)_biquadParams[index].freq, gin, ref freqAndGains[index].freqs, ref freqAndGains[index].gains);
                            break;
                        case EQType.eq_lpf:
                            LowShelf(DSP.Common.Filters2.FilterType.eq_lpf, _biquadParams[index].q, (int)_biquadParams[index].freq, gin, ref freqAndGains[index].freqs, ref freqAndGains[index].gains);
                            break;
                        case EQType.eq_hpf:
                            LowShelf(DSP.Common.Filters2.FilterType.eq_hpf, _biquadParams[index].q, (int)_biquadParams[index].freq, gin, ref freqAndGains[index].freqs, ref freqAndGains[index].gains);
                            break;
                        default:
                            RBJBiquad(_biquadParams[index].freq, gin, _biquadParams[index].q, fre, ref sumds);
                            break;
                    }
                }
            }

            // Turns each filter's response into points, keyed by rounded pixel X so the total can
            // look them up.
            for (int fillDiag = 0; fillDiag < freqAndGains.Count; fillDiag++)
            {
                _diag[fillDiag] = new Point[len];
                _points[fillDiag].Clear();
                for (index = 0; index < freqAndGains[fillDiag].freqs.Length; index++)
                {
                    _diag[fillDiag][index].X = Math.Round(GetX(freqAndGains[fillDiag].freqs[index]), 0);
                    _diag[fillDiag][index].Y = GetY(freqAndGains[fillDiag].gains[index]);
                    // Rounding can map two frequencies to the same pixel; the later value then
                    // replaces the earlier one.
                    if (!_points[fillDiag].ContainsKey((float)_diag[fillDiag][index].X))
                    {
                        _points[fillDiag].Add((float)_diag[fillDiag][index].X, (float)_diag[fillDiag][index].Y);
                    }
                    else
                    {
                        _points[fillDiag][(float)_diag[fillDiag][index].X] = (float)_diag[fillDiag][index].Y;
                    }
                }
            }


            // Each point starts from the peaking-filter sum at its frequency, and then every
            // filter's value at the same rounded X is added.
            _lastPoints = new Point[len];
            // y轴加法
            for (index = 0; index < sumds.Length; index++)
            {
                _lastPoints[index].X = Math.Round(GetX(fre[index]), 0);

                _lastPoints[index].Y = GetY(sumds[index]);
                float resultY = 0;
                // Y values are turned back into dB with GetD, so the responses are added in dB, as
                // for filters in series.
                foreach (var item in _points)
                {
                    if (item.ContainsKey((float)_lastPoints[index].X))
                    {
                        resultY = resultY + GetD(item[(float)_lastPoints[index].X]);
                    }
                }
                resultY = resultY + GetD(_lastPoints[index].Y);
                _lastPoints[index].Y = GetY(resultY);

                // The final Y is clamped into the coordinate rectangle so large gains do not draw
                // outside it.
                if (_lastPoints[index].Y < CoordinateRect.Top) _lastPoints[index].Y = CoordinateRect.Top;
                if (_lastPoints[index].Y > CoordinateRect.Bottom) _lastPoints[index].Y = CoordinateRect.Bottom;

            }


        }


        /// <summary>
        /// Despite its name this handles all four shelf and pass types; the type argument selects
        /// the filter, at a fixed 48 kHz sample rate.
        /// </summary>
        void LowShelf(DSP.Common.Filters2.FilterType filterType, double Q, int freq, double gain, ref double[] rf, ref double[] xds)
        {
            DSP.Common.Filters2.filter_t s1 = default(DSP.Common.Filters2.filter_t);
            s1.q = Q;
            s1.freq = freq;
            s1.fs = 48000;
            s1.gain = gain;
            s1.filter_type = filterType;

            // With a Q of 0 or less the response is not computed and the gains stay zero.
            if (Q > 0)
                DSP.Common.Filters2.filters_freqz(ref s1, rf, xds, true);
        }
        /// <summary>
        /// Adds a peaking filter's response at each frequency into xds, accumulating so several
        /// peaking filters add up in the one array.
        /// </summary>
        void RBJBiquad(double freq, double gain, double Q, double[] frequenciesHz, ref double[] xds)
        {
            var biquad = IIRHelper.CallPeakingEq2(freq, gain, Q, 48000);
            for (var j = 0; j < frequenciesHz.Length; ++j)
            {

                // Computed at 48000 Hz for every point of frequenciesHz.
                xds[j] = xds[j] + IIRHelper.GetFrequencyResponse(biquad, frequenciesHz[j], 48000);
            }
        }

        /// <summary>
        /// Only sets _initCanvas.
        /// </summary>
        private void PEQDiagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _initCanvas = true;
        }

        // 遍历Filter节点得到滤波器个数和滤波器参数
        private void ResetFilter(string filter)
        {
            // Holds IsFilterChanging true for the whole rebuild.
            IsFilterChanging = true;
            string[] filters = filter.Split(';');
            // Creates a new array with one slot per ';' entry, so the old BiquadParam objects,
            // including the one in CurrentMoveParam, are no longer in the array.
            _biquadParams = new BiquadParam[filters.Length];
            for (int i = 0; i < filters.Length && i < _biquadParams.Length; i++)
            {
                var bands = filters[i].Split('&');
                _biquadParams[i] = new BiquadParam();
                
                // Entries without exactly five fields keep a default BiquadParam instead of a
                // null.
                if (bands.Length == 5)
                {
                    
                    _biquadParams[i].freq = Convert.ToDouble(bands[0]);
                    _biquadParams[i].gain = Convert.ToDouble(bands[1]);
                    _biquadParams[i].index = i;
                    _biquadParams[i].qParam[0].index = i;
                    _biquadParams[i].qParam[1].index = i;

                    // "0" means active, and any other number means bypassed.
                    _biquadParams[i].bypass = int.Parse(bands[3]) == 0 ? false : true;

                    var q = Convert.ToDouble(bands[2]);

                    _biquadParams[i].eqType = (DSP.Theme.Controls.EQType)int.Parse(bands[4]);

                    if (IsDBWidth)
                    {
                        // Converts bandwidth N = q/100 octaves to Q = sqrt(2^N)/(2^N − 1), e.g. q
                        // 100 gives 1.414 and q 200 gives 2/3 ≈ 0.667; a q of 0 divides by zero.
                        _biquadParams[i].q = Math.Sqrt(Math.Pow(2, (q / 100))) / ((Math.Pow(2, (q / 100))) - 1);
                    }
                    else
                    {
                        _biquadParams[i].q = q;
                    }
                }
            }
            // Stored and then followed by a redraw, which rebuilds the curve from the new filters.
            _filters = filter;
            IsFilterChanging = false;
            this.InvalidateVisual();
        }



    }
}
