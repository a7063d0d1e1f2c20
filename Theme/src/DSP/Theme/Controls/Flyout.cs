/*
 * Shows its content only while the IsOpen dependency property is true. It starts collapsed, and
 * each change of IsOpen, whether from code, a binding or a style, sets Visibility to match and
 * then raises IsOpenChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 滑出面板：IsOpen 为 true 时显示，变化时触发 IsOpenChanged。
    /// </summary>
    public class Flyout : ContentControl
    {
        /// <summary>
        /// WPF calls this callback only when the effective value really changes, so setting IsOpen
        /// to the value it already has neither touches Visibility nor raises IsOpenChanged.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout), new PropertyMetadata(false, (d, e) => ((Flyout)d).OnIsOpenChanged()));

        public Flyout()
        {
            // The default IsOpen of false never fires the change callback, so the hidden start
            // state has to be set here.
            Visibility = Visibility.Collapsed;
        }

        public event RoutedEventHandler IsOpenChanged;

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private void OnIsOpenChanged()
        {
            Visibility = IsOpen ? Visibility.Visible : Visibility.Collapsed;
            IsOpenChanged?.Invoke(this, new RoutedEventArgs());
        }
    }
}
