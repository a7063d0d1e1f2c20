/*
 * Draws eight small red square handles around the control and lets the user drag them to resize
 * it. OnRender rebuilds the handle rectangles from the current ActualWidth and ActualHeight before
 * drawing, and the mouse handlers reuse those same rectangles for hit testing. Mouse down stores
 * the handle under the pointer in SizeType and captures the mouse. Mouse move applies the
 * pointer's movement, measured in the parent's coordinates, to Width and Height. Mouse up clears
 * SizeType and releases the capture. With no button held, moving the pointer only changes the
 * cursor to match the handle under it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.UserControls
{
    public partial class dus_editBorder : UserControl
    {
        /// <summary>
        /// Handle areas, rebuilt at every render and read by the mouse handlers, so hit tests
        /// always use the size from the last render.
        /// </summary>
        Rect leftTopRect;
        Rect topRect;
        Rect rightTopRect;
        Rect leftRect;
        Rect rightRect;
        Rect leftBottomRect;
        Rect bottomRect;
        Rect rightBottomRect;

        int RectSize = 6;

        Pen pen;
        System.Windows.Media.Brush brush;

        /// <summary>
        /// The handle being dragged: set on mouse down, read on each move, and reset to NONE on
        /// mouse up.
        /// </summary>
        public Enum_SizeType SizeType;
       

        /// <summary>
        /// Last pointer position in the parent's coordinates, used as the base for the next move's
        /// delta.
        /// </summary>
        Point _prevPoint;
        public dus_editBorder()
        {
            RectSize = 6;
            pen = new Pen(new SolidColorBrush(Colors.Red), 1.5);
            // A Transparent fill rather than no fill, so the inside of each handle still receives
            // mouse hits.
            brush = new SolidColorBrush(Colors.Transparent);

            InitializeComponent();
        }

        protected override void OnRender(DrawingContext g)
        {
            makeRectangle();
            g.DrawRectangle(brush, pen, leftTopRect);
            g.DrawRectangle(brush, pen, topRect);
            g.DrawRectangle(brush, pen, rightTopRect);
            g.DrawRectangle(brush, pen, leftRect);
            g.DrawRectangle(brush, pen, rightRect);
            g.DrawRectangle(brush, pen, leftBottomRect);
            g.DrawRectangle(brush, pen, bottomRect);
            g.DrawRectangle(brush, pen, rightBottomRect);
            base.OnRender(g);
        }

        /// <summary>
        /// Each handle is RectSize square and sits just outside the bounds. With RectSize 6 and
        /// ActualWidth 100, topRect spans x 47 to 53, centred on 50, and rightTopRect starts at x
        /// 100.
        /// </summary>
        void makeRectangle()
        {
            leftTopRect = new Rect(-1 * RectSize, -1 * RectSize, RectSize, RectSize);
            topRect = new Rect((this.ActualWidth - RectSize) / 2, -1 * RectSize, RectSize, RectSize);
            rightTopRect = new Rect(this.ActualWidth, -1 * RectSize, RectSize, RectSize);
            leftRect = new Rect(-1 * RectSize, (this.ActualHeight - RectSize) / 2, RectSize, RectSize);
            rightRect = new Rect(this.ActualWidth, (this.ActualHeight - RectSize) / 2, RectSize, RectSize);
            leftBottomRect = new Rect(-1 * RectSize, this.ActualHeight, RectSize, RectSize);
            bottomRect = new Rect((this.ActualWidth - RectSize) / 2, this.ActualHeight, RectSize, RectSize);
            rightBottomRect = new Rect(this.ActualWidth, this.ActualHeight, RectSize, RectSize);
        }

        void dus_editBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point mp = e.GetPosition(this);
            // Deltas are measured in the parent's coordinates, which do not depend on this
            // control's own size while it is being resized.
            Point pp = e.GetPosition(((UIElement)this.Parent));
            this._prevPoint = pp;
            // Corners are tested before edges, so on a very small control the corner wins where
            // handles overlap. At ActualWidth 0, topRect spans x -3 to 3 and overlaps leftTopRect
            // at -6 to 0.
            if (leftTopRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.TOPLEFT;
            }
            else if (rightBottomRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.BOTTOMRIGHT;
            }
            else if (rightTopRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.TOPRIGHT;
            }
            else if (leftBottomRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.BOTTOMLEFT;
            }
            else if (leftRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.MIDDLELEFT;
            }
            else if (rightRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.MIDDRIGHT;
            }
            else if (topRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.TOPCENTER;
            }
            else if (bottomRect.Contains(mp))
            {
                this.SizeType = Enum_SizeType.BOTTOMCENTER;
            }
            // If no handle was hit, SizeType keeps its earlier value, which mouse up leaves as
            // NONE, so no capture is taken.
            if (this.SizeType != Enum_SizeType.NONE)
            {
                // Capture keeps move and up events coming to this control when the pointer leaves
                // it mid-drag.
                this.CaptureMouse();
            }
        }
        void dus_editBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
                // Runs on every release, not just after a resize, so each press ends with SizeType
                // back at NONE.
                this.SizeType = Enum_SizeType.NONE;
                this.ReleaseMouseCapture();
        }

        void dus_editBorder_MouseMove(object sender, MouseEventArgs e)
        {
            Point mp = e.GetPosition(this);
            Point pp = e.GetPosition((UIElement)this.Parent);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                
                // Because _prevPoint is updated after each move, these are the movement since the
                // last move event, not since the press.
                double diffX = pp.X - _prevPoint.X;
                double diffY = pp.Y - _prevPoint.Y;

                // Left and top handles subtract the delta, because moving them left or up enlarges
                // the control. Dragging the left edge from x 50 to 40 gives diffX -10, so a Width
                // of 100 becomes 110. Math.Max keeps each size at 0 or above.
                switch (this.SizeType)
                {
                    case Enum_SizeType.TOPLEFT:
                        this.Cursor = Cursors.SizeNWSE;
                        this.Height = Math.Max(0, this.Height - diffY);
                        this.Width = Math.Max(0, this.Width - diffX);
                        break;
                    case Enum_SizeType.TOPCENTER:
                        this.Cursor = Cursors.SizeNS;
                        this.Height = Math.Max(0, this.Height - diffY);
                        break;
                    case Enum_SizeType.TOPRIGHT:
                        this.Cursor = Cursors.SizeNESW;
                        this.Height = Math.Max(0, this.Height - diffY);
                        this.Width = Math.Max(0, this.Width + diffX);
                        break;
                    case Enum_SizeType.MIDDLELEFT:
                        this.Cursor = Cursors.SizeWE;
                        this.Width = Math.Max(0, this.Width - diffX);
                        break;
                    case Enum_SizeType.MIDDRIGHT:
                        this.Cursor = Cursors.SizeWE;
                        this.Width = Math.Max(0, this.Width + diffX);
                        break;
                    case Enum_SizeType.BOTTOMLEFT:
                        this.Cursor = Cursors.SizeNESW;
                        this.Width = Math.Max(0, this.Width - diffX);
                        this.Height = Math.Max(0, this.Height + diffY);
                        break;
                    case Enum_SizeType.BOTTOMCENTER:
                        this.Cursor = Cursors.SizeNS;
                        this.Height = Math.Max(0, this.Height + diffY);
                        break;
                    case Enum_SizeType.BOTTOMRIGHT:
                        this.Cursor = Cursors.SizeNWSE;
                        this.Width = Math.Max(0, this.Width + diffX);
                        this.Height = Math.Max(0, this.Height + diffY);
                        break;
                }
                this._prevPoint = pp;
            }
            else
            {
                // With no button held, the cursor shows the resize direction over a handle and
                // SizeAll everywhere else.
                if (leftTopRect.Contains(mp) || rightBottomRect.Contains(mp))
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (rightTopRect.Contains(mp) || leftBottomRect.Contains(mp))
                {
                    this.Cursor = Cursors.SizeNESW;
                }
                else if (leftRect.Contains(mp) || rightRect.Contains(mp))
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else if (topRect.Contains(mp) || bottomRect.Contains(mp))
                {
                    this.Cursor = Cursors.SizeNS;
                }
                else 
                {
                    this.Cursor = Cursors.SizeAll;
                }

            }
        }


    }

    /// <summary>
    /// 正在拖动的调整大小的手柄；NONE 表示没有在调整大小
    /// </summary>
    public enum Enum_SizeType
    {
        NONE,
        TOPLEFT,
        TOPCENTER,
        TOPRIGHT,
        MIDDLELEFT,
        MIDDRIGHT,
        BOTTOMLEFT,
        BOTTOMCENTER,
        BOTTOMRIGHT
    }
}
