/*
 * Draws an interactive graphic-EQ response chart. The bound GEQ model's sections are turned into a
 * 'freq&gain&q&bypass;...' string, which is parsed into BiquadParam markers. OnRender sums each
 * marker's peaking-filter response across the plot width and draws the result as a filled curve.
 * Markers are drawn as numbered rings, and their hit rectangles are recorded during rendering and
 * then tested by the mouse handlers. Dragging a marker writes gain, and frequency when allowed,
 * back into the model's sections, raises IsParamChanged and repaints, at most once every 60 ms.
 * The Bypass and Can-change dependency properties each schedule a background-priority repaint and
 * decide which markers, handles and cursors appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;


namespace DSP.View.UserControls
{
    /// <summary>
    /// InGEQDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class InGEQDiagram : DSP.Theme.Controls.EQBase
    {
        /// <summary>
        /// Backing model; it starts as an empty GEQ so the constructor can read its sections before
        /// anything is bound.
        /// </summary>
        DSP.Models.GEQ _EQModel = new DSP.Models.GEQ();
        /// <summary>
        /// Fill alpha for the area under the curve, set on each render from IsFlat (20 or 50).
        /// </summary>
        byte alpharectColor;
        /// <summary>
        /// Alpha for the curve stroke and for inactive markers: 255 or 180 when the model's Bypass
        /// is true, 90 or 60 when it is false, taking the lower value of each pair when IsFlat.
        /// </summary>
        byte alphaTagColor;
        /// <summary>
        /// 通用EQ模型
        /// </summary>
        public DSP.Models.GEQ EQModel
        {
            get
            {
                return _EQModel;
            }
            // Assigning a model rebuilds the markers at once through the change handler, then
            // detaches and reattaches the handler so this control holds one subscription on the
            // new model even if it was assigned before; a null model is stored but not subscribed,
            // and OnRender then draws nothing.
            set
            {
                _EQModel = value;
                if (value!=null)
                {
                    EQModel_PropertyChanged(null, null);
                    _EQModel.PropertyChanged -= EQModel_PropertyChanged;
                    _EQModel.PropertyChanged += EQModel_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// True while UpdateCurveString parses a parameter string, and reset to false before the
        /// repaint is requested.
        /// </summary>
        public bool IsFilterChanging;
        public static readonly DependencyProperty BypassProperty = DependencyProperty.Register(
       "Bypass", typeof(bool), typeof(DSP.View.UserControls.InGEQDiagram),
       new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
           Bypass_Change));
        /// <summary>
        /// All four flags default to false and bind two-way; while CanChangeGain is false, OnRender
        /// draws no markers at all.
        /// </summary>
        public static readonly DependencyProperty CanChangeGainProperty = DependencyProperty.Register(
       "CanChangeGain", typeof(bool), typeof(DSP.View.UserControls.InGEQDiagram),
       new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
           CanChangeGain_Change));
        public static readonly DependencyProperty CanChangeQProperty = DependencyProperty.Register(
    "CanChangeQ", typeof(bool), typeof(DSP.View.UserControls.InGEQDiagram),
    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
        CanChangeQ_Change));
        public static readonly DependencyProperty CanChangeFreqProperty = DependencyProperty.Register(
"CanChangeFreq", typeof(bool), typeof(DSP.View.UserControls.InGEQDiagram),
new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
    CanChangeFreq_Change));
        public static readonly DependencyProperty FilterNumProperty = DependencyProperty.Register(
            "FilterNum", typeof(int), typeof(DSP.View.UserControls.InGEQDiagram),
            new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                FilterNum_Change));
        /// <summary>
        /// Has no change callback, so a new value only affects the next string that
        /// UpdateCurveString parses.
        /// </summary>
        public static readonly DependencyProperty IsDBWidthProperty = DependencyProperty.Register(
           "IsDBWidth", typeof(bool), typeof(DSP.View.UserControls.InGEQDiagram),
           new PropertyMetadata(false));
        /// <summary>
        /// Replaced by ComputeCurveData on every render, in rising frequency order; the two default
        /// points only serve until the first computation.
        /// </summary>
        Point[] psEQ = new Point[2];//存储每一个频率对应的坐标
        /// <summary>
        /// One marker per model section, indexed like EQModel.EQSections; null until a parameter
        /// string has been parsed.
        /// </summary>
        BiquadParam[] biquadParamDemos;//存储在画布上标记参数点集合
        string lastData = "";
        bool isMouseInCoordinate = false;
        /// <summary>
        /// Bubbling event raised after each throttled drag step that writes gain or frequency into
        /// the model.
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent = EventManager.RegisterRoutedEvent(
    "IsParamChanged", RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(InGEQDiagram));
        public event RoutedEventHandler IsParamChanged
        {
            add { this.AddHandler(IsParamChangeEvent, value); }
            remove { this.RemoveHandler(IsParamChangeEvent, value); }
        }
        public bool Bypass//一直跟随显示标记
        {
            get { return (bool)GetValue(BypassProperty); }
            set { SetValue(BypassProperty, value); }
        }
        public bool IsDBWidth//是否是为dB模式下的
        {
            get { return (bool)GetValue(IsDBWidthProperty); }
            set { SetValue(IsDBWidthProperty, value); }
        }
        bool CFIsLoaded = false;
        public bool CanChangeGain
        {
            get { return (bool)GetValue(CanChangeGainProperty); }
            set { SetValue(CanChangeGainProperty, value); }
        }
        public bool CanChangeQ
        {
            get { return (bool)GetValue(CanChangeQProperty); }
            set { SetValue(CanChangeQProperty, value); }
        }
        public bool CanChangeFreq
        {
            get { return (bool)GetValue(CanChangeFreqProperty); }
            set { SetValue(CanChangeFreqProperty, value); }
        }
        public int FilterNum
        {
            get { return (int)GetValue(FilterNumProperty); }
            set { SetValue(FilterNumProperty, value); }
        }
        /// <summary>
        /// Pen and typeface for the follow crosshair and its value label.
        /// </summary>
        Pen axisPen = new Pen(Brushes.Aqua, 1);
        Typeface typeface = new Typeface("微软雅黑");
        /// <summary>
        /// Outer and inner radii of a marker ring; the even-odd fill between them leaves a 2-pixel
        /// band, and pointSize also sets the 20 x 20 hit box.
        /// </summary>
        int pointSize = 10;
        int InsidePointSize = 8;
        /// <summary>
        /// Builds markers from the default model only when it already has sections; otherwise
        /// biquadParamDemos stays null until EQModel is assigned.
        /// </summary>
        public InGEQDiagram()
        {
            InitializeComponent();
            if (EQModel.EQSections.Count == 0)
                return;
            biquadParamDemos = new BiquadParam[2];
            StringBuilder sb = new StringBuilder();
            // Each section becomes 'freq&gain&q&0', using the model-wide N_Q value for every
            // section and 0 for the bypass field; for example two sections give
            // '100&3&1.4&0;1000&-2&1.4&0' once the trailing ';' is removed.
            foreach (var ef in EQModel.EQSections)
            {
                sb.Append(ef.Freq.ToString());
                sb.Append("&");
                sb.Append(ef.Gain.ToString());
                sb.Append("&");
                sb.Append(EQModel.N_Q.Value.ToString());
                sb.Append("&");
                sb.Append("0");
                sb.Append(";");
            }
            // The early return above means the string ends with a ';' here, so removing the last
            // character strips exactly that separator.
            sb.Remove(sb.Length - 1, 1);
            UpdateCurveString(sb.ToString());
            
        }
        /// <summary>
        /// Rebuilds the same string as the constructor whenever the model reports a change; with no
        /// sections the string is empty, and UpdateCurveString turns that into one default marker,
        /// because splitting an empty string yields one empty entry.
        /// </summary>
        private void EQModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            StringBuilder sb = new StringBuilder();
            foreach (var ef in EQModel.EQSections)
            {
                sb.Append(ef.Freq.ToString());
                sb.Append("&");
                sb.Append(ef.Gain.ToString());
                sb.Append("&");
                sb.Append(EQModel.N_Q.Value.ToString());
                sb.Append("&");
                sb.Append("0");
                sb.Append(";");
            }
            if(sb.Length>0)
                sb.Remove(sb.Length - 1, 1);
            UpdateCurveString(sb.ToString());
        }
        /// <summary>
        /// Parses 'freq&amp;gain&amp;q&amp;bypass' entries separated by ';' into a fresh marker
        /// array and requests a repaint; an entry without exactly four fields keeps a default
        /// BiquadParam. Numbers are parsed with the current culture, as are the ToString calls that
        /// build the string.
        /// </summary>
        private void UpdateCurveString(string strParam)
        {
            IsFilterChanging = true;
            var data = strParam;
            var res = data.Split(';');
            biquadParamDemos = new BiquadParam[res.Length];
            for (int i = 0; i < res.Length && i < biquadParamDemos.Length; i++)
            {
                var temp = res[i].Split('&');
                biquadParamDemos[i] = new BiquadParam();
                if (temp.Length == 4)//频率，增益，Q，旁通
                {
                    biquadParamDemos[i].freq = System.Convert.ToDouble(temp[0]);
                    biquadParamDemos[i].gain = System.Convert.ToDouble(temp[1]);
                    biquadParamDemos[i].index = i;
                    biquadParamDemos[i].qParam[0].index = i;
                    biquadParamDemos[i].qParam[1].index = i;
                    biquadParamDemos[i].bypass = int.Parse(temp[3]) == 0 ? false : true;
                    double _q = System.Convert.ToDouble(temp[2]);
                    // In dB-width mode the third field v becomes Q = sqrt(2^(v/100)) / (2^(v/100)
                    // - 1): v = 100 gives 1.414 / 1 = 1.414, and v = 200 gives 2 / 3 = 0.667.
                    if (IsDBWidth)
                    {
                        biquadParamDemos[i].q = Math.Sqrt(Math.Pow(2, _q / 100.0)) / (Math.Pow(2, _q / 100.0) - 1);
                    }
                    else
                        biquadParamDemos[i].q = _q;
                }
            }
            lastData = strParam;
            IsFilterChanging = false;
            InvalidateVisual();
        }

        bool LeftBtnIsDown = false;
        Point LeftBtnDowm;
        public BiquadParam CurrentMoveParam;
        QParam currentQParam;
        long oldTimeTick = 0;
        /// <summary>
        /// Recomputes and draws the response curve on every render, then the markers when editing
        /// is allowed, then the follow crosshair; DrawPoints refreshes the marker hit rectangles
        /// that the mouse handlers test.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (EQModel == null)
                return;

            // Alphas are recomputed on each render, so changes to IsFlat or the model's Bypass
            // show on the next repaint.
            alpharectColor = (byte)(IsFlat ? 20 : 50);
            if (EQModel.Bypass)
            {
                alphaTagColor = (byte)(IsFlat ? 90 : 255);
            }
            else
            {
                alphaTagColor = (byte)(IsFlat ? 60 : 180);
            }                       

            //绘制坐标系
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), CoordinateRect);
            DrawCurve(drawingContext);
            if (CanChangeValue && CanChangeGain)
            {
                DrawPoints(drawingContext);
            }
            // The crosshair appears only while the pointer is over the control and not on a
            // marker, and only when a curve point shares its X within 0.1 pixel.
            if (IsFollow && isMouseInCoordinate)
            {
                var currentMousePoint = Mouse.GetPosition(this);
                var biquadParamDemo = biquadParamDemos.FirstOrDefault(c => c != null && c.rectPoint.Contains(currentMousePoint));
                if (biquadParamDemo == null && psEQ.Length > 0)
                {
                    var gPoint = JudgePointIsWithCurve(currentMousePoint); //坐标的数值
                    // (0,0) is the no-match result of JudgePointIsWithCurve, so a zero coordinate
                    // skips the crosshair and label.
                    if (gPoint.X == 0 || gPoint.Y == 0)
                        return;
                    Point XLocation = new Point(currentMousePoint.X, ActualHeight - RectPadding.Bottom);
                    Point XLocation1 = new Point(currentMousePoint.X, RectPadding.Top);
                    drawingContext.DrawLine(axisPen, XLocation, XLocation1);
                    Point YLocation = new Point(0 + RectPadding.Left, gPoint.Y);
                    Point YLocation1 = new Point(ActualWidth - RectPadding.Right, gPoint.Y);
                    drawingContext.DrawLine(axisPen, YLocation, YLocation1);
                    var f = GetF(gPoint.X);
                    var textStr = $"{GetF(gPoint.X)}，{GetD(gPoint.Y)}";
                    // Frequencies above 1000 are shown divided by 1000 with a 'k' suffix.
                    if (f > 1000)
                        textStr = $"{f / 1000}k，{GetD(gPoint.Y)}";
                    var txt = new FormattedText(textStr,
                        System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 12, Brushes.Black);
                    double padding = 2, r = 4;
                    var rect = new Rect(gPoint.X + 4, gPoint.Y - txt.Height - 8, txt.Width + padding * 2, txt.Height + padding * 2);
                    // The label sits 4 pixels right of and above the curve point; if it would pass
                    // the control's right edge, it is mirrored to the left side.
                    if (gPoint.X + 4 + txt.Width + padding * 2 > ActualWidth)
                        rect = new Rect(gPoint.X - (txt.Width + padding * 2) - 4, gPoint.Y - txt.Height - 8, txt.Width + padding * 2, txt.Height + padding * 2);
                    drawingContext.DrawRoundedRectangle(Brushes.Gainsboro, axisPen, rect, r, r);
                    drawingContext.DrawText(txt, new Point(rect.X + padding, rect.Y + padding));
                }
            }
        }
        /// <summary>
        /// Returns the first computed curve point whose X lies within 0.1 of the mouse X, or (0,0)
        /// when none does; only X is compared, so the crosshair takes the curve's height at that
        /// column.
        /// </summary>
        Point JudgePointIsWithCurve(Point mousepoint)//判断该点是否在曲线上，只需要判断XAPoint
        {
            if (psEQ.Length < 1)
                return new Point(0, 0);
            foreach (var p in psEQ)
            {
                if (Math.Abs(p.X - mousepoint.X) < 0.1)//容差值
                    return p;
            }
            return new Point(0, 0);
        }
        /// <summary>
        /// The repaint is posted at Background priority instead of being done inline, so it runs
        /// after higher-priority dispatcher work; the three Can-change callbacks below do the same.
        /// </summary>
        private static void Bypass_Change(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var eqBase = d as DSP.View.UserControls.InGEQDiagram; //改变的控件，d

            if (eqBase != null)
            {
                Action act = new Action(() => { eqBase.InvalidateVisual(); });
                eqBase.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, act); ;
            }
        }
        private static void CanChangeGain_Change(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var eqBase = d as DSP.View.UserControls.InGEQDiagram; //改变的控件，d
            if (eqBase != null)
            {
                Action act = new Action(() => { eqBase.InvalidateVisual(); });
                eqBase.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, act); ;
            }
        }
        private static void CanChangeQ_Change(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var eqBase = d as DSP.View.UserControls.InGEQDiagram; //改变的控件，d
            if (eqBase != null)
            {
                Action act = new Action(() => { eqBase.InvalidateVisual(); });
                eqBase.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, act); ;
            }
        }
        private static void CanChangeFreq_Change(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var eqBase = d as DSP.View.UserControls.InGEQDiagram; //改变的控件，d
            if (eqBase != null)
            {
                Action act = new Action(() => { eqBase.InvalidateVisual(); });
                eqBase.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, act); ;
            }
        }
        private static void FilterNum_Change(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
        }
        /// <summary>
        /// Closes the polyline down to the bottom corners of CoordinateRect and back to the first
        /// point so the area under the response is filled, with the closing edges left unstroked.
        /// Fill and stroke are cyan when the model's Bypass is true; otherwise the fill is grey and
        /// the stroke white.
        /// </summary>
        public void DrawCurve(DrawingContext dc)
        {
            Rect rect = CoordinateRect;
            ComputeCurveData();
            StreamGeometry sg = new StreamGeometry();
            using (StreamGeometryContext sgc = sg.Open())
            {
                // ComputeCurveData returns early without markers and then leaves the previous psEQ
                // in place, so the figure starts from whatever points were last computed.
                sgc.BeginFigure(psEQ.First(), true, true);
                sgc.PolyLineTo(psEQ.ToList(), true, true);
                //填充
                sgc.LineTo(new Point(rect.Right, rect.Bottom), false, true);
                sgc.LineTo(new Point(rect.Left, rect.Bottom), false, true);
                sgc.LineTo(psEQ.First(), false, true);
                SolidColorBrush solidFillColor = new SolidColorBrush(Color.FromArgb(alpharectColor, 6, 190, 250));
                if (!EQModel.Bypass)
                    solidFillColor = new SolidColorBrush(Color.FromArgb(alpharectColor, 137, 137, 137));
                SolidColorBrush solidStrokeColor = new SolidColorBrush(Color.FromArgb(alphaTagColor, 255, 255, 255));
                if (EQModel.Bypass)
                    solidStrokeColor = new SolidColorBrush(Color.FromArgb(alphaTagColor, 6, 190, 250));
                dc.DrawGeometry(solidFillColor, new Pen(solidStrokeColor, 1.5), sg);
            }
        }

        /// <summary>
        /// 绘制一组点
        /// </summary>
        /// <param name="dc"></param>

        private void DrawPoints(DrawingContext dc)
        {
            // Markers are drawn at GetX(freq) and GetY(gain), and their hit boxes are set here, so
            // a hit box moves only after a repaint.
            if (biquadParamDemos == null) return;
            foreach (var biquadParamDemo in biquadParamDemos)
            {
                if (biquadParamDemo != null)
                {
                    // canChangeGain latches: once set true here, this control does not reset it,
                    // and OnMouseMove reads it to choose the vertical-resize cursor.
                    if (biquadParamDemo.gain != 0 || CanChangeGain)//默认滤波器gain为0，推出窗口再进来依然可更改才进行赋值
                    {
                        biquadParamDemo.canChangeGain = true;
                    }
                    if (biquadParamDemo.canChangeGain)
                    {
                        Point center = new Point(GetX(biquadParamDemo.freq), GetY(biquadParamDemo.gain));
                        EllipseGeometry outCircle = new EllipseGeometry(center, pointSize, pointSize);
                        EllipseGeometry insideCricle = new EllipseGeometry(center, InsidePointSize, InsidePointSize);
                        GeometryGroup pointGeometry = new GeometryGroup();
                        pointGeometry.FillRule = FillRule.EvenOdd;
                        pointGeometry.Children.Add(outCircle);
                        pointGeometry.Children.Add(insideCricle);
                        Color color = Color.FromArgb((byte)255, 6, 190, 250);
                        if (!EQModel.Bypass)
                            color = Color.FromArgb(alphaTagColor, 255, 255, 255);
                        // The last grabbed marker stays highlighted, because CurrentMoveParam is
                        // not cleared on mouse up.
                        if (biquadParamDemo.Equals(CurrentMoveParam))
                            color = Color.FromArgb((byte)255, 41, 109, 246);
                        dc.DrawGeometry(new SolidColorBrush(color), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), pointGeometry);
                        // Text x-offset is 5 pixels for two-digit labels and 3 for one digit, to
                        // keep the number roughly centred in the ring.
                        var num = biquadParamDemo.index + 1 > 9 ? 5 : 3;
                        dc.DrawText(new FormattedText((biquadParamDemo.index + 1).ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("宋体"), 10, Brushes.White),
                            new Point(center.X - num, center.Y - 6));
                        // 20 x 20 hit box around the centre, tested by OnMouseDown and
                        // OnMouseMove.
                        biquadParamDemo.rectPoint = new Rect(center.X - pointSize, center.Y - pointSize, pointSize * 2, pointSize * 2);
                        //只有本滤波器在显示状态下，可以改Q值才进行绘制，Q是否显示受配置表控制
                        if (CanChangeQ && biquadParamDemo.qParam[0].isShow)
                        {
                            // The Q handles sit left and right of the centre, at a distance that
                            // shrinks as Q grows (see
                            // GetQSizeDByTheoremShiftFreqByLinearInterpolation).
                            biquadParamDemo.qParam[0].rectPoint = new Rect(center.X - GetQSizeDByTheoremShiftFreqByLinearInterpolation(biquadParamDemo.q), center.Y, 4, 4);
                            biquadParamDemo.qParam[1].rectPoint = new Rect(center.X + GetQSizeDByTheoremShiftFreqByLinearInterpolation(biquadParamDemo.q), center.Y, 4, 4);
                            dc.DrawEllipse(new SolidColorBrush(Color.FromArgb((byte)255, 6, 190, 250)), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), new Point(biquadParamDemo.qParam[0].rectPoint.Left, biquadParamDemo.qParam[0].rectPoint.Top), 4, 4);
                            dc.DrawEllipse(new SolidColorBrush(Color.FromArgb((byte)255, 6, 190, 250)), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), new Point(biquadParamDemo.qParam[1].rectPoint.Left, biquadParamDemo.qParam[1].rectPoint.Top), 4, 4);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hit-tests in priority order: marker body, then left Q handle, then right Q handle, using
        /// the rectangles from the last render. Grabbing a marker sets qParam[0].isShow on it
        /// alone, so its Q handles are the only ones drawn next time; the mouse is captured so a
        /// drag continues outside the control.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            LeftBtnIsDown = true;
            
            LeftBtnDowm.X = e.GetPosition(this).X;
            LeftBtnDowm.Y = e.GetPosition(this).Y;
            CurrentMoveParam = biquadParamDemos.FirstOrDefault(c => c != null && c.rectPoint.Contains(LeftBtnDowm));
            if (CurrentMoveParam == null)
            {
                var biquadParamDemot = biquadParamDemos.FirstOrDefault(c => c != null && c.qParam != null && c.qParam[0].rectPoint.Contains(LeftBtnDowm));
                if (biquadParamDemot != null)
                {
                    currentQParam = biquadParamDemot.qParam[0];
                    e.Handled = true;
                    CaptureMouse();
                }
                else
                {
                    biquadParamDemot = biquadParamDemos.FirstOrDefault(c => c != null && c.qParam != null && c.qParam[1].rectPoint.Contains(LeftBtnDowm));
                    if (biquadParamDemot != null)
                    {
                        currentQParam = biquadParamDemot.qParam[1];
                        e.Handled = true;
                        CaptureMouse();
                    }
                }
            }
            else
            {
                foreach (var biquadParamDemo in biquadParamDemos)
                {
                    if (biquadParamDemo.Equals(CurrentMoveParam))
                    {
                        biquadParamDemo.qParam[0].isShow = true;
                    }
                    else
                        biquadParamDemo.qParam[0].isShow = false;
                }
                e.Handled = true;
                CaptureMouse();
            }
        }
        /// <summary>
        /// Work is posted to the dispatcher after pending events are pumped, so the hit test sees
        /// current marker rectangles. With the button down the grabbed marker is edited; otherwise
        /// only a hover cursor is chosen.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            isMouseInCoordinate = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                DSP.Common.DispatcherHelper.DoEvents();
                var mouseOnPoint = e.GetPosition(this);
                var biquadParamDemo = biquadParamDemos.FirstOrDefault(c => c != null && c.rectPoint.Contains(mouseOnPoint));
                QParam qParam = null;
                if (biquadParamDemo == null)
                {
                    var departBiquad = biquadParamDemos.FirstOrDefault(c => c != null && c.qParam != null && c.qParam[0].rectPoint.Contains(mouseOnPoint));
                    if (departBiquad != null)
                    {
                        qParam = departBiquad.qParam[0];
                    }
                    else
                    {
                        departBiquad = biquadParamDemos.FirstOrDefault(c => c != null && c.qParam != null && c.qParam[1].rectPoint.Contains(mouseOnPoint));
                        if (departBiquad != null)
                        {
                            qParam = departBiquad.qParam[1];
                        }
                    }
                }

                // Drag updates are throttled: a move within 60 ms of the last accepted one is
                // dropped, and oldTimeTick advances only when a move is accepted.
                if (LeftBtnIsDown)
                {
                    var nowtick = ConfigHelper.StopwatchTimer.ElapsedMilliseconds << 1 >> 1;
                    if ((nowtick - oldTimeTick) << 1 >> 1 < 60)//60ms重绘一次
                    {
                        return;
                    }
                    oldTimeTick = ConfigHelper.StopwatchTimer.ElapsedMilliseconds << 1 >> 1;
                    var pointMoved = e.GetPosition(this);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (CurrentMoveParam != null)
                        {
                            if (CanChangeFreq && CanChangeGain)
                            {
                                Cursor = Cursors.SizeAll;
                            }
                            else if (!CanChangeFreq && CurrentMoveParam.canChangeGain)
                            {
                                Cursor = Cursors.SizeNS;
                            }
                            // Gain comes from the pointer's Y via GetD and is stored into the
                            // model section as float, then read back so the marker holds exactly
                            // what the model keeps.
                            CurrentMoveParam.gain = (double)GetD(pointMoved.Y);
                            EQModel.EQSections[CurrentMoveParam.index].Gain = (float)CurrentMoveParam.gain;
                            CurrentMoveParam.gain = (double)EQModel.EQSections[CurrentMoveParam.index].Gain;
                            // Frequency follows the pointer's X only when CanChangeFreq is set;
                            // otherwise the drag changes gain alone.
                            if (CanChangeFreq)
                            {
                                CurrentMoveParam.freq = (double)GetF(pointMoved.X);
                                EQModel.EQSections[CurrentMoveParam.index].Freq = CurrentMoveParam.freq;
                            }

                            // Clearing bypass makes the next ComputeCurveData add this section's
                            // gain instead of 0.
                            CurrentMoveParam.bypass = false;
                            RaiseEvent(new RoutedEventArgs(IsParamChangeEvent));
                            InvalidateVisual();
                        }
                        else if (currentQParam != null)
                        {
                            Cursor = Cursors.SizeWE;
                        }
                    }));
                }
                else
                {
                    if (biquadParamDemo != null)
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
                    else if (qParam != null)
                    {
                        if (CanChangeQ)
                        {
                            Cursor = Cursors.SizeWE;
                        }
                    }
                    else
                    {
                        // Over empty space the cursor resets, and in follow mode a repaint moves
                        // the crosshair with the pointer.
                        Cursor = Cursors.Arrow;
                        if (IsFollow)
                            InvalidateVisual();
                    }
                }
            }));
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Clearing the flag removes the crosshair on the repaint that follows.
            isMouseInCoordinate = false;
            this.InvalidateVisual();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Maps Q linearly from 0.02..50 onto a handle distance of 150..15 pixels: Q = 1 gives 150
        /// - 135 * 0.98 / 49.98 ≈ 147.4. No clamp is applied, so Q above 50 gives less than 15 and
        /// Q below 0.02 more than 150.
        /// </summary>
        double GetQSizeDByTheoremShiftFreqByLinearInterpolation(double qValue)//用线性插值的方法来获取值
        {
            int maxLength = 150;
            int minLength = 15;
            return maxLength - (maxLength - minLength) * (qValue - 0.02) / (50 - 0.02);
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Ends the drag, restores the arrow cursor and releases capture; CurrentMoveParam and
            // currentQParam stay set until the next press.
            LeftBtnIsDown = false;
            Cursor = Cursors.Arrow;
            this.InvalidateVisual();
            this.ReleaseMouseCapture();
        }
        /*******EQ节点等属性的计算*********/

        void ComputeCurveData()//计算滤波曲线上对应的坐标Points
        {
            // Builds one sample per pixel column plus one at each marker's own frequency, so the
            // peaks are plotted exactly at their centre frequencies; for example, a
            // 600.4-pixel-wide plot with 3 markers gives 601 + 3 = 604 samples.
            long x, index;
            long ptCount = 1;
            int xPixels = (int)Math.Ceiling((CoordinateRect.Right - CoordinateRect.Left) / ptCount);
            var param = biquadParamDemos;
            if (param == null) return;
            xPixels += param.Length;
            double[] F = new Double[xPixels]; // F[x], x coordinate for desired response

            index = 0L;
            for (; index < param.Length; index++) // Add actual arguments
            {
                if (param[index] != null)
                    F[index] = param[index].freq;
            }
            x = (long)(CoordinateRect.Left); // Start at left border (Hz)
            // Column frequencies start at the left border; if the count overshoots, the clamp
            // repeats the right border's frequency.
            for (; index < xPixels; x += ptCount, index++)//根据像素大小，暂计算出其余频率值
            {
                if (x > CoordinateRect.Right) //防止溢出
                    x = (long)CoordinateRect.Right;
                F[index] = GetF(x);
            }
            // Sorting merges the marker frequencies into the column frequencies, so X rises along
            // the polyline.
            Array.Sort(F);//从小到大排序
            double[] db = new double[xPixels]; // db[x], x coordinate for the desired gain

            index = 0L;
            for (; index < db.Length; index++)
            {
                db[index] = 0.0;
            }
            index = 0L;
            // Each marker's response is added in dB at every sample; a bypassed marker is
            // evaluated with gain 0.
            for (; index < param.Length; index++)
            {
                if (param[index] != null)
                {
                    double gaindb = param[index].bypass ? 0 : param[index].gain;
                    PeakData(param[index].freq, gaindb, param[index].q, F, ref db);
                }
            }
            //坐标轴上的值
            psEQ = new Point[xPixels];
            index = 0L;
            for (; index < db.Length; index++)
            {
                psEQ[index].X = GetX(F[index]);
                psEQ[index].Y = GetY(db[index]);
                // Y is clamped to the plot rectangle, so large boosts or cuts stay inside the
                // filled area.
                if (psEQ[index].Y < CoordinateRect.Top) psEQ[index].Y = CoordinateRect.Top;
                if (psEQ[index].Y > CoordinateRect.Bottom) psEQ[index].Y = CoordinateRect.Bottom;
            }
        }
        void PeakData(double freq, double gain, double Q, double[] f, ref double[] db)
        {
            // Designs a peaking biquad for one section and adds its dB response at every frequency
            // in f; both helper calls get the same 48000 value, so the design and the evaluation
            // agree.
            BiQuad bq = IIRHelper.CallPeakingEq2(freq, gain, Q, 48000);

            for (int idx = 0; idx < f.Length; idx++)
            {
                db[idx] += IIRHelper.GetFrequencyResponse(bq, f[idx], 48000);
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CFIsLoaded = true;
        }
    }
}
