/*
 * Edits the password of one existing user and sends the change to a device. The constructor fills
 * both text boxes from the passed user and locks the name box, so only the password can be
 * changed. Pressing OK runs the validation checks, and only when every check passes is the edit
 * packed and sent and the dialog ends with a true result. The two addresses given to the
 * constructor route the command and select the entry in DevManager.Demos whose logged-in user may
 * need the new password.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Common;
using System.Timers;
using System.Net;
using DSP.Models;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System.Text.RegularExpressions;

namespace DSP.View.Dialogs
{
    public partial class wnd_UserEdit : ChildWindow
    {
        IPAddress _DemoIP = null;

        IPAddress _DevIP = null;

        /// <summary>
        /// Static, so it is shared by every instance and outlives the dialog; ModShowLogUser writes
        /// it only when the logged-in user edits their own account.
        /// </summary>
        public static string Pwd;

        DSP.Models.UserClass _LoginUser = new UserClass();

        public wnd_UserEdit(IPAddress demoip,IPAddress devip, UserClass user)
        {
            this._DemoIP = demoip;
            this._DevIP = devip;
            InitializeComponent();

            // The user id stored here, not the text in the name box, decides which account the
            // device updates.
            _LoginUser = user;
            txtUserName.Text = this._LoginUser.UserName;
            txtUserPwd.Text = this._LoginUser.UserPwd;
            InitPage();
        }

        private void InitPage()
        {
            this.txtUserName.IsEnabled = false;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (CheckAllData() == true)
                ModShowLogUser();
        }

        /// <summary>
        /// Sends the new credentials for the edited user id to the device, then closes. When that
        /// user is the logged-in one, the static Pwd and the cached login user take the new
        /// password as soon as the command is sent, not on a reply from the device.
        /// </summary>
        private void ModShowLogUser()
        {
            // The name is read from the disabled box, so it is the loaded name unchanged.
            byte[] postdata = DataPack.ToBytes(new tag_users()
            {
                user_id = this._LoginUser.UserId,
                username = this.txtUserName.Text,
                passwd = this.txtUserPwd.Text
            });
            CmdManager.AdminEdit(this._DemoIP, this._DevIP, postdata, string.Empty);

            // The demo address is the key into Demos, so it must match an entry that is already
            // there.
            if (DevManager.Demos[this._DemoIP].Device.LoginedUser.UserId == this._LoginUser.UserId)
            {
                Pwd = this.txtUserPwd.Text;
                DevManager.Demos[this._DemoIP].Device.LoginedUser.UserPwd = this.txtUserPwd.Text;
            }

            // Reports success to the caller through DialogResult once the command has gone out.
            this.DialogResult = true;
        }

        private bool CheckAllData()
        {
            // Each check below reports its own localized error and returns false at the first
            // failure, so a later check runs only after every earlier one passes.
            bool result = true;

            if (string.IsNullOrEmpty(this.txtUserName.Text.Trim()))
            {
                MessageEventArgs mea = new MessageEventArgs();
                mea.msg = Application.Current.TryFindResource("pls_input_administrator_id").ToString();
                mea.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(mea);

                return false;
            }

            if (string.IsNullOrEmpty(this.txtUserPwd.Text.Trim()))
            {
                MessageEventArgs mea = new MessageEventArgs();
                mea.msg = Application.Current.TryFindResource("pls_input_password").ToString();
                mea.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(mea);
                return false;
            }

            // The name limit counts UTF-8 bytes of the trimmed name: "admin" is 5 bytes and
            // passes, while eight characters of three bytes each make 24 bytes and fail although
            // the name is only 8 characters long.
            int byteCount = Encoding.UTF8.GetByteCount(this.txtUserName.Text.Trim());
            if (byteCount > 15)
            {
                MessageEventArgs mea = new MessageEventArgs();
                mea.msg = Application.Current.TryFindResource("administrator_id_error").ToString();
                mea.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(mea);
                return false;
            }

            // The password limit counts characters of the untrimmed text, not bytes, so 15
            // characters pass whatever their encoded size.
            if (this.txtUserPwd.Text.Length > 15)
            {
                MessageEventArgs mea = new MessageEventArgs();
                mea.msg = Application.Current.TryFindResource("pls_input_restrict_password").ToString();
                mea.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(mea);
                return false;
            }

            // The name and the password are both tested untrimmed against the same shared pattern.
            if (!Regex.IsMatch(this.txtUserName.Text, DSP.Common.CommData.AdminCompile))
            {
                MessageEventArgs mea = new MessageEventArgs();
                mea.msg = Application.Current.TryFindResource("The administrator’s name cannot contain Chinese characters or spaces!").ToString();
                mea.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(mea);
                return false;
            }

            if (!Regex.IsMatch(this.txtUserPwd.Text, DSP.Common.CommData.AdminCompile))
            {
                MessageEventArgs mea = new MessageEventArgs();
                mea.msg = Application.Current.TryFindResource("The password cannot contain Chinese characters or spaces!").ToString();
                mea.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(mea);
                return false;
            }

            return result;
        }
                
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Shows the account-expired error through the same notifier that the checks use.
        /// </summary>
        private void TimePassword()
        {
            MessageEventArgs mea = new MessageEventArgs();
            mea.msg = Application.Current.TryFindResource("The validity period of this account has expired, please contact the system administrator re-authorization.").ToString();
            mea.messageType = EnumMessageType.ERROR;
            CommonMsgManager.MsgNotify(mea); 
        }
    }
}
