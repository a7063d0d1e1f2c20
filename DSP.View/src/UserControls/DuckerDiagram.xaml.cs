/*
 * Draws a ducker envelope over the DiagramBase coordinate area and lets the user change the bound
 * Ducker model's Threshold and Depth by dragging handles. Assigning DuckerModel hooks the model's
 * PropertyChanged, so changes made elsewhere queue a redraw on the dispatcher. Each OnRender first
 * rebuilds four points from the model in CalcPoints. It then draws the envelope segments, the
 * shaded region outside them and the ring handles, in that order. The mouse handlers share
 * _currentPP, _mouseDown and _isHg: MouseDown picks a handle by hit-testing the rects built in the
 * last render, MouseMove writes the model, and MouseUp ends the drag.
 */
namespace DSP.View.UserControls;

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DSP.Theme.Controls;
using DSP.Models;
using DSP.Common;

/// <summary>
/// DuckerDiagram.xaml の相互作用ロジック
/// </summary>
public partial class DuckerDiagram : DiagramBase
{

    #region Private Member variables

    private Ducker _duckerModel;
    private PointParam _thd;
    private PointParam _dep;
    private PointParam _minFreq;
    private PointParam _maxFreq;
    /// <summary>
    /// Highlight colour for the selected handle; DrawCircle uses it in place of the normal colour.
    /// </summary>
    private Color _dotColor = Color.FromArgb(255, 41, 109, 246);
    /// <summary>
    /// Handle currently selected or being dragged, or null. Both DrawCircle and MouseMove compare
    /// it by reference against _thd and _dep.
    /// </summary>
    private PointParam _currentPP = null;
    private bool _mouseDown = false;
    /// <summary>
    /// True when a depth drag was started from the _minFreq handle rather than the _dep handle.
    /// MouseMove then computes Depth differently.
    /// </summary>
    private bool _isHg = false;
    /// <summary>
    /// Fill alpha for the shaded region. OnRender sets it to 20 when flat and 50 otherwise.
    /// </summary>
    private byte _alpha = 0;
    /// <summary>
    /// Alpha for the envelope lines and the non-bypassed handles. OnRender sets it from IsFlat and
    /// Bypass.
    /// </summary>
    private byte _Malpha = 0;
    private bool _init = false;
    #endregion


    #region Public Properties

    public Ducker DuckerModel
    {
        get { return _duckerModel; }
        set
        {
            _duckerModel = value;
            if (_duckerModel != null)
            {
                // Removing the handlers before adding them keeps a repeated assignment of the same
                // model from attaching them twice.
                this.UnsubscribeEvents();
                this.SubscribeEvents();
                this.InvalidateVisual();
            }
        }
    }

    #endregion


    #region Constructors

    public DuckerDiagram() : base()
    {
        this._thd = new PointParam();
        this._dep = new PointParam();
        this._minFreq = new PointParam();
        this._maxFreq = new PointParam();
        // The points stay at default (0,0) until the first OnRender runs CalcPoints. Until then no
        // handle rect can be hit.
        _init = false;
        this.InitializeComponent();
    }

    #endregion


    #region Private / Internal Methods

    private void SubscribeEvents()
    {
        this.ChanIndexChanged += new System.Windows.RoutedEventHandler(this.Prop_PropertyChanged);
        _duckerModel.PropertyChanged += new PropertyChangedEventHandler(Prop_PropertyChanged);
    }

    private void UnsubscribeEvents()
    {
        this.ChanIndexChanged -= new System.Windows.RoutedEventHandler(this.Prop_PropertyChanged);
        _duckerModel.PropertyChanged -= new PropertyChangedEventHandler(Prop_PropertyChanged);
    }

    private void Prop_PropertyChanged(object sender, RoutedEventArgs e)
    {

    }

    private void Prop_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // The work is queued with BeginInvoke, so _currentPP and the redraw are touched on the UI
        // thread whichever thread raised the event.
        Dispatcher.BeginInvoke(new Action(() =>
        {
            if (e.PropertyName == nameof(Ducker.Threshold))
            {
                // Selecting the handle tied to the changed property makes DrawCircle show it in
                // the highlight colour.
                _currentPP = this._thd;
                InvalidateVisual();
            }
            else if (e.PropertyName == nameof(Ducker.Depth))
            {
                _currentPP = this._dep;
                InvalidateVisual();
            }
            else if (e.PropertyName == nameof(DiagramBase.IsFlat))
            {
                InvalidateVisual();
            }
        }));
    }

    protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);

        // This is set before the null check, so _alpha is current even when no model is bound.
        _alpha = (byte)(IsFlat ? 20 : 50);

        if (_duckerModel == null) return;

        if (_duckerModel.Bypass)
        {
            this._Malpha = (byte)(IsFlat ? 90 : 255);
        }
        else
        {
            this._Malpha = (byte)(IsFlat ? 60 : 180);
        }

        // A non-null brush with zero alpha makes the whole coordinate area take part in WPF hit
        // testing while staying invisible.
        drawingContext.DrawRectangle(
            new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 6, 190, 250)),
            new System.Windows.Media.Pen(
                new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 6, 190, 250)), 1),
            this.CoordinateRect);
        // CalcPoints has to run first, because every drawing step after it and the mouse hit tests
        // read the points and rects it writes.
        this.CalcPoints();
        this.DrawEnvelopeLine(drawingContext);
        this.DrawOutField(drawingContext);
        this.DrawCircle(drawingContext, this._maxFreq);
        this.DrawCircle(drawingContext, this._thd);
        this.DrawCircle(drawingContext, this._dep);
        this.DrawCircle(drawingContext, this._minFreq);
    }

    /// <summary>
    /// 座標系の点を描画
    /// </summary>
    private void DrawCircle(DrawingContext dc, PointParam pp)
    {
        // When values can't be changed, no handles are drawn. The envelope is still shown.
        if (this.CanChangeValue == false) return;
        EllipseGeometry outerCircle = new EllipseGeometry(pp.point, 6, 6); // 外側の円
        EllipseGeometry innerCircle = new EllipseGeometry(pp.point, 4, 4); // 内側の円

        // 2つのEllipseGeometryを合成するためのGeometryGroupを作成
        GeometryGroup combinedGeometry = new GeometryGroup();
        // With EvenOdd, the area inside both circles counts as outside. The fill is therefore a
        // ring 2 units wide, between radius 4 and radius 6.
        combinedGeometry.FillRule = FillRule.EvenOdd; // クリッピングに使用する規則を指定
        combinedGeometry.Children.Add(outerCircle);
        combinedGeometry.Children.Add(innerCircle);
        Color color;
        if (this.DuckerModel.Bypass == true)
        {
            color = Color.FromArgb(255, 6, 190, 250);
        }
        else
        {
            color = Color.FromArgb(_Malpha, 255, 255, 255);
        }
        // The selection colour overrides both the bypass colour and the normal colour.
        if (_currentPP != null && _currentPP.Equals(pp))
        {
            color = this._dotColor;
        }
        dc.DrawGeometry(
            new SolidColorBrush(color),
            new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1),
            combinedGeometry);
    }
    
    /// <summary>
    /// 座標系に初期化
    /// </summary>
    private void CalcPoints()
    {
        // The end point of the envelope, placed at GetMaxFreq() on the X axis and level 0 on the Y
        // axis. No rect is set for it, so it can't be dragged.
        this._maxFreq.point = new Point(this.GetX(this.GetMaxFreq()), this.GetY(0));

        // Threshold maps to both axes, so this handle sits on the line where input equals output.
        var tx = this.GetX(this.DuckerModel.Threshold);
        var ty = this.GetY(this.DuckerModel.Threshold);
        this._thd.point = new Point(tx, ty);
        this._thd.rect = new Rect(tx - 6, ty - 6, 12, 12);

        var dx = tx;
        var dy = this.GetY(this.DuckerModel.Threshold + this.DuckerModel.Depth);
        // Screen Y grows downward, so a larger Y means a lower level. This clamps the depth point
        // to the bottom of the range given by GetMindB().
        if (dy >= this.GetY(this.GetMindB()))
        {
            dy = this.GetY(this.GetMindB());
        }
        this._dep.point = new Point(dx, dy);
        this._dep.rect = new Rect(dx - 6, dy - 6, 12, 12);

        // This reduces to GetMindB() - Depth. For example, if GetMindB() is -90 and Depth is -20,
        // minx is -70, and when that exceeds GetMinFreq() the point lies at x -70 on the bottom
        // edge.
        var minx = this.GetMindB() - (this.DuckerModel.Depth + this.DuckerModel.Threshold)
            + this.DuckerModel.Threshold;
        if (minx > this.GetMinFreq())
        {
            this._minFreq.point.X = this.GetX(minx);
            this._minFreq.point.Y = this.GetY(this.GetMindB());
        }
        else
        {
            this._minFreq.point.X = this.GetX(this.GetMinFreq());
            // Otherwise the point stays on the left edge at level Depth + GetMinFreq(). This keeps
            // the lower segment parallel to the line where input equals output, offset by Depth.
            var miny = this.DuckerModel.Threshold + this.DuckerModel.Depth +
                (this.GetMinFreq() - this.DuckerModel.Threshold);
            this._minFreq.point.Y = this.GetY(miny);
        }
        // When the depth point was clamped to the bottom, this end point moves under it, so the
        // last segment shrinks to run along the bottom edge.
        if (dy >= this.GetY(this.GetMindB()))
        {
            this._minFreq.point.X = this._dep.point.X;
        }
        // The rect is rebuilt from the point's final position after both adjustments. PointParam
        // is a class, so the field-wise writes above change the stored point in place.
        this._minFreq.rect = new Rect(
            this._minFreq.point.X - 6, this._minFreq.point.Y - 6, 12, 12);

    }

    /// <summary>
    /// エンベロープ描画
    /// </summary>
    private void DrawEnvelopeLine(DrawingContext dc)
    {
        var pen = new SolidColorBrush(Color.FromArgb(this._Malpha, 255, 255, 255));
        if (this.DuckerModel.Bypass == true)
        {
            pen = new SolidColorBrush(Color.FromArgb(this._Malpha, 6, 190, 250));
        }
        dc.DrawLine(
            new System.Windows.Media.Pen(pen, 1.5),
            this._maxFreq.point, this._thd.point);
        dc.DrawLine(
            new System.Windows.Media.Pen(pen, 1.5),
            this._thd.point, this._dep.point);
        dc.DrawLine(
            new System.Windows.Media.Pen(pen, 1.5),
            this._dep.point, this._minFreq.point);
    }

    /// <summary>
    /// エンベロープの外側を描画
    /// </summary>
    private void DrawOutField(DrawingContext dc)
    {
        StreamGeometry streamGeometry = new StreamGeometry();
        using (StreamGeometryContext geometryContext = streamGeometry.Open())
        {
            // 開始点を設定（Polygonの始点）
            geometryContext.BeginFigure(this._maxFreq.point, true, true);
            // 頂点を追加
            geometryContext.LineTo(this._thd.point, false, true);
            geometryContext.LineTo(this._dep.point, false, true);
            geometryContext.LineTo(this._minFreq.point, false, true);
            // From the last envelope point the polygon runs to the bottom-right and top-right
            // corners, then closes back to _maxFreq. This shades the region on the right side of
            // the envelope.
            geometryContext.LineTo(
                new Point(this.CoordinateRect.Right, this.CoordinateRect.Bottom), false, true);
            geometryContext.LineTo(
                new Point(this.CoordinateRect.Right, this.CoordinateRect.Top), false, true);
            SolidColorBrush bru = new SolidColorBrush(Color.FromArgb(this._alpha, 6, 190, 250));
            // Gray is used when the model isn't bypassed, and cyan when it is.
            if (this.DuckerModel.Bypass == false)
            {
                bru = new SolidColorBrush(Color.FromArgb(this._alpha, 137, 137, 137));
            }

            // Polygonを描画
            dc.DrawGeometry(
                bru,
                new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(this._Malpha, 6, 190, 250)), 0),
                    streamGeometry);
        }
    }

    private void DiagramPanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (this._currentPP != null)
        {
            lock (this._currentPP)
            {
                this._currentPP = null;
            }
        }
        // This is set even when no handle is hit. MouseMove then does nothing until a handle is
        // selected.
        this._mouseDown = true;
        // The checks run in this order, so where rects overlap, threshold wins over depth and
        // depth wins over the minimum point.
        if (_thd.rect.Contains(e.GetPosition(this)))
        {
            this._currentPP = _thd;
            e.Handled = true;
            // Capturing the mouse keeps move and up events coming to this control while the cursor
            // is outside it.
            this.CaptureMouse();
        }
        else if (_dep.rect.Contains(e.GetPosition(this)))
        {
            this._currentPP = _dep;
            this._isHg = false;
            e.Handled = true;
            this.CaptureMouse();
        }
        else if (_minFreq.rect.Contains(e.GetPosition(this)))
        {
            // The lower end point edits Depth too, so it selects _dep. _isHg records which handle
            // was grabbed.
            this._currentPP = _dep;
            this._isHg = true;
            e.Handled = true;
            this.CaptureMouse();
        }
        this.InvalidateVisual();
    }

    private void DiagramPanel_MouseMove(object sender, MouseEventArgs e)
    {
        if (this.IsFlat) return;
        this.Dispatcher.BeginInvoke(new Action(() =>
        {
            if (this._mouseDown == true)
            {
                if (this._currentPP != null)
                {
                    // Pumping pending dispatcher work can run other handlers that clear the
                    // selection. That is why the null check is repeated right after.
                    DispatcherHelper.DoEvents();
                    if (this._currentPP == null) return;
                    if (this._currentPP.Equals(this._thd))
                    {
                        // A threshold drag follows only the cursor's X position.
                        this.DuckerModel.Threshold =
                            this.GetFreq_1(e.GetPosition(this).X);
                    }
                    else if (this._currentPP.Equals(this._dep))
                    {
                        if (this._isHg == true)
                        {
                            // Dragging from the lower end point takes the cursor's level plus a
                            // fixed offset. It does not subtract Threshold.
                            this.DuckerModel.Depth =
                                this.GetdB(e.GetPosition(this).Y) + 90.44;
                        }
                        else
                        {
                            // Dragging the depth handle makes Depth the gap between the cursor's
                            // level and Threshold. The handle then tracks the cursor vertically
                            // below the threshold point.
                            this.DuckerModel.Depth =
                                this.GetdB(e.GetPosition(this).Y) - this.DuckerModel.Threshold;
                        }
                    }
                    this.Cursor = Cursors.SizeAll;
                    this.InvalidateVisual();
                }
            }
            else
            {
                // Hover feedback covers only the threshold and depth handles, even though the
                // lower end point can also be dragged.
                if (this._thd.rect.Contains(e.GetPosition(this)) ||
                    this._dep.rect.Contains(e.GetPosition(this)))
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

    private void DiagramPanel_MouseUp(object sender, MouseButtonEventArgs e)
    {
        // _currentPP is kept, so the last dragged handle stays highlighted until the next
        // MouseDown.
        this._mouseDown = false;
        this.ReleaseMouseCapture();
    }

    private void DiagramPanel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
        this._init = true;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名スタイル", Justification = "<保留中>")]
    public class PointParam
    {

        public Rect rect;
        public Point point;
    }

    #endregion
}
