using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Config;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 界面设计器里可拖放的元素基类。PT 是它在画布上的位置；选中时描边；CanResize 时可拖右下角改大小；
    /// 右键菜单的各项触发同名事件，由设计页处理。
    /// </summary>
    public class DragBaseElement : UserControl
    {
        private const double ResizeGrip = 6;
        private Point pt;
        private bool isSelected;

        public DragBaseElement()
        {
            ContextMenu = new ContextMenu();
            AddMenuItem("Copy", (s, e) => Copyed?.Invoke(this, e));
            AddMenuItem("Delete", (s, e) => Deleted?.Invoke(this, e));
            AddMenuItem("Bring to top", (s, e) => BringTop?.Invoke(this, e));
            AddMenuItem("Bring forward", (s, e) => BringForward?.Invoke(this, e));
            AddMenuItem("Send backward", (s, e) => SendtoBack?.Invoke(this, e));
            AddMenuItem("Send to bottom", (s, e) => SendtoBottom?.Invoke(this, e));
            AddMenuItem("Property", (s, e) => PropertyClicked?.Invoke(this, e));
        }

        public event RoutedEventHandler PTChanged;
        public event RoutedEventHandler Copyed;
        public event RoutedEventHandler Deleted;
        public event RoutedEventHandler SendtoBack;
        public event RoutedEventHandler BringForward;
        public event RoutedEventHandler SendtoBottom;
        public event RoutedEventHandler BringTop;
        public event RoutedEventHandler PropertyClicked;

        public Guid ID { get; } = Guid.NewGuid();

        public Enum_ElementType ElementType { get; set; }

        public bool CanResize { get; set; }

        public SizeType SizeType { get; private set; }

        public int ZIndex
        {
            get { return Panel.GetZIndex(this); }
        }

        public Point PT
        {
            get { return pt; }
            set
            {
                pt = value;
                Canvas.SetLeft(this, value.X);
                Canvas.SetTop(this, value.Y);
                PTChanged?.Invoke(this, new RoutedEventArgs(null, value));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                BorderBrush = Brushes.DodgerBlue;
                BorderThickness = new Thickness(value ? 1 : 0);
            }
        }

        private void AddMenuItem(string header, RoutedEventHandler click)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += click;
            ContextMenu.Items.Add(item);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (SizeType != SizeType.RESIZE_NONE)
                CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = e.GetPosition(this);
            if (IsMouseCaptured && SizeType != SizeType.RESIZE_NONE)
            {
                Width = Math.Max(ResizeGrip * 2, p.X);
                Height = Math.Max(ResizeGrip * 2, p.Y);
                return;
            }
            bool onGrip = CanResize && p.X >= ActualWidth - ResizeGrip && p.Y >= ActualHeight - ResizeGrip;
            SizeType = onGrip ? SizeType.RESIZE_BOTTOMRIGHT : SizeType.RESIZE_NONE;
            Cursor = onGrip ? Cursors.SizeNWSE : null;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }
    }

    /// <summary>
    /// 元素当前是否在改大小（鼠标在右下角拖动柄上）。
    /// </summary>
    public enum SizeType
    {
        RESIZE_NONE,
        RESIZE_BOTTOMRIGHT
    }
}
