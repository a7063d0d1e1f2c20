/*
 * Draws a connection from a panel's port to a device's port as a straight line between two points
 * in the element's own coordinates. While IsStartDrawing is true, the line captures the mouse once
 * loaded. Its end point follows the cursor while the left button is held. Releasing any button
 * ends drawing, switches to the moving state and raises EndingDrawing. After that, callers shift
 * either end with MoveStartDis or MoveEndPointDis.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.UserControls.RCP
{
    /// <summary>
    /// 面板端口至设备端口的连线。元素放在起点处，两端点为元素内的坐标
    /// </summary>
    public class dus_line : BaseEditElement
    {
        /// <summary>
        /// 起点的面板ID与终点的设备ID
        /// </summary>
        public uint StartId;
        public uint EndId;

        /// <summary>
        /// Both points are repainted by OnRender, so any direct change needs an InvalidateVisual to
        /// show.
        /// </summary>
        public Point _startPoint;
        public Point _endPoint;

        /// <summary>
        /// 连线已画好，随面板与设备的移动而移动
        /// </summary>
        public bool _isMoveing;

        /// <summary>
        /// 正在画线：终点跟随鼠标，松开鼠标时结束
        /// </summary>
        public bool IsStartDrawing;

        public event EventHandler<EventArgs> EndingDrawing;

        public dus_line()
        {
            this.Loaded += (s, e) =>
            {
                if (IsStartDrawing)
                {
                    // Capture is taken in Loaded, once the line is in the visual tree. It sends
                    // later moves and the release to this line even when the cursor is outside its
                    // bounds.
                    this.CaptureMouse();
                }
            };
        }

        /// <summary>
        /// 起点随面板移动
        /// </summary>
        public void MoveStartDis(double disX, double disY)
        {
            // The offset is relative. For example, a start at (0,0) moved by (15,-5) becomes
            // (15,-5).
            _startPoint.Offset(disX, disY);
            this.InvalidateVisual();
        }

        /// <summary>
        /// 终点随设备移动
        /// </summary>
        public void MoveEndPointDis(double disX, double disY)
        {
            _endPoint.Offset(disX, disY);
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The pen turns red when the base IsSelected is set; the base setter already triggers
            // the redraw.
            drawingContext.DrawLine(new Pen(IsSelected ? Brushes.Red : Brushes.SteelBlue, 2), _startPoint, _endPoint);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsStartDrawing && e.LeftButton == MouseButtonState.Pressed)
            {
                // The position is taken relative to this element, the same space as _startPoint.
                _endPoint = e.GetPosition(this);
                this.InvalidateVisual();
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (IsStartDrawing)
            {
                IsStartDrawing = false;
                _isMoveing = true;
                this.ReleaseMouseCapture();
                // Drawing is ended and capture released before the event, so handlers see a
                // finished line.
                EndingDrawing?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
