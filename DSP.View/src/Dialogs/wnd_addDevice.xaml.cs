/*
 * Asks for an IP address, checks it, and probes that address for a device before closing with
 * DialogResult true. After the address is validated and checked against the device list for
 * duplicates, btn_ok_Click sends one GetDeviceInfo request and starts a 200 ms timer that resends
 * up to four more times. A DevicesGetted event from the same address stops the timer and closes
 * the dialog. If the resends run out, the timer path reports that no device was found and resets
 * the counter so OK can be pressed again.
 */
using System;
using System.Net;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using DSP.Models;
using DSP.ViewModels;
using DSP.Theme.Controls.Dialogs;
using DSP.Theme.Controls;

namespace DSP.View.Dialogs
{
    public partial class wnd_addDevice : ChildWindow
    {

        #region Field

        private IPAddress addIP = null;
        private Timer timer_find = new Timer();
        /// <summary>
        /// Remaining resends. It counts from 4 down to 0 across timer ticks and is reset to 4 after
        /// a success or a give-up.
        /// </summary>
        private int nFindCount = 4;
        #endregion Field

        #region Constructor

        public wnd_addDevice()
        {
            InitializeComponent();
            Init_Timer();
            Register();
        }

        #endregion Constructor

        #region Method

        private void Init_Timer()
        {
            // Ticks every 200 ms once started, so a probe lasts about a second: four resends, then
            // a fifth tick that gives up.
            timer_find.Interval = 200;
        }

        /// <summary>
        /// Runs on a timer thread. Only the give-up path touches the UI, and it goes through the
        /// Dispatcher.
        /// </summary>
        private void TimerFinish(object sender, ElapsedEventArgs e)
        {
            if (nFindCount > 0)
            {
                nFindCount--;
                CmdManager.GetDeviceInfo(addIP);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(TimerStop));
            }
        }

        /// <summary>
        /// Paired with UnRegister, which detaches both the static device event and the timer tick
        /// when the dialog ends.
        /// </summary>
        private void Register()
        {
            CommonMsgManager.DevicesGetted += OnDeviceGetted;
            timer_find.Elapsed += TimerFinish;
        }

        private void UnRegister()
        {
            CommonMsgManager.DevicesGetted -= OnDeviceGetted;
            timer_find.Elapsed -= TimerFinish;
        }

        /// <summary>
        /// Ignores replies from other addresses. A match resets the counter, stops the resends and
        /// closes the dialog with success.
        /// </summary>
        private void OnDeviceGetted(object sender, NetEventArgs e)
        {
            if (e.IP.Equals(addIP))
            {
                nFindCount = 4;
                timer_find.Stop();
                this.DialogResult = true;
            }
        }

        #endregion Method

        #region Event Handler

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Lib.CorrectIP normalises the text, and the result is written back before validation,
            // so the box shows the corrected form.
            tBox_ip.Text = Lib.CorrectIP(tBox_ip.Text.Trim());
            if (!Lib.IsValidIP(tBox_ip.Text.Trim()))
            {
                IsShowMask = true;
                PopupWindow popWindow = new PopupWindow();
                popWindow.Owner = this;
                string strMsg = this.TryFindResource("sysE_ipInvalid").ToString();
                popWindow.ShowMessage(strMsg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                IsShowMask = false;

                tBox_ip.Focus();
                tBox_ip.SelectAll();
                return;
            }

            // Compares string forms, so an address already in the list is rejected before any
            // request is sent.
            foreach (Device item in CommonData._deviceListViewModel.DeviceList)
            {
                if (tBox_ip.Text.Trim() == item.IPAddr.ToString())
                {
                    IsShowMask = true;
                    PopupWindow popWindow = new PopupWindow();
                    popWindow.Owner = this;
                    string strMsg = this.TryFindResource("sysE_ipExisted").ToString();
                    popWindow.ShowMessage(strMsg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    IsShowMask = false;

                    tBox_ip.Focus();
                    tBox_ip.SelectAll();
                    return;
                }
            }

            // The first request goes out at once; the timer then handles the resends.
            addIP = IPAddress.Parse(tBox_ip.Text.Trim());
            CmdManager.GetDeviceInfo(addIP);
            timer_find.Start();
        }

        /// <summary>
        /// Give-up path on the UI thread: stops polling, restores the resend count so the next
        /// attempt starts fresh, and warns that no device answered.
        /// </summary>
        private void TimerStop()
        {
            timer_find.Stop();
            nFindCount = 4;
            IsShowMask = true;
            PopupWindow popWindow = new PopupWindow();
            popWindow.Owner = this;
            string strMsg = this.TryFindResource("sysI_deviceNotfound").ToString();
            popWindow.ShowMessage(strMsg, EnumButtonStyle.OK, EnumMessageType.WARNING);
            IsShowMask = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            UnRegister();
            timer_find.Stop();
            timer_find.Dispose();

            base.OnClosed(e);
        }

        /// <summary>
        /// Cancel detaches and disposes the timer itself. OnClosed repeats these steps whenever the
        /// window closes.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            UnRegister();
            timer_find.Stop();
            timer_find.Dispose();
            this.DialogResult = false;
        }

        #endregion Event Handler
    }
}
