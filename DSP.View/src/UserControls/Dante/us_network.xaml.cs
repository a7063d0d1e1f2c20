/*
 * Shows and edits the network settings of the current Dante device (CommonData.CurrentDante) for
 * two ports, using two sets of IP boxes for address, DNS, gateway and netmask. On construction it
 * clears both sets of boxes, hooks a five-second timer and subscribes to MsgManager events, then
 * fills the boxes from the device. Applying settings, switching the network mode or rebooting
 * first asks for confirmation in a PopupWindow and then builds a request struct. Applying also
 * shows gridMask, and both applying and mode changes start the timer, whose tick hides the mask
 * and stops it. Dispose must be called to unsubscribe and release the timer.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using System.Net;
using System.Windows.Media.Animation;

namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// us_network.xaml 的交互逻辑
    /// </summary>
    public partial class us_network
    {
        #region 成员
        /// <summary>
        /// 所在的子窗口
        /// </summary>
        ChildWindow curWnd;
        /// <summary>
        /// 计时器
        /// </summary>
        Timer t = new Timer();
        /// <summary>
        /// 是否是广播
        /// </summary>
        bool IsBroadcast = false;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public us_network()
        {
            // InitializeComponent must run first because InitMsg and InitTimer touch the named
            // controls it creates.
            InitializeComponent();
            InitMsg();
            InitTimer();
        }

        #region timer
        /// <summary>
        /// 初始化计时器
        /// </summary>
        private void InitTimer()
        {
            // Both sets of boxes are cleared and disabled before loading, so a port whose flags
            // don't match any branch in LoadPruData is left empty and locked.
            CleanUIData(0);
            CleanUIData(1);
            t.Elapsed += new ElapsedEventHandler(WaitingForResponse);
            // The interval is in milliseconds, so the mask is hidden about 5 seconds after the
            // timer starts.
            t.Interval = 5000;
            LoadPruData();
        }

        /// <summary>
        /// 从数据源加载数据至UI
        /// </summary>
        private void LoadPruData()
        {
            // Setting DataContext lets the XAML bindings read the same device object whose values
            // are copied by hand below.
            this.DataContext = CommonData.CurrentDante;
            // A ModeAll of 0 locks pannel_switchnew; any other value unlocks it.
            if (CommonData.CurrentDante.ModeAll == 0)
                pannel_switchnew.IsEnabled = false;
            else
                pannel_switchnew.IsEnabled = true;

            if (CommonData.CurrentDante.IsManuIP1)
            {
                // IsReboot1 picks the Reboot-named strings over the current ones, so after a
                // restart is flagged the boxes show those values instead.
                if (CommonData.CurrentDante.IsReboot1)
                {
                    ipTextBox_ip.Text = CommonData.CurrentDante.IpAddressRebootStr1;
                    ipTextBox_dns.Text = CommonData.CurrentDante.DnsRebootStr1;
                    ipTextBox_gateway.Text = CommonData.CurrentDante.GatewayRebootStr1;
                    ipTextBox_netmask.Text = CommonData.CurrentDante.NetmaskRebootStr1;
                }
                else
                {
                    ipTextBox_ip.Text = CommonData.CurrentDante.IPAddressStr1;
                    ipTextBox_dns.Text = CommonData.CurrentDante.DNSStr1;
                    ipTextBox_gateway.Text = CommonData.CurrentDante.GatewayStr1;
                    ipTextBox_netmask.Text = CommonData.CurrentDante.NetmaskStr1;
                }
            }
            // Port 2 follows the same rules as port 1, using the properties that end in 2.
            if (CommonData.CurrentDante.IsManuIP2)
            {
                if (CommonData.CurrentDante.IsReboot2)
                {
                    ipTextBox_ip2.Text = CommonData.CurrentDante.IpAddressRebootStr2;
                    ipTextBox_dns2.Text = CommonData.CurrentDante.DnsRebootStr2;
                    ipTextBox_gateway2.Text = CommonData.CurrentDante.GatewayRebootStr2;
                    ipTextBox_netmask2.Text = CommonData.CurrentDante.NetmaskRebootStr2;
                }
                else
                {
                    ipTextBox_ip2.Text = CommonData.CurrentDante.IPAddressStr2;
                    ipTextBox_dns2.Text = CommonData.CurrentDante.DNSStr2;
                    ipTextBox_gateway2.Text = CommonData.CurrentDante.GatewayStr2;
                    ipTextBox_netmask2.Text = CommonData.CurrentDante.NetmaskStr2;
                }
            }

            // Boxes are locked only when IsAutoIP is true; if neither IsAutoIP nor IsManuIP is
            // set, the boxes are unlocked but left empty.
            ipTextBox_ip.IsEnabledAll = CommonData.CurrentDante.IsAutoIP1 == true ? false : true;
            ipTextBox_dns.IsEnabledAll = CommonData.CurrentDante.IsAutoIP1 == true ? false : true;
            ipTextBox_gateway.IsEnabledAll = CommonData.CurrentDante.IsAutoIP1 == true ? false : true;
            ipTextBox_netmask.IsEnabledAll = CommonData.CurrentDante.IsAutoIP1 == true ? false : true;
            ipTextBox_ip2.IsEnabledAll = CommonData.CurrentDante.IsAutoIP2 == true ? false : true;
            ipTextBox_dns2.IsEnabledAll = CommonData.CurrentDante.IsAutoIP2 == true ? false : true;
            ipTextBox_gateway2.IsEnabledAll = CommonData.CurrentDante.IsAutoIP2 == true ? false : true;
            ipTextBox_netmask2.IsEnabledAll = CommonData.CurrentDante.IsAutoIP2 == true ? false : true;
        }

        /// <summary>
        /// 等待响应事件处理函数
        /// </summary>
        /// <param name="c">计时器</param>
        /// <param name="d">计时器的参数</param>
        private void WaitingForResponse(object c, System.Timers.ElapsedEventArgs d)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the UI work is
            // marshalled to the control's dispatcher instead of touching gridMask directly.
            this.Dispatcher.BeginInvoke((Action)CancelWaitingForResponse);
        }

        /// <summary>
        /// 取消等待响应
        /// </summary>
        private void CancelWaitingForResponse()
        {
            gridMask.Visibility = Visibility.Hidden;
            // The timer's AutoReset is left at its default of true, so without this Stop the mask
            // would be hidden again every 5 seconds.
            t.Stop();
        }

        #endregion

        #region apply 2011-07-15
        /// <summary>
        /// 应用按钮处理
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void btn_apply_Click(object c, RoutedEventArgs d)
        {
            PopupWindow pw = new PopupWindow();
            EnumDialogResult res = pw.ShowMessage("をIO装置1021\n榴U苄昱蛔⑶盗嬯ɑ氐降I", EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            // Only a YES answer leads to SendAssigned; any other result does nothing.
            if (res == EnumDialogResult.YES)
            {
                SendAssigned();
            }
            else
            {

            }
        }
        #endregion

        #region events

        /// <summary>
        /// 初始化消息
        /// </summary>
        private void InitMsg()
        {
            // Each subscription here must have a matching removal in ReleaseMsg, or the MsgManager
            // events keep this control alive after it is closed.
            MsgManager.DanteIPSetted += new EventHandler<NetEventArgs>(OnSucceedToSetDanteIP);
            MsgManager.DanteNetmodeSetted += new EventHandler<NetEventArgs>(OnSucceedToSetDanteNetmode);
        }

        /// <summary>
        /// 释放消息订阅
        /// </summary>
        private void ReleaseMsg()
        {
            // Removing with a new delegate works because delegates compare equal when they have
            // the same target and method.
            MsgManager.DanteIPSetted -= new EventHandler<NetEventArgs>(OnSucceedToSetDanteIP);
            MsgManager.DanteNetmodeSetted -= new EventHandler<NetEventArgs>(OnSucceedToSetDanteNetmode);
        }

        /// <summary>
        /// 卸载时的处理
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void us_network_Unloaded(object c, RoutedEventArgs d)
        {
        }

        private void OnSucceedToSetDanteNetmode(object c, NetEventArgs d)
        {
            if (CommonData.CurrentDante != null)
            {
                // d.obj is read through its string form; Int32.Parse throws FormatException for
                // text that is not an integer, and a null obj throws before the parse.
                int setstate = Int32.Parse(d.obj.ToString());
                switch (setstate)
                {
                    // States 0 and 1 set IsSwitched, 2 and 3 set IsRedunance, and any other value
                    // is ignored; neither flag is set back to false here.
                    case 0:
                    case 1:
                        CommonData.CurrentDante.IsSwitched = true;
                        break;
                    case 2:
                    case 3:
                        CommonData.CurrentDante.IsRedunance = true;
                        break;
                }
            }
        }
        /// <summary>
        /// IP设定成功的处理
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void OnSucceedToSetDanteIP(object c, NetEventArgs d)
        {
        }
        #endregion

        #region entry
        /// <summary>
        /// 加载时查找所在的子窗口
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void root_Loaded(object c, RoutedEventArgs d)
        {
            // The lookup runs only on the first Loaded event, since Loaded can fire again when the
            // control is re-added to the tree.
            if (curWnd == null)
            {
                // The control climbs exactly seven parents; the explicit cast throws
                // InvalidCastException if the element found is not a ChildWindow, so a change in
                // the XAML nesting depth breaks this.
                curWnd = (ChildWindow)TreeHelper.GetParentObject(TreeHelper.GetParentObject(
                    TreeHelper.GetParentObject(TreeHelper.GetParentObject(TreeHelper.GetParentObject(
                    TreeHelper.GetParentObject(TreeHelper.GetParentObject(this)))))));
            }
        }

        /// <summary>
        /// 实际参数设定
        /// </summary>
        private void SendAssigned()
        {
            // The mask is shown before parsing, and the timer that hides it again starts only at
            // the end.
            gridMask.Visibility = Visibility.Visible;
            // Only manual ports are parsed. An automatic port's boxes are cleared, and its
            // addresses are not put into the request.
            IPAddress ip = CommonData.CurrentDante.IsManuIP1 ? IPAddress.Parse(ipTextBox_ip.Text) : null;
            // IPAddress.Parse throws FormatException when a manual box holds text that is not a
            // valid address.
            IPAddress dns = CommonData.CurrentDante.IsManuIP1 ? IPAddress.Parse(ipTextBox_dns.Text) : null;
            IPAddress nmaks = CommonData.CurrentDante.IsManuIP1 ? IPAddress.Parse(ipTextBox_netmask.Text) : null;
            IPAddress gw = CommonData.CurrentDante.IsManuIP1 ? IPAddress.Parse(ipTextBox_gateway.Text) : null;
            //////////////////////////////////////////////////////
            IPAddress ip2 = CommonData.CurrentDante.IsManuIP2 ? IPAddress.Parse(ipTextBox_ip2.Text) : null;
            IPAddress dns2 = CommonData.CurrentDante.IsManuIP2 ? IPAddress.Parse(ipTextBox_dns2.Text) : null;
            IPAddress nmaks2 = CommonData.CurrentDante.IsManuIP2 ? IPAddress.Parse(ipTextBox_netmask2.Text) : null;
            IPAddress gw2 = CommonData.CurrentDante.IsManuIP2 ? IPAddress.Parse(ipTextBox_gateway2.Text) : null;
            // flag is 2 for a manual port and 0 otherwise; nports comes straight from the device's
            // Nports value.
            dante_ip dante = new dante_ip(1);
            dante.flag[0] = (byte)(CommonData.CurrentDante.IsManuIP1 == true ? 2 : 0);
            dante.flag[1] = (byte)(CommonData.CurrentDante.IsManuIP2 == true ? 2 : 0);
            dante.nports = (byte)CommonData.CurrentDante.Nports;

            if (CommonData.CurrentDante.IsManuIP1)
            {
                dante.ipaddr[0].values = ip.GetAddressBytes();
                dante.netmask[0].values = nmaks.GetAddressBytes();
                dante.gateway[0].values = gw.GetAddressBytes();
                dante.dns_server[0].values = dns.GetAddressBytes();
            }
            if (CommonData.CurrentDante.IsManuIP2)
            {
                dante.ipaddr[1].values = ip2.GetAddressBytes();
                dante.netmask[1].values = nmaks2.GetAddressBytes();
                dante.gateway[1].values = gw2.GetAddressBytes();
                dante.dns_server[1].values = dns2.GetAddressBytes();
            }
            // Starting the timer sets the 5-second limit after which CancelWaitingForResponse
            // hides the mask.
            t.Start();
        }
        #endregion

        #region event handler
        /// <summary>
        /// 交换机还是容错模式？
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void radioBtn_swicth_Checked(object c, RoutedEventArgs d)
        {
        }
        /// <summary>
        /// 交换机还是容错模式？
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void radioBtn_redunance_Checked(object c, RoutedEventArgs d)
        {
        }

        /// <summary>
        /// 网络模式设定
        /// </summary>
        /// <param name="mode">0：交换机，1：容错</param>
        private void SetNetworkMode(int mode)
        {
            // The mode argument is cast straight to a byte, so 0 and 1 go into the redunancy field
            // unchanged.
            PopupWindow pw = new PopupWindow();
            EnumDialogResult res = pw.ShowMessage("是否切换网络模式？", EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            if (res == EnumDialogResult.YES)
            {
                dante_redunancy dante = new dante_redunancy();
                dante.device_name = CommonData.CurrentDante.DevName;
                dante.redunancy = (byte)mode;
                // Here the timer starts without showing gridMask, so its tick only stops the
                // timer.
                t.Start();
            }
            else
            {

            }
        }

        /// <summary>
        /// 点击交换机模式
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void radioBtn_swicth_PreviewMouseDown(object c, MouseButtonEventArgs d)
        {
            // PreviewMouseDown fires before the radio button changes its check state, so IsChecked
            // still shows the old mode; clicking the mode that is already active does nothing.
            // IsChecked.Value throws if IsChecked is null.
            if (!radioBtn_swicth.IsChecked.Value)
            {
                SetNetworkMode(0);
            }
        }

        /// <summary>
        /// 点击容错模式
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void radioBtn_redunance_PreviewMouseDown(object c, MouseButtonEventArgs d)
        {
            // Same check as the switch button, asking for mode 1 instead.
            if (!radioBtn_redunance.IsChecked.Value)
            {
                SetNetworkMode(1);
            }
        }

        /// <summary>
        /// DHCP1的处理
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void dhcp1_Checked(object c, RoutedEventArgs d)
        {
            // Choosing DHCP for port 1 wipes and locks its boxes, so text typed earlier is lost.
            CleanUIData(0);
        }

        /// <summary>
        /// 清除UI数据
        /// </summary>
        /// <param name="c">CASE 0：左，CASE 1：右</param>
        private void CleanUIData(int c)
        {
            // Only 0 and 1 are handled; any other value leaves every box unchanged.
            switch (c)
            {
                case 0:
                    ipTextBox_dns.Clear();
                    ipTextBox_ip.Clear();
                    ipTextBox_netmask.Clear();
                    ipTextBox_gateway.Clear();
                    // The boxes are locked after clearing, so they stay empty until
                    // radioBtn_manuIp1_Checked unlocks them.
                    ipTextBox_ip.IsEnabledAll = false;
                    ipTextBox_dns.IsEnabledAll = false;
                    ipTextBox_gateway.IsEnabledAll = false;
                    ipTextBox_netmask.IsEnabledAll = false;
                    break;
                case 1:
                    ipTextBox_dns2.Clear();
                    ipTextBox_ip2.Clear();
                    ipTextBox_netmask2.Clear();
                    ipTextBox_gateway2.Clear();
                    ipTextBox_ip2.IsEnabledAll = false;
                    ipTextBox_dns2.IsEnabledAll = false;
                    ipTextBox_gateway2.IsEnabledAll = false;
                    ipTextBox_netmask2.IsEnabledAll = false;
                    break;

            }
        }
        /// <summary>
        /// DHCP2的处理
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void dhcp2_Checked(object c, RoutedEventArgs d)
        {
            CleanUIData(1);
        }

        /// <summary>
        /// 重新启动的处理
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void reboot_Click(object c, RoutedEventArgs d)
        {
            PopupWindow pw = new PopupWindow();
            // Only YES builds the reboot request, filled with the current device name.
            EnumDialogResult res = pw.ShowMessage("蔀abe16蛉I", EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            if (res == EnumDialogResult.YES)
            {
                dante_reboot dante = new dante_reboot();
                dante.device_name = CommonData.CurrentDante.DevName;
            }
            else
            {

            }
        }

        #endregion

        /// <summary>
        /// 使用手动模式
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void radioBtn_manuIp1_Checked(object c, RoutedEventArgs d)
        {
            // Unlocking does not refill the boxes, so after switching back from DHCP they stay
            // empty until the user types or LoadPruData runs again.
            ipTextBox_ip.IsEnabledAll = true;
            ipTextBox_dns.IsEnabledAll = true;
            ipTextBox_gateway.IsEnabledAll = true;
            ipTextBox_netmask.IsEnabledAll = true;
        }
        private void radionBtn_manuIP2_Checked(object c, RoutedEventArgs d)
        {
            // Port 2 counterpart of radioBtn_manuIp1_Checked.
            ipTextBox_ip2.IsEnabledAll = true;
            ipTextBox_dns2.IsEnabledAll = true;
            ipTextBox_gateway2.IsEnabledAll = true;
            ipTextBox_netmask2.IsEnabledAll = true;
        }

        /// <summary>
        /// Cleanup is done here rather than in us_network_Unloaded, which is empty, so the owner
        /// must call Dispose to drop the event subscriptions and the timer.
        /// </summary>
        public void Dispose()
        {
            ReleaseMsg();

            //断开计时器的连接
            t.Stop();
            // The timer is stopped first so no Elapsed tick queues a dispatcher call after the
            // control has been released.
            t.Dispose();
        }
    }
}
