/*
 * Lets the user edit one IP address in a child dialog. The constructor shows the given address,
 * and OK checks the trimmed text before parsing it into IP and setting DialogResult true. Cancel
 * sets DialogResult false and leaves IP as it was passed in. ShowError can be reused by other
 * ChildWindows: it shows an OK-only error popup with the resource text, then selects the bad box
 * for retyping.
 */
using System.Net;
using System.Windows;
using System.Windows.Controls;
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using JALRENOR.Common;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// 修改面板所连设备的IP地址
    /// </summary>
    public partial class wnd_deviceIp : ChildWindow
    {
        /// <summary>
        /// 确定后为新的IP地址
        /// </summary>
        public IPAddress IP;

        public wnd_deviceIp(IPAddress ip)
        {
            InitializeComponent();
            this.IP = ip;
            this.tBox_ip.Text = ip.ToString();
        }

        /// <summary>
        /// 弹出错误提示，并选中出错的输入框
        /// </summary>
        internal static void ShowError(ChildWindow owner, TextBox box, string key)
        {
            owner.IsShowMask = true;
            PopupWindow popWindow = new PopupWindow();
            popWindow.Owner = owner;
            popWindow.ShowMessage(owner.TryFindResource(key).ToString(), EnumButtonStyle.OK, EnumMessageType.ERROR);
            owner.IsShowMask = false;
            box.Focus();
            box.SelectAll();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (!this.tBox_ip.Text.Trim().IsValidIPAddress())
            {
                ShowError(this, this.tBox_ip, "KeyJS_control_selectSettingIp_arning_demoIp");
                return;
            }
            this.IP = IPAddress.Parse(this.tBox_ip.Text.Trim());
            this.DialogResult = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
