/*
 * Window that lists the device's user accounts and its login-lock setting, with buttons to add,
 * edit and delete users. The list comes from the user cache on the Device object or, when that
 * cache is empty, from a request to the device. The reply arrives through the UsericesGetted
 * event, which rebuilds the list and writes it back to the cache. Add and edit open child dialogs
 * and request the list again when they return true. OK sends the lock flag to the device and
 * closes the window, and closing detaches the event handler.
 */
using System.ComponentModel;
using DSP.Common;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.View.Dialogs;
using DSP.Models;
using DSP.ViewModels;
using System;
using System.Linq;
using System.Net;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_UserAdmin.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_UserAdmin : ChildWindow
    {
        System.Timers.Timer UserTimer = new System.Timers.Timer();

        Device DEV;
        Userice User;
        IPAddress ServerIP;
        IPAddress DeviceIp;

        UsericeViewModel viewmodel = new UsericeViewModel();
        public wnd_UserAdmin(IPAddress demoip)
        {
            ServerIP = demoip;
            InitializeComponent();
            // The handler is attached before any request is sent, so a reply to GetUserInfo below
            // finds it already subscribed.
            RegisterEvents();

            DEV = DevManager.Demos[ServerIP].Device;
            cbox_Login.IsChecked = DEV.DevLock;
            DeviceIp = DEV.IPAddr;
            SetDataContext();
            // An empty cache triggers a request to the device; otherwise the cached users are
            // shown without contacting it.
            if (DEV.ListUsers.Count == 0)
            {
                GetUserInfo();
            }
            else
            {
                foreach (var user in DEV.ListUsers)
                {
                    viewmodel.UsericeList.Add(user);
                }
            }
        }

        void SetDataContext()
        {
            this.DataContext = viewmodel;
        }

        void RegisterEvents()
        {
            HelperCollection.DicMsgManager[ServerIP].UsericesGetted += new EventHandler<NetEventArgs>(wnd_UserAdmin_UsericesGetted);
        }

        void UnRegisterEvents()
        {
            HelperCollection.DicMsgManager[ServerIP].UsericesGetted -= new EventHandler<NetEventArgs>(wnd_UserAdmin_UsericesGetted);
        }

        void wnd_UserAdmin_UsericesGetted(object sender, NetEventArgs e)
        {
            // Each reply replaces the whole list rather than merging into it.
            viewmodel.UsericeList.Clear();
            var payload = (tag_role_group)e.obj;
            User = new Userice(payload);
            foreach (var item in payload.users)
            {
                // Entries with an empty name, and the two reserved names checked below, are left
                // out, so they never appear in the list and never count toward the limit in
                // USERADD.
                if (string.IsNullOrEmpty(item.username))
                {
                    continue;
                }
                UserClass user = new UserClass();
                user.UserName = item.username;
                user.UserPwd = item.passwd;
                user.UserId = item.user_id;
                if (user.UserName == "administrator" || user.UserName == "maneager")
                {
                    continue;
                }

                viewmodel.UsericeList.Add(user);
            }
            if (DevManager.Demos.ContainsKey(ServerIP))
            {
                if (DevManager.Demos[ServerIP].Device != null)
                {
                    // Copying the filtered list to the device cache lets the next opening of this
                    // window skip the request, and gives wnd_UserAdd's duplicate-name check
                    // current data.
                    DevManager.Demos[ServerIP].Device.ListUsers = viewmodel.UsericeList.ToList();
                }

            }

        }

        void GetUserInfo()
        {
            CmdManager.ObtainUserDev(ServerIP, DeviceIp, null, string.Empty);
        }

        void OnElapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.gridMask.Visibility = System.Windows.Visibility.Hidden;
                this.IsIndeterminatePB.IsIndeterminate = false;
                UserTimer.Stop();
            }), null);
        }

        private void USEREDIT(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // The button sits in a list row whose DataContext is that row's UserClass.
            UserClass userinfo = btn.DataContext as UserClass;

            wnd_UserEdit efv = new wnd_UserEdit(ServerIP, DeviceIp, userinfo);
            efv.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // On a true result the list is requested again, and the reply handler refreshes the
            // view.
            if (efv.ShowDialog().Value)
            {
                GetUserInfo();
            }
        }

        private void USERDEL(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            UserClass userinfo = btn.DataContext as UserClass;


            var dlgPopupBox = new PopupWindow();
            string strMsg = Application.Current.TryFindResource("Dlg_NCUserDelete").ToString();
            dlgPopupBox.Owner = this;
            dlgPopupBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Only a YES answer sends the delete, and the payload carries the id, name and
            // password of the selected row.
            if (dlgPopupBox.ShowMessage(strMsg, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)
            {
                if (userinfo != null)
                {

                    byte[] bytes = DataPack.ToBytes(new tag_users() { user_id = userinfo.UserId, username = userinfo.UserName, passwd = userinfo.UserPwd });
                    CmdManager.AdminDel(ServerIP, DeviceIp, bytes, string.Empty);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "<挂起>")]
        private void USERADD(object sender, RoutedEventArgs e)
        {
            // Seven listed users is the ceiling; reserved and empty entries were filtered out, so
            // they don't count toward it.
            if (viewmodel.UsericeList.Count >= 7)
            {
                var dlgPopupBox = new PopupWindow();
                string strMsg = Application.Current.TryFindResource("Dlg_UserNoSpace").ToString();
                dlgPopupBox.ShowMessage(strMsg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                return;
            }
            wnd_UserAdd usa = new wnd_UserAdd(ServerIP, DeviceIp);
            usa.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (usa.ShowDialog().Value)
            {
                GetUserInfo();
            }

        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "<挂起>")]
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {

            // The checkbox value is saved on the cached Device first, then sent as one byte:
            // checked gives 1, unchecked gives 0.
            this.DEV.DevLock = cbox_Login.IsChecked.Value;
            if (DevManager.Demos[ServerIP] != null)
            {
                if (DevManager.Demos[ServerIP].Device != null)
                {
                    IsIndeterminatePB.IsIndeterminate = true;
                    devInfo info = DevManager.Demos[ServerIP].Device.DevInfo;
                    info.dev_lock = (byte)(DEV.DevLock ? 1 : 0);
                    CmdManager.SetDevLock(ServerIP, DeviceIp, new byte[] { info.dev_lock }, string.Empty);
                }
            }



            // The device list is told to refresh and the window closes without setting
            // DialogResult; Close runs OnClosing, which releases the timer and the handler.
            CommonMsgManager.NotifyRefreshDeviceList();
            this.Close();
        }

        /// <summary>
        /// Detaching the handler stops the message manager from holding this window and updating
        /// its list after it closes.
        /// </summary>
        void ReleaseResource()
        {
            UserTimer.Stop();
            UserTimer.Dispose();
            UnRegisterEvents();
        }
        protected override void OnClosing(CancelEventArgs e)
        {

            ReleaseResource();
            base.OnClosing(e);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
