/*
 * A WPF control that draws the combined frequency-response curve of a list of EQ sections and lets
 * the user drag their points to change gain and, if allowed, frequency. The EQModel sections are
 * serialised to a "freq&gain&q&bypass&type;…" string, and BuildFilterFromList parses that string
 * into the parmam array. OnRender calls DrawCurve, which runs Calc to sum every filter's dB
 * response per pixel column. It then calls DrawPointAndSignText, which draws each point and stores
 * its hit rectangle. The mouse handlers hit-test those rectangles. They write new gain and
 * frequency back into both the picked parameter and the matching EQModel section, which is then
 * parsed again through the model's PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Theme.Controls;

namespace DSP.View.UserControls {
    /// <summary>
    /// POE 60点EQ图显控件
    /// </summary>
    public partial class POEPEQDiagram : EQBase {
        #region 变量

        /// <summary>
        /// Setting the model rebuilds parmam from its sections at once and then listens to its
        /// PropertyChanged, so later changes to the model rebuild and redraw the curve.
        /// </summary>
        public PoE60EQ EQModel {
            get { return _eqmodel; }
            set {
                _eqmodel = value;
                OnPropertyChanged_Parm();
                //关联事件
                _eqmodel.PropertyChanged -= OnEQModelPropertyChanged;
                // Removing the handler before adding it keeps one subscription when the same model
                // object is assigned again.
                _eqmodel.PropertyChanged += OnEQModelPropertyChanged;
            }
        }
        private PoE60EQ _eqmodel = new PoE60EQ();

        /// <summary>
        /// Any property change on the model rebuilds the whole parameter list and queues a redraw.
        /// </summary>
        private void OnEQModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            OnPropertyChanged_Parm();
        }

        /// <summary>
        /// Set in OnRender from IsFlat and EQModel.BypassAll.
        /// </summary>
        private byte nAlpha;
        private byte nAlpha_BypassAll;

        /// <summary>
        /// 绕过属性
        /// </summary>
        public static readonly DependencyProperty BypassProperty =
            DependencyProperty.Register("Bypass",
                                        typeof(bool),
                                        typeof(POEPEQDiagram),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (c, d) => c.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { (c as POEPEQDiagram).InvalidateVisual(); }))));

        /// <summary>
        /// 是否可修改增益属性
        /// </summary>
        public static readonly DependencyProperty CanChangeGainProperty =
            DependencyProperty.Register("CanChangeGain",
                                        typeof(bool),
                                        typeof(POEPEQDiagram),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (c, d) => c.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { (c as POEPEQDiagram).InvalidateVisual(); }))));

        /// <summary>
        /// 是否可修改Q属性
        /// </summary>
        public static readonly DependencyProperty CanChangeQProperty =
            DependencyProperty.Register("CanChangeQ",
                                        typeof(bool),
                                        typeof(POEPEQDiagram),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (c, d) => c.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { (c as POEPEQDiagram).InvalidateVisual(); }))));

        /// <summary>
        /// 是否可修改频率属性
        /// </summary>
        public static readonly DependencyProperty CanChangeFreqProperty =
            DependencyProperty.Register("CanChangeFreq",
                                        typeof(bool),
                                        typeof(POEPEQDiagram),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (c, d) => c.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { (c as POEPEQDiagram).InvalidateVisual(); }))));

        /// <summary>
        /// 参数点颜色属性
        /// </summary>
        public static readonly DependencyProperty GainPointColorProperty =
            DependencyProperty.Register("GainPointColor",
                                        typeof(List<Brush>),
                                        typeof(POEPEQDiagram),
                                        new PropertyMetadata(new List<Brush>()));

        /// <summary>
        /// 滤波器个数属性
        /// </summary>
        public static readonly DependencyProperty FilterNumProperty =
            DependencyProperty.Register("FilterNum",
                                        typeof(int),
                                        typeof(POEPEQDiagram),
                                        new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (c, d) => { }));

        /// <summary>
        /// 带宽单位（默认OCT,true为DB）
        /// </summary>
        public static readonly DependencyProperty IsDBWidthProperty =
            DependencyProperty.Register("IsDBWidth",
                                        typeof(bool),
                                        typeof(POEPEQDiagram),
                                        new PropertyMetadata(false));


        /// <summary>
        /// 滤波器参数改变路由事件
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent = EventManager.RegisterRoutedEvent("IsParamChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(POEPEQDiagram));

        /// <summary>
        /// 滤波器参数改变路由事件
        /// </summary>
        public event RoutedEventHandler IsParamChanged {
            // Raised on each mouse-move step that changes a dragged point, at most once per 50 ms.
            add { AddHandler(IsParamChangeEvent, value); }
            remove { RemoveHandler(IsParamChangeEvent, value); }
        }

        /// <summary>
        /// 滤波器参数修改完成路由事件
        /// </summary>
        public static readonly RoutedEvent IsParamCompleteEvent = EventManager.RegisterRoutedEvent("IsParamCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(POEPEQDiagram));

        /// <summary>
        /// 滤波器参数修改完成路由事件
        /// </summary>
        public event RoutedEventHandler IsParamCompleted {
            // Raised when the left mouse button is released over the control, after capture is
            // released.
            add { AddHandler(IsParamCompleteEvent, value); }
            remove { RemoveHandler(IsParamCompleteEvent, value); }
        }

        /// <summary>
        /// 滤波器是否改变中 (用于在双击创建滤波器的声道同步系数)
        /// </summary>
        public bool IsFilterChanging = false;

        /// <summary>
        /// 滤波器是否绕过
        /// </summary>
        public bool Bypass {
            // Bypass and the three CanChange flags each have a change callback that queues
            // InvalidateVisual at Background priority, so a change to any of them redraws the
            // control.
            get { return (bool)GetValue(BypassProperty); }
            set { SetValue(BypassProperty, value); }
        }

        /// <summary>
        /// 参数点颜色
        /// </summary>
        public List<Brush> GainPointColor {
            // The default list is a single instance shared by all controls and starts empty.
            // DrawPointAndSignText indexes it once per drawn point, so it needs a brush for each
            // of those points.
            get { return (List<Brush>)GetValue(GainPointColorProperty); }
            set { SetValue(GainPointColorProperty, value); }
        }

        /// <summary>
        /// 带宽是否DB
        /// </summary>
        public bool IsDBWidth {
            // No change callback is registered, so a new value only affects q once
            // BuildFilterFromList runs again.
            get { return (bool)GetValue(IsDBWidthProperty); }
            set { SetValue(IsDBWidthProperty, value); }
        }

        /// <summary>
        /// 是否可修改增益
        /// </summary>
        public bool CanChangeGain {
            get { return (bool)GetValue(CanChangeGainProperty); }
            set { SetValue(CanChangeGainProperty, value); }
        }

        /// <summary>
        /// 是否可修改Q
        /// </summary>
        public bool CanChangeQ {
            get { return (bool)GetValue(CanChangeQProperty); }
            set { SetValue(CanChangeQProperty, value); }
        }

        /// <summary>
        /// 是否可修改频率
        /// </summary>
        public bool CanChangeFreq {
            get { return (bool)GetValue(CanChangeFreqProperty); }
            set { SetValue(CanChangeFreqProperty, value); }
        }

        /// <summary>
        /// 滤波器个数
        /// </summary>
        public int FilterNum {
            // Defaults to 2. Its change callback does nothing, so setting it causes no redraw.
            get { return (int)GetValue(FilterNumProperty); }
            set { SetValue(FilterNumProperty, value); }
        }

        /// <summary>
        /// 存储每个点的坐标的LIST
        /// </summary>
        private Point[] polyLinePointsHDEq = new Point[2];

        /// <summary>
        /// Parsed filter parameters, one per serialised section and in the same order as
        /// EQModel.EQSections. The mouse handlers rely on that order to map an entry back to its
        /// section.
        /// </summary>
        private POE_BiquadParam[] parmam = null;
        /// <summary>
        /// The last string parsed by BuildFilterFromList.
        /// </summary>
        private String listConfig = "";

        /// <summary>
        /// Mouse position at the last button press, used to hit-test the points' rectPoint
        /// rectangles.
        /// </summary>
        private Point pointToMoveFromCapture = new Point();
        /// <summary>
        /// 当前移动的参数点
        /// </summary>
        public POE_BiquadParam CurrentMoveParam;
        /// <summary>
        /// Only read in OnMouseMove, where a non-null value sets the horizontal-resize cursor.
        /// </summary>
        private QParam currentModifyParam = null;
        /// <summary>
        /// Stopwatch time of the last handled drag step, used to drop steps that come less than 50
        /// ms apart.
        /// </summary>
        private long mouseMoveStartTime = 0;
        /// <summary>
        /// One map per filter from rounded pixel X to pixel Y. Calc uses these maps to add each
        /// filter's response into the total at matching columns.
        /// </summary>
        private List<Dictionary<float, float>> chs = new List<Dictionary<float, float>>();
        /// <summary>
        /// Per-filter curve points built by Calc, in the same order as chs.
        /// </summary>
        private List<Point[]> point = new List<Point[]>();
        /// <summary>
        /// Set by the SizeChanged handler.
        /// </summary>
        private bool isSizeChanged = false;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public POEPEQDiagram() {
            // The field-initialised default model is serialised here, so the control has filters
            // before any model is assigned.
            InitializeComponent();
            parmam = new POE_BiquadParam[2];
            StringBuilder paramStr = new StringBuilder();
            foreach (var section in EQModel.EQSections) {
                paramStr.Append(section.Freq.ToString());
                paramStr.Append("&");
                paramStr.Append(section.Gain.ToString());
                paramStr.Append("&");
                paramStr.Append(section.Q.ToString());
                paramStr.Append("&");
                paramStr.Append(section.Bypass ? "1" : "0");
                paramStr.Append("&");
                paramStr.Append(((short)section.EQType).ToString());
                paramStr.Append(";");
            }
            // The trailing ';' is dropped so that Split gives exactly one entry per section.
            if (paramStr.Length > 0) {
                paramStr.Remove(paramStr.Length - 1, 1);
                BuildFilterFromList(paramStr.ToString());
            }
        }
        #endregion

        #region 外部可访问的方法
        /// <summary>
        /// Serialises the current model the same way the constructor does and reparses it.
        /// </summary>
        private void OnPropertyChanged_Parm() {
            StringBuilder paramStr = new StringBuilder();
            int i = 0;
            foreach (var section in EQModel.EQSections) {
                paramStr.Append(section.Freq.ToString());
                paramStr.Append("&");
                paramStr.Append(section.Gain.ToString());
                paramStr.Append("&");
                paramStr.Append(section.Q.ToString());
                paramStr.Append("&");
                paramStr.Append(section.Bypass ? "1" : "0");
                paramStr.Append("&");
                paramStr.Append(((short)section.EQType).ToString());
                paramStr.Append(";");
                i++;
            }
            if (paramStr.Length > 0) {
                paramStr.Remove(paramStr.Length - 1, 1);
            }
            // Unlike the constructor, this also runs on an empty model. The empty string then
            // splits into one entry, which fails the five-field check and is left at its
            // constructed defaults.
            BuildFilterFromList(paramStr.ToString());
        }

        /// <summary>
        /// 构造滤波器列表
        /// </summary>
        /// <param name="listConfig"></param>
        private void BuildFilterFromList(String listConfig) {
            // True only while parmam is being replaced, so other code can tell that a rebuild is
            // in progress.
            IsFilterChanging = true;
            String listFilterCfg = listConfig;
            // Each ';'-separated entry becomes one POE_BiquadParam, so the array length equals the
            // entry count and no slot is left null.
            String[] arrayParam = listFilterCfg.Split(";".ToCharArray());
            parmam = new POE_BiquadParam[arrayParam.Length];
            for (int i = 0; i < arrayParam.Length && i < parmam.Length; i++) {
                String[] arraySubParam = arrayParam[i].Split("&".ToCharArray());
                parmam[i] = new POE_BiquadParam();
                // An entry with any count of '&' fields other than five keeps the new object's
                // defaults.
                if (arraySubParam.Length == 5) {
                    parmam[i].freq = Convert.ToDouble(arraySubParam[0]);//赋值频率
                    parmam[i].gain = Convert.ToDouble(arraySubParam[1]);//赋值增益
                    // The index is the entry's position and is used later as the index into
                    // EQModel.EQSections and as the point label (index + 1).
                    parmam[i].index = i;
                    parmam[i].qParam[0].index = i;
                    parmam[i].qParam[1].index = i;
                    parmam[i].bypass = int.Parse(arraySubParam[3]) == 0 ? false : true;//赋值绕过
                    double q;
                    q = Convert.ToDouble(arraySubParam[2]);
                    parmam[i].eqType = (EQType)int.Parse(arraySubParam[4]);//无兼容
                    if (IsDBWidth) {
                        // Treats the stored value as bandwidth in hundredths of an octave: Q =
                        // sqrt(2^N)/(2^N − 1) with N = q/100. For example, 100 gives N = 1 and Q =
                        // √2/1 ≈ 1.414, while 0 divides by zero and gives an infinite Q.
                        parmam[i].q = Math.Sqrt((Math.Pow(2, q / 100.0))) / ((Math.Pow(2, q / 100.0)) - 1.0);
                    }
                    else {
                        parmam[i].q = q;
                    }
                }
            }
            this.listConfig = listFilterCfg;
            IsFilterChanging = false;
            // Only queues a redraw; the curve itself is recomputed by Calc inside OnRender.
            InvalidateVisual();
        }
        #endregion

        #region 渲染
        /// <summary>
        /// 渲染
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);
            // These alpha values depend on IsFlat and, for the second one, on whether the whole
            // model is bypassed.
            nAlpha = (byte)(IsFlat ? 20 : 50);
            if (EQModel.BypassAll) {
                nAlpha_BypassAll = (byte)(IsFlat ? 90 : 255);
            }
            else {
                nAlpha_BypassAll = (byte)(IsFlat ? 60 : 180);
            }
            // The fully transparent brush still fills CoordinateRect, which makes the whole plot
            // area hit-testable for the mouse handlers.
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(00, 52, 204, 226)), new Pen(new SolidColorBrush(Color.FromArgb(00, 52, 204, 226)), 1), CoordinateRect);
            DrawCurve(drawingContext);
            //量EQ默认不显示控制点
            if (CanChangeValue && CanChangeGain) {
                DrawPointAndSignText(drawingContext);
            }
        }
        #endregion

        #region 其他私有函数

        public void DrawCurve(DrawingContext g) {
            Rect r = CoordinateRect;
            // Calc must run first because it fills polyLinePointsHDEq for the current size and
            // parameters.
            Calc();

            StreamGeometry myStreamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = myStreamGeometry.Open()) {
                // The figure follows the response curve and then closes along the bottom of the
                // plot. The two bottom edges are not stroked, so only the curve line is visible.
                ctx.BeginFigure(polyLinePointsHDEq.First(), true, true);
                ctx.PolyLineTo(polyLinePointsHDEq.ToList(), true, true);

                // The right edge is the X of 24 kHz, which is the same limit Calc uses for its
                // per-pixel frequencies.
                double rightPart = GetX(24000);
                ctx.LineTo(new Point(rightPart, r.Bottom), false, true);
                ctx.LineTo(new Point(r.Left, r.Bottom), false, true);
                ctx.LineTo(polyLinePointsHDEq.First(), false, true);
                // Both resources must resolve to a Color, since the unboxing cast fails on a
                // missing resource.
                SolidColorBrush fill = new SolidColorBrush((Color)TryFindResource("TextForeground"));
                SolidColorBrush axis = new SolidColorBrush((Color)TryFindResource("Blue2Color"));

                // The area under the curve is filled with the foreground colour only when
                // BypassAll is set; otherwise the fill is fully transparent.
                if (!EQModel.BypassAll) {
                    fill = new SolidColorBrush(Color.FromArgb(0, 91, 91, 91));
                }
                //声道图像的画刷
                g.DrawGeometry(fill, new Pen(axis, 1.5), myStreamGeometry);
            }
        }

        private void DrawPointAndSignText(DrawingContext g) {
            // Counts non-null parameters and selects the brush from GainPointColor, so the brush
            // order follows the parameter order.
            int nId = 0;
            foreach (POE_BiquadParam biquad in parmam) {
                int ellipseSize, ellipseSize_out;
                SolidColorBrush p = System.Windows.Media.Brushes.White;
                ellipseSize = 10;
                ellipseSize_out = 8;
                if (biquad != null) {
                    // This only ever sets the flag. Once a point has had a non-zero gain, or gain
                    // editing has been allowed, it stays drawable.
                    if (biquad.gain != 0 || CanChangeGain) biquad.canChangeGain = true;
                    if (biquad.canChangeGain) {
                        // The point being dragged is drawn larger, with radii 14/12 instead of
                        // 10/8.
                        if (CurrentMoveParam != null && biquad.index == CurrentMoveParam.index) {
                            ellipseSize = 14;
                            ellipseSize_out = 12;
                        }
                        Point cpGain = new Point(GetX(biquad.freq), GetY(biquad.gain));
                        // Under the EvenOdd rule the two concentric circles leave a ring whose
                        // width is the difference of the radii, which is 2 px.
                        EllipseGeometry ellipseIn = new EllipseGeometry(cpGain, ellipseSize, ellipseSize);//外圈圆心和半径
                        EllipseGeometry ellipseOut = new EllipseGeometry(cpGain, ellipseSize_out, ellipseSize_out);//里圈圆心和半径
                        GeometryGroup ellipseGeometryGroup = new GeometryGroup();
                        ellipseGeometryGroup.FillRule = FillRule.EvenOdd;
                        ellipseGeometryGroup.Children.Add(ellipseIn);
                        ellipseGeometryGroup.Children.Add(ellipseOut);
                        g.DrawGeometry(GainPointColor[nId], new Pen(new SolidColorBrush(Color.FromArgb(00, 52, 204, 226)), 1.0), ellipseGeometryGroup);//绘制当前声道的点
                        // A two-digit label such as 10 is moved 5 px left instead of 3 so that it
                        // stays centred on the ring.
                        int left = (biquad.index + 1 > 9) ? 5 : 3;

                        g.DrawText(new FormattedText((biquad.index + 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 10, p), new Point(cpGain.X - left, cpGain.Y - 6));
                        // The hit rectangle is the outer circle's bounding square. It is refreshed
                        // only when the point is drawn, so the mouse handlers see the geometry of
                        // the last render.
                        biquad.rectPoint = new Rect(cpGain.X - ellipseSize, cpGain.Y - ellipseSize, ellipseSize * 2, ellipseSize * 2);

                    }
                    // Incremented for every non-null parameter, including those that are not
                    // drawn.
                    nId++;
                }
            }
        }
        #endregion

        #region 鼠标移动调节手势
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseButtonEventArgs e) {
            // The press position is kept in a field so that the same point is used for
            // hit-testing.
            pointToMoveFromCapture.X = e.GetPosition(this).X;
            pointToMoveFromCapture.Y = e.GetPosition(this).Y;

            if (CurrentMoveParam != null) {
                //如果已经选中了一个参数需要更改
                lock (CurrentMoveParam) {
                    // Both branches pick the first parameter whose last-drawn rectangle contains
                    // the press. Where rings overlap, the lower index wins.
                    CurrentMoveParam = parmam.FirstOrDefault(c => c != null && c.rectPoint.Contains(pointToMoveFromCapture));
                }
            }
            else {
                //查找当前点击的是哪个频点
                CurrentMoveParam = parmam.FirstOrDefault(c => c != null && c.rectPoint.Contains(pointToMoveFromCapture));
            }

            // Clicking empty space hides every section's CurrentVisible.
            if (CurrentMoveParam == null) {
                //如果没有选中，则释放当前选中的
                foreach (var section in EQModel.EQSections) {
                    section.CurrentVisible = Visibility.Hidden;
                }
            }
            else {
                int i = 0;
                // The loop counter doubles as the section index, which is valid because parmam was
                // built from EQSections in order. Only the picked section is made visible and
                // shows its first Q handle.
                foreach (POE_BiquadParam p in parmam) {
                    if (p.Equals(CurrentMoveParam)) {
                        p.qParam[0].isShow = true;
                        EQModel.EQSections[i].CurrentVisible = Visibility.Visible;
                    }
                    else {
                        p.qParam[0].isShow = false;
                        EQModel.EQSections[i].CurrentVisible = Visibility.Hidden;
                    }
                    i++;
                }
                e.Handled = true;
                // Capturing the mouse keeps move and up events coming to this control while the
                // user drags outside it.
                this.CaptureMouse();
            }
            // Redraws so that the picked point appears enlarged. CurrentMoveParam is not cleared
            // on mouse up, so it stays enlarged until another press.
            InvalidateVisual();
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e) {
            // In flat mode neither dragging nor cursor feedback happens.
            if (IsFlat) return;
            // The work is queued on the dispatcher, and any exception inside it is swallowed by
            // the empty catch.
            Dispatcher.BeginInvoke(new Action(() => {
                try {
                    Point mouseOnPoint = e.GetPosition(this);
                    // Hover detection uses the same rectPoint rectangles as the press handler.
                    POE_BiquadParam itemMouseOnTop = parmam.FirstOrDefault(c => c != null && c.rectPoint.Contains(mouseOnPoint));

                    if (e.LeftButton == MouseButtonState.Pressed) {
                        // Masking with Int64.MaxValue keeps both times and their difference
                        // non-negative. For example, a last step at 1000 ms and a move at 1030 ms
                        // gives 30 < 50, so the move is ignored.
                        long timeDiff = (ConfigBase.StopwatchTimer.ElapsedMilliseconds & Int64.MaxValue) - (mouseMoveStartTime & Int64.MaxValue) & Int64.MaxValue;
                        if (timeDiff < 50) {
                            return;
                        }
                        mouseMoveStartTime = ConfigBase.StopwatchTimer.ElapsedMilliseconds & Int64.MaxValue;
                        #region 限制鼠标横向移动的范围
                        Point pointMoved = e.GetPosition(this);
                        // X is clamped between the pixel positions of 0 Hz and 20 kHz, so a
                        // dragged frequency stays within that span.
                        double maxPoint = GetX(20000);
                        double minPoint = GetX(0);
                        if (pointMoved.X > maxPoint) {
                            pointMoved.X = maxPoint;
                        }
                        else if (pointMoved.X < minPoint) {
                            pointMoved.X = minPoint;
                        }
                        #endregion
                        // A second queued action applies the change, after DoEvents has processed
                        // pending dispatcher work inside the lock.
                        Dispatcher.BeginInvoke(new Action(() => {
                            //同步显示数控件
                            if (CurrentMoveParam != null) {
                                lock (CurrentMoveParam) {
                                    Common.DispatcherHelper.DoEvents();
                                    if (CanChangeFreq && CanChangeGain) {
                                        Cursor = Cursors.SizeAll;
                                    }
                                    else if (!CanChangeFreq && CurrentMoveParam.canChangeGain) {
                                        Cursor = Cursors.SizeNS;
                                    }
                                    // Gain always follows the mouse Y. It is written to the
                                    // section as well, because OnPropertyChanged_Parm rebuilds
                                    // parmam from the sections, not from CurrentMoveParam.
                                    CurrentMoveParam.gain = GetD(pointMoved.Y);
                                    EQModel.EQSections[CurrentMoveParam.index].Gain = (float)CurrentMoveParam.gain;
                                    // Frequency follows the mouse X only when frequency editing is
                                    // enabled, so otherwise the point moves only vertically.
                                    if (CanChangeFreq) {
                                        CurrentMoveParam.freq = GetF(pointMoved.X);
                                        EQModel.EQSections[CurrentMoveParam.index].Freq = CurrentMoveParam.freq;
                                    }
                                    // Dragging a point turns its bypass off in the parameter copy;
                                    // the section's Bypass is not written here.
                                    CurrentMoveParam.bypass = false;
                                    // Listeners are told about every applied step; the final state
                                    // is announced separately by IsParamCompleted on mouse up.
                                    this.RaiseEvent(new RoutedEventArgs(IsParamChangeEvent));
                                    InvalidateVisual();
                                }
                            }
                            else if (currentModifyParam != null) {
                                Cursor = Cursors.SizeWE;
                            }
                        }));
                    }
                    else {
                        // When no button is pressed, only the cursor changes, depending on which
                        // edits are allowed over a point.
                        if (itemMouseOnTop != null) {
                            if (CanChangeGain && !CanChangeFreq) {
                                Cursor = Cursors.SizeNS;
                            }
                            else if (CanChangeGain && CanChangeFreq) {
                                Cursor = Cursors.SizeAll;
                            }
                        }
                        else {
                            Cursor = Cursors.Arrow;
                        }
                    }
                }
                catch (Exception) { }
            }));

        }

        /// <summary>
        /// 根据垂直分辨率计算出调节范围
        /// </summary>
        /// <param name="standardD"></param>
        /// <returns></returns>
        private double Multiplier(double standardD) {
            int max = 150;
            int min = 15;
            // Linear map from standardD to a value between 150 and 15: 0.02 gives 150 and 50 gives
            // 15. For example, 25.01 gives 150 − 135 × 0.5 = 82.5.
            return max - (max - min) * (standardD - 0.02) / (50 - 0.02);
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseButtonEventArgs e) {
            // Only the left button ends a drag. Other buttons go straight to the base handler.
            if (e.ChangedButton == MouseButton.Left) {
                Cursor = Cursors.Arrow;
                // Undoes the CaptureMouse done in OnMouseDown.
                ReleaseMouseCapture();
                RaiseEvent(new RoutedEventArgs(IsParamCompleteEvent));
            }
            base.OnMouseUp(e);
        }
        #endregion

        #region 私有处理函数

        private void Calc() {
            long startPoint = (long)CoordinateRect.Left;
            long pointMove = 1;
            // One sample per pixel from the plot's left edge to the X of 24 kHz, plus one slot for
            // each filter's centre frequency. For example, 500 px and 3 filters give 503 points.
            int pointNum = (int)Math.Ceiling(Math.Ceiling(GetX(24000) - CoordinateRect.Left) / pointMove);

            // The extra slots let each filter's exact centre frequency appear on the curve, so a
            // peak is not missed between pixels.
            pointNum += parmam.Length;

            double[] jointFrequencies = new double[pointNum];
            double[] jointGains = new double[pointNum];
            List<FreqAndGains> allFilterPoints = new List<FreqAndGains>();
            point.Clear();
            chs.Clear();
            double[] freqs = new double[pointNum];
            // Per-pixel frequencies shared by the shelf and pass filters. Because the array has
            // pointNum entries, it runs parmam.Length pixels past the 24 kHz column.
            for (int i = 0; i < freqs.Length; i++) {
                freqs[i] = GetF(i + CoordinateRect.Left);
            }

            int j = 0;
            // The first parmam.Length slots receive the centre frequencies. allFilterPoints, point
            // and chs get one entry per non-null parameter, and they line up with parmam because
            // BuildFilterFromList leaves no nulls.
            for (; j < parmam.Length; j++) {
                if (parmam[j] != null) {
                    jointFrequencies[j] = parmam[j].freq;
                    allFilterPoints.Add(new FreqAndGains() { freqs = freqs, gains = new double[freqs.Length] });
                    point.Add(new Point[2]);
                    chs.Add(new Dictionary<float, float>());
                }
            }

            // j continues after the centre frequencies, filling the rest with per-pixel
            // frequencies clamped at the right edge of the plot.
            for (long startX = startPoint; j < pointNum; startX += pointMove, j++) {
                if (startX > CoordinateRect.Right) startX = (long)CoordinateRect.Right;
                jointFrequencies[j] = GetF(startX);
            }

            // After sorting, the centre frequencies sit in frequency order among the pixel
            // samples, so the polyline stays monotonic in X.
            Array.Sort(jointFrequencies);//升序排列

            double[] gains = new double[pointNum];
            j = 0;
            for (; j < gains.Length; j++)
                gains[j] = 0;

            j = 0;
            // Bypassed filters are skipped, so their gains arrays stay all zero.
            for (; j < parmam.Length; j++) {
                if (parmam[j] != null && !parmam[j].bypass) {//获取每个滤波器的点
                    double gain = parmam[j].bypass ? 0 : parmam[j].gain;
                    switch (parmam[j].eqType) {
                        case EQType.eq_lowshelf:
                            // Shelf, low-pass and high-pass responses are computed into the
                            // filter's own gains over the per-pixel frequencies.
                            CalcD(Filters2.FilterType.eq_lowshelf, parmam[j].q, (int)parmam[j].freq, gain, ref allFilterPoints[j].freqs, ref allFilterPoints[j].gains);
                            break;
                        case EQType.eq_highshelf:
                            CalcD(Filters2.FilterType.eq_highshelf, parmam[j].q, (int)parmam[j].freq, gain, ref allFilterPoints[j].freqs, ref allFilterPoints[j].gains);
                            break;
                        case EQType.eq_lpf:
                            CalcD(Filters2.FilterType.eq_lpf, parmam[j].q, (int)parmam[j].freq, gain, ref allFilterPoints[j].freqs, ref allFilterPoints[j].gains);
                            break;
                        case EQType.eq_hpf:
                            CalcD(Filters2.FilterType.eq_hpf, parmam[j].q, (int)parmam[j].freq, gain, ref allFilterPoints[j].freqs, ref allFilterPoints[j].gains);
                            break;
                        default:
                            // Any other type is accumulated straight into the shared gains array
                            // over jointFrequencies using the analog peaking formula.
                            CalcBiquad(parmam[j].freq, gain, parmam[j].q, jointFrequencies, ref gains);
                            break;
                    }
                }
            }

            // Converts each separate filter response into pixel points. A skipped filter's points
            // lie on the Y of 0 dB.
            for (int x = 0; x < allFilterPoints.Count; x++) {
                point[x] = new Point[pointNum];
                chs[x].Clear();
                j = 0;
                for (; j < allFilterPoints[x].freqs.Length; j++) {
                    point[x][j].X = Math.Round(GetX(allFilterPoints[x].freqs[j]), 0);
                    point[x][j].Y = GetY(allFilterPoints[x].gains[j]);
                    // Several frequencies can round to the same pixel column; the last one written
                    // wins.
                    if (!chs[x].ContainsKey((float)point[x][j].X)) {
                        chs[x].Add((float)point[x][j].X, (float)point[x][j].Y);
                    }
                    else {
                        chs[x][(float)point[x][j].X] = (float)point[x][j].Y;
                    }
                }
            }

            // Builds the final curve: the biquad sum at each joint frequency, plus every separate
            // filter's value found at the same rounded X.
            polyLinePointsHDEq = new Point[pointNum];
            j = 0;
            for (; j < gains.Length; j++) {
                polyLinePointsHDEq[j].X = Math.Round(GetX(jointFrequencies[j]), 0);
                polyLinePointsHDEq[j].Y = GetY(gains[j]);

                // Values are added in dB: each Y is turned back into dB with GetD, summed, and
                // then converted back with GetY.
                float sum = 0;
                foreach (var item in chs) {
                    if (item.ContainsKey((float)polyLinePointsHDEq[j].X)) {
                        sum += GetD(item[(float)polyLinePointsHDEq[j].X]);
                    }
                }
                // The summed biquad gain for this frequency is added last.
                sum += GetD(polyLinePointsHDEq[j].Y);
                polyLinePointsHDEq[j].Y = GetY(sum);

                // The total is clamped to the plot rectangle, so large boosts or cuts flatten at
                // the top or bottom edge.
                if (polyLinePointsHDEq[j].Y < CoordinateRect.Top) polyLinePointsHDEq[j].Y = CoordinateRect.Top;
                if (polyLinePointsHDEq[j].Y > CoordinateRect.Bottom) polyLinePointsHDEq[j].Y = CoordinateRect.Bottom;
            }
        }

        /// <summary>
        /// DSP滤波器计算
        /// </summary>
        /// <param name="_filter_type"></param>
        /// <param name="_q"></param>
        /// <param name="_freq"></param>
        /// <param name="_gain"></param>
        /// <param name="_freqs"></param>
        /// <param name="_gains"></param>
        private void CalcD(Filters2.FilterType _filter_type, double _q, int _freq, double _gain, ref double[] _freqs, ref double[] _gains) {
            // Configures a single filter description for Filters2.filters_freqz, which writes its
            // response into _gains.
            Filters2.filter_t filter = new Filters2.filter_t();
            filter.q = _q;
            filter.freq = _freq;
            // The response is evaluated for a fixed 48 kHz sample rate, and the centre frequency
            // is truncated to a whole Hz.
            filter.fs = 48000;
            filter.gain = _gain;
            filter.filter_type = _filter_type;
            // With q at or below zero nothing is computed, and the gains stay at zero, which is a
            // flat line.
            if (_q > 0) {
                Filters2.filters_freqz(ref filter, _freqs, _gains, true);
            }
        }

        /// <summary>
        /// 2阶滤波器
        /// </summary>
        /// <param name="f"></param>
        /// <param name="gainDb"></param>
        /// <param name="dBWidth"></param>
        /// <param name="jointFrequency"></param>
        /// <param name="jointGain"></param>
        private void CalcBiquad(double f, double gainDb, double dBWidth, double[] jointFrequency, ref double[] jointGain) {
            // Magnitude of the analog peaking filter H(s) = (s² + s·w0·A/Q + w0²)/(s² + s·w0/(A·Q)
            // + w0²), with dBWidth used as Q.
            double w0 = 2 * Math.PI * f;
            double w02 = w0 * w0;
            double w03 = w0 * w0 * w0;

            // A = 10^(gain/40), so A² is the linear amplitude at the centre. A gain of 0 dB gives
            // A = 1 and a flat 0 dB response.
            double PowOf10Twentieth = Math.Pow(10.0, gainDb / 40.0);
            double PowOf10TwentiethSquare = PowOf10Twentieth * PowOf10Twentieth;

            double QPowered = dBWidth * dBWidth;
            double w0PowerFourOverQPowerTwo = w02 / QPowered;
            // (A² − 1)/(A·Q) is the imaginary-part factor of numerator × conjugate(denominator).
            double GainFactor = (PowOf10TwentiethSquare - 1.0) / (PowOf10Twentieth * dBWidth);

            for (long i = 0; i < jointGain.Length; i++) {
                double w = 2 * Math.PI * jointFrequency[i];
                double w2 = w * w;
                double w3 = w * w2;

                // (w0² − w²)² is the real part common to both magnitudes.
                double deltaSquare = w02 - w2;
                deltaSquare *= deltaSquare;

                double FormulaPartTwo = w0PowerFourOverQPowerTwo * w2;
                double FormulaPartTwoOnHarmonic = deltaSquare + FormulaPartTwo;
                double FormulaPartThree = GainFactor * (w03 * w - (w0 * w3));
                // desigen1 is |N·D*| and desigen2 is |D|², so their ratio is |N|/|D| without
                // taking two square roots.
                double desigen1 = Math.Sqrt(FormulaPartTwoOnHarmonic * FormulaPartTwoOnHarmonic + FormulaPartThree * FormulaPartThree);
                double desigen2 = deltaSquare + FormulaPartTwo / PowOf10TwentiethSquare;
                // Added in dB so that several peaking filters stack. At w = w0 the ratio is A²,
                // which gives exactly gainDb; for example, gainDb 6 adds 6 dB at f.
                jointGain[i] += 20.0 * Math.Log10(desigen1 / desigen2);
            }
        }
        #endregion

        /// <summary>
        /// Only records that the size changed; the redraw that follows recomputes the curve for the
        /// new CoordinateRect.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            isSizeChanged = true;
        }

    }
}
