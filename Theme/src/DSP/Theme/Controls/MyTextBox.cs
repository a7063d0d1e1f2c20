/*
 * Text box whose ValueChanged fires once per Enter key and once per focus loss rather than per
 * keystroke, and whose IsNum filter acts on typed text before it reaches the box.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 文本框：回车或失去焦点时确认输入，先把 Text 写回绑定源，再触发 ValueChanged（失去焦点时在 LostFocus 的处理者之前写回）；
    /// IsNum 时只接受数字、小数点和负号。
    /// </summary>
    public class MyTextBox : TextBox
    {
        public event RoutedEventHandler ValueChanged;

        public bool IsNum { get; set; }

        public string DisText
        {
            get { return Text; }
            set { Text = value; }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Handled is set before the base call so the base TextBox does not insert the text;
            // one bad character rejects the whole chunk, so typing "1a" inserts nothing.
            if (IsNum && !e.Text.All(c => char.IsDigit(c) || c == '.' || c == '-'))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
            {
                // With no binding on Text nothing is written back, yet ValueChanged still fires.
                GetBindingExpression(TextProperty)?.UpdateSource();
                ValueChanged?.Invoke(this, new RoutedEventArgs());
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            GetBindingExpression(TextProperty)?.UpdateSource();
            base.OnLostFocus(e);
            ValueChanged?.Invoke(this, new RoutedEventArgs());
        }
    }
}
