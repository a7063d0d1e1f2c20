/*
 * Dialog for renaming a device and setting its alias, with the device as data context. The OK
 * handler runs validateName over both text boxes. Only when every check passes does it copy the
 * name and trimmed alias into MNewName and Alias and set DialogResult to true. A preview handler
 * filters typed characters before they reach the name box.
 */
using System;
using System.Text;
using System.Windows;
using System.Text.RegularExpressions;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Models;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_setDevName.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_SetDevName : ChildWindow
    {
        private NMCDevice mDev;

        /// <summary>
        /// Holds the name box text as typed, untrimmed, after a successful OK.
        /// </summary>
        public string MNewName { get; set; }

        /// <summary>
        /// 别名
        /// </summary>
        public string Alias { get; set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly", Justification = "<暂缺>")]
        public wnd_SetDevName(NMCDevice device)
        {
            InitializeComponent();
            this.mDev = device;
            this.DataContext = this.mDev;
        }

        /// <summary>
        /// 检查输入合法性
        /// </summary>
        /// <returns></returns>
        private bool validateName()
        {
            // Each failed check overwrites error, so only the message of the last failing check is
            // shown, while flag stays false once any check fails.
            string error = string.Empty;
            string strDevName = tBox_devName.Text as string;
            string strDevAlias = tBox_alias.Text.Trim();

            bool flag = true;
            //1.查是否为空字符串
            if (string.IsNullOrEmpty(strDevName))
            {
                error = TryFindResource("strNameIsEmpty").ToString();
                flag = false;
            }

            //2.查是否有禁用字符
            for (int i = 0; i < strDevName.Length; i++)
            {
                //1)检查RegularExpression是否匹配
                Regex rgx = new Regex(@"[<>""'&]|[&][#]");
                // Each character is tested on its own, so a name like a<b fails on its second
                // character, and the loop stops at the first hit.
                if (rgx.IsMatch(strDevName[i].ToString()))
                {
                    error = TryFindResource("strNameCheck").ToString();
                    flag = false;
                    break;
                }
            }

            //1.0 检查名称字节数大于17
            if (System.Text.UnicodeEncoding.UTF8.GetByteCount(strDevName.Trim()) > 17)
            {
                // The limit counts UTF-8 bytes of the trimmed name, so 18 ASCII characters (18
                // bytes) fail while 17 pass.
                error = TryFindResource("strNameLengthOverflow").ToString();
                flag = false;
            }
            //2.0 检查别称字节数大于15
            Encoding utf8 = System.Text.Encoding.GetEncoding("UTF-8");
            // The alias limit is 15 UTF-8 bytes of the trimmed text, and a two-byte character
            // counts twice toward it.
            if(utf8.GetByteCount(strDevAlias.Trim()) > 15)
            {
                error = TryFindResource("strAliasLengthOverflow").ToString();
                flag = false;
            }

            if (!flag)
            {
                // A single error popup is shown after all checks have run, not one per failed
                // check.
                PopupWindow popWindow = new PopupWindow();
                popWindow.ShowMessage(error, EnumButtonStyle.OK, EnumMessageType.ERROR);
            }
            return flag;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (validateName())
            {
                this.MNewName = this.tBox_devName.Text;
                this.Alias = this.tBox_alias.Text.Trim();
                // Setting DialogResult closes the dialog; when validation fails the dialog stays
                // open for correction.
                this.DialogResult = true;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void tBox_devName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches text ending in non-ASCII characters, and marking the event
            // handled drops that input, so typing é is rejected while plain ASCII passes.
            Regex rgx = new Regex(@"[^\x00-\x7F]+$");
            e.Handled = rgx.IsMatch(e.Text);
        }
    }
}
