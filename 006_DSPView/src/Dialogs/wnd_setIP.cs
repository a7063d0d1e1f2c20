using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Protocol.DataStructs;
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
    public class wnd_SetIP : ChildWindow, global::System.Windows.Markup.IComponentConnector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public wnd_SetIP(Device device)
        {
            InitializeComponent();
            this.registEvent();
            this.InitTimer();
            this.device = device;
            base.DataContext = this.device;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void registEvent()
        {
            CommonMsgManager.QuickIPSetted += new EventHandler<NetEventArgs>(this.OnQuickIPSetted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void unregistEvent()
        {
            CommonMsgManager.QuickIPSetted -= new EventHandler<NetEventArgs>(this.OnQuickIPSetted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitTimer()
        {
            this.timeoutTimer.Elapsed += new ElapsedEventHandler(this.TimeoutTimer_Elapsed);
            this.timeoutTimer.Interval = 5000.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            base.Dispatcher.BeginInvoke(new Action(this.HideMask), new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuickIPSetted(object sender, NetEventArgs c)
        {
            try
            {
                this.unregistEvent();
                if (((tag_ip)c.obj).cpuid == this.device.Ssid)
                {
                    base.Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        PopupWindow popupWindow = new PopupWindow();
                        popupWindow.Owner = this;
                        strCode result = c.result;
                        if (result != strCode.STR_CODE_RSP_OK)
                        {
                            string errorText = this.TryFindResource("Set_IP_Fail").ToString();
                            popupWindow.ShowMessage(errorText, EnumButtonStyle.OK, EnumMessageType.ERROR);
                            this.registEvent();
                            return;
                        }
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
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("/DSP.Theme;component/controls/dialogs/wnd_setipwindow.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.btn_ok = (CornerButton)target;
                    this.btn_ok.Click += this.btn_ok_Click;
                    return;
                case 2:
                    this.btn_cancel = (CornerButton)target;
                    this.btn_cancel.Click += this.btn_cancel_Click;
                    return;
                case 3:
                    this.tBox_ip = (TextBox)target;
                    return;
                case 4:
                    this.tBox_netmask = (TextBox)target;
                    return;
                case 5:
                    this.gridMask = (Grid)target;
                    return;
                case 6:
                    this.IsIndeterminatePB = (MetroProgressBar)target;
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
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

        internal CornerButton btn_ok;

        internal CornerButton btn_cancel;

        internal TextBox tBox_ip;

        internal TextBox tBox_netmask;

        internal Grid gridMask;

        internal MetroProgressBar IsIndeterminatePB;

        private bool _contentLoaded;
    }
}
