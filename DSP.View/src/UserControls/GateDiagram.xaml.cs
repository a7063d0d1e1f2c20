/*
 * Draws a noise-gate transfer curve on top of DiagramBase and lets the user drag its handles to
 * edit a Gate model. On each render, four handle positions are recomputed from the model's
 * Threshold and Depth, then the curve is stroked, the region it bounds is filled and the handles
 * are drawn. Mouse down picks a handle into _ChangedPoint, and mouse move writes a new Threshold
 * or Depth back to the model. The model's PropertyChanged event, posted to the dispatcher,
 * triggers the next redraw. The PointParam instances are created once and reused, so rendering,
 * hit testing and highlighting all compare handles by reference.
 */
using DSP.Common;
using DSP.Models;
using DSP.Theme.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.UserControls
{
    public partial class GateDiagram : DiagramBase
    {
        #region 成员变量
        /// <summary>
        /// Model being edited; its Threshold, Depth and Bypass drive every position and colour
        /// drawn here.
        /// </summary>
        private Gate _GateModel;

        /// <summary>
        /// Each render rewrites these handles' centre and 12x12 hit rect; the flat point only gets
        /// a centre, never a rect.
        /// </summary>
        private PointParam _ThreshPoint;
        private PointParam _DepthPoint;
        private PointParam _ThreshZeroPoint;
        private PointParam _FlatPoint;
        /// <summary>
        /// Colour given to the handle held in _ChangedPoint.
        /// </summary>
        private Color _ParamPointColor = Color.FromArgb(255, 41, 109, 246);

        /// <summary>
        /// Handle being dragged or last changed, highlighted in DrawPoint; it stays set after mouse
        /// up until the next mouse down clears it.
        /// </summary>
        private PointParam _ChangedPoint;

        //是否正在拖动
        private bool _IsMouseDown = false;
        //阈值和深度是否相同
        private bool _ThreshDepthSame = false;

        /// <summary>
        /// Both opacities are recomputed at the start of every render, before any drawing reads
        /// them.
        /// </summary>
        private byte _BackGroundOpacity;        //背景透明度
        private byte _PointOpacity;       //阈值点透明度

        //尺寸是否改变
        private bool _SizeChanged = false;
        #endregion

        #region 属性
        /// <summary>
        /// 门参数Model
        /// </summary>
        public Gate GateModel
        {
            get { return _GateModel; }
            // Events are detached from the old model before the field is replaced, so the old
            // model can no longer trigger redraws here; a null value leaves the control detached
            // and skips the redraw.
            set
            {
                if (_GateModel != null)
                    UnRegisterModelEvents();
                _GateModel = value;
                if (_GateModel != null)
                {
                    RegisterModelEvents();
                    this.InvalidateVisual();
                }
            }
        }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public GateDiagram()
        {
            // The handles must exist before rendering or hit testing, since both read their fields
            // without null checks.
            _ThreshPoint = new PointParam();
            _DepthPoint = new PointParam();
            _ThreshZeroPoint = new PointParam();
            _FlatPoint = new PointParam();

            InitializeComponent();
        }

        /// <summary>
        /// Model changes may arrive off the UI thread, so the work is posted to the dispatcher; a
        /// Threshold or Depth change also marks that handle as changed, so it is drawn highlighted.
        /// </summary>
        private void _GateModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.PropertyName == "Threshold")
                {
                    _ChangedPoint = _ThreshPoint;
                    InvalidateVisual();
                }
                else if (e.PropertyName == "Depth")
                {
                    _ChangedPoint = _DepthPoint;
                    InvalidateVisual();
                }
                else if (e.PropertyName == "Bypass")
                {
                    InvalidateVisual();
                }
            }));
        }

        #region 注册、反注册事件
        private void RegisterModelEvents()
        {
            ChanIndexChanged += GateDiagram_ChanIndexChanged;
            this._GateModel.PropertyChanged += _GateModel_PropertyChanged;
        }

        private void UnRegisterModelEvents()
        {
            ChanIndexChanged -= GateDiagram_ChanIndexChanged;
            this._GateModel.PropertyChanged -= _GateModel_PropertyChanged;
        }
        #endregion

        private void GateDiagram_ChanIndexChanged(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            //根据是否扁平设置背景色和点 背景的使用flatOpcity来进行显示
            _BackGroundOpacity = (byte)(IsFlat ? 20 : 50);

            // Without a model only the base drawing and the background opacity are done;
            // everything below needs Threshold, Depth and Bypass.
            if (_GateModel == null)
                return;

            // Bypass gives brighter points and lines, e.g. 255 when bypassed and not flat, 60 when
            // active and flat. The fully transparent rectangle still counts in WPF hit testing, so
            // mouse events reach the whole coordinate area. ComputeDrawPoint must run before the
            // line, fill and point drawing, which all read its results; the translucent fill is
            // laid over the lines, and the handles go on top.
            if (_GateModel.Bypass)
                _PointOpacity = (byte)(IsFlat ? 90 : 255);
            else
                _PointOpacity = (byte)(IsFlat ? 60 : 180);

            //绘制背景
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), this.CoordinateRect);

            //计算点的坐标
            ComputeDrawPoint();

            //绘制线
            DrawLine(drawingContext);

            //绘制背景色
            DrawBackGroup(drawingContext);

            //绘制点
            DrawPoint(drawingContext, _FlatPoint);
            DrawPoint(drawingContext, _ThreshPoint);
            DrawPoint(drawingContext, _DepthPoint);
            DrawPoint(drawingContext, _ThreshZeroPoint);
        }

        /// <summary>
        /// 计算绘制点坐标
        /// </summary>
        private void ComputeDrawPoint()
        {
            // Flat point is the right end of the X range at level 0; the threshold point lies on
            // the diagonal where X and Y both take the threshold value.
            _FlatPoint.point = new Point(this.GetX(this.GetMaxFreq()), this.GetY(0));
            double thresholdX = this.GetX(this._GateModel.Threshold);
            double thresholdY = this.GetY(this._GateModel.Threshold);
            _ThreshPoint.point = new Point(thresholdX, thresholdY);
            _ThreshPoint.rect = new Rect(thresholdX - 6, thresholdY - 6, 12, 12);

            double depthX = thresholdX;
            // Depth point sits under the threshold at Threshold + Depth; of its Y and the
            // minimum-dB Y, the smaller screen Y is kept.
            double depthY = this.GetY(this._GateModel.Threshold + this._GateModel.Depth) <= this.GetY(GetMindB()) ? this.GetY(this._GateModel.Threshold + this._GateModel.Depth) : this.GetY(GetMindB());

            _DepthPoint.point = new Point(depthX, depthY);
            _DepthPoint.rect = new Rect(depthX - 6, depthY - 6, 12, 12);

            // Simplifies to GetMindB() - Depth, the X where a slope-one line from the depth point
            // (Threshold, Threshold + Depth) reaches the minimum dB level; for Threshold -40,
            // Depth -20 and a minimum of -100 this gives -80.
            double zeroThreshX = this.GetMindB() - (_GateModel.Depth + _GateModel.Threshold) + _GateModel.Threshold;
            if (zeroThreshX > GetMinFreq())
            {
                // point is a public field of struct type, so its X and Y can be assigned in place.
                _ThreshZeroPoint.point.X = this.GetX(zeroThreshX);
                _ThreshZeroPoint.point.Y = this.GetY(GetMindB());
            }
            else
            {
                // When that X is at or below the axis minimum, the same slope-one line is
                // evaluated at GetMinFreq instead; FreqToThresh reduces to Depth + GetMinFreq().
                _ThreshZeroPoint.point.X = this.GetX(GetMinFreq());
                double FreqToThresh = _GateModel.Threshold + _GateModel.Depth + (GetMinFreq() - _GateModel.Threshold);
                _ThreshZeroPoint.point.Y = this.GetY(FreqToThresh);
            }

            // When the depth Y reached the minimum-dB Y, the zero point takes the depth point's X.
            if ((depthY >= this.GetY(GetMindB())))
            {
                _ThreshZeroPoint.point.X = _DepthPoint.point.X;
            }

            _ThreshZeroPoint.rect = new Rect(_ThreshZeroPoint.point.X - 6, _ThreshZeroPoint.point.Y - 6, 12, 12);
        }

        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="dc"></param>
        private void DrawBackGroup(DrawingContext dc)
        {
            // Closed figure through flat, threshold, depth and zero points, then the bottom-right
            // and top-right corners of the coordinate area; edges are not stroked, only the
            // interior is filled.
            StreamGeometry _Geometry = new StreamGeometry();
            using (StreamGeometryContext _Context = _Geometry.Open())
            {
                _Context.BeginFigure(_FlatPoint.point, true, true);
                _Context.LineTo(_ThreshPoint.point, isStroked: false, isSmoothJoin: true);
                _Context.LineTo(_DepthPoint.point, isStroked: false, isSmoothJoin: true);
                _Context.LineTo(_ThreshZeroPoint.point, isStroked: false, isSmoothJoin: true);
                _Context.LineTo(new Point(this.CoordinateRect.Right, this.CoordinateRect.Bottom), isStroked: false, isSmoothJoin: true);
                _Context.LineTo(new Point(this.CoordinateRect.Right, this.CoordinateRect.Top), isStroked: false, isSmoothJoin: true);

                var bru = new SolidColorBrush(Color.FromArgb(_BackGroundOpacity, 6, 190, 250));
                // An active gate (Bypass false) is shaded grey and a bypassed one blue; the
                // zero-width pen adds no visible outline.
                if (_GateModel.Bypass == false)
                {
                    bru = new SolidColorBrush(Color.FromArgb(_BackGroundOpacity, 137, 137, 137));
                }

                dc.DrawGeometry(bru, new Pen(new SolidColorBrush(Color.FromArgb(_PointOpacity, 6, 190, 250)), 0), _Geometry);

            }
        }

        /// <summary>
        /// 绘制线
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawLine(DrawingContext drawingContext)
        {
            // Lines are white at _PointOpacity normally and blue when bypassed; three segments
            // join flat, threshold, depth and zero point in that order.
            var color = new SolidColorBrush(Color.FromArgb(_PointOpacity, 255, 255, 255));
            if (GateModel.Bypass)
            {
                color = new SolidColorBrush(Color.FromArgb(_PointOpacity, 6, 190, 250));
            }
            drawingContext.DrawLine(new Pen(color, 1.5), _FlatPoint.point, _ThreshPoint.point);
            drawingContext.DrawLine(new Pen(color, 1.5), _ThreshPoint.point, _DepthPoint.point);
            drawingContext.DrawLine(new Pen(color, 1.5), _DepthPoint.point, _ThreshZeroPoint.point);
        }

        /// <summary>
        /// 绘制点
        /// </summary>
        /// <param name="drawingContext"></param>
        private void DrawPoint(DrawingContext drawingContext, PointParam drawPoint)
        {
            // Handles are drawn only when CanChangeValue is true; mouse hit testing still uses
            // their rects either way.
            if (CanChangeValue)
            {
                EllipseGeometry _EllipseGeometry1 = new EllipseGeometry(drawPoint.point, 6, 6);
                EllipseGeometry _EllipseGeometry2 = new EllipseGeometry(drawPoint.point, 4, 4);
                GeometryGroup _GeometryGroup = new GeometryGroup();
                // EvenOdd turns the inner radius-4 circle into a hole, leaving a ring whose outer
                // radius 6 matches the 12x12 hit rect.
                _GeometryGroup.FillRule = FillRule.EvenOdd;
                _GeometryGroup.Children.Add(_EllipseGeometry1);
                _GeometryGroup.Children.Add(_EllipseGeometry2);
                Color drawColor = new Color();
                if (this.GateModel.Bypass)
                {
                    //旁路为蓝
                    drawColor = Color.FromArgb(255, 6, 190, 250);
                }
                else
                {
                    //正常为白
                    drawColor = Color.FromArgb(_PointOpacity, 255, 255, 255);
                }
                // PointParam does not override Equals, so this checks whether it is the same
                // handle instance.
                if (_ChangedPoint != null && _ChangedPoint.Equals(drawPoint))
                {
                    //鼠标拖动点高亮显示
                    drawColor = _ParamPointColor;
                }

                drawingContext.DrawGeometry(new SolidColorBrush(drawColor), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1), _GeometryGroup);
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GateDiagram_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each press starts with no selection; hit tests run threshold, then depth, then zero
            // point, so where boxes overlap the earlier handle wins.
            if (_ChangedPoint != null)
            {
                lock (_ChangedPoint)
                {
                    _ChangedPoint = null;
                }
            }
            _IsMouseDown = true;
            if (_ThreshPoint.rect.Contains(e.GetPosition(this)))
            {
                _ChangedPoint = _ThreshPoint;
                e.Handled = true;
                // Capturing the mouse keeps move and up events arriving while the pointer is
                // outside the control.
                this.CaptureMouse();
            }
            else if (_DepthPoint.rect.Contains(e.GetPosition(this)))
            {
                _ChangedPoint = _DepthPoint;
                _ThreshDepthSame = false;
                e.Handled = true;
                this.CaptureMouse();
            }
            else if (_ThreshZeroPoint.rect.Contains(e.GetPosition(this)))
            {
                // The zero-point handle also edits Depth through _DepthPoint, and _ThreshDepthSame
                // selects the other depth formula in mouse move.
                _ChangedPoint = _DepthPoint;
                _ThreshDepthSame = true;
                e.Handled = true;
                this.CaptureMouse();
            }
            this.InvalidateVisual();
        }
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GateDiagram_MouseMove(object sender, MouseEventArgs e)
        {
            // In flat mode moves are ignored, so neither dragging nor cursor changes happen.
            if (IsFlat) return;
            this.Dispatcher.BeginInvoke(new Action(() =>
           {
               if (_IsMouseDown)
               {
                   if (_ChangedPoint != null)
                   {
                       // DoEvents lets queued dispatcher work run, which may clear _ChangedPoint,
                       // hence the second null check.
                       DispatcherHelper.DoEvents();
                       if (_ChangedPoint == null) return;

                       if (_ChangedPoint.Equals(_ThreshPoint))
                       {
                           // Cursor X is turned into Threshold with GetFreq, the reverse mapping
                           // of the GetX used in ComputeDrawPoint.
                           _GateModel.Threshold = GetFreq(e.GetPosition(this).X);
                       }
                       else if (_ChangedPoint.Equals(_DepthPoint))
                       {
                           // A normal depth drag stores the cursor's dB minus Threshold, so
                           // Threshold + Depth, which ComputeDrawPoint turns into the depth Y,
                           // follows the cursor; the zero-point drag adds the constant offset
                           // instead.
                           if (_ThreshDepthSame)
                               _GateModel.Depth = GetdB(e.GetPosition(this).Y) + 90.44;
                           else
                               _GateModel.Depth = GetdB(e.GetPosition(this).Y) - _GateModel.Threshold;
                       }
                       this.Cursor = Cursors.SizeAll;
                       this.InvalidateVisual();
                   }
               }
               else
               {
                   // Hovering switches the cursor only over the threshold and depth boxes.
                   if (_ThreshPoint.rect.Contains(e.GetPosition(this)) || _DepthPoint.rect.Contains(e.GetPosition(this)))
                   {
                       this.Cursor = Cursors.SizeAll;
                   }
                   else
                   {
                       this.Cursor = Cursors.Arrow;
                   }
               }
           }));
        }
        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GateDiagram_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // _ChangedPoint is left set, so the last dragged handle stays highlighted.
            _IsMouseDown = false;
            this.ReleaseMouseCapture();
        }
        /// <summary>
        /// size改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GateDiagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _SizeChanged = true;
        }


        /// <summary>
        /// 操作点
        /// </summary>
        public class PointParam
        {
            /// <summary>
            /// Rect表示点可移动的区域
            /// </summary>
            public Rect rect;
            /// <summary>
            /// point 点的坐标
            /// </summary>
            public Point point;
        }
    }
}
