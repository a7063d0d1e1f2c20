using System.Windows;
using System.Windows.Controls.Primitives;

namespace DSP.Theme.Controls.Dialogs
{
    /// <summary>
    /// 对话框基类。模板（Themes/Generic.xaml）自绘标题栏：按住标题栏可拖动，关闭按钮只在 CanClose 时显示；
    /// IsShowMask 为 true 时在内容上盖一层遮罩。
    /// </summary>
    public class ChildWindow : Window
    {
        public static readonly DependencyProperty IsShowMaskProperty = DependencyProperty.Register("IsShowMask", typeof(bool), typeof(ChildWindow));
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.Register("CanClose", typeof(bool), typeof(ChildWindow), new PropertyMetadata(true));
        public static readonly RoutedEvent ChildWindowClosedEvent = EventManager.RegisterRoutedEvent("ChildWindowClosed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ChildWindow));

        static ChildWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChildWindow), new FrameworkPropertyMetadata(typeof(ChildWindow)));
        }

        public bool IsShowMask
        {
            get { return (bool)GetValue(IsShowMaskProperty); }
            set { SetValue(IsShowMaskProperty, value); }
        }

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }

        /// <summary>
        /// 只在点标题栏的关闭按钮时触发，DialogResult 或 Close() 关窗不触发。
        /// </summary>
        public event RoutedEventHandler ChildWindowClosed
        {
            add { AddHandler(ChildWindowClosedEvent, value); }
            remove { RemoveHandler(ChildWindowClosedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Title") is UIElement title)
                title.MouseLeftButtonDown += (s, e) => DragMove();
            if (GetTemplateChild("PART_Close") is ButtonBase close)
                close.Click += (s, e) =>
                {
                    RaiseEvent(new RoutedEventArgs(ChildWindowClosedEvent, this));
                    Close();
                };
        }
    }
}
