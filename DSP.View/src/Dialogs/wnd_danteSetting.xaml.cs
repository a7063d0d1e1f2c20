/*
 * Edits the Dante network settings of one device, identified by its IP, in a child dialog bound to
 * a per-IP DanteSetting view model. After the content first renders, the dialog subscribes to that
 * IP's message-manager events and requests the current settings. OK and the redundancy combo box
 * send Set commands. Each outgoing command shows a busy mask and starts a 5-second timer, and the
 * mask is cleared by whichever comes first: a reply event or the timer. Closing the dialog
 * unsubscribes the events, disposes the timer and detaches the view model.
 */
#pragma warning disable 1591

namespace DSP.View.Dialogs
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Markup;
	using System.Windows.Media;
    using System.Net;
    using System.Timers;
    using System.Windows.Media.Animation;
    using System.Threading;
    using DSP.ViewModels;
    using DSP.Models;
    using DSP.Protocol;
    using static DSP.Protocol.DataStructs;
    using DSP.Config;
    using DSP.Common;
    using JALRENOR.Common;
    using DSP.Theme.Controls.Dialogs;

	/// <summary>
	/// wnd_danteSetting
	/// </summary>
	public partial class wnd_danteSetting : DSP.Theme.Controls.Dialogs.ChildWindow, IComponentConnector
	{  
		#region Fields ======================================================================

        /// <summary>
        /// 设备ip
        /// </summary>
        private IPAddress ip;
        private EnumDeviceType deviceType;
        
        /// <summary>
        /// A single timeout timer shared by the Get request, the OK command and the redundancy
        /// command. It is started before each command is sent and stopped by either reply handler
        /// or by CmdTimerProc.
        /// </summary>
        private System.Timers.Timer m_cmdTimer = new System.Timers.Timer();

        #endregion

		#region Constructor and Destructor ==================================================

		/// <summary>
		/// make a new ChildWindow
		/// </summary>
        /// <param name="demoIp">设备ip</param>
        /// <param name="deviceType">设备类型</param>
		public wnd_danteSetting(IPAddress demoIp, EnumDeviceType deviceType)
		{
            InitializeComponent();

            this.ip = demoIp;
            this.deviceType = deviceType;
            // The view model comes from DanteSettingViewModel keyed by the IP rather than being
            // created here, so values already stored for this device are shown as soon as the
            // dialog opens.
            DanteSetting viewModel = DanteSettingViewModel.GetInstance(demoIp);
            this.DataContext = viewModel;

            // Sets the initial layout from the stored manual-IP flag and the redundancy byte,
            // before any reply from the device has arrived.
            this.JudgeIpPanelVisible(viewModel.ManualSetIp, viewModel.mDanteSetRedundancy.danteRedundancy);
            
            // Subscribing and the initial Get are deferred until ContentRendered, so a reply that
            // arrives can find the window loaded and visible and is not dropped by the handlers'
            // guard.
            this.ContentRendered += new EventHandler(wndDanteSetting_ContentRendered);
		}

        #endregion
        #region Methods =====================================================================

        #region 窗口事件与函数

        private void wndDanteSetting_Loaded(object sender,RoutedEventArgs e)
        {
            this.com_danteRedundancy.SelectionChanged += new SelectionChangedEventHandler(com_danteRedundancy_SelectionChanged);
        }
        /// <summary>
        /// 连接设备
        /// </summary>
        private void wndDanteSetting_ContentRendered(object sender, EventArgs e)
        {
            // Removing each handler before adding it keeps exactly one subscription per event if
            // this runs again. Otherwise a single reply would raise a handler twice.
            HelperCollection.DicMsgManager[ip].GetDanteSetting -= new EventHandler<NetEventArgs>(DanteSettingViewModel_GetDanteSetting);
            HelperCollection.DicMsgManager[ip].GetDanteSetting += new EventHandler<NetEventArgs>(DanteSettingViewModel_GetDanteSetting);

            HelperCollection.DicMsgManager[ip].GetDanteSetRedundancy -= new EventHandler<NetEventArgs>(wndDanteSetting_GetDanteSetRedundancy);
            HelperCollection.DicMsgManager[ip].GetDanteSetRedundancy += new EventHandler<NetEventArgs>(wndDanteSetting_GetDanteSetRedundancy);

            InitTimer();

            if (DevManager.Demos[ip].Device != null)
			{
                // A Get carries an empty default(danteSetting) payload. The reply raises
                // GetDanteSetting, which clears the mask. Note that the timer is not started for
                // this request.
                CmdManager.SetDanteSetting(this.ip, DevManager.Demos[ip].Device.IPAddr, default(danteSetting), CommonSetOrGet.Get);
                LogHelper.WriteLog(string.Format("wndDanteSetting_Loaded-getDanteSetting={0}", ip));
			}
			else
			{
                LogHelper.WriteLog("GetDanteSetting-设备没有链接");
			}
        }

        #region 冗余设置回应
        /// <summary>
        /// 获取设置报文
        /// </summary>
        private void wndDanteSetting_GetDanteSetRedundancy(object sender, NetEventArgs e)
        {
            // Replies that arrive after the dialog has closed or been hidden are ignored, so no
            // popup is opened on a window that is gone.
            if (!this.IsLoaded || !this.IsVisible)
            {
                return;
            }
            PopupWindow win1 = new PopupWindow();
            win1.Owner = this;
            // Only tag 0 produces the success popup. Any other tag shows nothing, but the busy
            // state below is still cleared.
            switch ((byte)e.tag)
            {
                case 0:
                    {
                        String dispString = this.TryFindResource("mainWnd_success").ToString();
                        win1.ShowMessage(dispString, EnumButtonStyle.OK, EnumMessageType.OK);
                        break;
                    }
            }
            this.m_cmdTimer.Stop();
            this.gridMask.Visibility = Visibility.Hidden;
            this.IsIndeterminatePB.IsIndeterminate = false;
        }

        #endregion

        #region 初始化timer

        /// <summary>
        /// 初始化刷新列表数据的Timer
        /// </summary>
        private void InitTimer()
        {
            // Elapsed is raised on a thread-pool thread, which is why the handler marshals its
            // work to the UI dispatcher.
            this.m_cmdTimer.Elapsed += new ElapsedEventHandler(CmdTimer_Elapse);
            m_cmdTimer.Interval = 5000;
        }

        /// <summary>
        /// 重新设置设备的IP参数指令，超过5秒没有响应则提示失败
        /// </summary>
        private void CmdTimer_Elapse(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(CmdTimerProc));
        }

        #endregion

        #region 获取设备IP参数

        /// <summary>
        /// 获取设备IP参数
        /// </summary>
        private void DanteSettingViewModel_GetDanteSetting(object sender, NetEventArgs e)
        {
            if (!this.IsLoaded || !this.IsVisible)
            {
                return;
            }
            PopupWindow win1 = new PopupWindow();
            win1.Owner = this;
            // Uses the same reply handling as the redundancy response: a success popup for tag 0,
            // then the timer is stopped and the mask hidden for every tag.
            switch ((byte)e.tag)
            {
                case 0:
                    {
                        String dispString = this.TryFindResource("mainWnd_success").ToString();
                        win1.ShowMessage(dispString, EnumButtonStyle.OK, EnumMessageType.OK);
                        break;
                    }
            }
            this.m_cmdTimer.Stop();
            this.gridMask.Visibility = Visibility.Hidden;
            this.IsIndeterminatePB.IsIndeterminate = false;
        }

        #endregion

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            DanteSetting viewModel = this.DataContext as DanteSetting;
            if (viewModel == null)
            {
                return;
            }
            // Addresses are checked only for manual configuration, in order IP, mask, DNS,
            // gateway. The first failure shows its message and returns before anything is sent.
            // For example, with redundancy 0 all eight fields are checked, and the second set
            // reuses the first set's error messages.
            if (!viewModel.AutoSetIp)
            {
                if (!viewModel.DanteIpaddr.IsValidIPAddress())
                {
                    ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoIp").ToString());
                    return ;
                }
                if (!viewModel.DanteSubnetMask.IsValidSubnetMask())
                {
                    ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoMask").ToString());
                    return ;
                }
                if (!viewModel.DnsServer.IsValidDNS())
                {
                    ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoDns").ToString());
                    return ;
                }
                if (!viewModel.Gateway.IsValidGateway())
                {
                    ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoGateway").ToString());
                    return ;
                }
                // Redundancy value 0 is the case in which the second address panel is shown, so
                // only then are the second fields required.
                if (viewModel.DanteRedundancy == 0)
                {
                    if (!viewModel.DanteIpaddrSecond.IsValidIPAddress())
                    {
                        ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoIp").ToString());
                        return ;
                    }
                    if (!viewModel.DanteSubnetMaskSecond.IsValidSubnetMask())
                    {
                        ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoMask").ToString());
                        return ;
                    }
                    if (!viewModel.DnsServerSecond.IsValidDNS())
                    {
                        ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoDns").ToString());
                        return ;
                    }
                    if (!viewModel.GatewaySecond.IsValidGateway())
                    {
                        ShowError(this.TryFindResource("KeyJS_control_selectSettingIp_arning_demoGateway").ToString());
                        return ;
                    }
                }
            }
            // If the device is not connected, a valid form is silently not sent and no mask is
            // shown.
            if (DevManager.Demos[ip].Device != null)
            {
                this.gridMask.Visibility = Visibility.Visible;
                this.IsIndeterminatePB.IsIndeterminate = true;
                this.m_cmdTimer.Start();
                CmdManager.SetDanteSetting(this.ip,DevManager.Demos[ip].Device.IPAddr, viewModel.GetDanteSetting(), CommonSetOrGet.Set);
            }
        }

        private void ShowError(string error)
        {
            // The base mask stays on while the error popup is shown and is turned off again
            // afterwards.
            base.IsShowMask = true;
            PopupWindow win1 = new PopupWindow();
            win1.Owner = this;
            win1.ShowMessage(error, EnumButtonStyle.OK, EnumMessageType.ERROR);
            base.IsShowMask = false;
        }

        private void com_danteRedundancy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DanteSetting viewModel = this.DataContext as DanteSetting;
            if (viewModel == null)
            {
                return;
            }
            // Only a change made while the drop-down is open sends a command. Selection changes
            // made while it is closed, for example by a binding update after Reset, send nothing.
            if (!this.com_danteRedundancy.IsDropDownOpen)
            {
                return;
            }
            // Sends only the redundancy byte as a separate Set, independent of the address fields
            // on the OK path. Its reply arrives through GetDanteSetRedundancy.
            danteSetRedundancy setRedundancy = new danteSetRedundancy();
            setRedundancy.danteRedundancy = (byte)viewModel.DanteRedundancy;

            //执行设置的操作
            if (DevManager.Demos[ip].Device != null)
            {
                this.gridMask.Visibility = Visibility.Visible;
                this.IsIndeterminatePB.IsIndeterminate = true;
                this.m_cmdTimer.Start();
                CmdManager.SetDanteSetting(this.ip, DevManager.Demos[ip].Device.IPAddr, setRedundancy, CommonSetOrGet.Set);
            }
            // The layout is updated even when the device is offline and nothing was sent.
            this.JudgeIpPanelVisible(viewModel.ManualSetIp, setRedundancy.danteRedundancy);
        }

        /// <summary>
        /// Two panels side by side only when the flag is true and redundancy is 0. For example,
        /// (true, 0) puts panel 1 in one left-aligned column and shows panel 2. Any other pair
        /// stretches panel 1 across both columns and collapses panel 2.
        /// </summary>
        private void JudgeIpPanelVisible(bool autoIp, int redundancy)
        {
            if (autoIp && redundancy == 0)
            {
                this.ipPanel1.HorizontalAlignment = HorizontalAlignment.Left;
                Grid.SetColumnSpan(this.ipPanel1, 1);
                this.ipPanel2.Visibility = Visibility.Visible;
            }
            else
            {
                this.ipPanel1.HorizontalAlignment = HorizontalAlignment.Stretch;
                Grid.SetColumnSpan(this.ipPanel1, 2);
                this.ipPanel2.Visibility = Visibility.Collapsed;
            }
        }
        private void btn_reset_Click(object sender, RoutedEventArgs e)
        {
            DanteSetting viewModel = this.DataContext as DanteSetting;
            if (viewModel == null)
            {
                return;
            }
            // Reapplies the stored mDanteSetRedundancy and mDanteSetting to the view model,
            // discarding edits made in the form. Nothing is sent to the device.
            viewModel.SetDanteRedundancy(viewModel.mDanteSetRedundancy);
            viewModel.SetDanteSetting(viewModel.mDanteSetting);
        }

        /// <summary>
        /// 复写关闭窗体事件
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // The key check avoids an exception when the message manager for this IP has already
            // been removed from the dictionary.
            if (HelperCollection.DicMsgManager.ContainsKey(this.ip))
            {
                HelperCollection.DicMsgManager[this.ip].GetDanteSetting -= new EventHandler<NetEventArgs>(DanteSettingViewModel_GetDanteSetting);
                HelperCollection.DicMsgManager[this.ip].GetDanteSetRedundancy -= new EventHandler<NetEventArgs>(wndDanteSetting_GetDanteSetRedundancy);
            }
            m_cmdTimer.Stop();
            m_cmdTimer.Dispose();
            // Clearing DataContext detaches the bindings from the shared per-IP view model, which
            // outlives this window.
            this.DataContext = null;
            base.OnClosed(e);
        }
        private void RadioBtn_autoip_Checked(object sender, RoutedEventArgs e)
        {
            DanteSetting viewModel = this.DataContext as DanteSetting;
            if (viewModel != null)
            {
                // Switching to automatic addressing blanks all eight address fields in the view
                // model, so switching back to manual starts from empty inputs.
                viewModel.DanteIpaddr = string.Empty;
                viewModel.DanteSubnetMask = string.Empty;
                viewModel.DnsServer = string.Empty;
                viewModel.Gateway = string.Empty;
                viewModel.DanteIpaddrSecond = string.Empty;
                viewModel.DanteSubnetMaskSecond = string.Empty;
                viewModel.DnsServerSecond = string.Empty;
                viewModel.GatewaySecond = string.Empty;
                // Checked fires with IsChecked true, so this passes false and always collapses the
                // second panel.
                this.JudgeIpPanelVisible(!this.radioBtn_autoip.IsChecked.Value, viewModel.DanteRedundancy);
            }
        }
        private void RadioBtn_manualip_Checked(object sender, RoutedEventArgs e)
        {
            DanteSetting viewModel = this.DataContext as DanteSetting;
            if (viewModel != null)
            {
                // Passes true here, so the second panel appears when redundancy is 0.
                this.JudgeIpPanelVisible(this.radioBtn_manualip.IsChecked.Value, viewModel.DanteRedundancy);
            }
        }
        /// <summary>
        /// 发送指令超时处理
        /// </summary>
        private void CmdTimerProc()
        {
            // A timeout that fires after the dialog has closed or been hidden changes nothing. No
            // failure message is shown; the mask is simply cleared.
            if (!this.IsLoaded || !this.IsVisible)
            {
                return;
            }
            this.gridMask.Visibility = Visibility.Hidden;
            this.IsIndeterminatePB.IsIndeterminate = false;
            this.m_cmdTimer.Stop();
        }
        private bool JudgeCanSwitch()
        {
            bool re = true;
            DanteSetting viewModel = DataContext as DanteSetting;
            if (viewModel != null)
            {
                // Returns false, after showing a message box with the raw resource key text, when
                // the bound device status is not DEVICE_ONLINE. It returns true when there is no
                // view model.
                if (viewModel.DanteInfo.DeviceStatus != Device_update.DEVICE_ONLINE)
                {
                    MessageBox.Show("mainWnd_offlineCompleted");
                    re = false;
                }
            }
            return re;
        }
        #endregion
        #endregion
    }
}
