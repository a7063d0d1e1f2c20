/*
 * Code-behind with two keystroke filters for the meeting-system panel: one accepts only input that
 * keeps a text box a valid unsigned 16-bit number, the other rejects non-alphanumeric input.
 */
using DSP.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.UserControls
{
    /// <summary>
    /// MeetingSystemControl.xaml 的交互逻辑
    /// </summary>
    public partial class MeetingSystemControl : UserControl
    {
        public MeetingSystemControl()
        {
            InitializeComponent();
        }

        private void TextBox_ok_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;
            string text;
            // The check runs before the text changes, so the candidate text is built as it would
            // look after this input.
            if (textBox.SelectionLength > 0)
            {
                // 如果有选中文本时，输入文本是替换选中文本
                text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
            }
            else
                text = textBox.Text.Insert(textBox.SelectionStart, e.Text);
            ushort s;
            // Rejects input unless the result parses as a ushort (0–65535). For example, typing 6
            // after "6553" gives 65536, which is blocked.
            if (!ushort.TryParse(text, out s))
                e.Handled = true;
        }

        private void TextBox_TextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            // Only the first character of the composed text is checked.
            if (!Char.IsLetterOrDigit(e.Text[0]))
                e.Handled = true;
        }
    }
}
