using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 反馈抑制（AFC）滤波器图：把 AFCModel 里前 FilterNum 个滤波器画成点，可拖动改频率、增益。
    /// 按下点时以滤波器序号为 sender 触发 PointPressed，拖动中触发 IsParamChanged（CurrentMoveParam 为所拖的点），
    /// 松开时触发 PointReleased。
    /// </summary>
    public class EQDiagramBase : EQBase
    {
        public static readonly RoutedEvent IsParamChangedEvent = EventManager.RegisterRoutedEvent("IsParamChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EQDiagramBase));

        private readonly List<BiquadParam> points = new List<BiquadParam>();
        private object afcModel;
        private int filterNum;

        public event RoutedEventHandler IsParamChanged
        {
            add { AddHandler(IsParamChangedEvent, value); }
            remove { RemoveHandler(IsParamChangedEvent, value); }
        }

        public event EventHandler<EventArgs> PointPressed;
        public event EventHandler<EventArgs> PointReleased;

        public BiquadParam CurrentMoveParam { get; set; }

        public bool IsFilterChanging { get; set; }

        /// <summary>
        /// AFC 模型（DSP.Models.AFC）在主题之上的层，所以这里按名读取它的 ChanAFCList（每项的 FC、Gain）。
        /// </summary>
        public object AFCModel
        {
            get { return afcModel; }
            set
            {
                afcModel = value;
                InvalidateVisual();
            }
        }

        public int FilterNum
        {
            get { return filterNum; }
            set
            {
                filterNum = value;
                InvalidateVisual();
            }
        }

        private void LoadPoints()
        {
            points.Clear();
            if (afcModel == null)
                return;
            foreach (dynamic filter in (IEnumerable)((dynamic)afcModel).ChanAFCList)
            {
                if (points.Count >= filterNum)
                    break;
                points.Add(new BiquadParam { index = points.Count, freq = filter.FC, gain = filter.Gain });
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // 拖动中不重读模型，所拖的点跟着鼠标走。
            if (CurrentMoveParam == null)
                LoadPoints();
            foreach (BiquadParam p in points)
            {
                Point center = new Point(GetX(p.freq), GetY(p.gain));
                p.rectPoint = new Rect(center.X - 6, center.Y - 6, 12, 12);
                drawingContext.DrawEllipse(p == CurrentMoveParam ? Brushes.DodgerBlue : Brushes.White, null, center, 5, 5);
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (!CanChangeValue)
                return;
            CurrentMoveParam = points.Find(p => p.rectPoint.Contains(e.GetPosition(this)));
            if (CurrentMoveParam == null)
                return;
            CaptureMouse();
            PointPressed?.Invoke(CurrentMoveParam.index, EventArgs.Empty);
            InvalidateVisual();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (CurrentMoveParam == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Point pos = e.GetPosition(this);
            CurrentMoveParam.freq = GetF(pos.X);
            CurrentMoveParam.gain = GetD(pos.Y);
            RaiseEvent(new RoutedEventArgs(IsParamChangedEvent, this));
            InvalidateVisual();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (CurrentMoveParam == null)
                return;
            ReleaseMouseCapture();
            PointReleased?.Invoke(CurrentMoveParam.index, EventArgs.Empty);
            CurrentMoveParam = null;
            InvalidateVisual();
        }
    }
}
