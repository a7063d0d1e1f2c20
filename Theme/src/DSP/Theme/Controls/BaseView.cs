/*
 * Serves as a base page that holds its header prefix, title and close-button visibility and an
 * activity flag as dependency properties for its template to bind to. The constructor builds a
 * Copy and Paste context menu whose clicks only raise Copyed and Pasted, leaving the actual work
 * to subscribers. Before the menu opens, MenuShowed lets a subscriber set IsCanPaste, which then
 * decides whether Paste is enabled.
 */
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 参数页基类。模板（Themes/Generic.xaml）在内容上方显示标题栏（HeaderPrefix 与关闭按钮），
    /// IsActived 时在内容上盖遮罩；右键菜单提供复制、粘贴。
    /// </summary>
    public class BaseView : UserControl
    {
        /// <summary>
        /// These are registered with no metadata, so HeaderPrefix defaults to null, IsActived to
        /// false, and both Visibility properties to Visible, the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty HeaderPrefixProperty = DependencyProperty.Register("HeaderPrefix", typeof(string), typeof(BaseView));
        public static readonly DependencyProperty TitleVisibilityProperty = DependencyProperty.Register("TitleVisibility", typeof(Visibility), typeof(BaseView));
        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(BaseView));
        public static readonly DependencyProperty IsActivedProperty = DependencyProperty.Register("IsActived", typeof(bool), typeof(BaseView));

        /// <summary>
        /// The Paste item is kept as a field so the opening handler can enable or disable it each
        /// time the menu opens.
        /// </summary>
        private readonly MenuItem pasteItem = new MenuItem { Header = "Paste" };

        static BaseView()
        {
            // This points the default style key at this type, so the control takes its look from
            // the theme style keyed by BaseView.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseView), new FrameworkPropertyMetadata(typeof(BaseView)));
        }

        public BaseView()
        {
            MenuItem copyItem = new MenuItem { Header = "Copy" };
            copyItem.Click += (s, e) => OnCopy();
            pasteItem.Click += (s, e) => OnPaste();
            ContextMenu = new ContextMenu { Items = { copyItem, pasteItem } };
            // MenuShowed 的处理者先算出 IsCanPaste，粘贴项再据此启用。
            ContextMenuOpening += (s, e) =>
            {
                MenuShowed?.Invoke(this, new RoutedEventArgs());
                // IsCanPaste is read after MenuShowed returns; with no subscriber it keeps its
                // last value, which is false at start.
                pasteItem.IsEnabled = IsCanPaste;
            };
        }

        public IPAddress DevIP { get; set; }

        public virtual int DspIndex { get; set; }

        public virtual object TDataContext { get; set; }

        public bool IsCanPaste { get; set; }

        public string HeaderPrefix
        {
            get { return (string)GetValue(HeaderPrefixProperty); }
            set { SetValue(HeaderPrefixProperty, value); }
        }

        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        public bool IsActived
        {
            get { return (bool)GetValue(IsActivedProperty); }
            set { SetValue(IsActivedProperty, value); }
        }

        public event RoutedEventHandler Copyed;
        public event RoutedEventHandler Pasted;
        public event RoutedEventHandler MenuShowed;

        public void OnCopy()
        {
            Copyed?.Invoke(this, new RoutedEventArgs());
        }

        public void OnPaste()
        {
            Pasted?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// 关闭按钮关掉以本页为内容的窗口；嵌在别的界面里的页不受影响。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Nothing is hooked when the template has no PART_Close element or that element is not
            // a ButtonBase.
            if (GetTemplateChild("PART_Close") is ButtonBase close)
                close.Click += (s, e) => (Parent as Window)?.Close();
        }
    }
}
