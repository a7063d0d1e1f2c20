/*
 * Draws an expander diagram in a WPF control. OnRender paints translucent frame and background
 * rectangles first, then six colored lines fanning out from a preset anchor point, then white
 * connector lines for each preset in ExpanderModel.PresetList. Geometry comes from size and
 * position members such as ResizeSourceWidth, SourceHeight and ExpanderP, and from ActualWidth and
 * ActualHeight. A resize therefore triggers a full redraw. Clicking an SVG image whose DataContext
 * is an SvgSource spins it once.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DSP.Models;
using DSP.BLL;
using DSP.Config;
using DSP.Common;
using DSP.Theme.Controls;
using DSP.ViewModels;
using System.Media;
using NAudio;
using Microsoft.Win32;

namespace DSP.View.UserControls
{
    /// <summary>
    /// ExpanderDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class ExpanderDiagram : DiagramBase
    {
        /// <summary>
        /// DrawConnection enumerates PresetList on every render, so this must be set, with a
        /// non-null PresetList, before the control is first drawn; otherwise rendering throws a
        /// NullReferenceException.
        /// </summary>
        public DSP.Models.Expander ExpanderModel { get; set; }
        /// <summary>
        /// Holds one line segment as a start and end point. They are public fields on a class, so
        /// DrawExpanderDiagram can assign EndPoint.X and EndPoint.Y in place; with a property
        /// instead of a field, those member assignments would not compile.
        /// </summary>
        public class PointParam
        {
            /// <summary>
            /// 起始点
            /// </summary>
            public Point StartPoint;
            /// <summary>
            /// 结束点
            /// </summary>
            public Point EndPoint;
        }
        public ExpanderDiagram()
        {
            InitializeComponent();
            this.PropertyChanged += ExpanderDiagram_PropertyChanged;
        }

        void ExpanderDiagram_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The calls run in painter's order, so each later call draws over the earlier ones:
        /// background rectangles first, then the expander fan lines, then the connector lines on
        /// top.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawExtDiagram(drawingContext);
            DrawIntDiagram(drawingContext);
            DrawExpanderDiagram(drawingContext);
            DrawConnection(drawingContext);
        }
        /// <summary>
        /// 连接线
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawConnection(DrawingContext drawingContext)
        {
            // The source area's connection box is inset by half the resize size on every side. For
            // example, ResizeSourceWidth 100, ResizeSourceHeight 100 and SourceHeight 400 give
            // originLeft 50, originTop 50 and originMaxBottom 350, so the horizontal mid line used
            // below sits at y 200.
            var originLeft = ResizeSourceWidth / 2;
            var originTop = ResizeSourceHeight / 2;
            var originMaxRight = SourceWidth - ResizeSourceWidth / 2;
            var originMaxBottom = SourceHeight - ResizeSourceHeight / 2;
            foreach (var item in ExpanderModel.PresetList)
            {
                var toLeft = item.IsConnectLeft;
                var toRight = item.IsConnectRight;
                var toTop = item.IsConnectTop;
                var toBottom = item.IsConnectBottom;
                // None of these four values depends on the preset, so every preset is routed
                // against the same expander rectangle. Its top edge is offset by the menu height,
                // and its right edge uses ResizeExpanderStaggers rather than the item width.
                var expanderLeft = ExpanderP.X;
                var expanderRight = ExpanderP.X + ResizeExpanderStaggers;
                var expanderTop = ExpanderP.Y + ResizeExpanderMenuHeight;
                var expanderBottom = ExpanderP.Y + ResizeExpanderHeight + ResizeExpanderMenuHeight;
                
                #region cross line

                // This block and the following if/else-if chain are exclusive: a preset connected
                // on both left and right sides matches no later branch, and a preset connected on
                // neither side draws nothing.
                if (toLeft && toRight)
                {
                    // With the expander at or right of originLeft, the route runs down from
                    // originTop at expanderLeft to the expander's mid height, along the source mid
                    // line to expanderRight, then down to the bottom inset. If the expander
                    // straddles originLeft, neither horizontal branch matches and no vertical
                    // route is drawn.
                    if (expanderLeft >= originLeft &&
                        expanderRight > originLeft)
                    {
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderLeft, originTop),
                            new Point(expanderLeft, expanderTop + ResizeExpanderHeight / 2));

                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft, (originTop + originMaxBottom) / 2),
                            new Point(expanderRight, (originTop + originMaxBottom) / 2));
                        
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderRight, (originTop + originMaxBottom) / 2),
                            new Point(expanderRight, SourceHeight - ResizeSourceHeight / 2));
                    }
                    else if (expanderLeft <= originLeft &&
                        expanderRight <= originLeft)
                    {
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderRight, originTop),
                            new Point(expanderRight, expanderTop + ResizeExpanderHeight / 2));

                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft, (originTop + originMaxBottom) / 2),
                            new Point(expanderLeft, (originTop + originMaxBottom) / 2));

                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderLeft, (originTop + originMaxBottom) / 2),
                            new Point(expanderLeft, SourceHeight - ResizeSourceHeight / 2));
                    }
                    // This check is independent of the horizontal one, so a preset can get both
                    // routes. An expander straddling originTop matches neither branch.
                    if (expanderTop >= originTop &&
                        expanderBottom > originTop)
                    {
                        // This draws three lines. One runs along expanderTop from x equal to
                        // originLeft plus half the source width, to half an item width short of
                        // expanderRight. The other two form a bracket at x originLeft, from
                        // originTop down to expanderBottom with a short stub along the bottom
                        // edge.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderTop),
                            new Point(expanderRight - ResizeExpanderItemWidth / 2, expanderTop));

                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(ResizeSourceWidth / 2, originTop),
                            new Point(ResizeSourceWidth / 2, expanderBottom));
                        
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(ResizeSourceWidth / 2,
                            expanderBottom),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderBottom));
                    }
                    else if (expanderTop < originTop &&
                        expanderBottom <= originTop)
                    {
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderBottom),
                            new Point(expanderRight - ResizeExpanderItemWidth / 2, expanderBottom));

                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(ResizeSourceWidth / 2, originTop),
                            new Point(ResizeSourceWidth / 2, expanderTop));

                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(ResizeSourceWidth / 2,
                            expanderTop),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderTop));
                    }
                }

                #endregion
                
                #region center line

                // This covers a left-only connection with no bottom flag. A horizontal is drawn
                // only when the expander lies wholly left of originLeft, and a vertical only when
                // it lies wholly above originTop.
                if (toLeft && !toRight && !toBottom)
                {
                    //左
                    if (expanderLeft >= originLeft)
                    {
                    }
                    else if (expanderLeft <= originLeft &&
                                expanderRight <= originLeft)
                    {
                        // This draws a line at the expander's mid height, from half an item width
                        // right of expanderRight across to originLeft.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderRight + ResizeExpanderItemWidth / 2,
                            expanderTop + ResizeExpanderHeight / 2),
                            new Point(originLeft, expanderTop + ResizeExpanderHeight / 2));
                    }
                    //top -> bottom
                    if (expanderTop >= originTop)
                    {
                    }
                    else if (expanderTop < originTop &&
                                expanderBottom <= originTop)
                    {
                        // A vertical at x originLeft joins the expander's bottom edge to
                        // originTop, and a short stub along expanderBottom reaches it from the
                        // right.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(ResizeSourceWidth / 2, expanderBottom),
                            new Point(ResizeSourceWidth / 2,
                            originTop));
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderBottom),
                            new Point(ResizeSourceWidth / 2, expanderBottom));
                    }
                }
                else if (!toLeft && toRight && !toTop)
                {
                    //右
                    if (expanderRight <= originLeft)
                    {
                    }
                    else if (expanderLeft >= originLeft &&
                        expanderRight > originLeft)
                    {
                        // This draws a line at the expander's mid height, from half an item width
                        // right of expanderLeft to originLeft.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderLeft + ResizeExpanderItemWidth / 2,
                            expanderTop + ResizeExpanderHeight / 2),
                            new Point(originLeft, expanderTop + ResizeExpanderHeight / 2));
                    }
                    //bottom -> top
                    if (expanderBottom <= originTop)
                    {
                    }
                    else if (expanderTop < originTop &&
                        expanderBottom > originTop)
                    {
                        // This runs only when the expander straddles originTop: a vertical from
                        // expanderTop down to originTop, plus a stub along expanderTop.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(ResizeSourceWidth / 2, expanderTop),
                            new Point(ResizeSourceWidth / 2,
                            originTop));
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderTop),
                            new Point(ResizeSourceWidth / 2,
                            expanderTop));
                    }
                }

                #endregion

                #region dot line

                //left -> right
                else if (toLeft && !toRight && toBottom)
                {
                    if (expanderTop >= originTop)
                    {
                    }
                    else if (expanderTop < originTop &&
                        expanderBottom <= originTop)
                    {
                        // This draws the stub along expanderBottom only, because the bottom flag
                        // makes the vertical to originTop unnecessary here.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderBottom),
                            new Point(ResizeSourceWidth / 2, expanderBottom));
                    }
                    if (expanderLeft >= originLeft)
                    {
                    }
                    else if (expanderLeft <= originLeft &&
                                expanderRight <= originLeft)
                    {
                        // This is the same mid-height horizontal as the left-only case, and it is
                        // drawn when the expander lies wholly left of originLeft.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderRight + ResizeExpanderItemWidth / 2,
                            expanderTop + ResizeExpanderHeight / 2),
                            new Point(originLeft, expanderTop + ResizeExpanderHeight / 2));
                    }
                }
                //right -> left
                else if (toRight && !toLeft && toTop)
                {
                    if (expanderRight <= originLeft)
                    {
                    }
                    else if (expanderLeft >= originLeft &&
                        expanderRight > originLeft)
                    {
                        // This is the same mid-height horizontal as the right-only case, and it is
                        // drawn when the expander lies at or right of originLeft.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(expanderLeft + ResizeExpanderItemWidth / 2,
                            expanderTop + ResizeExpanderHeight / 2),
                            new Point(originLeft, expanderTop + ResizeExpanderHeight / 2));
                    }
                    if (expanderBottom <= originTop)
                    {
                    }
                    else if (expanderBottom > originTop &&
                        expanderTop < originTop)
                    {
                        // When the expander straddles originTop, only the stub along expanderTop
                        // is drawn, with no vertical.
                        drawingContext.DrawLine(new Pen(Brushes.White, 1),
                            new Point(originLeft + ResizeSourceWidth / 2, expanderTop),
                            new Point(ResizeSourceWidth / 2, expanderTop));
                    }
                }

                #endregion
            }
        }
        /// <summary>
        /// expander line
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawExpanderDiagram(DrawingContext drawingContext)
        {
            // Six segments are built, and all of them start at the first point of
            // expanderPresetPoint. The method draws nothing when that anchor is null.
            PointParam[] points = new PointParam[6];
            if (expanderPresetPoint != null)
            {
                for (int i = 0; i < 6; i++)
                {
                    points[i] = new PointParam();
                    points[i].StartPoint = expanderPresetPoint.Points[0];
                    points[i].EndPoint = new Point();
                }
            }
            else
            {
                return;
            }

            //摆放居中
            points[0].EndPoint.X = ResizeExpanderItemWidth / 2 + expanderPresetPoint.Points[0].X;
            points[0].EndPoint.Y = ResizeExpanderMenuHeight + ResizeExpanderHeight / 2;
            drawingContext.DrawLine(new Pen(Brushes.Cyan, 1), points[0].StartPoint, points[0].EndPoint);

            //摆放第1个，横置
            points[1].EndPoint.X = ResizeExpanderItemWidth + expanderPresetPoint.Points[0].X;
            points[1].EndPoint.Y = ResizeExpanderMenuHeight + ResizeExpanderHeight / 4;
            drawingContext.DrawLine(new Pen(Brushes.Green, 1), points[1].StartPoint, points[1].EndPoint);

            //摆放第2个，横置
            points[2].EndPoint.X = ResizeExpanderItemWidth + expanderPresetPoint.Points[0].X;
            points[2].EndPoint.Y = ResizeExpanderMenuHeight + ResizeExpanderHeight * 3 / 4;
            drawingContext.DrawLine(new Pen(Brushes.Orange, 1), points[2].StartPoint, points[2].EndPoint);

            //摆放第3个, 左中
            points[3].EndPoint.X = expanderPresetPoint.Points[0].X;
            points[3].EndPoint.Y = ResizeExpanderMenuHeight + ResizeExpanderHeight * 2 / 3;
            drawingContext.DrawLine(new Pen(Brushes.WhiteSmoke, 1), points[3].StartPoint, points[3].EndPoint);
            
            //摆放第4个, 横置
            points[4].EndPoint.X = ResizeExpanderItemWidth + expanderPresetPoint.Points[0].X;
            points[4].EndPoint.Y = ResizeExpanderMenuHeight + ResizeExpanderHeight * 2 / 3;
            drawingContext.DrawLine(new Pen(Brushes.Yellow, 1), points[4].StartPoint, points[4].EndPoint);
            
            //摆放第5个, right top
            points[5].EndPoint.X = ResizeExpanderItemWidth + expanderPresetPoint.Points[0].X;
            points[5].EndPoint.Y = ResizeExpanderMenuHeight + ResizeExpanderHeight / 3;
            drawingContext.DrawLine(new Pen(Brushes.Violet, 1), points[5].StartPoint, points[5].EndPoint);
        }
         

        /// <summary>
        /// Paints a frame of translucent strips, all in one color; the first Color.FromArgb
        /// argument is alpha, so the fill is partly transparent. The sizes come from ActualWidth
        /// and ActualHeight, so they track the control's current layout size.
        /// </summary>
        private void DrawExtDiagram(DrawingContext drawingContext)
        {
            // The width is truncated to whole pixels and leaves 104 px free on the right. For
            // example, an ActualWidth of 600.7 gives 496. An ActualWidth under 104 makes the width
            // negative, so it is clamped to zero.
            drawingContext.DrawRectangle(
                new SolidColorBrush(Color.FromArgb(0x63, 0x5A, 0x63, 0x6A)), null,
                new Rect(0, 0, Math.Max(0, (int)this.ActualWidth - 104), 50));
            // This is a 5-pixel strip against the right edge, from y 50 to y 100.
            drawingContext.DrawRectangle(
                new SolidColorBrush(Color.FromArgb(0x63, 0x5A, 0x63, 0x6A)), null,
                new Rect(this.ActualWidth - 5, 50, 5, 50));
            // This strip starts 5 pixels above the bottom edge and uses the same clamped,
            // truncated width as the top bar.
            drawingContext.DrawRectangle(
                new SolidColorBrush(Color.FromArgb(0x63, 0x5A, 0x63, 0x6A)), null,
                new Rect(0, this.ActualHeight - 5, Math.Max(0, (int)this.ActualWidth - 104), 55));
            // This is a 5-pixel strip along the left edge, at full height.
            drawingContext.DrawRectangle(
                new SolidColorBrush(Color.FromArgb(0x63, 0x5A, 0x63, 0x6A)), null,
                new Rect(0, 0, 5, this.ActualHeight));
        }
        /// <summary>
        /// 画场景连接图
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawIntDiagram(DrawingContext drawingContext)
        {
            // This rectangle starts at half the source width and is SourceWidth minus
            // ResizeSourceWidth wide, so it ends at SourceWidth minus half the resize width. For
            // example, with SourceWidth 600 and ResizeSourceWidth 100, it spans x 50 to 550, 5
            // pixels above the bottom inset.
            drawingContext.DrawRectangle(
                new SolidColorBrush(Color.FromArgb(0x63, 0x5A, 0x63, 0x6A)), null,
                new Rect(0+ResizeSourceWidth/2, SourceHeight - ResizeSourceHeight/2 - 5, SourceWidth - ResizeSourceWidth, 55));
            // This is a second band, starting 125 pixels above SourceHeight at x 45, whose width
            // follows the truncated ActualWidth.
            drawingContext.DrawRectangle(
                new SolidColorBrush(Color.FromArgb(0x63, 0x5A, 0x63, 0x6A)), null,
                new Rect(45, SourceHeight -125, (int)this.ActualWidth + 12, 150));
        }

        private void svg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The direct cast throws InvalidCastException if this handler is attached to anything
            // other than an SvgXImage. Only the DataContext check uses the safe as cast.
            SvgSource svgSource = ((SvgXImage)sender).DataContext as SvgSource;
            if (svgSource != null)
            {
                // The DoubleAnimation runs from 0 to 360 degrees in 200 ms. Because From is
                // explicit, every click restarts the spin from 0, even after the previous
                // animation holds its end value.
                DoubleAnimation doubleAnimation = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromMilliseconds(200)));
                ((SvgXImage)sender).RotationAngle = 0;
                ((SvgXImage)sender).BeginAnimation(SvgXImage.RotationAngleProperty, doubleAnimation);
            }
        }

        private void svg_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void svg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // InvalidateVisual schedules a new OnRender pass, so the rectangles and lines sized
            // from ActualWidth, ActualHeight and the resize members are redrawn for the new size.
            FillExpanderIcon();
            InvalidateVisual();
        }
    }
}
