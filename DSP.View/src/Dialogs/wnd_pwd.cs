/*
 * Runs a dialog that sets or changes a password. The constructor takes the current password, and
 * an empty one hides the old-password panel. On OK, when a current password exists, the old entry
 * must match it, otherwise an error popup shows and the dialog stays open. The new and confirm
 * entries must then be equal. On success NewPwd receives the new password and DialogResult true
 * closes the dialog, so a caller reads NewPwd only after a true result.
 */
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    public partial class wnd_pwd : ChildWindow
    {
        #region private var...

        /// <summary>
        /// Current password from the constructor; empty means no old password is asked for or
        /// checked.
        /// </summary>
        private string m_PWD = string.Empty;
        /// <summary>
        /// Written only on a successful OK, so it stays empty after Cancel.
        /// </summary>
        public string NewPwd = string.Empty;
        private string m_SuperPWD = "@#tx!";

        #endregion

        public wnd_pwd(string pwd)
        {
            InitializeComponent();
            m_PWD = pwd;
            // Must follow InitializeComponent, because it reads pannel_pwd_old.
            initPannel();
        }

        /// <summary>
        /// 是否有初始密码 
        /// </summary>
        private void initPannel()
        {
            if (String.IsNullOrEmpty(m_PWD))
            {
                pannel_pwd_old.Visibility = Visibility.Collapsed;
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no current password the old-password check is skipped, matching the hidden
                // panel.
                if(!string.IsNullOrEmpty(m_PWD))
                {
                    if(!CheckOldPWDIsRight())
                    {
                        PopupWindow popup = new PopupWindow();
                        popup.Owner = this;
                        string content = this.TryFindResource(EnumFormKey.LOGINWND_LOGIN_FAILES_TIP).ToString();
                        popup.ShowMessage(content, EnumButtonStyle.OK, EnumMessageType.ERROR);
                        return;
                    }
                }

                if (CheckInput())
                {
                    NewPwd = tBox_key_new.Password;
                    this.DialogResult = true;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 判断新密码输入是否合法
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            bool isPass = true;
            // Only equality is tested, so two empty boxes pass and give an empty NewPwd.
            if (tBox_key_new.Password != tBox_key_confirm.Password)
            {
                PopupWindow popup = new PopupWindow();
                popup.Owner = this;
                string content = this.TryFindResource(EnumFormKey.WNDPWD_CHECKNEWPWD).ToString();
                popup.ShowMessage(content, EnumButtonStyle.OK, EnumMessageType.ERROR);
                isPass = false;
            }
            return isPass;
        }

        /// <summary>
        /// 判断旧密码是否匹配
        /// </summary>
        /// <returns></returns>
        private bool CheckOldPWDIsRight()
        {
            bool result = false;
            if(tBox_key_old.Password == m_PWD)
            {
                result = true;
            }
            return result;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // False closes the dialog and leaves NewPwd untouched.
            this.DialogResult = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

    }
}
