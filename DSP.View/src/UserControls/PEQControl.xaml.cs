/*
 * Draws a parametric EQ response for a PEQ model on a black background and lets the user drag
 * filter points with the mouse. OnRender clears the background and, when a model is set, builds
 * one BiquadMatrix per band through InitBiquadParams whenever the cache is empty or Width/Height
 * changed. It then draws the response through DrawCurve and a marker per active filter through
 * DrawFocus. The mouse handlers run a Normal → Drag → Dragging state machine: the press picks a
 * filter, and each move turns pointer travel into a frequency/gain delta passed to
 * SetCurrentlyFilter. The cached width, height, widthCenter and biquadParams are shared by the
 * drawing and hit-testing code and must be refreshed together.
 */
#region using

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;

using DSP.Common.Filters2;
using DSP.Models;
using DSP.Theme.Controls;

#endregion

namespace DSP.View.UserControls
{
    /// <summary>
    /// PEQControl.xaml 的互動邏輯
    /// </summary>
    public partial class PEQDiagram : EQBase
    {
        #region Member Variables

        /// <summary>
        /// Half of the vertical span in dB: the centre line is 0 dB and each edge is ±12 dB.
        /// Dragging clamps gains to this range too.
        /// </summary>
        private const int DB_RANGE = 12;

        /// <summary>
        /// Twelve ARGB entries ending in black; GetCellDBs uses the count minus one, 11, as its
        /// number of samples per band.
        /// </summary>
        private readonly Color[] colors = new Color[] { 
													Color.FromArgb(255, 254, 62, 100), 
													Color.FromArgb(255, 254, 161, 62),
													Color.FromArgb(255, 254, 238, 62), 
													Color.FromArgb(255, 60, 238, 88),
													Color.FromArgb(255, 62, 155, 242), 
													Color.FromArgb(255, 60, 66, 254),
													Color.FromArgb(255, 200, 62, 254),  
													Color.FromArgb(255, 254, 62, 233),
													Color.FromArgb(255, 130, 62, 130),  
													Color.FromArgb(255, 151, 20, 78), 
													Color.FromArgb(255, 255, 0, 0), Color.Black};

        /// <summary>
        /// Once set by a drag step, lets OnMouseMove keep handling the drag even when the pointer
        /// is outside the control's bounds.
        /// </summary>
        private bool isMouseMove = false;
        /// <summary>
        /// Filter picked by OnMouseDown; OnMouseMove reads its Frequency, Gain and FilterType on
        /// every drag step.
        /// </summary>
        private IFilter filter;

        /// <summary>
        /// Keyed 0–9 by band. Null means the cache is stale and the next OnRender rebuilds it.
        /// </summary>
        private Dictionary<int, BiquadMatrix>  biquadParams = null;

        /// <summary>
        /// Width and Height as captured by InitBiquadParams; OnRender compares them with the live
        /// values to detect a resize.
        /// </summary>
        private double width;
        private double height;

        /// <summary>
        /// Half of the cached width. The curve's x mapping treats this as 0 octaves, and DrawCurve
        /// only samples to its right.
        /// </summary>
        private double widthCenter;

        /// <summary>
        /// Pointer position where the current drag step began; it moves to the latest position
        /// after every applied step, so deltas are incremental.
        /// </summary>
        private Point startPoint;
        private double moveX;
        private double moveY;

        /// <summary>
        /// DrawCurve draws only while this is true.
        /// </summary>
        private bool _isUpdate = true;
        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty BypassProperty =
            DependencyProperty.Register("Bypass", typeof(bool), typeof(PEQDiagram),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnBypassChanged)));

        public static readonly DependencyProperty CanChangeGainProperty =
            DependencyProperty.Register("CanChangeGain", typeof(bool), typeof(PEQDiagram),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeGainChanged)));

        public static readonly DependencyProperty CanChangeQProperty =
            DependencyProperty.Register("CanChangeQ", typeof(bool), typeof(PEQDiagram),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeQChanged)));

        public static readonly DependencyProperty CanChangeFreqProperty =
            DependencyProperty.Register("CanChangeFreq", typeof(bool), typeof(PEQDiagram),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnCanChangeFreqChanged)));

        /// <summary>
        /// Defaults to an empty brush list created at registration time.
        /// </summary>
        public static readonly DependencyProperty GainPointColorProperty =
            DependencyProperty.Register("GainPointColor", typeof(List<Brush>), typeof(PEQDiagram),
                new PropertyMetadata(new List<Brush>()));

        /// <summary>
        /// Defaults to 2.
        /// </summary>
        public static readonly DependencyProperty FilterNumProperty =
            DependencyProperty.Register("FilterNum", typeof(int), typeof(PEQDiagram),
                new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnFilterNumChanged)));

        public static readonly DependencyProperty IsDBWidthProperty =
            DependencyProperty.Register("IsDBWidth", typeof(bool), typeof(PEQDiagram),
                new PropertyMetadata(false));

        /// <summary>
        /// Bubbling routed event; the IsParamChanged CLR event adds and removes handlers on it.
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent =
            EventManager.RegisterRoutedEvent("IsParamChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PEQDiagram));

        #endregion

        #region Props

        public PEQ EQModel
        {
            get { return (PEQ)GetValue(EQModelProperty); }
            set
            {
				// Cleared so that the next OnRender rebuilds every BiquadMatrix from the new
				// model's band values.
				SetValue(EQModelProperty, value);
				if(this.EQModel != null)
				{
                    this.biquadParams = null;
                    // Drawing of the curve is switched off around the invalidation request and
                    // switched back on right after it.
                    this._isUpdate = false;
                    this.InvalidateVisual();
                    this._isUpdate = true;
                }
            }
        }

        public event RoutedEventHandler IsParamChanged
        {
            add { AddHandler(IsParamChangeEvent, value); }
            remove { RemoveHandler(IsParamChangeEvent, value); }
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
        #endregion

        #region Nested Methods
        /// <summary>
        /// Loads the XAML part of the control.
        /// </summary>
        public PEQDiagram()
        {
            InitializeComponent();
        }

		protected override void OnRender(DrawingContext drawingContext)
		{
			Rect currRenderSize = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
			DrawHelper.DrawRectangle(drawingContext, Brushes.Black, null, currRenderSize);

			// Rebuilds only when there is a model and either nothing is cached or the declared
			// Width/Height differ from the cached size. The background above uses
			// ActualWidth/ActualHeight instead.
			if(this.EQModel != null && (this.biquadParams == null || this.Width != this.width || this.Height != this.height))
			{
				InitBiquadParams();
			}

			if(this.EQModel != null)
			{
				DrawCurve(drawingContext);
				DrawFocus(drawingContext);
			}
		}
			
        /// <summary>
        /// Maps a control point to the summed EQ response at that position: the y offset is
        /// converted to dB and each active band's contribution is added.
        /// </summary>
        private Point GetEQPoint(Point p)
        {
            // Distance from the centre line scaled to ±DB_RANGE; with height 280, p.Y = 70 gives
            // (70 − 140) / 140 × 12 = −6.
            double f = (p.Y - height / 2) / (height / 2) * DB_RANGE;
            // Each width of travel is 10 octaves above 20000 Hz: p.X = 0 gives 20000, p.X =
            // width/2 gives 20000 × 32.
            double freq = 20000 * Math.Pow(2, p.X / this.width * 10);
            
            double[] cellDB = new double[] { f, freq };

            // Bands past _filterLimit and bands set to NoFilter add nothing.
            for (int i = 0; i < this._filterLimit; i++)
            {
                if (this.EQModel.FilterTypes[i] == FilterType.NoFilter)
                {
                    continue;
                }

                double[] tmp = new double[2];

                // For the two shelving types, a Q of exactly 0.4 (within 1e-6) is passed as 0.707;
                // every other type passes its stored Q unchanged.
                GetFilterDB(
                            this.EQModel.Frequencys[i],
                            this.EQModel.FilterTypes[i] == FilterType.LoShelving || this.EQModel.FilterTypes[i] == FilterType.HiShelving
                                ? (Math.Abs(this.EQModel.Qs[i] - 0.4) < 0.000001 ? 0.707 : this.EQModel.Qs[i]) :
								this.EQModel.Qs[i],
                            this.EQModel.Gains[i],
                            cellDB,
                            ref tmp
                        );

                // Only the dB slot is accumulated; cellDB[1] keeps the starting frequency.
                cellDB[0] += tmp[0];
            }

            Point retPoint = new Point();
            // Converts dB back to a y pixel, the inverse of the first step, so 0 dB lands on
            // height/2.
            retPoint.Y = ((cellDB[0] / DB_RANGE) * (height / 2)) + (height / 2);
            // Inverse of the frequency mapping, but centred on widthCenter: 20000 Hz maps to
            // widthCenter, and each further 10 octaves adds one widthCenter.
            retPoint.X = Math.Log((freq / 20000), 2) / 10 * widthCenter + widthCenter;

            return retPoint;
        }

		private static void OnCanChangeQChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
		}

		private static void OnCanChangeFreqChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
		}

		private static void OnCanChangeGainChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
		}

		private static void OnBypassChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
		}

		private static void OnFilterNumChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
		}

		/// <summary>
		/// Builds a list of sample points starting from the centre, converts each to dB, passes
		/// them through the cached BiquadMatrix objects, and draws markers at the results.
		/// </summary>
		public void DrawCurve(DrawingContext g)
        {
            if (this._isUpdate)
            {
                Point draPoint0 = new Point();
                Point draPoint1 = new Point(widthCenter, height / 2);
                Point draPoint2 = new Point();
                Point draPoint3 = new Point();
                Point draPoint4 = new Point(widthCenter, height / 2);
                List<Point> points = new List<Point>();
                List<Point> retPoints = new List<Point>();
                Point tmpPoint = new Point(widthCenter, height / 2);

                points.Add(tmpPoint);

                // Steps 0.1 px from the centre to the right edge. A sample is kept only when its
                // EQ y lies strictly between draPoint1.Y and the y of the last kept point, which
                // then becomes the new reference.
                for (double x = widthCenter; x < widthCenter * 2; x = x + 0.1)
                {
                    draPoint1.X = x;
                    double dby1 = GetEQPoint(draPoint1).Y;
                    if ((draPoint1.Y < dby1 && dby1 < draPoint4.Y) || (draPoint1.Y > dby1 && dby1 > draPoint4.Y))
                    {
                        points.Add(draPoint1);
                        draPoint4 = draPoint1;
                    }
                }
                draPoint1.X = widthCenter * 2;
                points.Add(draPoint1);

                // One dB value per kept point, using GetEQPoint1, so y above the centre gives
                // positive dB.
                double[] dbys = new double[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    dbys[i] = GetEQPoint1(points[i].Y);
                }

                // Each point i is pushed through biquadParams[i]; an entry that is null in the
                // dictionary is skipped and produces no result point.
                for (int i = 0; i < points.Count; i++)
                {
                    if (biquadParams[i] == null) continue;
                    // Vector layout: [0] y + dB, [1] y − dB, [2] y, [3] octave offset. After
                    // Multiply, the result is read back from [2].
                    double[] y_i = new double[4];
                    y_i[0] = points[i].Y + dbys[i];
                    y_i[1] = points[i].Y - dbys[i];
                    y_i[2] = points[i].Y;
                    // 0 at widthCenter and 10 at the right edge: (2c − c) / c × 10.
                    y_i[3] = (points[i].X - widthCenter) / widthCenter * 10;
                    biquadParams[i].Multiply(y_i);
                    retPoints.Add(new Point(points[i].X, y_i[2]));
                }
                // Clips the chart to its actual size the first time only; later resizes keep the
                // first clip rectangle.
                if (chart.Clip == null)
                {
                    var rg = new RectangleGeometry(
                                                    new Rect(new Point() { X = 0, Y = 0 }, 
                                                    new Size() { Width = this.chart.ActualWidth, Height = this.chart.ActualHeight }));
                    this.chart.Clip = rg;
                }

                // Markers are 10×10 ellipses centred on a point, hence the −5 offsets.
                var pointBrush = new SolidColorBrush(Color.FromArgb(255, 128, 255, 128));
                DrawHelper.FillEllipse(g, pointBrush, new Rect(points[0].X - 5, points[0].Y - 5, 10, 10));
                DrawHelper.FillEllipse(g, pointBrush, new Rect(retPoints[1].X - 5, retPoints[1].Y - 5, 10, 10));

                // Each pass moves x another 0.1 px to the right of retPoints[1].X and feeds the
                // updated points through the matrices again, then redraws the marker at
                // retPoints[1].
                for (int i = 1; i < retPoints.Count - 1; i++)
                {
                    double x = retPoints[1].X + i * 0.1;
                    points[1] = new Point(x, points[1].Y);
                    double[] y_i = new double[4];
                    draPoint0.Y = points[0].Y + dbys[0];
                    draPoint1.Y = points[1].Y + dbys[1];
                    y_i[0] = draPoint0.Y;
                    y_i[1] = draPoint1.Y;
                    y_i[2] = points[0].Y;
                    y_i[3] = (points[0].X - widthCenter) / widthCenter * 10;
                    // Band 0 gets [0] = y0 + db0 and [1] = y1 + db1. Its output replaces
                    // points[0].Y before band 1 reuses the same vector with its own y and offset.
                    biquadParams[0].Multiply(y_i);
                    points[0] = new Point(points[0].X, y_i[2]);
                    y_i[2] = points[1].Y;
                    y_i[3] = (points[1].X - widthCenter) / widthCenter * 10;
                    biquadParams[1].Multiply(y_i);

                    // Points from index 2 on take the new x. Their octave offset is taken from
                    // points[2] in every iteration, and each result is written back into the
                    // point.
                    for (int j = 2; j < points.Count; j++)
                    {
                        points[j] = new Point(x, points[j].Y);
                        draPoint2.Y = points[j].Y + dbys[j];
                        y_i[0] = draPoint2.Y;
                        y_i[2] = points[j].Y;
                        y_i[3] = (points[2].X - widthCenter) / widthCenter * 10;
                        biquadParams[j].Multiply(y_i);
                        points[j] = new Point(points[j].X, y_i[2]);
                    }

                    // Chains neighbouring pairs: point j+1 and point j fill [0] and [1], and band
                    // j+1 updates retPoints[j+1] in place.
                    for (int j = 0; j < points.Count - 1; j++)
                    {
                        draPoint2.Y = points[j + 1].Y;
                        draPoint3.Y = points[j].Y;
                        y_i[0] = draPoint2.Y;
                        y_i[1] = draPoint3.Y;
                        y_i[2] = retPoints[j + 1].Y;
                        biquadParams[j + 1].Multiply(y_i);
                        retPoints[j + 1] = new Point(retPoints[j + 1].X, y_i[2]);
                    }

                    // The last result entry gets X = NaN after every pass.
                    draPoint2.X = double.NaN;
                    retPoints[retPoints.Count - 1] = (draPoint2);

                    DrawHelper.FillEllipse(g, pointBrush, new Rect(retPoints[1].X - 5, retPoints[1].Y - 5, 10, 10));
                }
            }
        }

        /// <summary>
        /// Draws a 9×9 marker centred on each active filter's stored position, for every index
        /// below _filterLimit.
        /// </summary>
        private void DrawFocus(DrawingContext drawingContext)
        {
            for (int i = 0; i < this._filterLimit; i++)
            {
                if (this.EQModel.FilterTypes[i] != FilterType.NoFilter)
                {
                    DrawHelper.FillEllipse(drawingContext, Brushes.LightGoldenrodYellow, new Rect(this.FiltersPosition[i].X - 4.5, this.FiltersPosition[i].Y - 4.5, 9, 9));
                }
            }
        }

		/// <summary>
		/// A left press with a model present moves the state from Normal to Drag. A filter is
		/// picked only when the press lies within Width × Height; the out values from the hit test
		/// are discarded.
		/// </summary>
		protected override void OnMouseDown(MouseButtonEventArgs e)
        {
			if (e.ChangedButton == MouseButton.Left)
            {
                if (this.EQModel != null)
				{
					double[] retDoubles = new double[2];
					int indexOfFilter;

					if (e.LeftButton == MouseButtonState.Pressed)
					{
						if (actionType == ActionType.Normal)
						{
							this.actionType = ActionType.Drag;
							if (((Point)e.GetPosition(this)).X >= 0 && ((Point)e.GetPosition(this)).X <= this.Width && ((Point)e.GetPosition(this)).Y >= 0 && ((Point)e.GetPosition(this)).Y <= this.Height)
								filter = GetCurrentlyFilter((Point)e.GetPosition(this), out retDoubles, out indexOfFilter);
						}
					}
				}
			}
		}

		/// <summary>
		/// The first move after a press switches Drag to Dragging and records startPoint without
		/// changing anything. Later moves compute and apply deltas.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point p = new Point();
			
			if (e.LeftButton == MouseButtonState.Pressed)
            {
                p = e.GetPosition(this);
                if (this.EQModel != null)
                {
					// Moves outside the bounds are still handled once isMouseMove has been set by
					// an earlier applied step.
					if ((p.X >= 0 && p.X <= this.Width && p.Y >= 0 && p.Y <= this.Height) || isMouseMove)
					{
						if (actionType == ActionType.Drag)
						{
							actionType = ActionType.Dragging;
							startPoint = (Point)e.GetPosition(this);
						}
						else if (actionType == ActionType.Dragging)
						{
							dragCell.X = filter.Frequency;
							// The frequency step is proportional to the current frequency: 50 px
							// right at 1000 Hz gives 50/100 × 1000 = +500 Hz.
							moveX = (p.X - startPoint.X) / 100 * dragCell.X;
							// Screen y grows downward, so the sign is flipped: dragging 14 px up
							// gives +14/140 × 10 = +1 dB.
							moveY = -(p.Y - startPoint.Y) / 140 * 10;
							dragCell.X = dragCell.X + moveX;
							double dbMaxMin = 0;
							// When the new frequency reaches 20000 Hz or drops to 20 Hz, moveX is
							// recomputed from that bound.
							if (dragCell.X >= 20000)
							{
								dbMaxMin = 20000;
							}
							else if (dragCell.X <= 20)
							{
								dbMaxMin = 20;
							}
							if (dbMaxMin > 0)
							{
								moveX = dbMaxMin - dragCell.X;
							}
							// Only the peaking and the four shelving types have their gain
							// clamped.
							if ((filter.FilterType == FilterType.PeakingEq)
                                || (filter.FilterType == FilterType.LoShelving)
                                || (filter.FilterType == FilterType.HiShelving)
                                || (filter.FilterType == FilterType.LowShelvingRbj)
                                || (filter.FilterType == FilterType.HighShelvingRbj))
							{
								dbMaxMin = 0;
								// Clamps the resulting gain to ±DB_RANGE: gain 10 with moveY 5
								// gives 15, so moveY becomes 12 − 10 = 2.
								dragCell.Y = filter.Gain + moveY;

								if (dragCell.Y > DB_RANGE)
								{
									dbMaxMin = DB_RANGE;
								}
								else if (dragCell.Y < -DB_RANGE)
								{
									dbMaxMin = -DB_RANGE;
								}
								if (dbMaxMin != 0)
								{
									moveY = dbMaxMin - filter.Gain;
								}
							}
							
							// Refills dragData for the point where this step began before the
							// deltas are written into its first two slots.
							GetCurrentlyFilter(startPoint, out dragData, out indexOfFilter);
							
							// Inside the bounds, the delta is applied and startPoint advances.
							// Leaving the bounds ends the drag by resetting the state and
							// isMouseMove.
							if (((Point)e.GetPosition(this)).X >= 0 && ((Point)e.GetPosition(this)).X <= this.Width && ((Point)e.GetPosition(this)).Y >= 0 && ((Point)e.GetPosition(this)).Y <= this.Height)
							{
								dragData[0] = moveX;
								dragData[1] = moveY;
								SetCurrentlyFilter(filter, dragData);
								this.isMouseMove = true;
								
								this.startPoint = p;
							}
							else
							{
								this.actionType = ActionType.Normal;
								this.isMouseMove = false;
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Converts a y pixel to dB with positive values above the centre: with height 280, y = 70
        /// gives (140 − 70) / 140 × 12 = 6.
        /// </summary>
        private double GetEQPoint1(double y)
        {
            return (height / 2 - y) / (height / 2) * DB_RANGE;
        }

		/// <summary>
		/// Releasing any button, like leaving the control below, ends a drag; isMouseMove is not
		/// reset here.
		/// </summary>
		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			this.actionType = ActionType.Normal;
		}

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            this.actionType = ActionType.Normal;
        }

        /// <summary>
        /// Must run before DrawCurve or GetEQPoint use the cached geometry. It captures
        /// Width/Height and builds one matrix per model band.
        /// </summary>
        private void InitBiquadParams()
        {
            this.width = this.Width;
            this.height = this.Height;

            this.widthCenter = this.width / 2;

			biquadParams = new Dictionary<int, BiquadMatrix>();

			// Keys 0–9 map to the model's numbered properties 1–10. Each matrix gets the cached
			// size, the band's type, frequency, Q and gain, and this control's Dispatcher.
			biquadParams[0] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType1,
				this.EQModel.Frequency1,
				this.EQModel.Q1,
				this.EQModel.Gain1,
				this.Dispatcher
			);

			biquadParams[1] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType2,
				this.EQModel.Frequency2,
				this.EQModel.Q2,
				this.EQModel.Gain2,
				this.Dispatcher
			);

			biquadParams[2] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType3,
				this.EQModel.Frequency3,
				this.EQModel.Q3,
				this.EQModel.Gain3,
				this.Dispatcher
			);

			biquadParams[3] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType4,
				this.EQModel.Frequency4,
				this.EQModel.Q4,
				this.EQModel.Gain4,
				this.Dispatcher
			);

			biquadParams[4] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType5,
				this.EQModel.Frequency5,
				this.EQModel.Q5,
				this.EQModel.Gain5,
				this.Dispatcher
			);

			biquadParams[5] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType6,
				this.EQModel.Frequency6,
				this.EQModel.Q6,
				this.EQModel.Gain6,
				this.Dispatcher
			);

			biquadParams[6] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType7,
				this.EQModel.Frequency7,
				this.EQModel.Q7,
				this.EQModel.Gain7,
				this.Dispatcher
			);

			biquadParams[7] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType8,
				this.EQModel.Frequency8,
				this.EQModel.Q8,
				this.EQModel.Gain8,
				this.Dispatcher
			);

			biquadParams[8] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType9,
				this.EQModel.Frequency9,
				this.EQModel.Q9,
				this.EQModel.Gain9,
				this.Dispatcher
			);

			biquadParams[9] = new BiquadMatrix
			(
				this.width,
				this.height,
				this.EQModel.FilterType10,
				this.EQModel.Frequency10,
				this.EQModel.Q10,
				this.EQModel.Gain10,
				this.Dispatcher
			);
        }

        //cells:[0] for db; [1] for Hz
        private void GetCellDBs(FilterType filterType, double freq, int order, double gain, ref double[] cells, ref double[] allDBs)
        {
            // Samples one band's response at 11 fixed x positions, clamps each sample to ±12 dB,
            // stores it in allDBs and adds it to cells[0].
            double x;
			BiquadBase biquqadFilter;
            // Shelving types are built with Q 0.707 and all other types with Q 1.0. Every filter
            // uses a 44100 Hz sample rate and 0.0 for the fifth argument.
            if (filterType == FilterType.LoShelving || filterType == FilterType.HiShelving || filterType == FilterType.LowShelvingRbj || filterType == FilterType.HighShelvingRbj)
            {
				biquqadFilter = BiquadFactory.CreateBiquadFilter(filterType, 44100, freq, 0.707, 0.0, gain);
            }
            else
            {
				biquqadFilter = BiquadFactory.CreateBiquadFilter(filterType, 44100, freq, 1.0, 0.0, gain);
            }
            // Runs colors.Length − 1 = 11 times, matching the stride of 11 used in allDBs.
            for (int i = 0; i < colors.Length - 1; i++)
            {
                // Positions run from widthCenter × 0.4 at i = 0 to widthCenter × 1.4 at i = 10.
                // With width 600 that is 120, 300 at i = 6, and 420.
                x = widthCenter + (i - 6) * widthCenter / 10;
                // The position is scaled by the live Width into 0–10 before evaluation, and the
                // response is halved.
                double biquginfo = biquqadFilter.BiquadFunc(freq, x / this.Width * 10) / 2;

                if (biquginfo < -12)
                {
                    biquginfo = -12;
                }
                else if (biquginfo > 12)
                {
                    biquginfo = 12;
                }
                // Band order k fills slots 11k to 11k + 10, so order 2 writes indexes 22–32.
                allDBs[order * 11 + i] = biquginfo;
                cells[0] += biquginfo;
            }
        }
        #endregion
    }
}
