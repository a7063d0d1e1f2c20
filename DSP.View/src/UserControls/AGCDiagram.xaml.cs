/*
 * Draws an AGC transfer curve from an AGC model and lets the user drag its handles to edit the
 * model's Threshold, TarThreshold and Ratio. Setting AGCModel wires the model's PropertyChanged
 * and the base ChanIndexChanged events and asks for a render. Model changes are queued on the
 * dispatcher, may pick a handle to highlight, and redraw. OnRender first rebuilds every handle
 * point and hit rectangle in SetParam, then fills the area under the curve, strokes it and draws
 * the handles, so the mouse handlers always hit-test against the last rendered layout. Mouse down
 * selects a handle and captures the mouse, mouse move turns the cursor position into model values,
 * and mouse up ends the drag.
 */
using DSP.Common;
using DSP.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.UserControls
{
    /// <summary>
    /// AGCDiagram.xaml 的互動邏輯
    /// </summary>
    public partial class AGCDiagram : DSP.Theme.Controls.DiagramBase
    {
        private AGC _agc;
        /// <summary>
        /// Assigning a non-null model unsubscribes before subscribing, so assigning the same model
        /// again does not attach the handlers twice. A null value is stored without touching events
        /// or redrawing, and OnRender then stops after the base render.
        /// </summary>
        public AGC AGCModel
        {
            get
            {
                return _agc;
            }
            set
            {
                _agc = value;
                if (_agc != null)
                {
                    RemoveEvents();
                    AddEvents();
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// A handle on the curve: its centre in control coordinates and the 12 by 12 hit rectangle
        /// centred on it, both filled in by SetParam.
        /// </summary>
        public class PointParam
        {
            public Rect rect;
            public Point point;
        }

        //點擊區域
        private PointParam slopePoint = new PointParam();
        private PointParam targetPoint = new PointParam();
        private PointParam outputLowPoint = new PointParam();
        private PointParam inputLowPoint = new PointParam();
        private PointParam thresPoint = new PointParam();
        private Color selectPointColor = Color.FromArgb((byte)0xff, (byte)0x29, (byte)0x6d, (byte)0xf6);
        /// <summary>
        /// Null means no handle is selected. Comparisons use Equals, which PointParam does not
        /// override, so they match the very same field object.
        /// </summary>
        private PointParam selectPointParam;   //滑鼠watch到那一個點
        private bool isMouseDown = false;
        private byte backgroundColorAlpha;
        private byte lineColorAlpha;
        private bool bSizedChanged = false;

        public AGCDiagram()
        {
            InitializeComponent();
        }
        private void AddEvents()
        {
            ChanIndexChanged += OnChanIndexChanged;
            AGCModel.PropertyChanged += AGCModel_PropertyChanged;
        }
        private void RemoveEvents()
        {
            ChanIndexChanged -= OnChanIndexChanged;
            AGCModel.PropertyChanged -= AGCModel_PropertyChanged;
        }

        private void OnChanIndexChanged(object sender, RoutedEventArgs e)
        {
        }

        private void AGCModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Queued on the control's dispatcher, so the selection change and InvalidateVisual run
            // on the UI thread whichever thread raised the event. A Threshold or TarThreshold
            // change also highlights that handle, and OutputGain or Bypass only redraws.
            this.Dispatcher.BeginInvoke((Action)(()=>
            {
                if (e.PropertyName == "Threshold")
                {
                    selectPointParam = thresPoint;
                    InvalidateVisual();
                }
                else if (e.PropertyName == "TarThreshold")
                {
                    selectPointParam = targetPoint;
                    InvalidateVisual();
                }
                else if(e.PropertyName=="OutputGain")
                {
                    InvalidateVisual();
                }
                else if(e.PropertyName=="Bypass")
                {
                    InvalidateVisual();
                }
            }));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Flat mode uses a fainter fill (0x14) than normal mode (0x32). The line alpha below
            // also depends on Bypass.
            backgroundColorAlpha = IsFlat ? (byte)0x14 : (byte)0x32;

            if (AGCModel == null)
            {
                return;
            }
            if (AGCModel.Bypass)
            {
                lineColorAlpha = (byte)(IsFlat ? 0x5a : 0xff);
            }
            else
            {
                lineColorAlpha = (byte)(IsFlat ? 0x3c : 0xb4);
            }

            // Both the brush and the pen have alpha 0, so nothing shows, but a transparent brush
            // is still hit-testable in WPF, so the whole coordinate area receives mouse events.
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 0x06, 0xbe, 0xfa)), new Pen(new SolidColorBrush(Color.FromArgb(0, 0x06, 0xbe, 0xfa)), 1), CoordinateRect);
            // Must run before the draw calls, because each of them reads the points that SetParam
            // computes.
            SetParam();
            DrawBackground(drawingContext);
            DrawLine(drawingContext);
            DrawEllipse(drawingContext, slopePoint);
            DrawEllipse(drawingContext, thresPoint);
            DrawEllipse(drawingContext, targetPoint);
        }

        private void DrawEllipse(DrawingContext Dc, PointParam param)
        {
            if (CanChangeValue)
            {
                // Radii 6 and 4 combined with EvenOdd leave only a 2-pixel ring filled, with the
                // centre hollow. Handles are drawn only while CanChangeValue is true.
                EllipseGeometry ellipseGeometry = new EllipseGeometry(param.point, 6, 6);
                EllipseGeometry ellipseGeometry2 = new EllipseGeometry(param.point, 4, 4);
                GeometryGroup myGeometryGroup = new GeometryGroup();
                myGeometryGroup.FillRule = FillRule.EvenOdd;
                myGeometryGroup.Children.Add(ellipseGeometry);
                myGeometryGroup.Children.Add(ellipseGeometry2);

                Color color = new Color();

                if (AGCModel.Bypass)
                {
                    color = Color.FromArgb(0xff, 0x06, 0xbe, 0xfa);
                }
                else
                {
                    color = Color.FromArgb(lineColorAlpha, 0xff, 0xff, 0xff);
                }

                // The selection colour overrides both the Bypass and the normal colour.
                if (selectPointParam != null && selectPointParam.Equals(param))
                {
                    color = selectPointColor;
                }
                Dc.DrawGeometry(new SolidColorBrush(color), new Pen(new SolidColorBrush(Color.FromArgb(0x00, 0x06, 0xbe, 0xfa)), 1), myGeometryGroup);
            }
        }

        private void SetParam()
        {
            double x1 = GetX(AGCModel.TarThreshold);
            double y1 = GetY(AGCModel.TarThreshold);
            targetPoint.point = new Point(x1, y1);
            targetPoint.rect = new Rect(x1 - 6, y1 - 6, 12, 12);

            outputLowPoint.point.X = GetX(0);
            // With TarThreshold -20, Ratio 4 and GetMaxFreq() returning 0, the value is -20 + 20/4
            // = -15. Ratio is a divisor here and in slopeValue, so it has to be nonzero.
            double updateValue = AGCModel.TarThreshold + (GetMaxFreq() - AGCModel.TarThreshold) / AGCModel.Ratio;
            outputLowPoint.point.Y = GetY(updateValue);
            outputLowPoint.rect = new Rect(outputLowPoint.point.X - 6, outputLowPoint.point.Y - 6, 12, 12);

            double x2 = GetX(AGCModel.Threshold);
            // The level at Threshold after compression toward TarThreshold. For example, Threshold
            // -10, TarThreshold -20 and Ratio 4 give 10/4 - 20 = -17.5.
            double slopeValue = (AGCModel.Threshold - AGCModel.TarThreshold)
                                / AGCModel.Ratio + AGCModel.TarThreshold;
            double y2 = GetY(slopeValue);
            slopePoint.point = new Point(x2, y2);
            slopePoint.rect = new Rect(x2 - 6, y2 - 6, 12, 12);

            double x3 = GetX(AGCModel.Threshold);
            double y3 = GetY(AGCModel.Threshold);
            thresPoint.point = new Point(x3, y3);
            thresPoint.rect = new Rect(x3 - 6, y3 - 6, 12, 12);

            // The curve starts at the bottom-left corner of the coordinate area.
            inputLowPoint.point.X = CoordinateRect.Left;
            inputLowPoint.point.Y = CoordinateRect.Bottom;
        }

        private void DrawLine(DrawingContext Dc)
        {
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(lineColorAlpha, 0xff, 0xff, 0xff));

            if (AGCModel.Bypass)
            {
                brush = new SolidColorBrush(Color.FromArgb(lineColorAlpha, 0x06, 0xbe, 0xfa));
            }

            // Three segments: corner to threshold, threshold to slope point, and slope point to
            // the output point. With Bypass on they are tinted blue instead of white.
            Dc.DrawLine(new Pen(brush, 1.5), inputLowPoint.point, thresPoint.point);
            Dc.DrawLine(new Pen(brush, 1.5), thresPoint.point, slopePoint.point);
            Dc.DrawLine(new Pen(brush, 1.5), slopePoint.point, outputLowPoint.point);
        }

        private void DrawBackground(DrawingContext Dc)
        {          
            StreamGeometry geometry = new StreamGeometry();

            using (StreamGeometryContext streamGeometryContext = geometry.Open())
            {
                // The closed figure follows the curve and then returns along the bottom edge,
                // right to left. Its segments are not stroked and the pen has zero thickness, so
                // only the fill shows.
                streamGeometryContext.BeginFigure(inputLowPoint.point, true, true);
                streamGeometryContext.LineTo(thresPoint.point, false, true);
                streamGeometryContext.LineTo(slopePoint.point, false, true);
                streamGeometryContext.LineTo(outputLowPoint.point, false, true);
                streamGeometryContext.LineTo(new Point(CoordinateRect.Right, CoordinateRect.Bottom), false, true);
                streamGeometryContext.LineTo(new Point(CoordinateRect.Left, CoordinateRect.Bottom), false, true);

                SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(backgroundColorAlpha, 0x06, 0xbe, 0xfa));

                // The fill is blue while Bypass is on and grey otherwise.
                if (!AGCModel.Bypass)
                {
                    brush = new SolidColorBrush(Color.FromArgb(backgroundColorAlpha, 0x89, 0x89, 0x89));
                }

                Dc.DrawGeometry(brush
                               , new Pen(new SolidColorBrush(Color.FromArgb(lineColorAlpha, 0x06, 0xbe, 0xfa)), 0.0),
                                 geometry);
            }
        }

        #region Events
        private void MainCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //Clear
            if (selectPointParam != null)
            {
                lock (selectPointParam)
                {
                    selectPointParam = null;
                }
            }

            isMouseDown = true;

            // The checks run in this order, so where rectangles overlap the slope point wins, then
            // the threshold, target and output points. Capturing the mouse keeps move and up
            // events coming while dragging outside the control.
            if (slopePoint.rect.Contains(e.GetPosition(this)))
            {
                selectPointParam = slopePoint;
                e.Handled = true;
                CaptureMouse();
            }
            else if (thresPoint.rect.Contains(e.GetPosition(this)))
            {
                selectPointParam = thresPoint;
                e.Handled = true;
                CaptureMouse();
            } 
            else if (targetPoint.rect.Contains(e.GetPosition(this)))
            {
                selectPointParam = targetPoint;              
                e.Handled = true;
                CaptureMouse();
            } 
            else if (outputLowPoint.rect.Contains(e.GetPosition(this)))
            {
                selectPointParam = outputLowPoint;
                e.Handled = true;
                CaptureMouse();
            }
            // A click that misses every handle still clears the old highlight through this redraw,
            // and it leaves isMouseDown set with no selection, so the following moves change
            // nothing.
            InvalidateVisual();
        }

        private void MainCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // In flat mode the control gives no drag and no cursor feedback at all.
            if(IsFlat)
            {
                return;
            }

            this.Dispatcher.BeginInvoke((Action)(()=> 
            {
                if (isMouseDown)
                {
                    if (selectPointParam != null)
                    {
                        DispatcherHelper.DoEvents();
                        // Checked again because the field can be cleared while
                        // DispatcherHelper.DoEvents runs, for example by a new MouseDown.
                        if (selectPointParam != null)
                        { 
                            if (selectPointParam.Equals(slopePoint))
                            {
                                // Ratio is the horizontal run from the slope point to the target
                                // point divided by the vertical drop from the target point to the
                                // cursor. Only a positive, finite ratio is applied, so a cursor
                                // level with the target or on the wrong side changes nothing.
                                double ratio = (targetPoint.point.X - slopePoint.point.X) / (e.GetPosition(this).Y - targetPoint.point.Y);
                                if (ratio > 0 && !double.IsInfinity(ratio))
                                {
                                    AGCModel.Ratio = ratio;
                                }
                            }
                            else if (selectPointParam.Equals(thresPoint))
                            {
                                // Any cursor level above -2 dB clamps Threshold to -2.
                                if (GetdB(e.GetPosition(this).Y) > -2)
                                {
                                    AGCModel.Threshold = -2;
                                }
                                else
                                {
                                    AGCModel.Threshold = GetdB(e.GetPosition(this).Y);
                                }
                            }
                            else if (selectPointParam.Equals(outputLowPoint))
                            {
                                // Applies only while the cursor is above the threshold point,
                                // since WPF's Y grows downward. For example, threshold X 100,
                                // right edge 300, threshold Y 200 and cursor Y 150 give 200 / 50 =
                                // 4.
                                if (thresPoint.point.Y > e.GetPosition(this).Y)
                                {
                                    AGCModel.Ratio = ((CoordinateRect.Right - thresPoint.point.X) / (thresPoint.point.Y - e.GetPosition(this).Y));
                                }
                            }
                            else if (selectPointParam.Equals(targetPoint))
                            {
                                // The target level follows the cursor with no clamp.
                                AGCModel.TarThreshold = GetdB(e.GetPosition(this).Y);
                            }

                            Cursor = Cursors.SizeAll;
                            InvalidateVisual();

                        }
                    }
                }
                else if (thresPoint.rect.Contains(e.GetPosition(this)) || targetPoint.rect.Contains(e.GetPosition(this)) || outputLowPoint.rect.Contains(e.GetPosition(this)) || slopePoint.rect.Contains(e.GetPosition(this)))
                {
                    // Hovering over any handle's hit rectangle shows the move cursor, even without
                    // a drag.
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }
            }));
        }

        private void MainCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only the drag ends here. selectPointParam is kept, so the handle stays highlighted
            // until the next mouse down.
            isMouseDown = false;
            ReleaseMouseCapture();
        }

        private void DividedLineLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            bSizedChanged = true;
        }
        #endregion
    }
}
