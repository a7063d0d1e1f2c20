/*
 * Shows a login dialog for the device reached through a demo address, and works in one of two
 * modes. When unlocked, OK checks the fields and sends a login through CmdManager. The reply
 * arrives on the DevLogined event of that address's message manager; on success the entered user
 * is stored on the device and the dialog returns true. When locked, CanClose is cleared and OK
 * only compares the entries with the current demo's logged-in user, without sending anything. The
 * handler is attached in the constructor and detached in OnClosing.
 */
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using System;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_LinkLogin.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_LinkLogin : DSP.Theme.Controls.Dialogs.ChildWindow
    {
        /// <summary>
        /// DemoIP keys both the message-manager and device dictionaries; DevIP is only passed on to
        /// the login command.
        /// </summary>
        private IPAddress DemoIP;
        private IPAddress DevIP;
        /// <summary>
        /// Chooses the mode: true for a local unlock check, false for a network login.
        /// </summary>
        private bool _isLock = false;
        public wnd_LinkLogin(IPAddress demoIp, IPAddress devIp,bool isLock)
        {
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            InitializeComponent();
            DemoIP = demoIp;
            DevIP = devIp;
            _isLock = isLock;
            // Both calls read the fields, so the fields must be assigned first.
            InitWindow();
            RegistorEvent();
        }

        private void InitWindow()
        {
            CanClose = !_isLock;
            if (_isLock)
            {
                // Prefills the name remembered from the last successful login.
                txtUserName.Text = MyConvert.userName;
            }
        }

        private void RegistorEvent()
        {
            // A new delegate over the same method and target compares equal, so the -= in
            // RemoveEvent detaches this exact handler.
            HelperCollection.DicMsgManager[DemoIP].DevLogined += new EventHandler<NetEventArgs>(RecvLoginInfo);
        }     

        private void RemoveEvent()
        {
            HelperCollection.DicMsgManager[DemoIP].DevLogined -= new EventHandler<NetEventArgs>(RecvLoginInfo);
        }
        //登录应答
        private void RecvLoginInfo(object sender, NetEventArgs e)
        {
            // Any result other than Success counts as a failed login.
            switch (e.result)
            {
                case strCode.Success:
                    // Text boxes and DialogResult are touched only on the UI thread, so this work
                    // is queued through the Dispatcher.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //更新设备对象的登录用户对象
                        if (DevManager.Demos.ContainsKey(DemoIP) && DevManager.Demos[DemoIP].Device != null)
                        {
                            // Stores the trimmed name and the password as typed; lock mode later
                            // compares against these values.
                            UserClass user = new UserClass();
                            user.UserName = txtUserName.Text.Trim();
                            MyConvert.userName = txtUserName.Text.Trim();
                            user.UserPwd = txtUserPwd.Password;
                            DevManager.Demos[DemoIP].Device.LoginedUser = user;
                        }
                        // Closes with true even when no device entry exists for DemoIP.
                        this.DialogResult = true;
                    }));
                    break;
                default:
                    // Clears the remembered name so a later lock dialog starts empty.
                    MyConvert.userName = "";
                    MessageEventArgs ex = new MessageEventArgs();
                    ex.msg = Application.Current.TryFindResource("WndShellMsg_11").ToString();
                    ex.messageType = EnumMessageType.ERROR;
                    CommonMsgManager.MsgNotify(ex);
                    break;

            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is compared or sent unless all field checks pass.
            if (verifyUser())
            {
                if (_isLock)
                {
                    // Compares with the current demo's device rather than DemoIP, and the entries
                    // are not trimmed here.
                    if (txtUserName.Text == DSP.Models.DevManager.CurrentDemo.Device.LoginedUser.UserName && txtUserPwd.Password == DSP.Models.DevManager.CurrentDemo.Device.LoginedUser.UserPwd)
                    {
                        this.DialogResult = true;
                    }
                    else
                    {
                        MessageEventArgs ex = new MessageEventArgs();
                        ex.msg = Application.Current.TryFindResource("WndShellMsg_11").ToString();
                        ex.messageType = EnumMessageType.ERROR;
                        CommonMsgManager.MsgNotify(ex);
                    }
                }
                else
                {
                    // Returns at once; the dialog stays open until RecvLoginInfo handles the
                    // reply.
                    CmdManager.Login(DemoIP, DevIP, txtUserName.Text.Trim(), txtUserPwd.Password.Trim());
                }
                
            }
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, showing only that message.
        /// </summary>
        private bool verifyUser()//验证用户名
        {
            bool canLogin = true;
            #region 验证用户名非空
            if (string.IsNullOrEmpty(txtUserName.Text.Trim()))
            {
                MessageEventArgs ex = new MessageEventArgs();
                ex.msg = Application.Current.TryFindResource("WndShellMsg_12").ToString();
                ex.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(ex);
                return false;
            }
            #endregion

            #region 验证用户密码非空
            if (string.IsNullOrEmpty(txtUserPwd.Password.Trim()))
            {
                MessageEventArgs ex = new MessageEventArgs();
                ex.msg = Application.Current.TryFindResource("WndShellMsg_13").ToString();
                ex.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(ex);
                return false;
            }
            #endregion
            #region
            // Limits the name by UTF-8 bytes, not characters: five CJK characters are 15 bytes and
            // pass, while six are 18 bytes and fail.
            int loginLength = Encoding.UTF8.GetByteCount(txtUserName.Text.Trim());
            if (loginLength > 16)
            {
                MessageEventArgs ex = new MessageEventArgs();
                ex.msg = Application.Current.TryFindResource("WndShellMsg_17").ToString();
                ex.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(ex);
                return false;
            }
            #endregion
            return canLogin;
        }





        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Detaches the login handler whenever closing starts, whether the dialog was accepted
            // or cancelled.
            RemoveEvent();
            base.OnClosing(e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
        }
    }
}
