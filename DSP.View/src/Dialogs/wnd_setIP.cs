/*
 * Provides a dialog that sends a new IP address and netmask to one device and waits for the
 * device's reply. btn_ok_Click validates the text boxes, shows a busy mask, sends the packet and
 * starts a 5 second timeout timer. The reply arrives through the static
 * CommonMsgManager.QuickIPSetted event. OnQuickIPSetted matches it to this device by cpuid and
 * reports success or failure on the UI thread. The static subscription is removed on a matching
 * reply and on close, and re-added after a failed reply so that a retry can be heard.
 */
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

namespace DSP.View.Dialogs
{
    public partial class wnd_SetIP : ChildWindow
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public wnd_SetIP(Device device)
        {
            InitializeComponent();
            this.registEvent();
            // The timer is wired here but only started after a request is sent.
            this.InitTimer();
            this.device = device;
            // The device is bound as DataContext, so the XAML bindings read its current address
            // values.
            base.DataContext = this.device;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void registEvent()
        {
            CommonMsgManager.QuickIPSetted += new EventHandler<NetEventArgs>(this.OnQuickIPSetted);
        }

        /// <summary>
        /// Public so callers can detach the static handler themselves; a static event would
        /// otherwise keep this window reachable and reacting after use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void unregistEvent()
        {
            CommonMsgManager.QuickIPSetted -= new EventHandler<NetEventArgs>(this.OnQuickIPSetted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitTimer()
        {
            this.timeoutTimer.Elapsed += new ElapsedEventHandler(this.TimeoutTimer_Elapsed);
            // System.Timers.Timer keeps AutoReset true unless it is changed, so it would fire
            // every 5000 ms; HideMask stops it on the first tick.
            this.timeoutTimer.Interval = 5000.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so hiding the mask is marshalled to the UI
            // thread.
            base.Dispatcher.BeginInvoke(new Action(this.HideMask), new object[0]);
        }

        /// <summary>
        /// Runs for every QuickIPSetted event, including replies for other devices. Even then, the
        /// finally block stops the timer and hides the mask. Any exception, such as c.obj not being
        /// a tag_ip, is swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuickIPSetted(object sender, NetEventArgs c)
        {
            try
            {
                if (((tag_ip)c.obj).cpuid == this.device.Ssid)
                {
                    // Unsubscribes before dispatching, so later replies for the same device are
                    // ignored while the result is shown.
                    this.unregistEvent();
                    base.Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        PopupWindow popupWindow = new PopupWindow();
                        popupWindow.Owner = this;
                        strCode result = c.result;
                        if (result != strCode.Complete)
                        {
                            string errorText = this.TryFindResource("Set_IP_Fail").ToString();
                            popupWindow.ShowMessage(errorText, EnumButtonStyle.OK, EnumMessageType.ERROR);
                            // Re-subscribing after a failure lets the user correct the values and
                            // send again.
                            this.registEvent();
                            return;
                        }
                        // Marks the device offline under its old IPAddr, since it will answer at
                        // the new address from now on.
                        DevManager.OfflineDevice(this.device.IPAddr);
                        string text = this.TryFindResource("Set_IP_Success").ToString();
                        popupWindow.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.OK);
                        this.DialogResult = new bool?(true);
                    }), new object[0]);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.timeoutTimer.Stop();
                this.gridMask.Visibility = Visibility.Hidden;
                this.IsIndeterminatePB.IsIndeterminate = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Both fields are rewritten through Lib.CorrectIP before validation, so the user sees
            // the normalised text.
            this.tBox_ip.Text = Lib.CorrectIP(this.tBox_ip.Text.Trim());
            this.tBox_netmask.Text = Lib.CorrectIP(this.tBox_netmask.Text.Trim());
            if (!Lib.IsValidIP(this.tBox_ip.Text.Trim()))
            {
                this.IsShowMask = true;
                PopupWindow popupWindow = new PopupWindow();
                popupWindow.Owner = this;
                string text = base.TryFindResource("InvalidIpErr").ToString();
                popupWindow.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.ERROR);
                this.IsShowMask = false;
                this.tBox_ip.Focus();
                this.tBox_ip.SelectAll();
                return;
            }
            // A netmask must pass both the general IP check and the mask check.
            if (!Lib.IsValidIP(this.tBox_netmask.Text.Trim()) || !Lib.IsValidMask(this.tBox_netmask.Text.Trim()))
            {
                this.IsShowMask = true;
                PopupWindow popupWindow2 = new PopupWindow();
                popupWindow2.Owner = this;
                string text = base.TryFindResource("InvalidMaskErr").ToString();
                popupWindow2.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.ERROR);
                this.IsShowMask = false;
                this.tBox_netmask.Focus();
                this.tBox_netmask.SelectAll();
                return;
            }
            // An address equal to the device's DmIpaddr is rejected.
            if (this.tBox_ip.Text == this.device.DmIpaddr.ToString())
            {
                this.IsShowMask = true;
                PopupWindow popupWindow3 = new PopupWindow();
                popupWindow3.Owner = this;
                string text = base.TryFindResource("Set_IP_Fail_Err").ToString();
                popupWindow3.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.ERROR);
                this.IsShowMask = false;
                this.tBox_ip.Focus();
                this.tBox_ip.SelectAll();
                return;
            }
            this.gridMask.Visibility = Visibility.Visible;
            this.IsIndeterminatePB.IsIndeterminate = true;
            CmdManager.SetIP(DataPack.ToBytes(new tag_ip(0)
            {
                cpuid = this.device.Ssid,
                ipaddr = DataConvert.LongToBytes(IPAddress.Parse(this.tBox_ip.Text.Trim()).Address),
                netmask = DataConvert.LongToBytes(IPAddress.Parse(this.tBox_netmask.Text.Trim()).Address),
                gateway = this.device.Gateway.GetAddressBytes()
            }), string.Empty);
            // The timeout only hides the mask; it does not cancel the request or unsubscribe.
            this.timeoutTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClosed(EventArgs e)
        {
            this.unregistEvent();
            this.timeoutTimer.Stop();
            base.OnClosed(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideMask()
        {
            this.gridMask.Visibility = Visibility.Hidden;
            this.IsIndeterminatePB.IsIndeterminate = false;
            this.timeoutTimer.Stop();
        }

        private Timer timeoutTimer = new Timer();

        private Device device;

        private string ipString = string.Empty;
    }
}
