/*
 * Overlay that draws a dashed rubber-band rectangle for drag selection. The host sets _startPoint
 * and IsStartDrawing, and if IsStartDrawing is already true at Loaded, the control captures the
 * mouse. Each move with the left button held updates _endPoint and triggers a redraw. Releasing
 * any button ends drawing, releases capture and raises EndingDrawing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.UserControls.RCP
{
    /// <summary>
    /// dus_multiSelect.xaml 的交互逻辑
    /// </summary>
    public partial class dus_multiSelect : UserControl
    {


        public Point _startPoint;
        public Point _endPoint;

        /// <summary>
        /// Gates mouse-move updates; set by the host and cleared on mouse up.
        /// </summary>
        public bool IsStartDrawing;

        /// <summary>
        /// Raised on every mouse up with null event args, so handlers must not read e.
        /// </summary>
        public event EventHandler<EventArgs> EndingDrawing;

        public dus_multiSelect()
        {            
            InitializeComponent();

            this._startPoint = new Point();
            this._endPoint = new Point();
            this.IsStartDrawing = false;
        }

        public double _lineWidth = 0.6;
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawRect(drawingContext);

        }

        private void drawRect(DrawingContext dc)
        {
            Point _pointTopRight = new Point(_endPoint.X, _startPoint.Y);
            Point _pointBottomLeft = new Point(_startPoint.X, _endPoint.Y);

            // WPF dash lengths scale with pen thickness, so {6, 8} at 0.6 gives dashes of 3.6 and
            // gaps of 4.8 units.
            var pen = new Pen(new SolidColorBrush(Colors.Black), _lineWidth);
            var penWhite = new Pen(new SolidColorBrush(Colors.White), _lineWidth);
            pen.DashStyle = new DashStyle(new List<double> { 6, 8 }, 5);
            penWhite.DashStyle = new DashStyle(new List<double> { 6, 8 }, 5);



            dc.DrawLine(penWhite, _startPoint, _pointTopRight);
            dc.DrawLine(penWhite, _pointTopRight, _endPoint);
            dc.DrawLine(penWhite, _endPoint, _pointBottomLeft);
            dc.DrawLine(penWhite, _pointBottomLeft, _startPoint);


            // The black outline is inset by _lineWidth inside the white one. For example, start
            // (10,10) and end (50,30) give black corners (10.6,10.6) and (49.4,29.4). The inset
            // assumes a drag toward the bottom right; dragging up or left moves the black lines
            // outside the white ones.
            Point _TopLeft = new Point(_startPoint.X + _lineWidth, _startPoint.Y + _lineWidth);
            Point _TopRight = new Point(_pointTopRight.X - _lineWidth, _pointTopRight.Y + _lineWidth);
            Point _bottomRight = new Point(_endPoint.X - _lineWidth, _endPoint.Y - _lineWidth);
            Point _bottomLeft = new Point(_pointBottomLeft.X + _lineWidth, _pointBottomLeft.Y - _lineWidth);


            dc.DrawLine(pen, _TopLeft, _TopRight);
            dc.DrawLine(pen, _TopRight, _bottomRight);
            dc.DrawLine(pen, _bottomRight, _bottomLeft);
            dc.DrawLine(pen, _bottomLeft, _TopLeft);



        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsStartDrawing && e.LeftButton == MouseButtonState.Pressed)
            {
                _endPoint = e.GetPosition(this);
                this.InvalidateVisual();

            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            IsStartDrawing = false;
            this.ReleaseMouseCapture();

            if (EndingDrawing != null)
            {
                EndingDrawing(this, null);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.IsStartDrawing == true)
            {
                this.CaptureMouse();
            }
        }

    }
}
