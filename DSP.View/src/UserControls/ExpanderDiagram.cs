/*
 * Draws an expander's transfer curve over the base diagram's coordinate area and lets the user
 * drag two markers to edit the bound Expander model. OnRender computes the threshold and ratio
 * marker positions from the model. It stores them, with 12 px hit boxes, in PointParam fields. The
 * mouse handlers hit-test those boxes, so a drag always works on positions from the last render.
 * Dragging writes Threshold or Ratio back to the model, and the model's PropertyChanged events,
 * handled on the dispatcher, mark the changed point as selected and request a redraw. Nothing is
 * drawn until ExpanderModel is set.
 */
using DSP.Common;
using DSP.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DSP.Theme.Controls;
using System.ComponentModel;

namespace DSP.View.UserControls
{
    /// <summary>
    /// ExpanderDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class ExpanderDiagram : DiagramBase
    {
        //======================================================
        //=========menber variable define begin   
        //======================================================
        #region
        private DSP.Models.Expander _expanderModel = null;
        /// <summary>
        /// Setting a non-null model detaches the handlers from the previous model, attaches them
        /// to the new one, then redraws.
        /// Assigning null stores it and leaves the old subscriptions in place.
        /// </summary>
        public DSP.Models.Expander ExpanderModel
        {
            get { return _expanderModel; }
            set
            {
                if (value != null && _expanderModel != null)
                {
                    EventRemove();
                }
                _expanderModel = value;

                if (value != null)
                {
                    // This covers the case where the previous value was null, because the removal
                    // above is skipped then. Without it, reassigning a model that still holds
                    // these handlers would attach them twice. Removing a handler that is not
                    // attached has no effect.
                    EventRemove();
                    EventInit();
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Threshold marker: DrawThrePoint rewrites its center and hit box on every render.
        /// </summary>
        private PointParam _threPoint=new PointParam();

        /// <summary>
        /// Top-right corner of CoordinateRect, where the drawn lines and the shadow polygon start.
        /// </summary>
        private PointParam _extremeTopRightPoint = new PointParam();

        /// <summary>
        /// Ratio marker, placed at the height GetY gives for GetMindB(). DrawRatioPoint sets its
        /// position and hit box.
        /// </summary>
        private PointParam _ratioPoint = new PointParam();
        private System.Windows.Media.Color _selectMarkColor = System.Windows.Media.Color.FromArgb(255, 41, 109, 246);
        /// <summary>
        /// The marker being dragged or last changed. It is compared by reference with the two
        /// marker fields to pick which one is highlighted and which model value a drag edits.
        /// </summary>
        private PointParam _selectPoint = null;
        /// <summary>
        /// True from a mouse down until the next mouse up, even if the press missed both markers.
        /// While it is false, moving the mouse only updates the cursor.
        /// </summary>
        private bool _bMouseDown = false;
        /// <summary>
        /// Alpha values set at the start of each render from IsFlat and Bypass, then read by the
        /// drawing helpers.
        /// </summary>
        private byte _alphaMarkerPT = 0;
        private byte _alphaLine = 0;
        private bool _initialized = false;
        /// <summary>
        /// Pairs a marker's center with the square used to hit-test it.
        /// </summary>
        public class PointParam
        {
            public Rect rect;
            public Point point;
        }
        #endregion
        //======================================================
        //=========menber variable define end   
        //======================================================
        //======================================================
        //=========constructor function define begin   
        //======================================================
        #region
        public ExpanderDiagram()
        {
            //initial UI components
            InitializeComponent();
        }
        #endregion
        //======================================================
        //=========constructor function define end   
        //======================================================
        //======================================================
        //=========event slot function member define begin   
        //======================================================
        #region
        private void DiagramBase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each press starts with no selection, so a press outside both hit boxes clears the
            // highlight on the redraw below.
            if (_selectPoint != null)
            {
                lock (_selectPoint)
                {
                    _selectPoint = null;
                }
            }
            _bMouseDown = true;
            // The hit boxes come from the last render. The threshold box is tested first, so it
            // wins where the two overlap. Capturing the mouse keeps move and up events arriving if
            // the pointer leaves the control during a drag.
            if (_threPoint.rect.Contains(e.GetPosition(this)))
            {
                _selectPoint = _threPoint;
                e.Handled = true;
                CaptureMouse();
            }
            else if (_ratioPoint.rect.Contains(e.GetPosition(this)))
            {
                _selectPoint = _ratioPoint;
                e.Handled = true;
                CaptureMouse();
            }
            InvalidateVisual();
        }
        private void DiagramBase_MouseMove(object sender, MouseEventArgs e)
        {
            // The work is queued on the dispatcher rather than run inline in the event.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //没有选点状态
                if (!_bMouseDown)
                {
                    if (_threPoint.rect.Contains(e.GetPosition(this)) || _ratioPoint.rect.Contains(e.GetPosition(this)))
                    {
                        Cursor = Cursors.SizeAll;
                    }
                    else
                    {

                        Cursor = Cursors.Arrow;
                    }
                }
                else
                {
                    if (_selectPoint != null)
                    {
                        // DoEvents pumps pending dispatcher work, which can include a mouse down
                        // that clears _selectPoint, so the selection is checked again afterwards.
                        Common.DispatcherHelper.DoEvents();
                        if (_selectPoint == null)
                        {
                            return;
                        }
                        if (_selectPoint.Equals(_threPoint))
                        {
                            // The threshold follows only the vertical position; GetdB turns the
                            // pointer's Y into the new value.
                            ExpanderModel.Threshold = GetdB(e.GetPosition(this).Y);
                        }
                        else if (_selectPoint.Equals(_ratioPoint))
                        {
                            // Ratio changes only while the pointer is left of the threshold point,
                            // which keeps the divisor positive. Ratio is the vertical span from
                            // the plot bottom up to the threshold point over the horizontal span
                            // from the pointer to it. With bottom 200, threshold at (150, 100) and
                            // pointer X 100, Ratio is 100 / 50 = 2.
                            if (_threPoint.point.X > e.GetPosition(this).X)
                            {
                                ExpanderModel.Ratio = (CoordinateRect.Bottom- _threPoint.point.Y) / (_threPoint.point.X - e.GetPosition(this).X);
                            }
                        }
                        
                        Cursor = Cursors.SizeAll;
                        InvalidateVisual();
                    }
                }
            }));
        }
        private void DiagramBase_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // _selectPoint is left as it is, so the dragged marker stays highlighted after
            // release.
            _bMouseDown = false;
            ReleaseMouseCapture();
        }
        private void DiagramBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _initialized = true;
        }
        #endregion
        //======================================================
        //=========event slot function member define end   
        //======================================================   
        //======================================================
        //=========event and delegated function define  begin   
        //======================================================
        #region
        private void EventInit()
        {
            ExpanderModel.PropertyChanged += ExpanderModel_PropertyChanged;
            this.ChanIndexChanged += OnChanIndexChanged;
        }
        private void EventRemove()
        {
            ExpanderModel.PropertyChanged -= ExpanderModel_PropertyChanged;
            this.ChanIndexChanged -= OnChanIndexChanged;
        }
        private void OnChanIndexChanged(object sender, RoutedEventArgs e)
        {

        }
        private void ExpanderModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The body runs on the control's dispatcher, so the drawing state is touched on that
            // thread whatever thread raised the event. A change to Threshold or Ratio also selects
            // that marker, so values set elsewhere highlight the matching point. Bypass only
            // triggers a recolor.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.PropertyName == "Threshold")
                {
                    _selectPoint = _threPoint;
                    InvalidateVisual();
                }
                else if (e.PropertyName == "Ratio")
                {
                    _selectPoint = _ratioPoint;
                    InvalidateVisual();
                }
                else if (e.PropertyName == "Bypass")
                {
                    InvalidateVisual();
                }
            }));
        }
        #endregion
        //======================================================
        //=========event and delegated function define  end   
        //======================================================
        //======================================================
        //=========private function member define begin   
        //======================================================
        #region
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Line alpha is set before the null check. Marker alpha depends on both Bypass and
            // IsFlat: Bypass with IsFlat off gives 255, and no Bypass with IsFlat off gives 180.
            _alphaLine = (byte)(IsFlat ? 20 : 50);
            if (ExpanderModel == null)
            {
                return;
            }
            if (ExpanderModel.Bypass)
            {
                _alphaMarkerPT = (byte)(IsFlat ? 90 : 255);
            }
            else
            {
                _alphaMarkerPT = (byte)(IsFlat ? 60 : 180);
            }

            // The fill and pen are fully transparent, so nothing shows. The filled area still
            // makes the whole plot hit-testable for mouse events.
            drawingContext.DrawRectangle(
            new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)),
            new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), CoordinateRect);
            //绘制圆点
            DrawTopRightPoint(drawingContext);
            // The point helpers must run before DrawLines and DrawShadow, which read the positions
            // they store. They also refresh the hit boxes the mouse handlers use.
            DrawThrePoint(drawingContext);
            DrawRatioPoint(drawingContext);
            DrawLines(drawingContext);
            DrawShadow(drawingContext);
        }
        private void DrawThrePoint(DrawingContext drawingContext)
        {
            // Both coordinates are derived from Threshold alone, through GetX and GetY.
            double circleX = GetX(ExpanderModel.Threshold);
            double circleY = GetY(ExpanderModel.Threshold);
            _threPoint.point = new Point(circleX, circleY);
            // The hit box is the 12 px square around the center. It is updated even when
            // CanChangeValue leaves the marker undrawn, so the marker can still be grabbed.
            _threPoint.rect = new Rect(circleX - 6, circleY - 6, 12, 12);
            if (CanChangeValue)
            {
                // An EvenOdd fill of radii 6 and 4 leaves a 2 px ring with a hollow center.
                EllipseGeometry outerCircle = new EllipseGeometry(_threPoint.point, 6, 6);
                EllipseGeometry innerCircle = new EllipseGeometry(_threPoint.point, 4, 4);
                GeometryGroup group = new GeometryGroup();
                group.FillRule = FillRule.EvenOdd;
                group.Children.Add(outerCircle);
                group.Children.Add(innerCircle);
                Color fillColor = default(Color);
                if (ExpanderModel.Bypass)
                {
                    fillColor = System.Windows.Media.Color.FromArgb(255, 6, 190, 250);
                }
                else
                {
                    fillColor = System.Windows.Media.Color.FromArgb(_alphaMarkerPT, 255, 255, 255);
                }
                // The selection color overrides both the bypass and the normal colors.
                if (_selectPoint != null && _selectPoint.Equals(_threPoint))
                {
                    fillColor = _selectMarkColor;
                }
                drawingContext.DrawGeometry(new SolidColorBrush(fillColor),
                new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), group);
            }
        }
        private void DrawTopRightPoint(DrawingContext drawingContext)
        {
            // Stores the corner only; nothing is drawn here.
            _extremeTopRightPoint.point = new Point(CoordinateRect.Right, CoordinateRect.Top);
        }
        private void DrawRatioPoint(DrawingContext drawingContext)
        {
            _ratioPoint.point.Y = GetY(GetMindB());
            // X is GetX of Threshold minus the threshold-to-minimum gap divided by Ratio. For
            // example, Threshold -40, minimum -80 and Ratio 2 give -40 - 40 / 2 = -60, and Ratio 1
            // gives -80.
            _ratioPoint.point.X = GetX(ExpanderModel.Threshold - (ExpanderModel.Threshold - GetMindB()) / ExpanderModel.Ratio);
            _ratioPoint.rect = new Rect(_ratioPoint.point.X - 6, _ratioPoint.point.Y - 6, 12, 12);
            if (CanChangeValue)
            {
                // The ring and coloring rules are the same as for the threshold marker.
                EllipseGeometry outerCircle = new EllipseGeometry(_ratioPoint.point, 6, 6);
                EllipseGeometry innerCircle = new EllipseGeometry(_ratioPoint.point, 4, 4);
                GeometryGroup group = new GeometryGroup();
                group.FillRule = FillRule.EvenOdd;
                group.Children.Add(outerCircle);
                group.Children.Add(innerCircle);
                Color fillColor = default(Color);
                if (ExpanderModel.Bypass)
                {
                    fillColor = System.Windows.Media.Color.FromArgb(255, 6, 190, 250);
                }
                else
                {
                    fillColor = System.Windows.Media.Color.FromArgb(_alphaMarkerPT, 255, 255, 255);
                }
                if (_selectPoint != null && _selectPoint.Equals(_ratioPoint))
                {
                    fillColor = _selectMarkColor;
                }
                drawingContext.DrawGeometry(new SolidColorBrush(fillColor),
                new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), group);
            }
        }
        /// <summary>
        /// 绘制阈值点与裁切点的连线
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawLines(DrawingContext drawingContext)
        {
            // Lines are white normally and blue when Bypass is set, both at the marker alpha.
            SolidColorBrush lineBrush = new SolidColorBrush(Color.FromArgb(_alphaMarkerPT, 255, 255, 255));
            if (ExpanderModel.Bypass)
            {
                lineBrush = new SolidColorBrush(Color.FromArgb(_alphaMarkerPT, 6, 190, 250));
            }
            drawingContext.DrawLine(new Pen(lineBrush, 1.5),
                                     this._extremeTopRightPoint.point,
                                     this._threPoint.point);

            drawingContext.DrawLine(new Pen(lineBrush, 1.5),
                                     this._threPoint.point,
                                     this._ratioPoint.point);
        }
        private void DrawShadow(DrawingContext drawingContext)
        {
            StreamGeometry shadowSpotGeometry = new StreamGeometry();
            using (StreamGeometryContext geometryContext = shadowSpotGeometry.Open())
            {
                // A filled, closed figure runs from the top-right corner through the threshold
                // point, the ratio point and the bottom-right corner, then back. Its segments are
                // unstroked, so the region between the curve and the right edge is shaded.
                geometryContext.BeginFigure(this._extremeTopRightPoint.point, true, true);
                geometryContext.LineTo(this._threPoint.point, false, true);
                geometryContext.LineTo(this._ratioPoint.point, false, true);
                geometryContext.LineTo(new Point(CoordinateRect.Right, CoordinateRect.Bottom), false, true);
                geometryContext.LineTo(new Point(CoordinateRect.Right, CoordinateRect.Top), false, true);

                // Blue when Bypass is set, gray otherwise, at the line alpha from OnRender.
                SolidColorBrush shadowBrush = new SolidColorBrush(Color.FromArgb(_alphaLine, 6, 190, 250));
                if (!ExpanderModel.Bypass)
                {
                    shadowBrush = new SolidColorBrush(Color.FromArgb(_alphaLine, 137, 137, 137));
                }

                drawingContext.DrawGeometry(shadowBrush, new Pen(shadowBrush, 1.0), shadowSpotGeometry);
            }
        }
        #endregion
        //======================================================
        //=========private function member define end   
        //======================================================
    }
}
