/*
 * Draws an output equalizer's combined frequency-response curve inside the base class's
 * CoordinateRect and lets the user drag each section's control point to change its gain and, when
 * allowed, its frequency. Whenever the bound OutEQ model changes, its sections are serialized into
 * a "freq&gain&q&bypass&type;" string and parsed back into the BiquadParam array that rendering
 * and mouse handling share. Each render recomputes the curve: shelf and pass sections and the
 * crossover filters are evaluated with Filters2.filters_freqz at 48 kHz, every other section type
 * with an analytic formula, and all responses are added in dB per pixel column. Drawing a control
 * point stores its hit rectangle, which mouse-down then uses to pick the section to drag; each
 * drag step writes back to the model and raises IsParamChanged.
 */
#region Using Directives

using DSP.Common;

using DSP.Config;

using DSP.Models;

using DSP.Theme.Controls;

using Microsoft.Win32;
using System;

using System.Collections.Generic;

using System.ComponentModel;


using System.Globalization;


using System.Linq;

using System.Text;

using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

using System.Windows.Media;


using System.Windows.Threading;
#endregion



namespace DSP.View.UserControls
{
    /// <summary>
    /// OutPEQDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class OutPEQDiagram : EQBase
    {

        /// <summary>
        /// Changing Bypass schedules a redraw at Background dispatcher priority through
        /// OnIsEQParamChange.
        /// </summary>
        public static readonly DependencyProperty BypassProperty = DependencyProperty.Register("Bypass",
            typeof(bool),
            typeof(OutPEQDiagram),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsEQParamChange));

        /// <summary>
        /// Together with CanChangeValue, this decides whether control points are drawn at all, and
        /// so whether they get hit rectangles that can be grabbed.
        /// </summary>
        public static readonly DependencyProperty CanChangeGainProperty = DependencyProperty.Register("CanChangeGain",
            typeof(bool),
            typeof(OutPEQDiagram),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCanChangeGainChanged));

        public static readonly DependencyProperty CanChangeQProperty = DependencyProperty.Register("CanChangeQ",
            typeof(bool),
            typeof(OutPEQDiagram),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCanChangeQChanged));
        /// <summary>
        /// When false, dragging changes only gain; the horizontal pointer position is ignored.
        /// </summary>
        public static readonly DependencyProperty CanChangeFreqProperty = DependencyProperty.Register("CanChangeFreq",
            typeof(bool),
            typeof(OutPEQDiagram),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCanChangeFreqChanged));
        /// <summary>
        /// One brush per drawn control point, taken in the order non-null filters appear in
        /// _filters, so the list needs at least that many entries.
        /// </summary>
        public static readonly DependencyProperty GainPointColorProperty = DependencyProperty.Register("GainPointColor",
            typeof(List<Brush>),
            typeof(OutPEQDiagram),
            new PropertyMetadata(new List<Brush>()));

        /// <summary>
        /// The change callback for FilterNum is empty, so setting it causes no rebuild or redraw.
        /// </summary>
        public static readonly DependencyProperty FilterNumProperty = DependencyProperty.Register("FilterNum",
            typeof(int),
            typeof(OutPEQDiagram),
            new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFilterNumChanged));

        /// <summary>
        /// When true, each section's Q field is read as a bandwidth and converted in
        /// MakeBetahiqSeq; with no change callback it only takes effect on the next model change.
        /// </summary>
        public static readonly DependencyProperty IsDBWidthProperty = DependencyProperty.Register("IsDBWidth",
            typeof(bool),
            typeof(OutPEQDiagram),
            new PropertyMetadata(false));

        /// <summary>
        /// Bubbling event raised once per accepted drag step, after the filter and its model
        /// section have been updated.
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent = EventManager.RegisterRoutedEvent("IsParamChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(OutPEQDiagram));
        public event RoutedEventHandler IsParamChanged
        {
            add { AddHandler(IsParamChangeEvent, value); }
            remove { RemoveHandler(IsParamChangeEvent, value); }
        }

        /// <summary>
        /// Starts as a fresh OutEQ so the constructor has sections to parse; only assignment
        /// through EQModel subscribes to change notifications.
        /// </summary>
        private DSP.Models.OutEQ _eqModel = new OutEQ();

        private byte _curveGridAlpha;
        private byte _curveAlpha;
        /// <summary>
        /// Curve vertices produced by BiquadCalc; the two default points sit at the origin until
        /// the first complete calculation.
        /// </summary>
        private Point[] _curvePointArry = new Point[2];
        /// <summary>
        /// Parsed sections in EQSections order; position i here is paired with EQSections[i] by the
        /// mouse handlers.
        /// </summary>
        private BiquadParam[] _filters;
        private string _linkValue = "";
        /// <summary>
        /// Index into the crossover sample arrays of the last sample at or below -24 dB that
        /// XOverCalc keeps.
        /// </summary>
        private int curvePointMaxY = 0;
        private int curvePointMaxY_Low = 0;
        private List<Point> _bqCurvePointLst = new List<Point>();
        private List<Point> _bqCurvePointLst_Low = new List<Point>();
        private double[] _bqXOvrFreqData;
        private double[] _bqXOvrHighMgValue;
        private double[] _bqXOvrFreqData_Low;
        private double[] _bqXOvrLowMgValue;
        /// <summary>
        /// The section being dragged; it is set by mouse-down hit-testing and kept after mouse-up,
        /// so its point stays drawn enlarged until the next click.
        /// </summary>
        public BiquadParam CurrentMoveParam;
        private QParam CurrentMoveQParam;
        private List<FreqAndGains> _mgValueLst = new List<FreqAndGains>();
        /// <summary>
        /// One map per response curve from rounded pixel x to pixel y, letting BiquadCalc add
        /// curves sampled at different frequencies column by column.
        /// </summary>
        private List<Dictionary<float, float>> _qualityDic = new List<Dictionary<float, float>>();
        private List<Point[]> _yPointDic = new List<Point[]>();
        private bool _isSizeChanged = false;

        public OutEQ EQModel
        {
            get { return _eqModel; }
            set
            {
                _eqModel = value;
                // Rebuilds _filters from the new sections before subscribing, so the diagram
                // matches the model even if no change event follows.
                OnIsModelChanged(null, null);
                // Removing before adding keeps a single subscription when the same model instance
                // is assigned again.
                _eqModel.PropertyChanged -= OnIsModelChanged;
                _eqModel.PropertyChanged += OnIsModelChanged;
                // Crossover edits only need a redraw, because BiquadCalc reads XOverParam directly
                // on every render.
                _eqModel.XOverParam.PropertyChanged -= _eqModel_PropertyChanged;
                _eqModel.XOverParam.PropertyChanged += _eqModel_PropertyChanged;
            }
        }

        void _eqModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        public bool Bypass
        {
            get { return (bool) GetValue(BypassProperty); }
            set { SetValue(BypassProperty, value); }
        }

        public List<Brush> GainPointColor
        {
            get
            {
                return (List<Brush>) GetValue(GainPointColorProperty);
            }
            set
            {
                SetValue(GainPointColorProperty,value);
            }
        }

        public bool IsDBWidth
        {
            get
            {
                return (bool)GetValue(IsDBWidthProperty);
            }
            set
            {
                SetValue(IsDBWidthProperty, value);
            }
        }

        public bool CanChangeGain
        {
            get { return (bool) GetValue(CanChangeGainProperty); }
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
            get
            {
                return (int) GetValue(FilterNumProperty);
            }
            set
            {
                SetValue(FilterNumProperty,value);
            }
        }

        public OutPEQDiagram()
        {
            InitializeComponent();
            // Placeholder that stays only if the default model has no sections.
            _filters = new BiquadParam[2];
            // Same serialization as OnIsModelChanged applied to the default model; the parse runs
            // only when at least one section was written.
            StringBuilder sb = new StringBuilder();
            foreach (EQSection eqParam in EQModel.EQSections)
            {
                sb.Append(eqParam.Freq.ToString());
                sb.Append("&");
                sb.Append(eqParam.Gain.ToString());
                sb.Append("&");
                sb.Append(eqParam.Q.ToString());
                sb.Append("&");
                sb.Append(eqParam.Bypass ? "1" : "0");
                sb.Append("&");
                sb.Append(((short)eqParam.EQType).ToString());
                sb.Append(";");
            }
            if (sb.Length > 0)
            {
                // Drops the trailing ';' so Split does not yield an empty last entry.
                sb.Remove(sb.Length - 1, 1);
                MakeBetahiqSeq(sb.ToString());
            }
        }


        #region Filter Data Caculate

        /// <summary>
        /// Samples one frequency per pixel column from the left edge of CoordinateRect to the x of
        /// 24 kHz, evaluates the crossover high-pass and low-pass there and turns both into point
        /// lists. For filter type 2 only levels 12 and 24 pass; a rejected low-pass level returns
        /// after the high-pass response is computed but before either point list is rebuilt.
        /// </summary>
        private void XOverCalc()
        {
            if (EQModel.XOverParam.HighFilterType == 2)
            {
                switch (EQModel.XOverParam.HighLevel)
                {
                    case 12:
                    case 24:
                        break;
                    default:
                        return;
                }
            }
            int left = (int)CoordinateRect.Left;
            int right = (int)Math.Ceiling(GetX(24000));
            // The range is inclusive, so a span of 600 pixels gives 601 samples.
            _bqXOvrFreqData = new double[right-left + 1];
            _bqXOvrHighMgValue = new double[right-left + 1];
            _bqXOvrFreqData_Low = new double[right - left + 1];
            _bqXOvrLowMgValue = new double[right-left + 1];
            for (int i = 0; i <= right - left; i++)
            {
                _bqXOvrFreqData[i] = GetF(i + left);
                _bqXOvrFreqData_Low[i] = _bqXOvrFreqData[i];
            }
            
            var filter = new DSP.Common.Filters2.filter_t();
            // The slope level divided by 6 is passed as q, e.g. level 24 gives 4 and level 12
            // gives 2.
            filter.q = EQModel.XOverParam.HighLevel / 6;
            filter.filter_type = (DSP.Common.Filters2.FilterType)EQModel.XOverParam.HighFilterType;
            filter.freq = EQModel.XOverParam.HighFreq;
            // Responses assume a 48 kHz sample rate, the same as in FilterCalc and BiquadCalc.
            filter.fs = 48000;
            filter.gain = EQModel.XOverParam.HighGain;
            filter.bandType = DSP.Common.Filters2.TBQType.bqHighPass;
            DSP.Common.Filters2.filters_freqz(ref filter, _bqXOvrFreqData, _bqXOvrHighMgValue, true);

            if (EQModel.XOverParam.LowFilterType == 2)
            {
                switch (EQModel.XOverParam.LowLevel)
                {
                    case 12:
                    case 24:
                        break;
                    default:
                        return;
                }
            }
            var filterLow = new DSP.Common.Filters2.filter_t();
            filterLow.q = EQModel.XOverParam.LowLevel / 6;
            filterLow.filter_type = (DSP.Common.Filters2.FilterType)EQModel.XOverParam.LowFilterType;
            filterLow.freq = EQModel.XOverParam.LowFreq;
            filterLow.fs = 48000;
            filterLow.gain = EQModel.XOverParam.LowGain;
            filterLow.bandType = DSP.Common.Filters2.TBQType.bqLowPass;
            DSP.Common.Filters2.filters_freqz(ref filterLow, _bqXOvrFreqData_Low, _bqXOvrLowMgValue, true);

            _bqCurvePointLst.Clear();
            curvePointMaxY = 0;
            for (int i = 0; i < _bqXOvrFreqData.Length; i++)
            {
                // Within a run of samples at or below -24 dB only the last is kept, so the
                // high-pass curve begins where it rises out of the floor; the final sample is
                // never skipped because it has no successor.
                if (_bqXOvrHighMgValue[i] <= -24 && ((i + 1) <= _bqXOvrHighMgValue.Length - 1 && _bqXOvrHighMgValue[i + 1] <= -24))
                    continue;
                if (_bqXOvrHighMgValue[i] <= -24)
                    curvePointMaxY = i;
                if (_bqXOvrFreqData[i] > 0)
                {
                    Point p = new Point(GetX(_bqXOvrFreqData[i]), GetY(_bqXOvrHighMgValue[i]));
                    this._bqCurvePointLst.Add(new Point(GetX(_bqXOvrFreqData[i]), GetY(_bqXOvrHighMgValue[i])));
                }
            }

            _bqCurvePointLst_Low.Clear();
            curvePointMaxY_Low = 0;
            for (int i = 0; i < _bqXOvrFreqData_Low.Length; i++)
            {
                // Mirror rule for the low-pass: only the first sample of a floor run is kept, so
                // the curve ends where it drops into the floor; sample 0 is never skipped.
                if (_bqXOvrLowMgValue[i] <= -24 && (i > 0 && _bqXOvrLowMgValue[i - 1] <= -24))
                    continue;
                if (_bqXOvrLowMgValue[i] <= -24)
                    curvePointMaxY_Low = i;
                if (_bqXOvrFreqData_Low[i] > 0)
                {
                    Point p = new Point(GetX(_bqXOvrFreqData_Low[i]), GetY(_bqXOvrLowMgValue[i]));
                    this._bqCurvePointLst_Low.Add(p);
                }
            }
        }
        private void OnIsModelChanged(object sender, PropertyChangedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            int addI = 0;
            foreach (EQSection eqParam in EQModel.EQSections)
            {
                sb.Append(eqParam.Freq.ToString());
                sb.Append("&");
                sb.Append(eqParam.Gain.ToString());
                sb.Append("&");
                sb.Append(eqParam.Q.ToString());
                sb.Append("&");
                sb.Append(eqParam.Bypass ? "1" : "0");
                sb.Append("&");
                sb.Append(((short)eqParam.EQType).ToString());
                sb.Append(";");
                addI++;
            }
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            // Unlike the constructor this always parses; an empty string splits into one entry,
            // which becomes a BiquadParam with no parsed values.
            MakeBetahiqSeq(sb.ToString());
            
        }

        /// <summary>
        /// True only while MakeBetahiqSeq is rebuilding _filters.
        /// </summary>
        public bool IsFilterChanging = false;
        /// <summary>
        /// Replaces _filters with one BiquadParam per ';'-separated entry; an entry without exactly
        /// five '&amp;' fields stays a default object with no index, frequency or gain.
        /// </summary>
        private void MakeBetahiqSeq(string linkValue)
        {
            IsFilterChanging = true;
            string[] filterArray = linkValue.Split(new char[] { ';' });
            // A new array each time, so objects held from before, such as CurrentMoveParam, are no
            // longer in _filters after a rebuild.
            _filters = new BiquadParam[filterArray.Length];
            for (int i = 0; i < filterArray.Length && i < _filters.Length; i++)
            {
                string[] paramArray = filterArray[i].Split(new char[] { '&' });
                _filters[i] = new BiquadParam();
                if (paramArray.Length == 5)
                {
                    _filters[i].freq = Convert.ToDouble(paramArray[0]);
                    _filters[i].gain = Convert.ToDouble(paramArray[1]);
                    // The index lets drag steps write back to EQSections[index].
                    _filters[i].index = i;
                    _filters[i].qParam[0].index = i;
                    _filters[i].qParam[1].index = i;
                    // Bypass is false only for "0"; any other integer counts as bypassed.
                    _filters[i].bypass = (int.Parse(paramArray[3]) == 0) ? false : true;
                    double perQ3Value = Convert.ToDouble(paramArray[2]);
                    _filters[i].eqType = (EQType)int.Parse(paramArray[4]);
                    if (IsDBWidth)
                    {
                        // Bandwidth conversion with N = value / 100 octaves: Q = sqrt(2^N) / (2^N
                        // - 1); e.g. 100 gives N = 1 and Q = 1.414, 200 gives N = 2 and Q = 2 / 3
                        // = 0.667.
                        _filters[i].q = (Math.Sqrt(Math.Pow(2, perQ3Value / 100)) / (Math.Pow(2, perQ3Value / 100) - 1));

                    }
                    else
                    {
                        _filters[i].q = perQ3Value;
                    }
                }
            }
            _linkValue = linkValue;
            IsFilterChanging = false;
            // The new sections appear on the next render pass.
            InvalidateVisual();
        }

        #endregion

        #region Draw PEQ Diagram


        /// <summary>
        /// Defers the redraw to Background priority instead of invalidating inline, so it runs
        /// after higher-priority dispatcher work.
        /// </summary>
        private static void OnIsEQParamChange(DependencyObject ov, DependencyPropertyChangedEventArgs args)
        {
            OutPEQDiagram eqBase = ov as OutPEQDiagram;
            if (eqBase != null)
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => eqBase.InvalidateVisual()));
        }

        /// <summary>
        /// Same deferred redraw as OnIsEQParamChange.
        /// </summary>
        private static void OnCanChangeGainChanged(DependencyObject ov, DependencyPropertyChangedEventArgs args)
        {
            OutPEQDiagram eqBase = ov as OutPEQDiagram;
            if (eqBase != null)
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => eqBase.InvalidateVisual()));
        }

        /// <summary>
        /// Same deferred redraw as OnIsEQParamChange.
        /// </summary>
        private static void OnCanChangeQChanged(DependencyObject ov, DependencyPropertyChangedEventArgs args)
        {
            OutPEQDiagram eqBase = ov as OutPEQDiagram;
            if (eqBase != null)
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => eqBase.InvalidateVisual()));
        }

        /// <summary>
        /// Same deferred redraw as OnIsEQParamChange.
        /// </summary>
        private static void OnCanChangeFreqChanged(DependencyObject ov, DependencyPropertyChangedEventArgs args)
        {
            OutPEQDiagram eqBase = ov as OutPEQDiagram;
            if (eqBase != null)
                eqBase.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => eqBase.InvalidateVisual()));
        }

        private static void OnFilterNumChanged(DependencyObject ov, DependencyPropertyChangedEventArgs args)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Fill opacity is lower in the flat style; stroke opacity also depends on BypassAll,
            // e.g. 255 with BypassAll set and not flat, 180 with neither.
            _curveGridAlpha = (byte)(IsFlat ? 20 : 50);
            if (EQModel.BypassAll)
                _curveAlpha = (byte)(IsFlat ? 90 : 255);
            else
                _curveAlpha = (byte)(IsFlat ? 60 : 180);
            
            // Alpha 0 makes the rectangle invisible, but a non-null brush still makes the plot
            // area hit-testable in WPF, so mouse events arrive over its empty parts.
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0,52,204,226)), new Pen(new SolidColorBrush(Color.FromArgb(0,52,204,226)), 1), this.CoordinateRect);
            DrawCurve(drawingContext);
            // Control points and their hit rectangles are refreshed only when both flags allow
            // editing.
            if (CanChangeValue && CanChangeGain)
                DrawControlPoint(drawingContext);
        }

        
        public void DrawCurve(DrawingContext g)
        {
            Rect rect = CoordinateRect;
            
            // Recomputes _curvePointArry on every render; when BiquadCalc returns early the
            // previous array is drawn unchanged.
            BiquadCalc();
            StreamGeometry geo = new StreamGeometry();
            using (StreamGeometryContext sgc = geo.Open())
            {
                // The response is stroked, then closed with unstroked edges down to the bottom at
                // the 24 kHz x, along the bottom to the left edge and back, so the fill covers the
                // area under the curve without outlining it.
                sgc.BeginFigure(_curvePointArry.First(), true /* is filled */, true /* is closed */);
                sgc.PolyLineTo(_curvePointArry.ToList(), true /* is stroked */, true /* is smooth join */);
                var xRight = GetX(24000);
                sgc.LineTo(new Point(xRight, rect.Bottom),false /* is stroked */, true /* is smooth join */);
                sgc.LineTo(new Point(rect.Left, rect.Bottom), false /* is stroked */, true /* is smooth join */);
                sgc.LineTo(_curvePointArry.First(), false /* is stroked */, true /* is smooth join */);
                SolidColorBrush fillColor = new SolidColorBrush(Color.FromArgb(_curveGridAlpha, 52, 204, 226));
                SolidColorBrush curveColor = new SolidColorBrush(Color.FromArgb(_curveAlpha, 52, 204, 226));
                // Without BypassAll the fill is fully transparent and only the stroke shows.
                if(!EQModel.BypassAll)
                    fillColor = new SolidColorBrush(Color.FromArgb(0, 91, 91, 91));
                g.DrawGeometry(fillColor, new Pen(curveColor, 1.5), geo);
            }
        }

        private void DrawControlPoint(DrawingContext g)
        {
            // Counts only non-null filters and picks the brush from GainPointColor.
            int index = 0;
            foreach (BiquadParam filter in _filters)
            {
                int r1 = 10;
                int r2 = 8;
                SolidColorBrush SolidColorBrush = Brushes.White;
                if (filter != null)
                {
                    // canChangeGain is latched on and never cleared here; since this method runs
                    // only when CanChangeGain is true, every non-null filter gets it.
                    if (filter.gain != 0 || CanChangeGain)
                    {
                        filter.canChangeGain = true;
                    }
                    if (filter.canChangeGain)
                    {
                        // The selected section's ring is drawn larger, radii 14 and 12 instead of
                        // 10 and 8.
                        if (CurrentMoveParam != null && filter.index == CurrentMoveParam.index)
                        {
                            r1 = 14;
                            r2 = 12;
                        }
                        Point p = new Point(GetX(filter.freq), GetY(filter.gain));
                        EllipseGeometry e1 = new EllipseGeometry(p, r1, r1);
                        EllipseGeometry e2 = new EllipseGeometry(p, r2, r2);
                        GeometryGroup geGroup = new GeometryGroup();
                        // EvenOdd leaves the inner disc unfilled, so each point is a 2-pixel ring.
                        geGroup.FillRule = FillRule.EvenOdd;
                        geGroup.Children.Add(e1);
                        geGroup.Children.Add(e2);
                        g.DrawGeometry(GainPointColor[index], new Pen(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), 1), geGroup);
                        // Shifts the label left by 5 px for two-digit numbers and 3 px for one
                        // digit to sit it on the point.
                        int p_offset = ((filter.index + 1) > 9 ? 5 : 3);
                        g.DrawText(new FormattedText((filter.index + 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 10, SolidColorBrush), new Point(p.X - p_offset, p.Y - 6));
                        // Bounding square of the outer circle, 20×20 normally and 28×28 when
                        // selected; mouse handlers hit-test against it.
                        filter.rectPoint = new Rect(p.X - r1, p.Y - r1, r1 * 2, r1 * 2); 
                    }
                    index++;
                }
            }
        }

        Point _oldMouse_IsDBWidth;
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            _oldMouse_IsDBWidth.X = e.GetPosition(this).X;
            _oldMouse_IsDBWidth.Y = e.GetPosition(this).Y;
            // Locking the previous selection orders this change with drag updates in OnMouseMove,
            // which lock the same object.
            if (CurrentMoveParam != null)
            {
                lock (this.CurrentMoveParam)
                {
                    CurrentMoveParam = _filters.FirstOrDefault(c => c != null && c.rectPoint.Contains(_oldMouse_IsDBWidth));
                }
            }
            else
            {
                // When points overlap, the first filter in _filters whose rectangle contains the
                // click wins.
                CurrentMoveParam = _filters.FirstOrDefault(c => c != null && c.rectPoint.Contains(_oldMouse_IsDBWidth));
            }
            if (CurrentMoveParam == null)
            {
                // A click on empty space hides every section's current marker.
                foreach (EQSection eqParam in EQModel.EQSections)
                {
                    eqParam.CurrentVisible = Visibility.Hidden;
                }
            }
            else
            {
                // Pairs _filters[i] with EQSections[i] by position, the order in which _filters
                // was built, showing only the selected section's marker.
                int i = 0;
                foreach (var filter in _filters)
                {
                    if (filter.Equals(this.CurrentMoveParam))
                    {
                        filter.qParam[0].isShow = true;
                        this.EQModel.EQSections[i].CurrentVisible = Visibility.Visible;
                    }
                    else
                    {
                        filter.qParam[0].isShow = false;
                        this.EQModel.EQSections[i].CurrentVisible = Visibility.Hidden;
                    }
                    i++;
                }
                // Capturing the mouse keeps move events arriving while dragging outside the
                // control, until OnMouseUp releases it.
                e.Handled = true;
                CaptureMouse();
            }
            InvalidateVisual();
        }

        /// <summary>
        /// Time of the last accepted drag step, used to throttle updates.
        /// </summary>
        long MsLastEvent_IsDBWidth = 0;
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The flat style allows no pointer interaction.
            if (!IsFlat)
            {
                // The handler body runs later through the dispatcher, and any exception inside it
                // is swallowed, leaving that step without effect.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {

                        Point mouseOnPoint = e.GetPosition(this);
                        BiquadParam pointerInfo = _filters.FirstOrDefault(c => c != null && c.rectPoint.Contains(mouseOnPoint));
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            // Masking with long.MaxValue clears the sign bit; steps under 20 ms
                            // after the last accepted one are dropped, so at most about 50 updates
                            // per second reach the model.
                            long diffTime = (ConfigBase.StopwatchTimer.ElapsedMilliseconds & long.MaxValue) - (MsLastEvent_IsDBWidth & long.MaxValue);
                            if (diffTime < 20) return;
                            MsLastEvent_IsDBWidth = ConfigBase.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;
                            Point pointMoved = e.GetPosition(this);
                            // X is clamped between the x of 0 Hz and of 20 kHz, so dragging past
                            // either edge pins the frequency there.
                            double maxX = GetX(20000);
                            double minX = GetX(00);
                            if (pointMoved.X > maxX) pointMoved.X = maxX;
                            else if (pointMoved.X < minX) pointMoved.X = minX;
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (CurrentMoveParam != null)
                                {
                                    lock (CurrentMoveParam)
                                    {
                                        DispatcherHelper.DoEvents();
                                        if (this.CanChangeFreq && this.CanChangeGain)
                                            Cursor = Cursors.SizeAll;
                                        else if (!this.CanChangeFreq && CurrentMoveParam.canChangeGain)
                                            Cursor = Cursors.SizeNS;
                                        // Gain always follows the pointer's y, converted back to
                                        // dB with GetD, and is written to both the parsed filter
                                        // and the model section.
                                        this.CurrentMoveParam.gain = GetD(pointMoved.Y);
                                        this.EQModel.EQSections[this.CurrentMoveParam.index].Gain = (float)this.CurrentMoveParam.gain;
                                        // Frequency moves only when CanChangeFreq is true.
                                        if (this.CanChangeFreq)
                                        {
                                            this.CurrentMoveParam.freq = GetF(pointMoved.X);
                                            this.EQModel.EQSections[this.CurrentMoveParam.index].Freq = this.CurrentMoveParam.freq;
                                        }
                                        // Clears bypass on the parsed filter only; the model
                                        // section's Bypass is left unchanged.
                                        this.CurrentMoveParam.bypass = false;
                                        RaiseEvent(new RoutedEventArgs(IsParamChangeEvent));
                                        InvalidateVisual();
                                    }
                                }
                                else if (CurrentMoveQParam != null)
                                    Cursor = Cursors.SizeWE;
                            }));
                        }
                        else
                        {
                            // Without a pressed button only the cursor changes, based on the
                            // hovered point and the editing flags.
                            if (pointerInfo != null)
                            {
                                if (this.CanChangeGain && !this.CanChangeFreq)
                                    Cursor = Cursors.SizeNS;
                                else if (this.CanChangeGain && this.CanChangeFreq)
                                    Cursor = Cursors.SizeAll;
                            }
                            else
                                Cursor = Cursors.Arrow;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        /// <summary>
        /// Maps a value linearly from 0.02..50 onto a width from 150 down to 15; e.g. 0.02 gives
        /// 150, 50 gives 15 and 25.01 gives 82.5, and values outside that range extrapolate beyond
        /// those widths.
        /// </summary>
        private double GetPointWidth(double freq)
        {
            int MaxWidth = 150;
            int MinWidth = 15;
            return MaxWidth - (MaxWidth - MinWidth) * (freq - 0.02) / (50 - 0.02);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Only the left button ends a drag; CurrentMoveParam is kept so the selection stays
            // visible.
            if (e.ChangedButton == MouseButton.Left)
            {
                Cursor = Cursors.Arrow;
                ReleaseMouseCapture();
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// join (对齐) all PEQ curve
        /// </summary>
        private void BiquadCalc()
        {
            long i;
            float x;
            long curvePointCount = 1;
            // Pixel columns up to 24 kHz plus one slot per filter; e.g. a left edge at 40 and 24
            // kHz at x 640.3 give ceil(600.3) = 601, and 10 filters make 611, with one sample per
            // column since curvePointCount is 1.
            int axisCount = (int)Math.Ceiling((Math.Ceiling(GetX(24000) - CoordinateRect.Left) / curvePointCount));
            axisCount += _filters.Length;
            double[] DrawArray = new double[axisCount];
            this._mgValueLst.Clear();
            _yPointDic.Clear();
            _qualityDic.Clear();
            double[] freqArray = new double[axisCount];
            int j;
            for (int tmpI = 0; tmpI < freqArray.Length; tmpI++)
            {
                // Every curve shares this pixel-sampled frequency array, which runs
                // _filters.Length columns past the 24 kHz position.
                freqArray[tmpI] = GetF(tmpI + CoordinateRect.Left);
            }

            for (j = 0; j < _filters.Length; j++)
            {
                if (_filters[j] != null)
                {
                    // Filter centres fill the first slots of DrawArray so the summed curve gets a
                    // point exactly at each centre; j ends at _filters.Length, where the pixel
                    // fill below continues.
                    DrawArray[j] = _filters[j].freq;
                    // One entry per non-null filter, in filter order, with a zero-filled gain
                    // array over the shared frequencies.
                    _mgValueLst.Add(new FreqAndGains()
                    {
                        freqs = freqArray,
                        gains = new double[freqArray.Length]
                    });
                    _yPointDic.Add(new Point[2]);
                    _qualityDic.Add(new Dictionary<float, float>());
                }
            }

            this._bqXOvrHighMgValue = new double[freqArray.Length];
            this._bqXOvrLowMgValue = new double[freqArray.Length];
            // Returning here, or on an unsupported crossover level below, skips everything after
            // it, so _curvePointArry keeps its previous contents.
            if(_eqModel.XOverParam==null)
            {
                return;
            }
            // A crossover response is added as an extra curve only when HighBypass or LowBypass is
            // true; types 0 and 2 accept only levels 12 and 24.
            if (_eqModel.XOverParam.HighBypass)
            {
                if (EQModel.XOverParam.HighFilterType == 0 || EQModel.XOverParam.HighFilterType == 2)
                {
                    switch (EQModel.XOverParam.HighLevel)
                    {
                        case 12:
                        case 24:
                            break;
                        default:
                            return;
                    }
                }
                DSP.Common.Filters2.filter_t highFilter = new DSP.Common.Filters2.filter_t();
                highFilter.q = EQModel.XOverParam.HighLevel / 6;
                highFilter.filter_type = (DSP.Common.Filters2.FilterType)EQModel.XOverParam.HighFilterType;
                highFilter.freq = EQModel.XOverParam.HighFreq;
                highFilter.fs = 48000;
                highFilter.gain = EQModel.XOverParam.HighGain;
                highFilter.bandType = DSP.Common.Filters2.TBQType.bqHighPass;
                DSP.Common.Filters2.filters_freqz(ref highFilter, freqArray, _bqXOvrHighMgValue, true);
                _mgValueLst.Add(new FreqAndGains()
                {
                    freqs = freqArray,
                    gains = this._bqXOvrHighMgValue,
                });
                _yPointDic.Add(new Point[2]);
                _qualityDic.Add(new Dictionary<float, float>());
            }
            if (_eqModel.XOverParam.LowBypass)
            {
                if (EQModel.XOverParam.LowFilterType == 0 || EQModel.XOverParam.LowFilterType == 2)
                {
                    switch (EQModel.XOverParam.LowLevel)
                    {
                        case 12:
                        case 24:
                            break;
                        default:
                            return;
                    }
                }
                DSP.Common.Filters2.filter_t lowFilter = new DSP.Common.Filters2.filter_t();
                lowFilter.q = EQModel.XOverParam.LowLevel / 6;
                lowFilter.filter_type = (DSP.Common.Filters2.FilterType)EQModel.XOverParam.LowFilterType;
                lowFilter.freq = EQModel.XOverParam.LowFreq;
                lowFilter.fs = 48000;
                lowFilter.gain = EQModel.XOverParam.LowGain;
                lowFilter.bandType = DSP.Common.Filters2.TBQType.bqLowPass;
                DSP.Common.Filters2.filters_freqz(ref lowFilter, freqArray, _bqXOvrLowMgValue, true);
                _mgValueLst.Add(new FreqAndGains()
                {
                    freqs = freqArray,
                    gains = this._bqXOvrLowMgValue,
                });
                _yPointDic.Add(new Point[2]);
                _qualityDic.Add(new Dictionary<float, float>());
            }

            // Pixel frequencies fill the remaining slots; i is clamped to the right edge of
            // CoordinateRect, so slots beyond it repeat that edge's frequency.
            for (i = (long)CoordinateRect.Left; j < axisCount; i += curvePointCount, j++)
            {
                if (i > CoordinateRect.Right) i = (long)CoordinateRect.Right;
                DrawArray[j] = GetF(i);
            }
            // Sorting mixes the filter centres into ascending frequency order for the polyline.
            Array.Sort(DrawArray);

            var DbSumArray = new double[axisCount];
            for (j = 0; j < DbSumArray.Length; j++)
            {
                DbSumArray[j] = 0;
            }
            // Bypassed sections add nothing; shelf and pass types are evaluated by Filters2 into
            // their own curve, and every other type adds an analytic response straight into
            // DbSumArray at the DrawArray frequencies.
            for (j = 0; j < _filters.Length; j++)
            {
                if (_filters[j] != null && !_filters[j].bypass)
                {
                    double mgValue = _filters[j].bypass ? 0 : _filters[j].gain;
                    switch (_filters[j].eqType)
                    {
                        case EQType.eq_lowshelf:
                            // For these types the centre frequency is truncated to an integer
                            // before evaluation.
                            FilterCalc(Filters2.FilterType.eq_lowshelf, _filters[j].q, (int)(_filters[j].freq), mgValue, ref _mgValueLst[j].freqs, ref _mgValueLst[j].gains);
                            break;
                        case EQType.eq_highshelf:
                            FilterCalc(Filters2.FilterType.eq_highshelf, _filters[j].q, (int)(_filters[j].freq), mgValue, ref _mgValueLst[j].freqs, ref _mgValueLst[j].gains);
                            break;
                        case EQType.eq_lpf:
                            FilterCalc(Filters2.FilterType.eq_lpf, _filters[j].q, (int)(_filters[j].freq), mgValue , ref _mgValueLst[j].freqs, ref _mgValueLst[j].gains);
                            break;
                        case EQType.eq_hpf:
                            FilterCalc(Filters2.FilterType.eq_hpf, _filters[j].q, (int)(_filters[j].freq), mgValue, ref _mgValueLst[j].freqs, ref _mgValueLst[j].gains);
                            break;
                        default:
                            radiobasicCalc(_filters[j].freq, mgValue, (double)_filters[j].q, DrawArray, ref DbSumArray);
                            break;
                    }
                }
            }

            // Converts every curve to pixel space; rounding x to whole pixels gives curves sampled
            // at different frequencies the same lookup key, and when several samples round to one
            // x the last one wins.
            for (int i1 = 0; i1 < _mgValueLst.Count; i1++)
            {
                this._yPointDic[i1] = new Point[axisCount];
                this._qualityDic[i1].Clear();
                for (int i2 = 0; i2 < _mgValueLst[i1].freqs.Length; i2++)
                {
                    this._yPointDic[i1][i2].X = Math.Round(GetX(_mgValueLst[i1].freqs[i2]), 0);
                    this._yPointDic[i1][i2].Y = GetY(_mgValueLst[i1].gains[i2]);
                    if (!this._qualityDic[i1].ContainsKey((float)this._yPointDic[i1][i2].X))
                        this._qualityDic[i1].Add((float)this._yPointDic[i1][i2].X, (float)this._yPointDic[i1][i2].Y);
                    else
                        this._qualityDic[i1][(float)this._yPointDic[i1][i2].X] = (float)this._yPointDic[i1][i2].Y;
                }
            }

                _curvePointArry = new Point[axisCount];
            // For each sorted frequency, start from the analytic sum, add each curve's dB at the
            // same rounded x, converted back with GetD, then turn the total into y; e.g. a shelf
            // at +3 dB and a peaking section at +2 dB in one column give +5 dB.
            for (i = 0; i < DrawArray.Length; i++)
            {
                _curvePointArry[i].X = Math.Round(GetX(DrawArray[i]), 0);
                _curvePointArry[i].Y = GetY(DbSumArray[i]);
                x = 0;
                foreach (var dic in _qualityDic)
                {
                    if (dic.ContainsKey((float)_curvePointArry[i].X))
                        x += GetD((double)dic[(float)_curvePointArry[i].X]);
                }
                x += GetD(_curvePointArry[i].Y);
                _curvePointArry[i].Y = GetY(x);
                
                // Clamped so the curve stays inside the plot when the sum exceeds the axis range.
                if (_curvePointArry[i].Y < CoordinateRect.Top) _curvePointArry[i].Y = CoordinateRect.Top;
                if (_curvePointArry[i].Y > CoordinateRect.Bottom) _curvePointArry[i].Y = CoordinateRect.Bottom;
            }
        }
        /// <summary>
        /// Evaluates one Filters2 filter at 48 kHz over the given frequencies and writes its
        /// response into mgValueArray; both arrays are passed by ref but not reassigned here.
        /// </summary>
        private void FilterCalc(Filters2.FilterType type, double q, int freq, double mgValue, ref double[] x, ref double[] mgValueArray)
        {
            var filter = new DSP.Common.Filters2.filter_t();

            filter.q = q;
            filter.freq = freq;
            filter.fs = 48000;
            filter.gain = mgValue;
            filter.filter_type = type;
            DSP.Common.Filters2.filters_freqz(ref filter, x, mgValueArray, true);
        }

        /// <summary>
        /// Adds the dB magnitude of the analog peaking filter H(s) = (s² + s·A·w0/Q + w0²) / (s² +
        /// s·w0/(A·Q) + w0²) with A = 10^(Gain/40), at s = j·2πf; U1 and V1 are the real and
        /// imaginary parts of numerator times conjugate denominator and U2 the squared denominator
        /// magnitude, so |H| = sqrt(U1² + V1²) / U2.
        /// </summary>
        private void radiobasicCalc(double f0, double Gain, double Q, double[] x, ref double[] DbArray)
        {
            double w0 = 2 * Math.PI * f0;
            double W2 = w0 * w0;
            double W3 = w0 * W2;
            double A = Math.Pow(10, Gain / 40);
            double A2 = A * A;
            double Q2 = Q * Q;
            double W2_Q2 = W2 / Q2;
            double Q3 = (A2 - 1) / (A * Q);

            // At f = f0 both P5 and V1 are 0, so |H| = A² and exactly Gain dB is added; Gain 0
            // gives A = 1 and adds 0 dB at every frequency.
            for (int i = 0; i < x.Length; i++)
            {
                double f1 = x[i];
                double w1 = 2 * Math.PI * f1;
                double P1 = w1 * w1;
                double P2 = w1 * P1;
                double P5 = W2 - P1;
                P5 *= P5;
                double P6 = W2_Q2 * P1;
                double U1 = P5 + P6;
                double V1 = Q3 * (W3 * w1 - w0 * P2);
                double U2 = P5 + P6 / A2;
                DbArray[i] = DbArray[i] +20*Math.Log10(Math.Sqrt(U1 * U1 + V1 * V1) / U2);
            }
        }

        /// <summary>
        /// Only records the resize in _isSizeChanged; it starts no recalculation itself.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _isSizeChanged = true;
        }

        #endregion
    }
}
