/*
 * Draws an editable gain curve for an SPL model and lets the user drag its handles to change the
 * model. Each render first recomputes nine PointParam positions from the model values through GetX
 * and GetY. It then draws the curve, a shaded polygon, the handles and a CLevel/CLevel2 marker
 * from those stored positions. Mouse down picks a handle by its rect, and mouse move writes the
 * converted pointer position back into the model. Model PropertyChanged events queue a redraw on
 * the dispatcher, and selectPoint and bMousePressed carry state between the mouse handlers and
 * rendering.
 */
using DSP.Models;
using DSP.Theme.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.UserControls;

public partial class SPLDiagram : DiagramBase
{
    /// <summary>
    /// Screen position of one diagram point plus the rectangle used to hit-test it;
    /// CulPointsPosition sets the rects of showParam1, showParam2 and showParam9 only.
    /// </summary>
    public class PointParam
    {
        public Rect rect;
        public Point point;
    }

    public SPL SPLModel
    {
        get => sPLModel;
        set
        {
            sPLModel = value;
            // A non-null model has its handlers removed and then added again, so assigning the
            // same model twice does not subscribe twice. Assigning null only clears the field, and
            // OnRender then returns early.
            if (value != null)
            {
                UnInitEvents();
                InitEvents();
                InvalidateVisual();
            }
        }
    }

    # region private

    private SPL sPLModel;        //噪声门相关模型

    /// <summary>
    /// Roles: 1 is the (NoiseThr, MinGain) corner, 2 the upper corner at MaxGain, 3 the curve start
    /// at the left edge, 7 the curve end at the right edge, 4/5/6/8 the shaded polygon and 9 the
    /// CLevel/CLevel2 marker. The objects are readonly and reused, so selectPoint compares them by
    /// reference.
    /// </summary>
    readonly PointParam showParam1 = new PointParam();
    readonly PointParam showParam2 = new PointParam();
    readonly PointParam showParam3 = new PointParam();
    readonly PointParam showParam4 = new PointParam();
    readonly PointParam showParam5 = new PointParam();
    readonly PointParam showParam6 = new PointParam();
    readonly PointParam showParam7 = new PointParam();
    readonly PointParam showParam8 = new PointParam();
    readonly PointParam showParam9 = new PointParam();

    private Color selectedColorEllipse = Color.FromArgb(255, 41, 109, 246);

    /// <summary>
    /// Handle being dragged or highlighted; set by MouseDown or a MinGain change, and cleared only
    /// at the next MouseDown.
    /// </summary>
    PointParam selectPoint = null;

    bool bMousePressed = false;

    /// <summary>
    /// iAlpha1 is the alpha of the shaded fill and iAlpha2 that of lines and unselected handles;
    /// OnRender recomputes both from IsFlat and Bypass.
    /// </summary>
    int iAlpha1 = 50;
    int iAlpha2 = 255;

    bool bNeedRefresh = false;              //是否重绘

    #endregion private

    #region 初始化

    public SPLDiagram()
    {
        InitializeComponent();
    }

    #endregion 初始化

    #region 初始化事件

    private void InitEvents()
    {
        ChanIndexChanged += Control_ChanIndexChanged;
        sPLModel.PropertyChanged += MNGModel_PropertyChanged;
    }

    private void UnInitEvents()
    {
        ChanIndexChanged -= Control_ChanIndexChanged;
        sPLModel.PropertyChanged -= MNGModel_PropertyChanged;
    }

    #endregion 初始化事件

    #region 事件

    private void Control_ChanIndexChanged(object sender, RoutedEventArgs e)
    {
    }

    private void MNGModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // BeginInvoke queues the work on the UI thread, so the model may raise from another
        // thread. A MinGain change also selects showParam1 so its handle is highlighted, and names
        // not listed cause no redraw here.
        _ = Dispatcher.BeginInvoke(new Action(() =>
        {
            if (e.PropertyName == "MinGain")
            {
                selectPoint = showParam1;
                InvalidateVisual();
            }
            else if (e.PropertyName == "NoiseThr" || e.PropertyName == "SenseRatio"
                || e.PropertyName == "MaxGain" || e.PropertyName == "CLevel" || e.PropertyName == "CLevel2")
            {
                InvalidateVisual();
            }
        }));
    }

    /// <summary>
    /// 画图：包速；需要注意的是，两次绘图循环中，点击事件的速度远远大于绘图速度
    /// 所以在绘图过程中点击时，需要定义绘图周期的关键状态，在短期内不响应点击事件。
    /// </summary>
    /// <param name="drawingContext"></param>
    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);

        iAlpha1 = IsFlat ? 20 : 50;

        if (sPLModel == null)
        {
            return;
        }

        // Example: Bypass true and not flat gives 255, while Bypass false and flat gives 60.
        iAlpha2 = sPLModel.Bypass ? (IsFlat ? 90 : 255) : (IsFlat ? 60 : 180);

        // Alpha 0 makes the fill and border invisible, but a non-null brush still makes the
        // rectangle hit-testable in WPF.
        drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)),
                 new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1.0),
                 CoordinateRect);
        // Positions must be recomputed before any Draw call, since each one reads only the stored
        // points; the order puts the shaded area over the curve and the handles over both.
        CulPointsPosition();
        DrawPolyline(drawingContext);
        DrawColoredArea(drawingContext);
        DrawMarkerPoint(drawingContext, showParam1);
        DrawMarkerPoint(drawingContext, showParam2);
        DrawMixerPoint(drawingContext);
    }

    #region 画图

    /// <summary>
    /// 画点位
    /// </summary>
    /// <param name="drawingContext"></param>
    /// <param name="pointParam"></param>
    private void DrawMarkerPoint(DrawingContext drawingContext, PointParam pointParam)
    {
        // When CanChangeValue is false the handles are hidden, while the curve and the CLevel
        // marker are still drawn.
        if (!CanChangeValue)
        {
            return;
        }

        var ellipseGeometry = new EllipseGeometry(pointParam.point, 6, 6);
        var ellipseGeometry2 = new EllipseGeometry(pointParam.point, 4, 4);
        // EvenOdd makes the 4-radius circle cut out the middle of the 6-radius one, giving a
        // 2-pixel ring instead of a disc.
        var geo = new GeometryGroup()
        {
            FillRule = FillRule.EvenOdd
        };
        geo.Children.Add(ellipseGeometry);
        geo.Children.Add(ellipseGeometry2);

        var color = new Color();
        if (sPLModel.Bypass)
        {
            color = Color.FromArgb(255, 6, 190, 250);
        }
        else
        {
            color = Color.FromArgb((byte)iAlpha2, 255, 255, 255);
        }

        // The selection color overrides the Bypass color; PointParam does not override Equals, so
        // this is a reference comparison.
        if (selectPoint != null && selectPoint.Equals(pointParam))
        {
            color = selectedColorEllipse;
        }

        drawingContext.DrawGeometry(new SolidColorBrush(color),
             new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1.0),
             geo);
    }

    /// <summary>
    /// 当前混合增益位置
    /// </summary>
    /// <param name="drawingContext"></param>
    private void DrawMixerPoint(DrawingContext drawingContext)
    {
        // Drawn whether or not CanChangeValue is set, unlike the handles.
        var ellipseGeometry = new EllipseGeometry(showParam9.point, 4, 4);
        var color = Color.FromArgb((byte)(155), 226, 170, 83);
        drawingContext.DrawGeometry(new SolidColorBrush(color),
             new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1.0),
             ellipseGeometry);
    }

    /// <summary>
    /// 画直线
    /// </summary>
    /// <param name="dc"></param>
    private void DrawPolyline(DrawingContext dc)
    {
        SolidColorBrush solidColorBrush = new SolidColorBrush(Color.FromArgb((byte)(iAlpha2), 255, 255, 255));

        if (sPLModel.Bypass)
        {
            solidColorBrush = new SolidColorBrush(Color.FromArgb((byte)(iAlpha2), 6, 190, 250));
        }

        // The curve runs flat at MinGain up to the threshold, slopes up to MaxGain, then runs flat
        // to the right edge.
        dc.DrawLine(new Pen(solidColorBrush, 1.5), showParam3.point, showParam1.point);
        dc.DrawLine(new Pen(solidColorBrush, 1.5), showParam1.point, showParam2.point);
        dc.DrawLine(new Pen(solidColorBrush, 1.5), showParam2.point, showParam7.point);
        //增益

        if (sPLModel.Bypass)
        {
            // In the Bypass state the shaded polygon also gets a thin outline along 4-5-6-8; no
            // edge is drawn back from 8 to 4.
            dc.DrawLine(new Pen(solidColorBrush, 1), showParam4.point, showParam5.point);
            dc.DrawLine(new Pen(solidColorBrush, 1), showParam5.point, showParam6.point);
            dc.DrawLine(new Pen(solidColorBrush, 1), showParam6.point, showParam8.point);
        }
    }

    /// <summary>
    /// 色块
    /// </summary>
    /// <param name="dc"></param>
    private void DrawColoredArea(DrawingContext dc)
    {
        StreamGeometry streamGeometry = new StreamGeometry();
        using (StreamGeometryContext sgc = streamGeometry.Open())
        {
            // The figure is filled and closed, but every LineTo passes isStroked false, so the
            // polygon is only filled and its outline comes from DrawPolyline.
            sgc.BeginFigure(showParam4.point, true, true);
            sgc.LineTo(showParam5.point, false, true);
            sgc.LineTo(showParam6.point, false, true);
            sgc.LineTo(showParam8.point, false, true);
            var color = Color.FromArgb(60, 226, 170, 83);
            if (showParam5.point.X > showParam4.point.X)
            {
                color = Color.FromArgb(60, 0, 255, 0);
            }
            // The final fill is gray when not bypassed and blue when bypassed, both at alpha
            // iAlpha1.
            if (!sPLModel.Bypass)
            {
                color = Color.FromArgb((byte)(iAlpha1), 137, 137, 137);
            }
            else
            {
                color = Color.FromArgb((byte)(iAlpha1), 6, 190, 250);
            }
            SolidColorBrush solidColorBrush = new SolidColorBrush(color);
            dc.DrawGeometry(solidColorBrush, new Pen(new SolidColorBrush(Color.FromArgb((byte)(iAlpha2), 6, 190, 250)), 0), streamGeometry);
        }
    }

    #endregion 画图

    #region 计算点位，响应点击

    /// <summary>
    /// 计算点位
    /// </summary>
    private void CulPointsPosition()
    {
        //增益起点
        showParam3.point = new Point(GetX(GetMinFreq()), GetY(sPLModel.MinGain));

        //阈值与墙的交叉点
        var x = GetX(sPLModel.NoiseThr);
        // The x axis carries input levels and the y axis carries gain; this point is where the
        // flat MinGain segment meets the threshold.
        var y = GetY(sPLModel.MinGain);
        showParam1.point = new Point(x, y);
        showParam1.rect = new Rect(x - 6, y - 6, 12, 12);

        //灵敏度计算，增益最大越界处理
        var x2 = GetX(sPLModel.NoiseThr + (sPLModel.MaxGain - sPLModel.MinGain) * sPLModel.SenseRatio);
        // The slope covers SenseRatio input units per unit of gain, so MaxGain is reached at
        // NoiseThr + (MaxGain - MinGain) * SenseRatio. For example, NoiseThr -60, MinGain -20,
        // MaxGain 0 and SenseRatio 0.5 give -50. When that lands past the right edge, x2 is pinned
        // to the edge.
        var y2 = GetY(sPLModel.MaxGain);
        //增益有效压限处理,超过右边框，折扣处理为最大
        if (x2 > GetX(GetMaxFreq()))
        {
            x2 = GetX(GetMaxFreq());
        }

        showParam2.rect = new Rect(x2 - 6, y2 - 6, 12, 12);
        showParam2.point = new Point(x2, y2);
        showParam7.point = new Point(GetX(GetMaxFreq()), GetY(sPLModel.MaxGain));

        //色块处理
        var y3 = GetY(0);
        double x3 = 0;
        // When MinGain < 0, level is the input at which the slope crosses gain 0; with the numbers
        // above, -60 + 20 * 0.5 = -50. Otherwise the polygon starts at showParam1.
        double level = sPLModel.NoiseThr + Math.Abs(sPLModel.MinGain) * sPLModel.SenseRatio;
        if (sPLModel.MinGain < 0)
        {
            x3 = GetX(level);
        }
        else
        {
            x3 = x;
            y3 = y;
        }

        showParam4.point = new Point(x3, y3);
        // showParam5 marks CLevel on the gain-0 row.
        var x4 = GetX(sPLModel.CLevel);
        var y4 = GetY(0);

        showParam5.point = new Point(x4, y4);
        double x5 = x4;
        double y5;
        // Both branches compute the gain of the sloped line at CLevel, (CLevel - level) /
        // SenseRatio; CLevel -55 with level -50 and SenseRatio 0.5 gives -10. To the left of the
        // crossing the value is clamped at the MinGain row and showParam8 snaps to showParam1; to
        // the right it is clamped at the MaxGain row and showParam8 snaps to showParam2. A zero
        // SenseRatio gives an infinite or NaN double here, not an exception.
        if (x4 < x3)
        {
            y5 = GetY(-(level - sPLModel.CLevel) / sPLModel.SenseRatio);
            if (y5 > y)
            {
                y5 = y;
                showParam8.point = new Point(x, y);
            }
            else
            {
                showParam8.point = new Point(x5, y5);
            }
        }
        else
        {
            y5 = GetY((sPLModel.CLevel - level) / sPLModel.SenseRatio);
            if (y5 < y2)
            {
                y5 = y2;
                showParam8.point = new Point(x2, y2);
            }
            else
            {
                showParam8.point = new Point(x5, y5);
            }
        }
        // showParam6 keeps x at CLevel even after clamping, so the polygon then runs along the
        // clamp row to the corner stored in showParam8.
        showParam6.point = new Point(x5, y5);

        showParam9.point = new Point(GetX(sPLModel.CLevel), GetY(sPLModel.CLevel2));
        showParam9.rect = new Rect(showParam9.point.X - 4, showParam9.point.Y - 4, 6, 6);
    }

    /// <summary>
    /// 响应点击
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void DiagramCanvas_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // The old selection is dropped before hit-testing, so a click on empty space deselects.
        if (selectPoint != null)
        {
            lock (selectPoint)
            {
                selectPoint = null;
            }
        }

        // Set even when no handle is hit; MouseMove then changes nothing, because selectPoint is
        // null.
        bMousePressed = true;
        // Handles are tested in the order 1, 2, 7 and the first match wins. Capturing the mouse
        // keeps move and up events arriving if the pointer leaves the control during a drag.
        if (showParam1.rect.Contains(e.GetPosition(this)))
        {
            selectPoint = showParam1;
            e.Handled = true;
            CaptureMouse();
        }
        else if (showParam2.rect.Contains(e.GetPosition(this)))
        {
            selectPoint = showParam2;
            e.Handled = true;
            CaptureMouse();
        }
        else if (showParam7.rect.Contains(e.GetPosition(this)))
        {
            selectPoint = showParam7;
            e.Handled = true;
            CaptureMouse();
        }

        //继续绘制
        InvalidateVisual();
    }

    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void DiagramCanvas_MouseMove(object sender, MouseEventArgs e)
    {
        // A flat diagram ignores moves entirely: no drag edits and no cursor change.
        if (IsFlat)
        {
            return;
        }

        _ = Dispatcher.BeginInvoke(new Action(() =>
        {
            if (bMousePressed)
            {
                #region

                if (selectPoint != null)
                {
                    if (selectPoint.Equals(showParam1))
                    {
                        // Dragging writes straight into the model through GetdB: the vertical
                        // position for MinGain and MaxGain, the horizontal position for
                        // SenseRatio. The redraw below covers the change even if the model raises
                        // no event.
                        sPLModel.MinGain = GetdB(e.GetPosition(this).Y);
                    }
                    else if (selectPoint.Equals(showParam7))
                    {
                        sPLModel.SenseRatio = GetdB(e.GetPosition(this).X);
                    }
                    else if (selectPoint.Equals(showParam2))
                    {
                        sPLModel.MaxGain = GetdB(e.GetPosition(this).Y);
                    }
                    InvalidateVisual();
                }

                #endregion 绘图锁定，不允许直接重新绘图
            }
            else
            {
                // Hover feedback is given only for showParam1 and showParam2.
                if (showParam1.rect.Contains(e.GetPosition(this))
                    || showParam2.rect.Contains(e.GetPosition(this)))
                {
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }
            }
        }));
    }

    private void DiagramCanvas_MouseUp(object sender, MouseButtonEventArgs e)
    {
        // selectPoint is kept, so the handle stays highlighted until the next MouseDown.
        bMousePressed = false;
        ReleaseMouseCapture();
    }

    #endregion 计算点位，响应点击

    private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        bNeedRefresh = true;
    }

    #endregion 事件
}
