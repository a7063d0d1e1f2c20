/*
 * Draws an interactive frequency-response graph for an input EQ and lets the user drag each band's
 * gain point. Band settings are read from the InEQ model's sections: UpdateFilterString serializes
 * them to text, and ParseFilterString rebuilds bandParams from that text and requests a redraw.
 * OnRender calls DrawCurve, which uses CalculateCurve to sum peaking bands, shelf and pass bands
 * and the enabled crossover parts into one clamped curve, then DrawGainPoints stores each handle's
 * hit rectangle. OnMouseDown hit-tests those rectangles, so a band can only be picked after a
 * render that drew its handle. OnMouseMove writes the dragged gain and frequency back into both
 * the BiquadParam and the model section, and raises IsParamChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Theme.Controls;


namespace DSP.View.UserControls
{
    /// <summary>
    /// INPEQDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class InPEQDiagram : EQBase
    {
        /// <summary>
        /// Model whose EQSections feed bandParams; assigning through EQModel also reparses and
        /// subscribes.
        /// </summary>
        InEQ eqModel = new InEQ();
        /// <summary>
        /// 输入EQ模型
        /// </summary>
        public InEQ EQModel
        {
            get { return this.eqModel; }
            set
            {
                this.eqModel = value;
                this.UpdateFilterString();
                // Removing the handler before adding it keeps a single subscription when the same
                // model is assigned again. Only this setter subscribes; the model created by the
                // field initializer is parsed once in the constructor but never watched.
                this.eqModel.PropertyChanged -= new PropertyChangedEventHandler(EQModel_PropertyChanged2);
                this.eqModel.PropertyChanged += new PropertyChangedEventHandler(EQModel_PropertyChanged2);
            }
        }
        /// <summary>
        /// Repaints on any model property change without reparsing the sections.
        /// </summary>
        void EQModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }
        /// <summary>
        /// Fill and line alphas are recomputed on every OnRender from IsFlat and BypassAll, then
        /// read by DrawCurve.
        /// </summary>
        byte mFilterBackgroundAlpha;
        byte mFilterLineAlpha;
        /// <summary>
        /// Each CanChange and Bypass callback only queues InvalidateVisual at Background priority,
        /// so several property changes in a row are repainted after higher-priority dispatcher
        /// work.
        /// </summary>
        public static readonly DependencyProperty BypassProperty = DependencyProperty.Register("Bypass", typeof(bool), typeof(InPEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, e) =>
        {
            if (o == null) return;
            o.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                ((InPEQDiagram)o).InvalidateVisual();
            }));
        }));
        public static readonly DependencyProperty CanChangeGainProperty = DependencyProperty.Register("CanChangeGain", typeof(bool), typeof(InPEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, e) =>
            {
                if (o == null) return;
                o.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    ((InPEQDiagram)o).InvalidateVisual();
                }));
            }));
        public static readonly DependencyProperty CanChangeQProperty = DependencyProperty.Register("CanChangeQ", typeof(bool), typeof(InPEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, e) =>
            {
                if (o == null) return;
                o.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    ((InPEQDiagram)o).InvalidateVisual();
                }));
            }));
        public static readonly DependencyProperty CanChangeFreqProperty = DependencyProperty.Register("CanChangeFreq", typeof(bool), typeof(InPEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, e) =>
        {
            if (o == null) return;
            o.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                ((InPEQDiagram)o).InvalidateVisual();
            }));
        }));
        /// <summary>
        /// The default list in the metadata is a single instance shared by every control that does
        /// not set its own. DrawGainPoints indexes it once per non-null band, so it must hold at
        /// least that many brushes.
        /// </summary>
        public static readonly DependencyProperty GainPointColorProperty = DependencyProperty.Register("GainPointColor", typeof(List<Brush>), typeof(InPEQDiagram), new PropertyMetadata(new List<Brush>()));
        public static readonly DependencyProperty FilterNumProperty = DependencyProperty.Register("FilterNum", typeof(int), typeof(InPEQDiagram), new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, e) =>
            {
            }));
        /// <summary>
        /// Read only inside ParseFilterString, so toggling it takes effect at the next reparse
        /// rather than at once.
        /// </summary>
        public static readonly DependencyProperty IsDBWidthProperty = DependencyProperty.Register("IsDBWidth", typeof(bool), typeof(InPEQDiagram), new PropertyMetadata(false));
        /// <summary>
        /// Bubbling event raised after each applied drag step in OnMouseMove.
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent = EventManager.RegisterRoutedEvent("IsParamChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(InPEQDiagram));
        public event RoutedEventHandler IsParamChanged
        {
            add { this.AddHandler(IsParamChangeEvent, value); }
            remove { this.RemoveHandler(IsParamChangeEvent, value); }
        }
        public bool Bypass
        {
            get { return (bool)GetValue(BypassProperty); }
            set { SetValue(BypassProperty, value); }
        }
        public List<Brush> GainPointColor
        {
            get { return (List<Brush>)GetValue(GainPointColorProperty); }
            set { SetValue(GainPointColorProperty, value); }
        }
        public bool IsDBWidth
        {
            get { return (bool)GetValue(IsDBWidthProperty); }
            set { SetValue(IsDBWidthProperty, value); }
        }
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
        /// True only while ParseFilterString is replacing bandParams.
        /// </summary>
        public bool IsFilterChanging;
        /// <summary>
        /// Placeholder until CalculateCurve replaces it with one point per curve sample.
        /// </summary>
        Point[] curvePoints = new Point[2];
        /// <summary>
        /// One entry per parsed section, in model order, so a band's array index matches its
        /// EQSections index.
        /// </summary>
        BiquadParam[] bandParams;
        public InPEQDiagram()
        {
            IsFilterChanging = false;
            this.InitializeComponent();
            bandParams = new BiquadParam[2];
            #region 绑定EQModel属性
            // Builds the same text as UpdateFilterString from the initial model; unlike that
            // method it skips parsing when there are no sections, leaving the two-slot bandParams
            // array.
            StringBuilder valueStr = new StringBuilder();
            foreach (var section in this.EQModel.EQSections)
            {
                valueStr.Append(section.Freq.ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(section.Gain.ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(section.Q.ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(section.Bypass ? de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(4986) : de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(4992));
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(((short)section.EQType).ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8274));
            }
            if (valueStr.Length > 0)
            {
                // Drops the separator appended after the last section.
                valueStr.Remove(valueStr.Length - 1, 1);
                this.ParseFilterString(valueStr.ToString());
            }
            #endregion
        }
        /// <summary>
        /// Index of the last floor-level sample kept when the crossover points are trimmed.
        /// </summary>
        int highPassStartIndex = 0;
        int lowPassStartIndex = 0;
        List<Point> highPassPoints = new List<Point>();
        List<Point> lowPassPoints = new List<Point>();
        /// <summary>
        /// Frequency and gain arrays hold one value per pixel column; CalculateCurve reallocates
        /// the gain arrays on every pass.
        /// </summary>
        double[] highPassFreqs;
        double[] highPassGains;
        double[] lowPassFreqs;
        double[] lowPassGains;
        Point startP;
        /// <summary>
        /// Band whose handle contained the last mouse press, or null when the press missed every
        /// handle; a left-button drag moves this band.
        /// </summary>
        public BiquadParam CurrentMoveParam;
        /// <summary>
        /// When no band is selected but this is set, a drag only switches to the horizontal resize
        /// cursor.
        /// </summary>
        QParam currentQParam;
        /// <summary>
        /// Stopwatch time in milliseconds of the last drag step that was applied, used for the 50
        /// ms throttle.
        /// </summary>
        long lastMoveTime = 0;
        /// <summary>
        /// One entry per non-null band, then one per crossover part that is computed; every entry's
        /// freqs refers to the same curveFreqs array of the current pass.
        /// </summary>
        private List<FreqAndGains> FreqAndGainsCache = new List<FreqAndGains>();
        /// <summary>
        /// Per filter, a map from rounded pixel x to y; a later sample at the same x replaces an
        /// earlier one.
        /// </summary>
        List<Dictionary<float, float>> dicPCache = new List<Dictionary<float, float>>();
        List<Point[]> eqCache = new List<Point[]>();
        bool sizeChanged = false;
        /// <summary>
        /// Builds point lists for the crossover high-pass and low-pass responses, sampled at one
        /// frequency per pixel from the left edge up to the x of 24 kHz. With filter type 2, a
        /// slope other than 12 or 24 returns before any points are built, and for the low part it
        /// also returns before the low-pass response is computed. The slope becomes the q field as
        /// level divided by 6, e.g. 24 gives 4. Samples at or below -24 dB are trimmed, leaving
        /// only the one next to where the curve crosses that level.
        /// </summary>
        private void CalculateXOverCurves()
        {
            if(EQModel.XOverParam.HighFilterType==2)
            switch(EQModel.XOverParam.HighLevel)
            {
                case 12:case 24:break;
                default:return;
            }
            // Pixel range is inclusive on both ends, so the arrays hold end - start + 1 samples.
            int start = (int)CoordinateRect.Left;
            int end = (int)Math.Ceiling(base.GetX(24000));
            highPassFreqs = new double[end - start + 1];
            highPassGains = new double[end - start + 1];
            lowPassFreqs = new double[end - start + 1];
            lowPassGains = new double[end - start + 1];
            for (int i = 0; i <= end - start; i++)
            {
                highPassFreqs[i] = base.GetF(i + start);
                lowPassFreqs[i] = highPassFreqs[i];
            }
            var LPFparam = new Filters2.filter_t { q = EQModel.XOverParam.HighLevel / 6, filter_type = (Filters2.FilterType)EQModel.XOverParam.HighFilterType, freq = EQModel.XOverParam.HighFreq, fs = 48000, gain = EQModel.XOverParam.HighGain, bandType = Filters2.TBQType.bqHighPass };
            Filters2.filters_freqz(ref LPFparam, highPassFreqs, highPassGains, true);
            if(EQModel.XOverParam.LowFilterType==2)
            switch (EQModel.XOverParam.LowLevel)
            {
                case 12: case 24: break;
                default: return;
            }
            var HPFparam = new Filters2.filter_t { q = EQModel.XOverParam.LowLevel / 6, filter_type = (Filters2.FilterType)EQModel.XOverParam.LowFilterType, freq = EQModel.XOverParam.LowFreq, fs = 48000, gain = EQModel.XOverParam.LowGain, bandType = Filters2.TBQType.bqLowPass };
            Filters2.filters_freqz(ref HPFparam, lowPassFreqs, lowPassGains, true);

            this.highPassPoints.Clear();
            this.highPassStartIndex = 0;
            for (int i = 0; i < this.highPassFreqs.Length; i++)
            {
                // For the rising high-pass curve a floor sample is skipped when the next one is
                // also at the floor, so only the last of the run survives. For gains -40, -30,
                // -20, index 0 is skipped, index 1 is kept and recorded as the start, and index 2
                // is kept.
                if (highPassGains[i] <= -24 && i + 1 <= highPassGains.Length - 1 && highPassGains[i + 1] <= -24)
                {
                    continue;
                }
                if (highPassGains[i] <= -24)
                {
                    this.highPassStartIndex = i;
                }
                if (this.highPassFreqs[i] > 0)
                {
                    this.highPassPoints.Add(new Point(base.GetX(this.highPassFreqs[i]), base.GetY(this.highPassGains[i])));
                }
            }
            this.lowPassPoints.Clear();
            this.lowPassStartIndex = 0;
            for (int i = 0; i < this.lowPassFreqs.Length; i++)
            {
                // The falling low-pass curve is trimmed from the other side: a floor sample is
                // dropped when the previous one was also at the floor, so only the first sample
                // past the crossing is kept.
                if (lowPassGains[i] <= -24 && i > 0 && lowPassGains[i - 1] <= -24) continue;
                if (lowPassGains[i] <= -24)
                {
                    this.lowPassStartIndex = i;
                }
                if (this.lowPassFreqs[i] > 0)
                {
                    this.lowPassPoints.Add(new Point(base.GetX(this.lowPassFreqs[i]), base.GetY(this.lowPassGains[i])));
                }
            }
        }
        /// <summary>
        /// Any model property change triggers a full reserialize and reparse.
        /// </summary>
        void EQModel_PropertyChanged2(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateFilterString();
        }
        string oldFilterStr = "";
        /// <summary>
        /// Serializes every section as freq, gain, Q, bypass flag and type code, appends a
        /// separator after each, then strips the last separator. ParseFilterString runs even with
        /// no sections; splitting an empty string yields one empty entry, so bandParams becomes a
        /// single BiquadParam that keeps its defaults because it fails the five-field check.
        /// </summary>
        void UpdateFilterString()
        {
            StringBuilder valueStr = new StringBuilder();
            int i = 0;
            foreach (var section in this.EQModel.EQSections)
            {
                valueStr.Append(section.Freq.ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(section.Gain.ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(section.Q.ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(section.Bypass ? de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(4986) : de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(4992));
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8268));
                valueStr.Append(((short)section.EQType).ToString());
                valueStr.Append(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8274));
                i++;
            }
            if (valueStr.Length > 0)
            {
                valueStr.Remove(valueStr.Length - 1, 1);
            }
            this.ParseFilterString(valueStr.ToString());
        }
        /// <summary>
        /// Rebuilds bandParams from the text: entries are split on ';', fields on '&amp;'. An entry
        /// must have exactly five fields, in the order freq, gain, Q, bypass, type; any other entry
        /// stays a default BiquadParam. The array is replaced rather than updated, so the hit
        /// rectangles from the previous render are lost until the next OnRender redraws the
        /// handles.
        /// </summary>
        private void ParseFilterString(string validFilterStr)
        {
            this.IsFilterChanging = true;
            string filterStr = validFilterStr;
            string[] filters = filterStr.Split(';');
            this.bandParams = new BiquadParam[filters.Length];
            for (int i = 0; i < filters.Length && i < bandParams.Length; i++)
            {
                string[] filterParam = filters[i].Split('&');
                bandParams[i] = new BiquadParam();
                if (filterParam.Length == 5)
                {
                    bandParams[i].freq = Convert.ToDouble(filterParam[0]);
                    bandParams[i].gain = Convert.ToDouble(filterParam[1]);
                    bandParams[i].index = i;
                    bandParams[i].qParam[0].index = i;
                    bandParams[i].qParam[1].index = i;
                    // Any nonzero bypass field counts as bypassed.
                    bandParams[i].bypass = int.Parse(filterParam[3]) == 0 ? false : true;
                    double q = Convert.ToDouble(filterParam[2]);
                    bandParams[i].eqType = (EQType)int.Parse(filterParam[4]);
                    // With IsDBWidth the stored value is treated as a width in hundredths of an
                    // octave, N = q/100, and converted with Q = sqrt(2^N)/(2^N - 1). For example,
                    // 100 gives N = 1 and Q = sqrt(2) ≈ 1.414, while 0 divides by zero and gives
                    // an infinite Q.
                    if (this.IsDBWidth)
                        bandParams[i].q = Math.Sqrt(Math.Pow(2, q / 100)) / (Math.Pow(2, q / 100) - 1);
                    else bandParams[i].q = q;
                }
            }
            this.oldFilterStr = validFilterStr;
            IsFilterChanging = false;
            base.InvalidateVisual();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // A bypass-all model draws with a stronger line; flat mode lowers both alphas.
            this.mFilterBackgroundAlpha = (byte)(this.IsFlat ? 20 : 50);
            if (EQModel.BypassAll)
                mFilterLineAlpha = (byte)(this.IsFlat ? 90 : 255);
            else mFilterLineAlpha = (byte)(this.IsFlat ? 60 : 180);


            // The fill has alpha 0 but is not null, so WPF still hit-tests the whole coordinate
            // area and mouse events reach the control over empty parts of the plot.
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), new Pen(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), 1), this.CoordinateRect);

            this.DrawCurve(drawingContext);

            // Handles are drawn only when both CanChangeValue and CanChangeGain hold, and
            // OnMouseDown can pick a band only after they have been drawn.
            if (this.CanChangeValue)
                if (this.CanChangeGain)
                {
                    this.DrawGainPoints(drawingContext);
                }
        }
        /// <summary>
        /// Recalculates the curve on every call, then closes it into a polygon down to the bottom
        /// edge, between the x of 24 kHz and the left edge.
        /// </summary>
        public void DrawCurve(DrawingContext g)
        {
            var rect = CoordinateRect;

            this.CalculateCurve();

            var pathStream = new StreamGeometry();
            using (var ctx = pathStream.Open())
            {
                // The curve must contain at least one point, because First() throws on an empty
                // array.
                ctx.BeginFigure(curvePoints.First(), true, true);
                ctx.PolyLineTo(curvePoints.ToList(), true, true);
                var xxxxx = GetX(24000);
                ctx.LineTo(new Point(xxxxx, rect.Bottom), false, true);
                ctx.LineTo(new Point(rect.Left, rect.Bottom), false, true);
                ctx.LineTo(curvePoints.First(), false, true);

                var msbg = new SolidColorBrush(Color.FromArgb(mFilterBackgroundAlpha, 52, 204, 226));
                var mspn = new SolidColorBrush(Color.FromArgb(mFilterLineAlpha, 52, 204, 226));
                // With BypassAll false the fill is fully transparent and only the outline shows.
                if (!EQModel.BypassAll)
                {
                    msbg = new SolidColorBrush(Color.FromArgb(0, 91, 91, 91));
                }
                g.DrawGeometry(
                    msbg,
                    new Pen(mspn, 1.5),
                    pathStream
                );
            }
        }
        /// <summary>
        /// Draws a numbered ring for each non-null band and records its square bounding box in
        /// rectPoint for mouse hit tests. The brush index i counts only non-null bands.
        /// </summary>
        void DrawGainPoints(DrawingContext g)
        {

            int i = 0;
            foreach (var bandparam in this.bandParams)
            {
                var drawPointRadius = 10;
                var drawPointInnerRadius = 8;
                var point_brush = Brushes.White;
                if (bandparam != null)
                {
                    // Because this method runs only when CanChangeGain is true, every non-null
                    // band is marked here; nothing in this class clears the flag.
                    if (bandparam.gain != 0 || CanChangeGain)
                    {
                        bandparam.canChangeGain = true;
                    }
                    if (bandparam.canChangeGain)
                    {
                        // The selected band gets a larger ring, 14/12 instead of 10/8 pixels.
                        if (this.CurrentMoveParam != null)
                        {
                            if (bandparam.index == this.CurrentMoveParam.index)
                            {
                                drawPointRadius = 14;
                                drawPointInnerRadius = 12;
                            }
                        }
                        var focusPoint = new Point(GetX(bandparam.freq), GetY(bandparam.gain));
                        var moveCicle = new EllipseGeometry(focusPoint, drawPointRadius, drawPointRadius);
                        var moveinnerCicle = new EllipseGeometry(focusPoint, drawPointInnerRadius, drawPointInnerRadius);
                        var gg = new GeometryGroup();
                        // Even-odd filling of two concentric circles paints only the band between
                        // radii, producing a ring.
                        gg.FillRule = FillRule.EvenOdd;
                        gg.Children.Add(moveCicle);
                        gg.Children.Add(moveinnerCicle);
                        g.DrawGeometry(this.GainPointColor[i], new Pen(new SolidColorBrush(Color.FromArgb(0, 52, 204, 226)), 1), gg);
                        // Labels from 10 upward have two digits, so they are shifted 5 px left
                        // instead of 3 to stay centred.
                        int curveleft = bandparam.index + 1 > 9 ? 5 : 3;//高于9多1带字母
                        g.DrawText(new FormattedText((bandparam.index + 1).ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(de5BUeyow0vQGQblqw.tGKfh2CH8Hn5KYlMr8.yMqsLkv66M(8354)), 10, point_brush), new Point(focusPoint.X - curveleft, focusPoint.Y - 6));
                        // Hit box is the outer circle's square, so for the selected band it grows
                        // to 28 by 28 pixels.
                        bandparam.rectPoint = new Rect(focusPoint.X - drawPointRadius, focusPoint.Y - drawPointRadius, drawPointRadius * 2, drawPointRadius * 2);
                    }
                    i++;
                }
            }
        }
        /// <summary>
        /// Picks the first band, in array order, whose last drawn hit box contains the press; where
        /// handles overlap, the lower index wins.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            startP.X = e.GetPosition(this).X;
            startP.Y = e.GetPosition(this).Y;
            if (this.CurrentMoveParam != null)
            {
                lock (this.CurrentMoveParam)
                {
                    this.CurrentMoveParam = this.bandParams.FirstOrDefault(c =>
                    {
                        return c != null && c.rectPoint.Contains(startP);
                    });
                }
            }
            else
            {
                //判断鼠标按下时，是否按在控制点区域内
                this.CurrentMoveParam = this.bandParams.FirstOrDefault(c =>
                {
                    return c != null && c.rectPoint.Contains(startP);
                });
            }
            // A hit shows the Q marker and marks the section visible only for the picked band, and
            // hides them for the others. This relies on bandParams and EQSections having the same
            // order and length.
            if (this.CurrentMoveParam != null)
            {
                int index = 0;
                foreach (var item in bandParams)
                {
                    if (item.Equals(CurrentMoveParam))
                    {
                        item.qParam[0].isShow = true;
                        EQModel.EQSections[index].CurrentVisible = Visibility.Visible;
                    }
                    else
                    {
                        item.qParam[0].isShow = false;
                        EQModel.EQSections[index].CurrentVisible = Visibility.Hidden;
                    }
                    index++;
                }
                e.Handled = true;
                {
                    // Capturing the mouse keeps move events arriving while dragging outside the
                    // control; OnMouseUp releases it.
                    this.CaptureMouse();
                }
            }
            else
            {
                // A press that misses every handle hides the marker on all sections, and
                // CurrentMoveParam is left null.
                foreach (var item in this.EQModel.EQSections)
                {
                    item.CurrentVisible = Visibility.Hidden;
                }
            }
            this.InvalidateVisual();
        }
        /// <summary>
        /// All work is queued to the dispatcher, and any exception inside the queued action is
        /// caught and discarded. A left-button drag changes the selected band; without a pressed
        /// button the method only sets the hover cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Flat mode ignores mouse movement entirely.
            if (IsFlat) return;
            this.Dispatcher.BeginInvoke(
                                new Action(() =>
                   {
                       try
                       {
                           var mouseOnPoint = e.GetPosition(this);
                           var currentMoveParam = this.bandParams.FirstOrDefault(c =>
                           {
                               return c != null && c.rectPoint.Contains(mouseOnPoint);
                           });
                           if (e.LeftButton == MouseButtonState.Pressed)
                           {
                               // Because '&' binds looser than '-', this is ((now & Max) - last) &
                               // Max, which masks off the sign bit so the elapsed time is never
                               // negative.
                               var ms = (DSP.Config.ConfigBase.StopwatchTimer.ElapsedMilliseconds & long.MaxValue) - lastMoveTime & long.MaxValue;
                               // Drag updates are throttled to at most one per 50 ms.
                               if (ms < 50) return;
                               lastMoveTime = DSP.Config.ConfigBase.StopwatchTimer.ElapsedMilliseconds & long.MaxValue;
                               var pointMoved = e.GetPosition(this);
                               // X is clamped between the pixels for 0 Hz and 20 kHz, so a drag
                               // cannot set a band outside that range.
                               var right = GetX(20000);
                               var left = GetX(0);
                               if (pointMoved.X > right)
                               {
                                   pointMoved.X = right;
                               }
                               else if (pointMoved.X < left)
                               {
                                   pointMoved.X = left;
                               }
                               this.Dispatcher.BeginInvoke(
                               new Action(() =>
                                   {
                                       if (this.CurrentMoveParam != null)
                                       {
                                           lock (this.CurrentMoveParam)
                                           {
                                               DSP.Common.DispatcherHelper.DoEvents();
                                               // SizeAll when both axes can change; SizeNS when
                                               // only gain can move.
                                               if (this.CanChangeFreq && this.CanChangeGain)
                                               {
                                                   Cursor = System.Windows.Input.Cursors.SizeAll;
                                               }
                                               else if (!CanChangeFreq && this.CurrentMoveParam.canChangeGain)
                                               {
                                                   Cursor = System.Windows.Input.Cursors.SizeNS;
                                               }
                                               // GetD maps the pointer y back to a gain; the value
                                               // is written to both the band and its model section
                                               // so the two stay in step.
                                               this.CurrentMoveParam.gain = GetD(pointMoved.Y);//更新对应BiquadParam的gain
                                               EQModel.EQSections[this.CurrentMoveParam.index].Gain = (float)this.CurrentMoveParam.gain;//更新对应EQModel的gain

                                               // Frequency follows the pointer only when
                                               // CanChangeFreq is set; otherwise only gain changes.
                                               if (this.CanChangeFreq)
                                               {
                                                   this.CurrentMoveParam.freq = GetF(pointMoved.X);
                                                   EQModel.EQSections[this.CurrentMoveParam.index].Freq = this.CurrentMoveParam.freq;
                                               }

                                               // Dragging a band always turns its bypass off in the
                                               // view copy; the model section's Bypass is not
                                               // changed here.
                                               this.CurrentMoveParam.bypass = false;

                                               this.RaiseEvent(new RoutedEventArgs(InPEQDiagram.IsParamChangeEvent));

                                               InvalidateVisual();
                                           }
                                       }
                                       else if (this.currentQParam != null)
                                       {
                                           Cursor = Cursors.SizeWE;
                                       }
                                   }));
                           }
                           else
                           {
                               // Hover cursor uses the band found under the pointer on this event,
                               // not the selected band.
                               if (currentMoveParam != null)
                               {
                                   if (this.CanChangeGain && !this.CanChangeFreq)
                                   {
                                       Cursor = System.Windows.Input.Cursors.SizeNS;
                                   }
                                   else if (this.CanChangeGain && this.CanChangeFreq)
                                   {
                                       Cursor = System.Windows.Input.Cursors.SizeAll;
                                   }
                               }
                               else
                               {
                                   Cursor = System.Windows.Input.Cursors.Arrow;
                               }
                           }
                       }
                       catch (Exception)
                       {
                       }
                   }));
        }

        /// <summary>
        /// Linear map from a Q range of 0.02 to 50 onto display widths 150 down to 15.
        /// </summary>
        private double Q_to_Width(double g)
        {
            int dispQh = 150;
            int dispQl = 15;

            // For example, g = 0.02 gives 150, g = 50 gives 15, and g = 25.01 gives about 82.5.
            return dispQh - (dispQh - dispQl) * (g - 0.02) / (50.0 - 0.02);
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.Cursor = Cursors.Arrow;
                // Releasing capture ends the drag started in OnMouseDown.
                this.ReleaseMouseCapture();
            }
            base.OnMouseUp(e);

        }
        /// <summary>
        /// Builds curvePoints by combining two kinds of responses. Peaking bands are added directly
        /// into _tempGains at a sorted frequency list that includes each band's centre. Shelf, pass
        /// and crossover responses are computed into per-filter arrays at pixel frequencies, then
        /// looked up by rounded pixel x. Each point's gains are summed in dB and the result is
        /// clamped to the coordinate area.
        /// </summary>
        private void CalculateCurve()
        {
            long i;
            int j;
            long step = 1;
            // One sample per pixel up to 24 kHz plus one per band; e.g. left 40 and GetX(24000) =
            // 640.4 give ceil(600.4) = 601, and with 5 bands count is 606.
            int count = (int)Math.Ceiling(Math.Ceiling(GetX(24000) - this.CoordinateRect.Left) / step);
            count += bandParams.Length;
            double[] _freqs = new double[count];

            this.FreqAndGainsCache.Clear();
            this.eqCache.Clear();
            this.dicPCache.Clear();
            // curveFreqs runs one pixel per entry from the left edge for all count entries.
            double[] curveFreqs = new double[count];
            for (int k = 0; k < curveFreqs.Length; k++)
            {
                curveFreqs[k] = base.GetF(k + this.CoordinateRect.Left);
            }
            #region 包含关键点的数组
            // The first bandParams.Length slots of _freqs hold band centre frequencies so each
            // peak tip is sampled exactly. Null bands leave a 0 in their slot.
            for (j = 0; j < bandParams.Length; j++)
            {
                if (bandParams[j] != null)
                {
                    _freqs[j] = bandParams[j].freq;
                    this.FreqAndGainsCache.Add(new FreqAndGains() { freqs = curveFreqs, gains = new double[curveFreqs.Length] });
                    this.eqCache.Add(new Point[2]);
                    this.dicPCache.Add(new Dictionary<float, float>());
                }
            }
            #endregion
            #region Xover
            // Fresh zeroed arrays, so a skipped crossover part contributes no gain.
            highPassGains = new double[curveFreqs.Length];
            lowPassGains = new double[curveFreqs.Length];
            // A missing crossover or an unsupported slope skips only that crossover part; the
            // pixel slots are still filled below.
            if (EQModel.XOverParam == null) goto xoverDone;
            // The high part is computed only when HighBypass is true. For filter types 0 and 2
            // only 12 or 24 slopes are accepted, and any other slope jumps past the high part to
            // the low part.
            if (EQModel.XOverParam.HighBypass)
            {
                if (EQModel.XOverParam.HighFilterType == 0 || EQModel.XOverParam.HighFilterType == 2)
                switch (EQModel.XOverParam.HighLevel)
                {
                    case 12:
                    case 24: break;
                    default: goto lowXover;
                }
                var param = new Filters2.filter_t { q = (double)(EQModel.XOverParam.HighLevel / 6), filter_type = (Filters2.FilterType)EQModel.XOverParam.HighFilterType, freq = EQModel.XOverParam.HighFreq, fs = 48000, gain = EQModel.XOverParam.HighGain, bandType = Filters2.TBQType.bqHighPass };
                Filters2.filters_freqz(ref param, curveFreqs, highPassGains, true);
                this.FreqAndGainsCache.Add(new FreqAndGains() { freqs = curveFreqs, gains = highPassGains });
                this.eqCache.Add(new Point[2]);
                this.dicPCache.Add(new Dictionary<float, float>());
            }
            // Same rules for the low part; an unsupported slope skips straight to filling the
            // pixel frequencies.
            lowXover:
            if (EQModel.XOverParam.LowBypass)
            {
                if (EQModel.XOverParam.LowFilterType == 0 || EQModel.XOverParam.LowFilterType == 2)
                switch (EQModel.XOverParam.LowLevel)
                {
                    case 12:
                    case 24: break;
                    default: goto xoverDone;
                }
                var param = new Filters2.filter_t { q = (double)(EQModel.XOverParam.LowLevel / 6), filter_type = (Filters2.FilterType)EQModel.XOverParam.LowFilterType, freq = EQModel.XOverParam.LowFreq, fs = 48000, gain = EQModel.XOverParam.LowGain, bandType = Filters2.TBQType.bqLowPass };
                Filters2.filters_freqz(ref param, curveFreqs, lowPassGains, true);
                this.FreqAndGainsCache.Add(new FreqAndGains() { freqs = curveFreqs, gains = lowPassGains });
                this.eqCache.Add(new Point[2]);
                this.dicPCache.Add(new Dictionary<float, float>());
            }
            #endregion
            // j continues from bandParams.Length, so this fills the remaining slots of _freqs with
            // pixel frequencies. Once i passes the right edge it sticks there, repeating the edge
            // frequency.
            xoverDone:
            for (i = (long)this.CoordinateRect.Left; j < count; i += step, j++)
            {
                if (i > this.CoordinateRect.Right) i = (long)this.CoordinateRect.Right;
                _freqs[j] = base.GetF(i);
            }

            // Sorting merges the band centres into the pixel frequencies in ascending order for
            // the polyline.
            Array.Sort<double>(_freqs);
            var _tempGains = new double[count];
            for (j = 0; j < _tempGains.Length; j++)
            {
                _tempGains[j] = 0;
            }
            // Only non-bypassed bands contribute, so the bandGain ternary always yields the band's
            // gain.
            for (j = 0; j < bandParams.Length; j++)
            {
                if (bandParams[j] != null && !bandParams[j].bypass)
                {
                    double bandGain = bandParams[j].bypass ? 0 : bandParams[j].gain;
                    switch (bandParams[j].eqType)
                    {
                        case EQType.eq_lowshelf:
                            ComputeFilterResponse(Filters2.FilterType.eq_lowshelf, bandParams[j].q, (int)bandParams[j].freq, bandGain, ref FreqAndGainsCache[j].freqs, ref FreqAndGainsCache[j].gains); 
                            break;
                        case EQType.eq_highshelf:
                            ComputeFilterResponse(Filters2.FilterType.eq_highshelf, bandParams[j].q, (int)bandParams[j].freq, bandGain, ref FreqAndGainsCache[j].freqs, ref FreqAndGainsCache[j].gains);
                            break;
                        case EQType.eq_lpf:
                            ComputeFilterResponse(Filters2.FilterType.eq_lpf, bandParams[j].q, (int)bandParams[j].freq, bandGain, ref FreqAndGainsCache[j].freqs, ref FreqAndGainsCache[j].gains); 
                            break;
                        case EQType.eq_hpf:
                            ComputeFilterResponse(Filters2.FilterType.eq_hpf, bandParams[j].q, (int)bandParams[j].freq, bandGain, ref FreqAndGainsCache[j].freqs, ref FreqAndGainsCache[j].gains);
                            break;
                        // Peaking and any other unlisted type use the analytic peaking formula at
                        // the sorted frequencies; the listed types use Filters2 on the band's
                        // cached arrays.
                        default:AddPeakingResponse(bandParams[j].freq, bandGain, bandParams[j].q, _freqs, ref _tempGains);break;
                    }
                }
            }

            // Converts each per-filter response to pixel points; x is rounded so it can be matched
            // against the rounded x of the main curve.
            for (int k = 0; k < FreqAndGainsCache.Count; k++)
            {
                eqCache[k] = new Point[count];
                dicPCache[k].Clear();
                for (j = 0; j < FreqAndGainsCache[k].freqs.Length; j++)
                {
                    eqCache[k][j].X = Math.Round(GetX(FreqAndGainsCache[k].freqs[j]), 0);
                    eqCache[k][j].Y = GetY(FreqAndGainsCache[k].gains[j]);
                    // Several frequencies can round to the same pixel; the last one wins.
                    if(!dicPCache[k].ContainsKey((float)eqCache[k][j].X))
                        dicPCache[k].Add((float)eqCache[k][j].X, (float)eqCache[k][j].Y);
                    else
                        dicPCache[k][(float)eqCache[k][j].X] = (float)eqCache[k][j].Y;
                }
            }
            // One output point per entry in the sorted frequency list.
            this.curvePoints = new Point[count];
            for (j = 0; j < _tempGains.Length; j++)
            {
                this.curvePoints[j].X = Math.Round(GetX(_freqs[j]), 0);
                this.curvePoints[j].Y = GetY(_tempGains[j]);
                float jj = 0;
                // Each filter whose map has this pixel adds its gain in dB, converted back from y
                // with GetD; filters without that pixel add nothing.
                foreach (var bb in dicPCache)
                {
                    if(bb.ContainsKey((float)this.curvePoints[j].X))
                        jj+=GetD(bb[(float)this.curvePoints[j].X]);
                }
                // Adds the peaking sum, recovered from the y just computed, before converting the
                // total back to a y coordinate.
                jj += GetD(this.curvePoints[j].Y);

                this.curvePoints[j].Y = GetY((double)jj);
                // Clamping keeps the curve inside the plot even when the summed gain exceeds the
                // axis range.
                if (this.curvePoints[j].Y < this.CoordinateRect.Top) this.curvePoints[j].Y = this.CoordinateRect.Top;
                if (this.curvePoints[j].Y > this.CoordinateRect.Bottom) this.curvePoints[j].Y = this.CoordinateRect.Bottom;
            }
        }
        /// <summary>
        /// Fills gains with the Filters2 response of one filter at the given frequencies, at a 48
        /// kHz sample rate. The frequency is passed as an int, so a fractional centre is truncated.
        /// </summary>
        private void ComputeFilterResponse(Filters2.FilterType fType, double q, int freq, double gain, ref double[] f, ref double[] gains)
        {
            var param = new Filters2.filter_t { q = q, freq = freq, fs = 48000, gain = gain, filter_type = fType };
            Filters2.filters_freqz(ref param, f, gains, true);
        }

        /// <summary>
        /// Adds the dB magnitude of an analog peaking filter, N(s)/D(s) with N = s² + s·(A/Q)·w0 +
        /// w0² and D = s² + s·w0/(A·Q) + w0², at each frequency. It accumulates into gains, so
        /// calling it once per band sums all peaking bands in dB.
        /// </summary>
        private void AddPeakingResponse(double freq, double gain, double q, double[] freqs, ref double[] gains)
        {
            var w0 = 2 * Math.PI * freq;
            var w0_sqr = w0 * w0;//w0的平方
            var w0_cub = w0 * w0_sqr;//w0的三次方
            // A = 10^(gain/40), so A² is the linear peak gain; for 6 dB, A ≈ 1.413 and A² ≈ 1.995.
            var amp = Math.Pow(10.0, gain / 40.0);//gain的幅度值
            var amp_sqr = amp * amp;//gain幅度值的平方
            var factor = q * q;//q值的平方
            var _qfact_num = w0_sqr / factor;
            // These are the real and imaginary parts of N·conj(D), and _den is |D|², so the
            // magnitude is |N·conj(D)|/|D|² = |N|/|D|.
            var temp = (amp_sqr - 1.0) / (amp * q);
            var w_sqr = 0.0;
            var w_cub = 0.0;
            for (int i = 0; i < freqs.Length; i++)
            {
                var feq = freqs[i];
                var w = 2 * Math.PI * feq;
                w_sqr = w * w;
                w_cub = w * w_sqr;

                var _qfact_den = w0_sqr - w_sqr;
                _qfact_den *= _qfact_den;
                var _simp_num = _qfact_num * w_sqr;
                var _num_re = _qfact_den + _simp_num;//_num_re
                var _num_im = temp * (w0_cub * w - w0 * w_cub);//_num_im
                var _den = _qfact_den + _simp_num / amp_sqr;//_den
                // At w = w0 the imaginary part is 0 and the ratio is A², giving exactly the band
                // gain; with gain 0, A = 1 and every term gives 0 dB.
                gains[i] += 20d * Math.Log10(Math.Sqrt(_num_re * _num_re + _num_im * _num_im) / _den);//虚部和实部根据滤波器方程计算出幅度值
            }
        }
        private void OnSizeChanged(object s, SizeChangedEventArgs e)
        {
            sizeChanged = true;
        }
    }
}
