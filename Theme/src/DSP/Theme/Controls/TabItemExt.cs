/*
 * Tab item that takes its header template from a theme resource and, on the Close command, asks
 * its owning tab control to close it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 页签：页头模板（Themes/Generic.xaml）在标题旁放一个关闭按钮，CloseButtonEnabled 时显示。
    /// </summary>
    public class TabItemExt : TabItem
    {
        public static readonly DependencyProperty CloseButtonEnabledProperty = DependencyProperty.Register("CloseButtonEnabled", typeof(bool), typeof(TabItemExt));

        public TabItemExt()
        {
            // A resource reference is a local value, so a style setter cannot override it, and it
            // follows any later replacement of that resource.
            SetResourceReference(HeaderTemplateProperty, new ComponentResourceKey(typeof(TabItemExt), "HeaderTemplate"));
            // In a host that is not a BaseMetroTabControl the cast gives null and Close does
            // nothing.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (s, e) => (ItemsControl.ItemsControlFromItemContainer(this) as BaseMetroTabControl)?.CloseItem(this)));
        }

        public bool CloseButtonEnabled
        {
            get { return (bool)GetValue(CloseButtonEnabledProperty); }
            set { SetValue(CloseButtonEnabledProperty, value); }
        }

        /// <summary>
        /// 本页刚粘贴过页头，此时 Ctrl+V 不再粘贴元素。
        /// </summary>
        public bool IsPastedHead { get; set; }
    }
}
