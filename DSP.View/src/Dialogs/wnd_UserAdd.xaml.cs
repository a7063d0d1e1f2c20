/*
 * Dialog that collects a new user name and password, checks them locally, rejects a name already
 * in the device's cached user list, and sends an add-admin command to the device. OK runs
 * Passcheck first and calls AddNewManager only when it passes. The dialog closes with true only
 * after the command is sent, and the calling window takes that result as its cue to request the
 * user list again.
 */
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_UserAdd.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_UserAdd : ChildWindow
    {
        IPAddress ServerIP;
        IPAddress DeviceIp;
        UserClass user;

        public wnd_UserAdd(IPAddress demoip,IPAddress devip)
        {
            ServerIP = demoip;
            DeviceIp = devip;
            InitializeComponent();

            SetDataContext();
        }

        void SetDataContext()
        {
            this.DataContext = user;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "<挂起>")]
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (Passcheck())
            {
                AddNewManager();
            }

        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "<挂起>")]
        void AddNewManager()
        {
            // If the server has no entry, or its Device is null, nothing is sent and no message is
            // shown, so the dialog stays open.
            if (DevManager.Demos.ContainsKey(ServerIP))
            {
                if (DevManager.Demos[ServerIP].Device != null)
                {
                    var list = DevManager.Demos[ServerIP].Device.ListUsers;
                    // The comparison is ordinal and case-sensitive, so "Bob" and "bob" count as
                    // different names; Passcheck's regex has already rejected whitespace, so Trim
                    // changes nothing here.
                    if (list.Any((a)=>a.UserName.Equals(txtUserName.Text.Trim())))
                    {
                        MessageEventArgs dm = new MessageEventArgs();
                        dm.msg = Application.Current.TryFindResource("Dlg_TipChange2Maneager").ToString();
                        dm.messageType = EnumMessageType.ERROR;
                        CommonMsgManager.MsgNotify(dm);
                        return;
                    }
                    // The typed name and password are packed into a tag_users payload, and user_id
                    // is not set here.
                    byte[] bytes = DataPack.ToBytes(new tag_users() { username = txtUserName.Text, passwd = txtUserPwd.Text });
                    CmdManager.AdminAdd(ServerIP, DeviceIp, bytes, string.Empty);
                    // Setting DialogResult closes the dialog and makes ShowDialog return true to
                    // the caller.
                    this.DialogResult = true;
                }
            }

        }

        /// <summary>
        /// Returns false at the first rule that fails, after showing that rule's message; the
        /// checks run emptiness, then length, then allowed characters, so one click reports at most
        /// one error.
        /// </summary>
        bool Passcheck()
        {
            bool result = true;

            if (string.IsNullOrEmpty(txtUserName.Text.Trim()))
            {
                MessageEventArgs dm = new MessageEventArgs();
                dm.msg = Application.Current.TryFindResource("str_UserNoEmtry").ToString();
                dm.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(dm);
                return false;
            }
            else if (string.IsNullOrEmpty(txtUserPwd.Text.Trim()))
            {
                MessageEventArgs dm = new MessageEventArgs();
                dm.msg = Application.Current.TryFindResource("str_UserPwdNoEmtry").ToString();
                dm.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(dm);
                return false;
            }
            // The limit is counted in UTF-8 bytes, not characters: 15 ASCII letters pass, while 16
            // give 16 bytes and fail.
            int len = Encoding.UTF8.GetByteCount(txtUserName.Text.Trim());
            if (len > 15)
            {
                MessageEventArgs dm = new MessageEventArgs();
                dm.msg = Application.Current.TryFindResource("Dlg_UserLength").ToString();
                dm.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(dm);
                return false;
            }
            else if (txtUserPwd.Text.Length > 15)
            {
                MessageEventArgs dm = new MessageEventArgs();
                dm.msg = Application.Current.TryFindResource("Dlg_PwdLength").ToString();
                dm.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(dm);
                return false;

            }
            else if (!Regex.IsMatch(txtUserName.Text, "^[a-zA-Z][a-zA-Z0-9@+#._]*$"))
            {
                MessageEventArgs dm = new MessageEventArgs();
                dm.msg = Application.Current.TryFindResource("str_UserRule").ToString();
                dm.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(dm);
                return false;

            }
            else if (!Regex.IsMatch(txtUserPwd.Text, @"^[a-zA-Z0-9][ !-~]*$"))
            {
                MessageEventArgs dm = new MessageEventArgs();
                dm.msg = Application.Current.TryFindResource("str_PwdRule").ToString();
                dm.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(dm);
                return false;
            }
            return result;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
