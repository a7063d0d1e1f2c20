/*
 * Draws the combined frequency response of the EQ sections held in a PoEEQ model and lets the user
 * drag section points to change gain, and frequency when allowed. Each model change is serialized
 * into a "freq&gain&q&bypass&type&canChangeGain" string per section, joined by ';'.
 * PermuteShowLines parses that string into the biquadParam array and requests a redraw. OnRender
 * then calls DrawCurve, which runs GetShowLines to sum every section's dB response per pixel
 * column, and DrawEQPoint, which stores each point's hit rectangle. The mouse handlers use those
 * rectangles to pick CurrentMoveParam, write dragged values back into EQModel.EQSections by index,
 * and raise IsParamChanged.
 */
using DSP.Common;
using DSP.Theme.Controls;
using DSP.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;
using DSP.Config;
using System.Timers;

namespace DSP.View.UserControls
{
    /// <summary>
    /// POEEQDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class POEEQDiagram : EQBase
    {
        #region 全局变量
        /// <summary>
        /// Default model created with the control; the constructor parses its sections directly,
        /// without going through the EQModel setter.
        /// </summary>
        private PoEEQ eqModel = new PoEEQ();
        /// <summary>
        /// Assigning a model reparses its sections at once and subscribes to its PropertyChanged,
        /// so any later change to the model reparses and redraws.
        /// </summary>
        public PoEEQ EQModel
        {
            get { return eqModel; }
            set
            {
                eqModel = value;
                UpdateEQs();
                // Removing the handler before adding it keeps one subscription when the same model
                // instance is assigned again.
                EQModel.PropertyChanged -= EQModel_PropertyChanged;
                EQModel.PropertyChanged += EQModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Alpha values for the fill under the curve: 50 normally and 20 when IsFlat is set, copied
        /// into imgColorBrightness on each render.
        /// </summary>
        private const byte shadowValue = 50;
        private const byte shadowValue0 = 20;
        /// <summary>
        /// Both are recomputed at the start of every OnRender; imgColorBrightness is the fill alpha
        /// and shadowBrightValue is the curve stroke alpha.
        /// </summary>
        private byte imgColorBrightness;
        private byte shadowBrightValue;
        /// <summary>
        /// True only while PermuteShowLines is rebuilding biquadParam, so other code can tell that
        /// a parse is in progress.
        /// </summary>
        public  bool IsFilterChanging = false;
        #endregion

        /// <summary>
        /// Pixel points of the summed response curve, rebuilt by GetShowLines before each draw; it
        /// starts with two points so First() has an element.
        /// </summary>
        private Point[] line = new Point[2];
        /// <summary>
        /// One map per section from a rounded x pixel to that section's y pixel, used to add shelf
        /// and pass responses to the summed curve at matching columns.
        /// </summary>
        private List<Dictionary<float, float>> oriLines = new List<Dictionary<float, float>>();
        /// <summary>
        /// Per-section pixel points, one array per non-null section, refilled by GetShowLines.
        /// </summary>
        private List<Point[]> oriEQLines = new List<Point[]>();

        #region EQ Section

        /// <summary>
        /// Parsed section parameters, in the same order as EQModel.EQSections; each entry's index
        /// is its position, which the drag code uses to write back into the model.
        /// </summary>
        private BiquadParam[] biquadParam;
        private string eqContent = "";

        private Point mouseDownPoint;
        /// <summary>
        /// Section selected by the last mouse press; it stays set after mouse up, so its point is
        /// still drawn enlarged.
        /// </summary>
        public BiquadParam CurrentMoveParam;
        private QParam currentSlideParam;

        /// <summary>
        /// Milliseconds from ConfigBase.StopwatchTimer at the last drag update, used to throttle
        /// drag handling to one step per 100 ms.
        /// </summary>
        private long ticksNow = 0;

        #endregion
        #region 一些控制

        private bool needReloadLocation = false;  // 是否需要重新计算图像的坐标轴定位
        #endregion

        #region EQ 属性
        /// <summary>
        /// A change only schedules a redraw; the drawing code reads EQModel.BypassAll rather than
        /// this property.
        /// </summary>
        public bool Bypass
        {
            get { return (bool)GetValue(BypassProperty); }
            set { SetValue(BypassProperty, value); }
        }
        /// <summary>
        /// DP properties
        /// </summary>
        public static readonly DependencyProperty BypassProperty =
            DependencyProperty.Register("Bypass", typeof(bool), typeof(POEEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LayerBypass));

        /// <summary>
        /// Shared change callback: queues InvalidateVisual at Background priority so the redraw
        /// runs after pending higher-priority work.
        /// </summary>
        private static void LayerBypass(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            POEEQDiagram eqBase = d as POEEQDiagram;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(new Action(() => { eqBase.InvalidateVisual(); }), DispatcherPriority.Background);
            }
        }

        #endregion

        #region Gain 属性

        /// <summary>
        /// Fill brushes for the point rings, indexed by section position; DrawEQPoint indexes it
        /// for every non-null section, so it needs at least as many brushes as there are sections.
        /// </summary>
        public List<System.Windows.Media.Brush> GainPointColor
        {
            get { return (List<System.Windows.Media.Brush>)GetValue(GainPointColorProperty); }
            set { SetValue(GainPointColorProperty, value); }
        }

        public static readonly DependencyProperty GainPointColorProperty =
            DependencyProperty.Register("GainPointColor", typeof(List<System.Windows.Media.Brush>), typeof(POEEQDiagram), new PropertyMetadata(new List<System.Windows.Media.Brush>()));

        #endregion
        #region Q属性
        /// <summary>
        /// When true, the third field of each section is taken as a bandwidth value and converted
        /// to Q during parsing; when false it is used as Q unchanged.
        /// </summary>
        public bool IsDBWidth
        {
            get { return (bool)GetValue(IsDBWidthProperty); }
            set { SetValue(IsDBWidthProperty, value); }
        }

        /// <summary>
        /// DP properties
        /// </summary>
        public static readonly DependencyProperty IsDBWidthProperty =
            DependencyProperty.Register("IsDBWidth", typeof(bool), typeof(POEEQDiagram), new PropertyMetadata(false));

        /// <summary>
        /// Points are drawn, and so can be hit and dragged, only when both this and CanChangeValue
        /// are true.
        /// </summary>
        public bool CanChangeGain
        {
            get { return (bool)GetValue(CanChangeGainProperty); }
            set { SetValue(CanChangeGainProperty, value); }
        }

        public static readonly DependencyProperty CanChangeGainProperty =
            DependencyProperty.Register("CanChangeGain", typeof(bool), typeof(POEEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LayerCanChangeGainChanged));

        private static void LayerCanChangeGainChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            POEEQDiagram eqBase = d as POEEQDiagram;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(new Action(() => { eqBase.InvalidateVisual(); }), DispatcherPriority.Background);
            }

        }

        //=====================================================================Q

        public bool CanChangeQ
        {
            get { return (bool)GetValue(CanChangeQProperty); }
            set { SetValue(CanChangeQProperty, value); }
        }

        /// <summary>
        /// Changing this only schedules a redraw through its callback.
        /// </summary>
        public static readonly DependencyProperty CanChangeQProperty =
            DependencyProperty.Register("CanChangeQ", typeof(bool), typeof(POEEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LayerCanChangeQChanged));

        private static void LayerCanChangeQChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            POEEQDiagram eqBase = d as POEEQDiagram;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(new Action(() => { eqBase.InvalidateVisual(); }), DispatcherPriority.Background);
            }
        }

        //================================================================Freq

        public bool CanChangeFreq
        {
            // When false, dragging changes only gain; when true, the x position also sets the
            // section's frequency.
            get { return (bool)GetValue(CanChangeFreqProperty); }
            set { SetValue(CanChangeFreqProperty, value); }
        }

        public static readonly DependencyProperty CanChangeFreqProperty =
            DependencyProperty.Register("CanChangeFreq", typeof(bool), typeof(POEEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LayerCanChangeFreqChanged));

        private static void LayerCanChangeFreqChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            POEEQDiagram eqBase = d as POEEQDiagram;
            if (eqBase != null)
            {
                eqBase.Dispatcher.BeginInvoke(new Action(() => { eqBase.InvalidateVisual(); }), DispatcherPriority.Background);
            }
        }

        /*================================================================*/

        /// <summary>
        /// 有几段EQ
        /// </summary>
        public int FilterNum
        {
            get { return (int)GetValue(FilterNumProperty); }
            set { SetValue(FilterNumProperty, value); }
        }
        /// <summary>
        /// DP properties
        /// </summary>
        public static readonly DependencyProperty FilterNumProperty =
            DependencyProperty.Register("FilterNum", typeof(int), typeof(POEEQDiagram), new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LayerFilterNumChanged));

        /// <summary>
        /// Empty callback, so setting FilterNum triggers neither a reparse nor a redraw.
        /// </summary>
        private static void LayerFilterNumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// EQ Changed
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent = EventManager.RegisterRoutedEvent("IsParamChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(POEEQDiagram));
        // 提供CLR 包装
        public event RoutedEventHandler IsParamChanged
        {
            add { AddHandler(IsParamChangeEvent, value); }
            remove { RemoveHandler(IsParamChangeEvent, value); }
        }
        #endregion

        #region ConstructFunctions

        /// <summary>
        /// Builds the same serialized string as UpdateEQs from the default model and parses it, so
        /// the first render already has biquadParam filled.
        /// </summary>
        public POEEQDiagram()
        {
            InitializeComponent();

            // Temporary array; PermuteShowLines replaces it with one sized to the number of
            // sections.
            biquadParam = new BiquadParam[2];


            StringBuilder sb = new StringBuilder();

            foreach (var eqsection in EQModel.EQSections)
            {
                sb.Append(eqsection.Freq.ToString());
                sb.Append("&");
                sb.Append(eqsection.Gain.ToString());
                sb.Append("&");
                sb.Append(eqsection.Q.ToString());
                sb.Append("&");
                sb.Append(eqsection.Bypass ? "1" : "0");
                sb.Append("&");
                sb.Append(((short)eqsection.EQType).ToString());
                sb.Append("&");
                // A bool appends as "True" or "False", which bool.Parse reads back in
                // PermuteShowLines.
                sb.Append(eqsection.CanChangeGain);
                sb.Append(";");
            }

            // Drops the trailing ';' so Split does not produce an empty last entry.
            sb.Remove(sb.Length - 1, 1);
            PermuteShowLines(sb.ToString());
        }
        #endregion

        private void EQModel_PropertyChanged(object c, PropertyChangedEventArgs d)
        {
            UpdateEQs();
        }

        /// <summary>
        /// Rebuilds the serialized string from the current model and reparses it; called from the
        /// EQModel setter and on every model PropertyChanged.
        /// </summary>
        private void UpdateEQs()
        {
            StringBuilder sb = new StringBuilder();

            int i = 0;
            foreach (var eqsection in EQModel.EQSections)
            {
                sb.Append(eqsection.Freq.ToString());
                sb.Append("&");
                sb.Append(eqsection.Gain.ToString());
                sb.Append("&");
                sb.Append(eqsection.Q.ToString());
                sb.Append("&");
                sb.Append(eqsection.Bypass ? "1" : "0");
                sb.Append("&");
                sb.Append(((short)eqsection.EQType).ToString());
                sb.Append("&");
                sb.Append(eqsection.CanChangeGain);
                sb.Append(";");
                i++;
            }
            // With no sections the builder is empty and nothing is removed; parsing the empty
            // string still yields one entry.
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            PermuteShowLines(sb.ToString());
        }

        /// <summary>
        /// Replaces biquadParam with one BiquadParam per ';'-separated entry and requests a redraw.
        /// Example: "1000&amp;6&amp;1.41&amp;0&amp;3&amp;True" gives freq 1000, gain 6, q 1.41,
        /// bypass false, eqType (EQType)3 and canChangeGain true.
        /// </summary>
        private void PermuteShowLines(string content)
        {
            IsFilterChanging = true;
            string value = content;
            #region 隔离每个滤波器的值
            // An empty content string splits into one empty entry, so biquadParam then holds one
            // BiquadParam with none of its fields set here.
            string[] sArray = value.Split(new char[1] { ';' });
            biquadParam = new BiquadParam[sArray.Length];
            for (int i = 0; i < sArray.Length && i < biquadParam.Length; ++i)
            {
                string[] temp = sArray[i].Split(new char[1] { '&' });
                biquadParam[i] = new BiquadParam();
                // Entries without exactly six fields stay freshly constructed BiquadParam objects,
                // keeping their positions so later indices still line up with the model.
                if (temp.Length == 6)  // freq&gain&q&bypass&eqType&canChangeGain
                {
                    biquadParam[i].freq = Convert.ToDouble(temp[0]);
                    biquadParam[i].gain = Convert.ToDouble(temp[1]);
                    biquadParam[i].index = i;
                    biquadParam[i].qParam[0].index = i;
                    biquadParam[i].qParam[1].index = i;
                    // Any nonzero integer means bypassed.
                    biquadParam[i].bypass = (int.Parse(temp[3]) == 0 ? false : true) ? true : false;
                    var q = Convert.ToDouble(temp[2]);
                    biquadParam[i].eqType = (EQType)int.Parse(temp[4]);
                    biquadParam[i].canChangeGain = bool.Parse(temp[5]);
                    // With a bandwidth value of 100, N = 1 octave, so Q = sqrt(2) / (2 - 1) ≈
                    // 1.414; a value of 0 makes the denominator 0 and Q becomes positive infinity.
                    if (IsDBWidth)
                        // 根据Wikipedia， Q = F0 / BW, F0^2 = F1 * F2,   将DB还原为Q
                        biquadParam[i].q = Math.Sqrt(Math.Pow(2, q / 100)) / (Math.Pow(2, q / 100) - 1);
                    else
                        biquadParam[i].q = q;
                }
            }
            #endregion

            eqContent = content;
            IsFilterChanging = false;

            // Drawing is deferred to OnRender, which recomputes the curve from the new
            // biquadParam.
            this.InvalidateVisual();
        }

        /// <summary>
        /// Draws a fully transparent rectangle over CoordinateRect so the whole chart area takes
        /// mouse hits, then the curve, then the draggable points.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // 底部的平滑阴影
            imgColorBrightness = (byte)(IsFlat ? shadowValue0 : shadowValue);
            
            // When every section is bypassed the curve stroke is fully opaque (90 when flat);
            // otherwise it uses alpha 180 (60 when flat).
            if (EQModel.BypassAll)
            {
                shadowBrightValue = (byte)(IsFlat ? 90 : 255);
            }
            else
            {
                shadowBrightValue = (byte)(IsFlat ? 60 : 180);
            }
            // 透明背景
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)),
                                        new Pen(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), 1), CoordinateRect);


            // 滤波器曲线的后面 + 曲线及其颜色显示
            DrawCurve(drawingContext);

            // Mark了EQ参数的各点
            if (CanChangeValue && CanChangeGain)
                DrawEQPoint(drawingContext);
        }

        #region 滤波器与表格

        /// <summary>
        /// Recomputes the curve points through GetShowLines and draws them as one closed, filled
        /// figure whose bottom edge runs along the chart bottom.
        /// </summary>
        public void DrawCurve(DrawingContext g)
        {
            Rect rect = CoordinateRect;
            GetShowLines();

            #region 绘线
            StreamGeometry geo = new StreamGeometry();
            using (StreamGeometryContext ctx = geo.Open())
            {
                // Closed and filled figure, so the region between the curve and the chart bottom
                // can be filled.
                ctx.BeginFigure(line.First(), true, true);

                // 绘制滤波后的曲线
                ctx.PolyLineTo(line.ToList(), true, true);

                // Right edge of the fill is at the x position of 24000 Hz, the same limit
                // GetShowLines uses for the number of columns.
                double rr = GetX(24000);

                // 右边缘，右上角至右下角
                ctx.LineTo(new Point(rr, rect.Bottom), false, true);

                // 底边
                ctx.LineTo(new Point(rect.Left, rect.Bottom), false, true);

                // 左边缘下至上
                ctx.LineTo(line.First(), false, true);

                // 曲线下方的填充色与曲线颜色
                SolidColorBrush background = new SolidColorBrush(Color.FromArgb(imgColorBrightness, 52, 204, 226));
                SolidColorBrush inColor = new SolidColorBrush(Color.FromArgb(shadowBrightValue, 52, 204, 226));

                // The fill is tinted only when every section is bypassed; otherwise it is replaced
                // by a fully transparent brush and only the curve stroke shows.
                if (!EQModel.BypassAll)
                    background = new SolidColorBrush(Color.FromArgb(0, 91, 91, 91));
                
                // The edge segments were added with isStroked false, so the pen outlines only the
                // response curve, not the sides and bottom.
                g.DrawGeometry(background, new Pen(inColor, 1.5), geo);
            }
            #endregion
        }
        #endregion
        #region EQ Section 各段的内容和计算

        /// <summary>
        /// 绘制EQ框中的各点及其序号。
        /// </summary>
        /// <param name="g"></param>
        private void DrawEQPoint(DrawingContext g)
        {

            int index = 0;
            #region 绘制 EQ 框的点
            // index counts every non-null section, including those not drawn, so it stays equal to
            // the section's position in GainPointColor.
            foreach (var item in biquadParam)
            {
                int Radius = 10;    // 点的半径
                int Radius2 = 8;
                SolidColorBrush white = Brushes.White;

  
                    if (item != null)
                    {
                        if (item.canChangeGain)
                        {
                            // 当前修改的点画大一些
                            if (CurrentMoveParam != null && item.index == CurrentMoveParam.index)
                            {
                                Radius = 14;
                                Radius2 = 12;
                            }

                            Point point = new Point(GetX(item.freq), GetY(item.gain));
                            // Two concentric circles under the EvenOdd fill rule draw as a ring 2
                            // px wide, 10/8 normally and 14/12 for the selected section.
                            EllipseGeometry ellipseMax = new EllipseGeometry(point, Radius, Radius);
                            EllipseGeometry ellipse = new EllipseGeometry(point, Radius2, Radius2);


                            GeometryGroup combined = new GeometryGroup();
                            combined.FillRule = FillRule.EvenOdd;
                            combined.Children.Add(ellipseMax);
                            combined.Children.Add(ellipse);

                            // The pen is fully transparent, so only the ring fill from
                            // GainPointColor is visible.
                            g.DrawGeometry(GainPointColor[index], new Pen(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), 1), combined);

                            // 绘制EQ段序号
                            int ad = item.index > 9 ? 5 : 3;
                            // The label is shifted left 3 px for one digit and 5 px for two digits
                            // so the number sits roughly centred in the ring.
                            g.DrawText(new FormattedText(item.index.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                new Typeface("宋体"), 10, white), new Point(point.X - ad, point.Y - 6));


                            #endregion

                            // Hit square around the outer circle; OnMouseDown and OnMouseMove test
                            // the mouse against this, so only points drawn here get an updated hit
                            // area.
                            item.rectPoint = new Rect(point.X - Radius, point.Y - Radius, Radius * 2, Radius * 2);
                        }
                        index++;
                    }
            }

        }
        #endregion

        #region 鼠标事件
        /// <summary>
        /// Selects the first section whose hit square contains the press, shows only that section
        /// in the model, and captures the mouse so dragging continues outside the control.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            mouseDownPoint.X = e.GetPosition(this).X;
            mouseDownPoint.Y = e.GetPosition(this).Y;

            if (CurrentMoveParam != null)
            {
                // Locks the previously selected section, the same object OnMouseMove locks while
                // applying a drag step.
                lock (CurrentMoveParam)
                {
                    CurrentMoveParam = biquadParam.FirstOrDefault(y => y != null && y.rectPoint.Contains(mouseDownPoint));
                }
            }
            else
                CurrentMoveParam = biquadParam.FirstOrDefault(y => y != null && y.rectPoint.Contains(mouseDownPoint));
            
            // A press away from every point hides all sections and clears the selection.
            if (CurrentMoveParam == null)
            {
                foreach (var item in EQModel.EQSections)
                {
                    item.CurrentVisible = Visibility.Hidden;
                }
            }
            else
            {
                // Walks biquadParam and EQSections in step, relying on both having the same order
                // and length.
                int i = 0;
                foreach (BiquadParam item in biquadParam)
                {
                    if (item.Equals(CurrentMoveParam))
                    {
                        item.qParam[0].isShow = true;
                        EQModel.EQSections[i].CurrentVisible = Visibility.Visible;
                    }
                    else
                    {
                        item.qParam[0].isShow = false;
                        EQModel.EQSections[i].CurrentVisible = Visibility.Hidden;
                    }
                    i++;
                }

                e.Handled = true;
                // Capture is released in OnMouseUp when the left button goes up.
                this.CaptureMouse();
            }

            this.InvalidateVisual();
        }

        /// <summary>
        /// Handles dragging and hover cursors; does nothing when IsFlat is set.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsFlat) return;

            // All work is queued to the dispatcher, and any exception raised inside is caught and
            // dropped.
            this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                Point mouseOnPoint = e.GetPosition(this);

                                BiquadParam tempParam = biquadParam.FirstOrDefault(y => y != null && y.rectPoint.Contains(mouseOnPoint));

                                if (e.LeftButton == MouseButtonState.Pressed)
                                {
                                    // Masking with long.MaxValue clears the sign bit. Example:
                                    // last step at 1250 ms and now 1320 ms gives 70, so the move
                                    // is skipped; at 1360 ms it gives 110, so the step runs and
                                    // ticksNow becomes 1360.
                                    long plus = (ConfigBase.StopwatchTimer.ElapsedMilliseconds & long.MaxValue) - (ticksNow & long.MaxValue);
                                    if (plus < 100)
                                        return;

                                    ticksNow = ConfigBase.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;
                                    // 当点着一个EQ段的端点时...
                                    Point pointMoved = e.GetPosition(this);

                                    // Clamps the drag between the x positions of 0 Hz and 20000
                                    // Hz, rounding the right limit up.
                                    double mmm = GetX(20000);
                                    double mmml = GetX(0);

                                    if (pointMoved.X > mmm)
                                    {
                                        pointMoved.X = Math.Ceiling(mmm);
                                    }
                                    else if (pointMoved.X < mmml)
                                    {
                                        pointMoved.X = mmml;
                                    }
                                    // The parameter update is queued as a second dispatcher step,
                                    // after the throttle and clamp have run.
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // ... 进行更改滤波器参数的计算 ...
                                            if (CurrentMoveParam != null)
                                            {
                                                lock (CurrentMoveParam)
                                                {
                                                    DispatcherHelper.DoEvents();

                                                    // 调节滤波器的参数就需要修改鼠标样式了。
                                                    if (CanChangeFreq && CanChangeGain)
                                                    {
                                                        // SizeAll when both frequency and gain can change;
                                                        // SizeNS when frequency is locked but this section's
                                                        // gain is editable.
                                                        this.Cursor = Cursors.SizeAll;
                                                    }
                                                    else if (!CanChangeFreq && CurrentMoveParam.canChangeGain)
                                                    {
                                                        this.Cursor = Cursors.SizeNS;
                                                    }
                                                    // 计算数值
                                                    CurrentMoveParam.gain = GetD(pointMoved.Y);
                                                    // Gain is always taken from the y position and
                                                    // written to the model section with the same index.
                                                    this.EQModel.EQSections[CurrentMoveParam.index].Gain = (float)(CurrentMoveParam.gain);
                                                    if (CanChangeFreq)
                                                    {
                                                        // The x position is converted to a frequency and
                                                        // written to the model only when frequency changes
                                                        // are allowed.
                                                        CurrentMoveParam.freq = GetF(pointMoved.X);
                                                        EQModel.EQSections[CurrentMoveParam.index].Freq = CurrentMoveParam.freq;
                                                    }
                                                    // A dragged section is drawn as active; only the
                                                    // local copy changes here, not the model's Bypass.
                                                    CurrentMoveParam.bypass = false;

                                                    // Raised once per throttled drag step, after the
                                                    // model has been updated.
                                                    this.RaiseEvent(new RoutedEventArgs(IsParamChangeEvent));
                                                    this.InvalidateVisual();
                                                }
                                            }
                                            else if (currentSlideParam != null)
                                            {
                                                // 调节滤波器的参数就需要修改鼠标样式了。
                                                this.Cursor = Cursors.SizeWE;
                                            }
                                        }));
                                }
                                else if (tempParam != null)
                                {
                                    // Hovering over a point without a button pressed sets the
                                    // cursor from the same permissions used while dragging.
                                    if (CanChangeGain && !CanChangeFreq)
                                        this.Cursor = Cursors.SizeNS;
                                    else if (CanChangeGain && CanChangeFreq)
                                        this.Cursor = Cursors.SizeAll;
                                }
                                else
                                {
                                    this.Cursor = Cursors.Arrow;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }));
        }

        /// <summary>
        /// Maps a value in [0.02, 50] linearly onto pixel rows 150 down to 15. Example: 25.01 gives
        /// 150 - 135 × 24.99 / 49.98 = 82.5.
        /// </summary>
        private double CheckRect(double y)
        {
            int Height = 150;
            int ChartBorderTop = 15;
            return Height - ((Height - ChartBorderTop) * (y - 0.02)) / (50.0 - 0.02);
        }

        /// <summary>
        /// Ends a left-button drag by restoring the arrow cursor and releasing capture;
        /// CurrentMoveParam stays set.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.Cursor = Cursors.Arrow;
                base.ReleaseMouseCapture();
            }

            base.OnMouseUp(e);
        }
        #endregion

        #region 坐标转换
        /// <summary>
        ///     按像素逐点计算各频率上的滤波器响应，叠加后得到最终绘制的曲线。
        /// </summary>
        private void GetShowLines()
        {
            long drawFreq = 1;
            // One column per pixel from the left edge to the x of 24000 Hz, plus one slot per
            // section. Example: Left 40 and GetX(24000) 640.3 give ceil(600.3) = 601, and two
            // sections make 603.
            int arraysize = (int)Math.Ceiling(Math.Ceiling(GetX(24000) - CoordinateRect.Left) / drawFreq);
            arraysize += biquadParam.Length;

            double[] freq = new double[arraysize];
            List<FreqAndGains> list = new List<FreqAndGains>();
            oriEQLines.Clear();
            oriLines.Clear();
            // Frequencies at each pixel column starting at the left edge, used as the evaluation
            // grid for shelf and pass filters.
            double[] r0 = new double[arraysize];
            for (int i = 0; i < r0.Length; ++i)
            {
                r0[i] = GetF(i + CoordinateRect.Left);
            }
            // The first slots of freq hold each section's centre frequency, so the summed curve
            // includes a point exactly at every centre.
            for (int i = 0; i < biquadParam.Length; ++i)
            {
                if (biquadParam[i] != null)
                {
                    freq[i] = biquadParam[i].freq;
                    // Every list entry shares the same r0 array as its frequency grid; only the
                    // gains array is separate.
                    list.Add(new FreqAndGains { freqs = r0, gains = new double[r0.Length] });
                    oriEQLines.Add(new Point[2]);
                    oriLines.Add(new Dictionary<float, float>());
                }
            }
            long lastRec = (long)(CoordinateRect.Left);
            // The remaining slots take the frequency at each pixel, clamped to the right edge of
            // the chart.
            for (int i = biquadParam.Length; i < arraysize; lastRec += drawFreq, ++i)
            {
                if (lastRec > CoordinateRect.Right) lastRec = (long)(CoordinateRect.Right);
                freq[i] = GetF(lastRec);
            }
            // Sorting places the centre frequencies among the pixel frequencies so the polyline
            // runs left to right.
            Array.Sort<double>(freq);

            double[] r = new double[arraysize];
            for (int i = 0; i < r.Length; ++i)
            {
                r[i] = 0;
            }
            // Bypassed sections are skipped, so their list entries keep all-zero gains.
            for (int i = 0; i < biquadParam.Length; ++i)
            {
                if (biquadParam[i] != null && !biquadParam[i].bypass)
                {
                    double tempGain = biquadParam[i].bypass ? 0 : biquadParam[i].gain;
                    switch (biquadParam[i].eqType)
                    {
                        case EQType.eq_lowshelf:  //"Lowshelf":
                            Permute_eq_lowshelf(Filters2.FilterType.eq_lowshelf, biquadParam[i].q, (int)biquadParam[i].freq, tempGain, ref list[i].freqs, ref list[i].gains);
                            break;
                        case EQType.eq_highshelf://"Highshelf":
                            Permute_eq_lowshelf(Filters2.FilterType.eq_highshelf, biquadParam[i].q, (int)biquadParam[i].freq, tempGain, ref list[i].freqs, ref list[i].gains);
                            break;
                        case EQType.eq_lpf://"Lowpass":
                            Permute_eq_lowshelf(Filters2.FilterType.eq_lpf, biquadParam[i].q, (int)biquadParam[i].freq, tempGain, ref list[i].freqs, ref list[i].gains);
                            break;
                        case EQType.eq_hpf://"Highpass":
                            Permute_eq_lowshelf(Filters2.FilterType.eq_hpf, biquadParam[i].q, (int)biquadParam[i].freq, tempGain, ref list[i].freqs, ref list[i].gains);
                            break;
                        case EQType.eq_peaking://"Peak&Dip":
                        case EQType.eq_aspeaking:
                        default:
                            // Peaking sections, and any unlisted type, add their dB response
                            // straight into r on the sorted freq grid; the other types fill their
                            // own list entry.
                            Permute_eq_peaking(biquadParam[i].freq, tempGain, biquadParam[i].q,
                                               freq, ref r);
                            break;
                    }
                }
            }
            // Converts each section's grid response to pixels and keys it by rounded x, so it can
            // be matched to the summed curve column by column.
            for (int j = 0; j < list.Count; ++j)
            {
                oriEQLines[j] = new Point[arraysize];
                oriLines[j].Clear();
                for (int i = 0; i < list[j].freqs.Length; ++i)
                {
                    oriEQLines[j][i].X = Math.Round(GetX(list[j].freqs[i]), 0);
                    oriEQLines[j][i].Y = GetY(list[j].gains[i]);

                    // When two grid points round to the same x, the later point's y overwrites the
                    // earlier one.
                    if (!oriLines[j].ContainsKey((float)oriEQLines[j][i].X))
                        oriLines[j].Add((float)oriEQLines[j][i].X, (float)oriEQLines[j][i].Y);
                    else
                        oriLines[j][(float)oriEQLines[j][i].X] = (float)oriEQLines[j][i].Y;
                }
            }
            // Each summed point starts from the peaking total in r, adds every section response
            // stored at the same rounded x, and converts back to a pixel y. Example: +3 dB from
            // peaking plus +2 dB from a low shelf at that column plots +5 dB.
            line = new Point[arraysize];
            for (int i = 0; i < r.Length; ++i)
            {
                line[i].X = Math.Round(GetX(freq[i]), 0);
                line[i].Y = GetY(r[i]);
                float add = 0;

                foreach (var item in oriLines)
                {
                    if (item.ContainsKey((float)line[i].X))
                    {
                        // Sections with no entry at this x add nothing to this point.
                        add += GetD(item[(float)line[i].X]);
                    }
                }

                add += GetD(line[i].Y);
                line[i].Y = GetY(add);

                // Keeps the curve inside the chart vertically, so large boosts or cuts draw flat
                // along the top or bottom edge.
                if (line[i].Y < CoordinateRect.Top)
                    line[i].Y = CoordinateRect.Top;
                if (line[i].Y > CoordinateRect.Bottom)
                    line[i].Y = CoordinateRect.Bottom;
            }
        }

        #region Filter
        /// <summary>
        /// Used for low shelf, high shelf, low pass and high pass: fills g with the response of
        /// filterType on grid f through Filters2.filters_freqz at a 48000 Hz sample rate; the
        /// caller truncates freq to an int.
        /// </summary>
        private void Permute_eq_lowshelf(Filters2.FilterType filterType, double q, int freq, double gain, ref double[] f, ref double[] g)
        {
            Filters2.filter_t filter = new Filters2.filter_t();
            filter.q = q;
            filter.freq = freq;
            filter.fs = 48000;
            filter.gain = gain;
            filter.filter_type = filterType;
            Filters2.filters_freqz(ref filter, f, g, true);
        }

        /// <summary>
        /// Adds the dB magnitude of an analog peaking filter, H(s) = (s² + s·w0·A/Q + w0²) / (s² +
        /// s·w0/(A·Q) + w0²), at each frequency in p into q; the value passed as bandWidth is the
        /// section's q.
        /// </summary>
        private void Permute_eq_peaking(double freq, double gain, double bandWidth,
                                    double[] p, ref double[] q)
        {
            double Angle2;
            Angle2 = 2 * Math.PI * freq;
            double Angle2Squared = Angle2 * Angle2;
            double Angle3 = Angle2 * Angle2Squared;

            // A = 10^(gain/40), so 20·log10(A²) equals the gain in dB at the centre frequency.
            double A = Math.Pow(10, gain / 40);
            double ASquared = A * A;
            double BW2 = bandWidth * bandWidth;

            double a1bw2 = Angle2Squared / BW2;
            double b1 = (ASquared - 1) / (A * bandWidth);

            for (long fs = 0; fs < p.Length; ++fs)
            {
                double W = p[fs];
                double W2 = 2 * Math.PI * W;
                double WSquared = W2 * W2;
                double WCube = W2 * WSquared;
                double angle2WSquared = Angle2Squared - WSquared;
                angle2WSquared *= angle2WSquared;
                double angle2WSquared_WSquaredb1 = WSquared * a1bw2;
                // real_b and imag_b are the numerator times the conjugate of the denominator;
                // divideDenom is the squared magnitude of the denominator, so the ratio equals
                // |H|.
                double real_b = angle2WSquared + angle2WSquared_WSquaredb1;
                double imag_b = b1 * (Angle3 * W2 - Angle2 * WCube);
                double divideDenom = angle2WSquared + angle2WSquared_WSquaredb1 / ASquared;
                // Accumulates into q. At W = freq, imag_b is 0 and the ratio is A², so a 6 dB
                // section adds exactly 6 dB there; at W = 0 the ratio is 1 and it adds 0 dB.
                q[fs] = q[fs] + 20 * Math.Log10(Math.Sqrt(real_b * real_b + imag_b * imag_b) / divideDenom);
            }
        }
        #endregion

        #endregion




        /// <summary>
        /// Marks after a resize that the axis layout must be recomputed; no redraw is started here.
        /// </summary>
        private void WschartMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            needReloadLocation = true;
        }

    }
}
