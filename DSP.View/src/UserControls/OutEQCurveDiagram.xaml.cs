/*
 * Renders a parametric-EQ response view for an OutEQ model held in DataContext. It draws a closed,
 * filled shape whose upper edge is the summed dB response of the enabled, visible biquads, then a
 * circle for each filter. Each dependency-property callback, a size change and a BiquadCount
 * change on the model invalidate the visual. WPF then calls OnRender, which runs DrawCurve. Under
 * Bypass, the curve and points are replaced by a one-pixel black strip.
 */
using DSP.Common.Filters2;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using DSP.Models;
using DSP.Theme.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// OutEQCurveDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class OutPEQDiagram : EQBase
    {
        #region Properties
        /// <summary>
        /// Bubbling routed event that ApplyProperty raises, so ancestors can react to parameter
        /// edits without a direct reference to this control.
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent = EventManager.RegisterRoutedEvent("IsParamChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(OutPEQDiagram));
        /// <summary>
        /// The CLR event wrapper forwards subscriptions to the routed event, so XAML handlers and
        /// AddHandler calls share one handler list.
        /// </summary>
        public event RoutedEventHandler IsParamChanged
        {
            add { AddHandler(IsParamChangeEvent, value); }
            remove { RemoveHandler(IsParamChangeEvent, value); }
        }

        /// <summary>
        /// Binds two-way by default and defaults to false. Its callback only redraws; DrawCurve
        /// reads the value on each render.
        /// </summary>
        public static readonly DependencyProperty BypassProperty =
               DependencyProperty.Register("Bypass", typeof(bool), typeof(OutPEQDiagram),
               new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnBypass)));
        public bool Bypass
        {
            get { return (bool)GetValue(BypassProperty); }
            set { SetValue(BypassProperty, value); }
        }

        /// <summary>
        /// The List given in the metadata is a single default instance, shared by every control
        /// that doesn't assign its own list.
        /// </summary>
        public static readonly DependencyProperty GainPointColorProperty =
            DependencyProperty.Register("GainPointColor", typeof(List<Brush>), typeof(OutPEQDiagram),
                new PropertyMetadata(new List<Brush>()));
        public List<Brush> GainPointColor
        {
            get { return (List<Brush>)GetValue(GainPointColorProperty); }
            set { SetValue(GainPointColorProperty, value); }
        }

        /// <summary>
        /// Registered without a change callback, so setting it does not trigger a redraw by itself.
        /// </summary>
        public static readonly DependencyProperty IsDBWidthProperty =
               DependencyProperty.Register("IsDBWidth", typeof(bool), typeof(OutPEQDiagram),
               new PropertyMetadata(false));
        public bool IsDBWidth
        {
            get { return (bool)GetValue(IsDBWidthProperty); }
            set { SetValue(IsDBWidthProperty, value); }
        }

        public static readonly DependencyProperty CanChangeGainProperty =
               DependencyProperty.Register("CanChangeGain", typeof(bool), typeof(OutPEQDiagram),
               new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeGain)));
        public bool CanChangeGain
        {
            get { return (bool)GetValue(CanChangeGainProperty); }
            set { SetValue(CanChangeGainProperty, value); }
        }

        public static readonly DependencyProperty CanChangeQProperty =
         DependencyProperty.Register("CanChangeQ", typeof(bool), typeof(OutPEQDiagram),
         new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeQ)));
        public bool CanChangeQ
        {
            get { return (bool)GetValue(CanChangeQProperty); }
            set { SetValue(CanChangeQProperty, value); }
        }

        public static readonly DependencyProperty CanChangeFreqProperty =
         DependencyProperty.Register("CanChangeFreq", typeof(bool), typeof(OutPEQDiagram),
         new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeFreq)));
        public bool CanChangeFreq
        {
            get { return (bool)GetValue(CanChangeFreqProperty); }
            set { SetValue(CanChangeFreqProperty, value); }
        }

        /// <summary>
        /// Bounds which filter points are drawn: only biquads with ID from 0 to FilterNum - 1. With
        /// the default of 2, only IDs 0 and 1 get a circle.
        /// </summary>
        public static readonly DependencyProperty FilterNumProperty =
       DependencyProperty.Register("FilterNum", typeof(int), typeof(OutPEQDiagram),
       new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnFilterNum)));
        public int FilterNum
        {
            get { return (int)GetValue(FilterNumProperty); }
            set { SetValue(FilterNumProperty, value); }
        }

        /// <summary>
        /// The getter casts DataContext, so it yields null if DataContext holds anything other than
        /// an OutEQ. The setter moves the PropertyChanged subscription from the old model to the
        /// new one, so a replaced model no longer triggers redraws here. Assigning DataContext
        /// directly skips that subscription.
        /// </summary>
        public OutEQ EQModel
        {
            get
            {
                return this.DataContext as OutEQ;
            }
            set
            {
                var oldEQ = this.DataContext as OutEQ;
                if (oldEQ != null)
                {
                    oldEQ.PropertyChanged -= EQPropertyChanged;
                }

                this.DataContext = value;

                if (value != null)
                {
                    value.PropertyChanged += EQPropertyChanged;
                }
            }
        }
        #endregion
        public OutPEQDiagram()
        {
            InitializeComponent();
        }

        #region Methods
        #region View
        /// <summary>
        /// Only a change to BiquadCount forces a redraw; other model property changes leave the
        /// rendered curve as it is.
        /// </summary>
        private void EQPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BiquadCount")
            {
                InvalidateVisual();
            }
        }

       
        private void ApplyProperty()
        {
            RaiseEvent(new RoutedEventArgs(IsParamChangeEvent));
        }

       

        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawCurve(drawingContext);
        }

        #region IsParam
        /// <summary>
        /// Each callback casts with "as" and calls InvalidateVisual. The properties are registered
        /// with this owner type, so d is always an OutPEQDiagram here.
        /// </summary>
        static void OnCanChangeGain(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as OutPEQDiagram;
            o.InvalidateVisual();
        }
        static void OnCanChangeQ(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as OutPEQDiagram;
            o.InvalidateVisual();
        }
        static void OnBypass(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as OutPEQDiagram;
            o.InvalidateVisual();
        }
        static void OnCanChangeFreq(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as OutPEQDiagram;
            o.InvalidateVisual();
        }
        static void OnFilterNum(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as OutPEQDiagram;
            o.InvalidateVisual();
        }
        #endregion
        #region Draw
        /// <summary>
        /// draw the response curve and the filter points
        /// </summary>
        /// <param name="g">drawing context</param>
        public void DrawCurve(DrawingContext g)
        {

            // Bypass returns before any model access, so the curve and the filter points are both
            // hidden while it is set.
            if (Bypass)
            {
                g.DrawRectangle(Brushes.Black, null, new Rect(0, 0, 1, ActualHeight));
                return;
            }

            // A zero or negative height returns before any geometry is built.
            if (ActualHeight <= 0)
            {
                return;
            }

            //通过biquad draw 每种不同的biquad类型
            PathGeometry geom = new PathGeometry();
            // The figure runs left along the level renderGain + supportRange, across through the
            // response samples, down to renderGain - supportRange at ActualWidth, up the right
            // edge, and back to the start.
            PathFigure fig = new PathFigure();

            //start the top 边界
            fig.StartPoint = new Point(0,mapdBtoControl(renderGain + supportRange));

            //draw top 边界
            var pointDif = new Point(Width/ResolutionWidth, 0);

            // The step is Width / ResolutionWidth. For example, Width 600 with ResolutionWidth 300
            // gives 2 px, so the loop samples x = 2 through 598.
            fig.Segments.Add(new LineSegment(fig.StartPoint + (Vector)pointDif, true));
            //进入逻辑演算
            for (int i = 1; i < ResolutionWidth; i++)
            {
                // Each column's sum is computed inside EQModel.LockObj.lockF, so the Biquads list
                // is read within that call.
                EQModel.LockObj.lockF(new Action(() =>
                {
                    var freqResponseOut = 0.0;
                    // Summing dB values combines the cascaded filters, since adding decibels
                    // multiplies their magnitudes. Indices below bypassGainNum are never added,
                    // and filters that are off or hidden are skipped.
                    for (int filterIdx = bypassGainNum; filterIdx < EQModel.Biquads.Count(); filterIdx++)
                    {
                        if (EQModel.Biquads[filterIdx].ON && EQModel.Biquads[filterIdx].Visible)
                            freqResponseOut += EQModel.Biquads[filterIdx].OnGetFreqResponseDB(mapXtoFreq(pointDif.X * i));
                    }
                    // A sample that falls past Width is drawn at 0 dB, whatever the filters sum
                    // to.
                    if (pointDif.X * i > Width)
                        freqResponseOut = 0;
                    fig.Segments.Add(new LineSegment(new Point(pointDif.X * i, mapdBtoControl(freqResponseOut)), true));
                }));

            }

             //draw bottom 边界
            fig.Segments.Add(new LineSegment(new Point(ActualWidth, mapdBtoControl(renderGain - supportRange)), true));

            //draw right 边界
            fig.Segments.Add(new LineSegment(new Point(ActualWidth, mapdBtoControl(renderGain + supportRange)), true));
            //draw close 边界
            fig.Segments.Add(new LineSegment(fig.StartPoint, true));

            fig.IsClosed = true;

            geom.Figures.Add(fig);

            // A black fill is drawn first. The themed fill and outline are then drawn over the
            // same geometry, so the translucent theme colour is blended over black.
            g.DrawGeometry(Brushes.Black, null, geom);

            // FindResource throws if EqualThemeBrush cannot be found, and the cast requires the
            // resource to be a SolidColorBrush.
            var paintBrush = (SolidColorBrush)FindResource("EqualThemeBrush");

            // The alpha is renderAlpha × 25.5, so a renderAlpha of 4 gives 102 out of 255, and a
            // renderAlpha of 10 gives 255.
            g.DrawGeometry(new SolidColorBrush(Color.FromArgb((byte)(renderAlpha * 25.5f), paintBrush.Color.R, paintBrush.Color.G, paintBrush.Color.B)), new Pen(paintBrush, renderPenWidth), geom);

            foreach (BiquadParam bqp in EQModel.Biquads.Where(d => d.ON && d.Visible && d.ID >= 0 && d.ID <= FilterNum - 1))
            {
                // The filter's stored response is updated before GetBiquadPoint positions its
                // circle.
                bqp.OnUpdateFreqResponseDB();
                var pointBrush = new SolidColorBrush(Color.FromArgb((byte)(renderAlpha * 25.5f), bqp.Color.R, bqp.Color.G, bqp.Color.B));
                // The radius is r × (1 + |Gain| / outGainWidth). For example, r = 5, Gain = -6 and
                // outGainWidth = 12 give 7.5, so cuts and boosts of the same size get circles of
                // the same size.
                g.DrawEllipse(pointBrush,
                new Pen(pointBrush, renderPenWidth),
                GetBiquadPoint(bqp),
                GetPointRadius() + GetPointRadius() * Math.Abs(bqp.Gain) / outGainWidth, GetPointRadius() + GetPointRadius() * Math.Abs(bqp.Gain) / outGainWidth);
            }
        }
        #endregion Draw

        #region Events
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
        }

        double EnableFreqControl(double f)
        {
            return 0;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// if the size of this object changes, force the points to be regenerated.
        /// </summary>
        private void DrawingPanelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The response samples depend on Width and ActualWidth, so a size change needs a full
            // re-render to rebuild the geometry.
            InvalidateVisual();
        }

        #endregion Events
        #endregion
       
        #endregion
    }
}
