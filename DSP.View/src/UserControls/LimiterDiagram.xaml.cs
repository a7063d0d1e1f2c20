/*
 * Draws a limiter transfer diagram from a Limiter model and lets the user drag the threshold node
 * to change the model's Threshold. Setting LimiterModel moves the PropertyChanged subscription to
 * the new model and triggers a redraw. Model changes are queued to the dispatcher and invalidate
 * the visual. OnRender recomputes the node positions in a fixed order before drawing the line and
 * filled area that read them, and it stores the threshold hit rectangle that the mouse handlers
 * test against. Mouse down selects a node and captures the mouse, mouse move writes a threshold
 * from the pointer's Y, and mouse up releases capture.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Common;
using DSP.Models;
using DSP.Theme.Controls;
using DSP.View.UserControls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// LimiterDiagram.xaml の相互作用ロジック
    /// </summary>
    public partial class LimiterDiagram : DiagramBase
    {
        /// <summary>
        /// A node's position and hit rectangle. It is a class so that render code and mouse code
        /// share one instance, and mDragging identifies the active node by reference.
        /// </summary>
        public class PointParam
        {
            public Rect rect;
            public Point point;
        }

        /// <summary>
        /// With null the setter stops after unsubscribing, and OnRender then draws nothing beyond
        /// the base class.
        /// </summary>
        public Limiter LimiterModel
        {
            get => mLimiterModel;
            set
            {
                // UnSetHandler reads the old model through the getter, so it must run before the
                // field is overwritten.
                UnSetHandler();
                mLimiterModel = value; 
                if (value == null)
                {
                    return;
                }
                SetHandler();
                InvalidateVisual();
            }
        }

        private Limiter mLimiterModel;
        private PointParam mNodeTh = new PointParam();
        private PointParam mNodeIn = new PointParam();
        private PointParam mNodeOut = new PointParam();
        private Color mHLColor = Color.FromArgb(255, 41, 109, 246);
        /// <summary>
        /// The node being dragged or highlighted, or null. OnRenderTh paints the threshold node in
        /// mHLColor while this is mNodeTh.
        /// </summary>
        private PointParam mDragging;
        /// <summary>
        /// True from mouse down until mouse up; it separates drag moves from hover moves.
        /// </summary>
        private bool mClick;
        /// <summary>
        /// mAlpha is the fill alpha for the curve area; mAlpha2 is the alpha for the line and node.
        /// </summary>
        private byte mAlpha;
        private byte mAlpha2;
        private bool mIsLoaded;

        #region Initialize
        public LimiterDiagram()
        {
            InitializeComponent();
        }

        private void SetHandler()
        {
            ChanIndexChanged += LimiterDiagram_ChanIndexChanged;
            LimiterModel.PropertyChanged += LimiterModel_PropertyChanged;
        }

        private void UnSetHandler()
        {
            ChanIndexChanged -= LimiterDiagram_ChanIndexChanged;
            if (LimiterModel != null)
            {
                LimiterModel.PropertyChanged -= LimiterModel_PropertyChanged;
            }
        }
        /// <summary>
        /// The event may be raised off the UI thread, so the work is queued to the dispatcher. A
        /// Threshold change marks the threshold node as active, so an external change also
        /// highlights it.
        /// </summary>
        private void LimiterModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)delegate 
            {
                if (e.PropertyName == "Threshold")
                {
                    mDragging = mNodeTh;
                    InvalidateVisual();
                }
                else if (e.PropertyName == "Bypass")
                {
                    InvalidateVisual();
                }
            });
        }
        private void LimiterDiagram_ChanIndexChanged(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Drag And Drop

        /// <summary>
        /// Clears any previous selection, then selects the threshold node before the output node if
        /// the pointer is inside its hit rectangle. Capture keeps move and up events arriving after
        /// the pointer leaves the control.
        /// </summary>
        private void LimiterDiagram_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!CanChangeValue)
            {
                return;
            }
            if (mDragging != null)
            {
                lock (mDragging)
                {
                    mDragging = null;
                }
            }
            // This is set even when no node is hit. A later move then does nothing and leaves the
            // cursor unchanged.
            mClick = true;
            if (mNodeTh.rect.Contains(e.GetPosition(this)))
            {
                mDragging = mNodeTh;
                e.Handled = true;

                CaptureMouse();
            }
            else if (mNodeOut.rect.Contains(e.GetPosition(this)))
            {
                mDragging = mNodeOut;
                e.Handled = true;

                CaptureMouse();
            }
            InvalidateVisual();
        }

        private void LimiterDiagram_MouseMove(object sender, MouseEventArgs e)
        {
            // The delegate is queued, so the position is read when it runs and not when the event
            // fires.
            Dispatcher.BeginInvoke((Action)delegate 
            {
                if (!CanChangeValue)
                {
                    return;
                }
                // mouse dragging
                if (mClick)
                {
                    if (mDragging != null)
                    {
                        // DoEvents runs pending messages, and these can clear mDragging, so it is
                        // checked again.
                        DispatcherHelper.DoEvents();

                        if (mDragging == null) return;

                        if (mDragging.Equals(mNodeTh))
                        {
                            // Only the threshold node writes to the model. Dragging the output
                            // node only sets the cursor and redraws.
                            LimiterModel.Threshold = GetdB(e.GetPosition(this).Y);
                        }

                        Cursor = System.Windows.Input.Cursors.SizeAll;
                        InvalidateVisual();
                    }
                }
                else
                {
                    // On hover, the size-all cursor shows over either node.
                    if (mNodeTh.rect.Contains(e.GetPosition(this)) || mNodeOut.rect.Contains(e.GetPosition(this)))
                    {
                        Cursor = System.Windows.Input.Cursors.SizeAll;
                    }
                    else
                    {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                }
            });
        }
        
        /// <summary>
        /// mDragging stays set, so the last dragged node keeps its highlight until the next mouse
        /// down.
        /// </summary>
        private void LimiterDiagram_MouseUp(object sender, MouseButtonEventArgs e)
        {
            mClick = false;
            ReleaseMouseCapture();
        }

        #endregion

        #region Size Changed

        private void LimiterDiagram_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            mIsLoaded = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (LimiterModel == null)
            {
                return;
            }

            // Worked example: flat style with bypass gives a fill alpha of 20 and a line alpha of
            // 90. Non-flat style without bypass gives 50 and 180.
            mAlpha = (byte)(IsFlat ? 20 : 50);
            if (LimiterModel.Bypass)
            {
                mAlpha2 = (byte)(IsFlat ? 90 : 255);
            }
            else
            {
                mAlpha2 = (byte)(IsFlat ? 60 : 180);
            }
            // The alpha is 0, so this fill is invisible, but a non-null WPF brush makes the
            // coordinate area hit-testable for mouse events.
            SolidColorBrush b1 = new SolidColorBrush(Color.FromArgb(0, 6, 190, 250));

            drawingContext.DrawRectangle(b1, new Pen(b1, 1), CoordinateRect);
            
            // Order matters: the first three calls set the points that OnRenderLine and
            // OnRenderLimiterCurve read.
            OnRenderIn(drawingContext);
            OnRenderTh(drawingContext);
            OnRenderOut(drawingContext);
            OnRenderLine(drawingContext);
            OnRenderLimiterCurve(drawingContext);
        }

        /// <summary>
        /// The node is placed at GetX and GetY of the threshold, with a centred 12 by 12 hit
        /// rectangle. For example, a node at (100, 40) gets the rectangle (94, 34, 12, 12). The
        /// rectangle is updated even when the ring is not drawn.
        /// </summary>
        private void OnRenderTh(DrawingContext dc)
        {
            var x = GetX(LimiterModel.Threshold);
            var y = GetY(LimiterModel.Threshold);
            mNodeTh.point = new Point(x, y);
            mNodeTh.rect = new Rect(x - 6, y - 6, 12, 12);

            if (CanChangeValue)
            {
                var outer = new EllipseGeometry(mNodeTh.point, 6, 6);
                var inner = new EllipseGeometry(mNodeTh.point, 4, 4);
                var group = new GeometryGroup();
                // EvenOdd turns the inner circle into a hole, leaving a ring 2 units wide.
                group.FillRule = FillRule.EvenOdd;
                group.Children.Add(outer);
                group.Children.Add(inner);

                Color color = default;

                if (LimiterModel.Bypass)
                {
                    color = Color.FromArgb(255, 6, 190, 250);
                }
                else
                {
                    color = Color.FromArgb(mAlpha2, 255, 255, 255);
                }

                if (mDragging != null && mDragging.Equals(mNodeTh))
                {
                    color = mHLColor;
                }
                dc.DrawGeometry(new SolidColorBrush(color), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), group);
            }
        }

        private void OnRenderIn(DrawingContext dc)
        {
            mNodeIn.point = new Point(CoordinateRect.Left, CoordinateRect.Bottom);
        }

        private void OnRenderOut(DrawingContext dc)
        {
            // The output node shares the threshold's y, so the segment after the threshold is
            // horizontal.
            mNodeOut.point.X = GetX(0);
            mNodeOut.point.Y = GetY(LimiterModel.Threshold);
        }
        private void OnRenderLine(DrawingContext dc)
        {
            SolidColorBrush b1 = new SolidColorBrush(Color.FromArgb(mAlpha2, 255, 255, 255));
            if (LimiterModel.Bypass)
            {
                b1 = new SolidColorBrush(Color.FromArgb(mAlpha2, 6, 190, 250));
            }
            dc.DrawLine(new Pen(b1, 1.5), mNodeIn.point, mNodeTh.point);
            dc.DrawLine(new Pen(b1, 1.5), mNodeTh.point, mNodeOut.point);

        }

        /// <summary>
        /// A closed polygon runs from the input node through the threshold and output nodes to the
        /// bottom-right and bottom-left corners. Its segments are added with isStroked false, so
        /// only the fill shows, and OnRenderLine draws the edge.
        /// </summary>
        private void OnRenderLimiterCurve(DrawingContext dc)
        {
            var b = new StreamGeometry();

            using (StreamGeometryContext c = b.Open())
            {
                c.BeginFigure(mNodeIn.point, true, true);
                c.LineTo(mNodeTh.point, false, true);
                c.LineTo(mNodeOut.point, false, true);
                c.LineTo(new Point(CoordinateRect.Right,CoordinateRect.Bottom), false, true);
                c.LineTo(new Point(CoordinateRect.Left ,CoordinateRect.Bottom), false, true);

                // The fill is blue when Bypass is set and gray otherwise.
                SolidColorBrush b1 = new SolidColorBrush(Color.FromArgb(mAlpha, 6, 190, 250));
                if (!LimiterModel.Bypass)
                {
                    b1 = new SolidColorBrush(Color.FromArgb(mAlpha, 137, 137, 137));
                }
                dc.DrawGeometry(b1, new Pen(b1, 1), b);
            }
        }

        #endregion
    }
}
