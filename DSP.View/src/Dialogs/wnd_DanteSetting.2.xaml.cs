/*
 * Code-behind for a Dante settings dialog that keeps the shared Dante view-model in step with
 * device replies. The constructor subscribes handlers to static MsgManager events. Each handler
 * casts the event payload to a device struct, finds the matching receiver in
 * CommonData._danteMainViewModel.ListDanteRx by device name, and updates lock state, signal
 * levels, channel names, multicast flows, encodings, sample rates, network settings or version and
 * PoE data. Loading the window clears the lists, reinitialises the routing control and starts a
 * 5-second timer. The busy mask is hidden either by the "info got" event or by that timer,
 * whichever comes first. Closing clears the lists, detaches every handler and disposes the timer
 * and the routing control.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.User;
using System.Timers;
using DSP.Models;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_DanteSetting.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_DanteSetting : Theme.Controls.Dialogs.ChildWindow
    {
        /// <summary>
        /// Timeout timer for one info request: it is started by RefreshDanteInfo and stopped by
        /// FinishedGetInfo or NetTimeOut, so the mask never waits longer than the interval.
        /// </summary>
        Timer _timer = new Timer();
        public wnd_DanteSetting()
        {
            // Components are created before the handlers are attached, because handlers such as
            // the version reply touch named elements like tabItem_poe.
            InitializeComponent();
            RegitestNetworkEvent();
            // The timer only gets its interval and handler here; it is not started until
            // RefreshDanteInfo runs.
            InitTimer();
        }

        /// <summary>
        /// Subscribes to static events, so these handlers stay attached beyond this instance until
        /// RemoveEvent runs from OnClosing.
        /// </summary>
        private void RegitestNetworkEvent()
        {
            MsgManager.DanteInfoGetted += MsgManager_DanteInfoGetted;
            MsgManager.DanteVersionRes += MsgManager_DanteVersionRes;
            MsgManager.DanteIPRes += MsgManager_DanteIPRes;
            MsgManager.DanteLatencyRes += MsgManager_DanteLatencyRes;
            MsgManager.DanteEncodingRes += MsgManager_DanteEncodingRes;
            MsgManager.DanteSRateRes += MsgManager_DanteSRateRes;
            MsgManager.DanteFlowRes += MsgManager_DanteFlowRes;
            MsgManager.DanteOffline += MsgManager_DanteOffline;
            MsgManager.DanteTxchannelChanged += MsgManager_DanteTxchannelChanged;
            MsgManager.DanteLevelReported += MsgManager_DanteLevelReported;
            MsgManager.DanteLockRes += MsgManager_DanteLockRes;
        }

        /// <summary>
        /// Copies the reported lock state onto the receiver whose DevName matches, and also onto
        /// CommonData.CurrentDante when that is the same device, because the two objects are
        /// updated separately.
        /// </summary>
        void MsgManager_DanteLockRes(object sender, NetEventArgs e)
        {
            try
            {
                var danteLock = (DataStructs.dante_lock)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == danteLock.device_name);
                if (danteObj != null)
                {
                    // Only a value of exactly 1 counts as locked; any other value unlocks.
                    danteObj.IsLocked = (danteLock.locked == 1);
                    if (CommonData.CurrentDante != null && CommonData.CurrentDante.DevName == danteObj.DevName)
                    {
                        CommonData.CurrentDante.IsLocked = danteObj.IsLocked;
                    }
                }
                
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Turns the rx and tx level words into one on/off signal flag per channel.
        /// </summary>
        void MsgManager_DanteLevelReported(object sender, NetEventArgs e)
        {
            try
            {
                var level = (DataStructs.dante_level)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == level.device_name);
                if (danteObj != null)
                {
                    // BitArray numbers bits from the least significant bit of the first byte, so
                    // on a little-endian machine bit i of rx_level drives channel i+1; rx_level =
                    // 5 sets channels 1 and 3 to 1 and the rest to 0.
                    System.Collections.BitArray rxArrs = new System.Collections.BitArray(BitConverter.GetBytes(level.rx_level));
                    System.Collections.BitArray txArrs = new System.Collections.BitArray(BitConverter.GetBytes(level.tx_level));
                    // If a device lists more channels than the level word has bits, indexing past
                    // the BitArray throws. The empty catch then leaves the remaining channels
                    // unchanged.
                    for (int i = 0; i < danteObj.ListChanRx.Count; i++)
                    {
                        danteObj.ListChanRx[i].Signal = rxArrs[i] ? 1 : 0;
                    }
                    for (int i = 0; i < danteObj.ListChanTx.Count; i++)
                    {
                        danteObj.ListChanTx[i].Signal = txArrs[i] ? 1 : 0;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Renames one transmit channel from a reply that carries a 1-based channel number and a
        /// fixed-size UTF-8 name buffer.
        /// </summary>
        void MsgManager_DanteTxchannelChanged(object sender, NetEventArgs e)
        {
            try
            {
                if (e.obj == null)
                {
                    return;
                }
                var data = (DataStructs.dante_channel_name)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == data.device_name);
                if (danteObj != null)
                {
                    var ss = System.Text.Encoding.UTF8.GetString(data.channel_name);
                    // The buffer is NUL-padded, so the name is cut at the first NUL; bytes
                    // "Out1\0\0" give "Out1", and a buffer with no NUL is used whole.
                    var lastindex = ss.IndexOf('\0');
                    if (lastindex >= 0)
                    {
                        ss = ss.Remove(lastindex);
                    }
                    // Channel numbers start at 1; 0 or anything above the transmit channel count
                    // is ignored.
                    if (data.channel >= 1 && data.channel <= danteObj.ListChanTx.Count)
                    {
                        danteObj.ListChanTx[data.channel - 1].Name = ss;
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        void MsgManager_DanteOffline(object sender, NetEventArgs e)
        {
        }

        /// <summary>
        /// Applies a multicast flow change, selected by flow.opt: 1 adds a flow and 3 removes one.
        /// </summary>
        void MsgManager_DanteFlowRes(object sender, NetEventArgs e)
        {
            try
            {
                var flow = (DataStructs.dante_flow)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == flow.device_name);
                if (danteObj == null)
                {
                    return;
                }
                switch (flow.opt)
                {
                    case 1:
                        // A flow ID already in the list is not added twice, so a repeated add
                        // reply is harmless.
                        if (danteObj.ListMulticastFlow.FirstOrDefault(o => o.ID == flow.flow_id) != null)
                        {
                            return;
                        }
                        Models.Flow newFlow = new Models.Flow();
                        newFlow.ID = (int)flow.flow_id;
                        StringBuilder sb = new StringBuilder();
                        // Only the first slot_num entries of slots are read. Slots are 1-based
                        // channel numbers, and a slot outside 1..channel count is skipped and not
                        // recorded in ListChans.
                        for (int i = 0; i < flow.slot_num; i++)
                        {
                            if (flow.slots[i] < 1 || flow.slots[i] > danteObj.ListChanTx.Count)
                            {
                                continue;
                            }
                            sb.Append(danteObj.ListChanTx[flow.slots[i] - 1].Name);
                            // A channel used by a flow is marked as unable to join another flow
                            // and is deselected; removal with opt 3 reverses this.
                            danteObj.ListChanTx[flow.slots[i] - 1].IsCanAddFlow = false;
                            danteObj.ListChanTx[flow.slots[i] - 1].IsSelected = false;
                            sb.Append("/");
                            newFlow.ListChans.Add((int)flow.slots[i]);
                        }
                        newFlow.FlowName = "Flow" + flow.flow_id.ToString();
                        // Each name is followed by "/", so the trailing separator is dropped;
                        // slots [2,3] naming "A" and "B" give "A/B". When no slot was valid,
                        // FlowChans keeps its default.
                        if (sb.Length > 0)
                        {
                            newFlow.FlowChans = sb.Remove(sb.Length - 1, 1).ToString();
                        }
                        danteObj.ListMulticastFlow.Add(newFlow);
                        break;
                    case 2:
                        break;
                    case 3:
                        // Removal finds the flow by ID and re-enables each channel recorded in its
                        // ListChans, which holds only in-range slots from the add step.
                        var removed = danteObj.ListMulticastFlow.FirstOrDefault(o => o.ID == flow.flow_id);
                        if (removed != null)
                        {
                            for (int i = 0; i < removed.ListChans.Count; i++)
                            {
                                danteObj.ListChanTx[removed.ListChans[i] - 1].IsCanAddFlow = true;
                                danteObj.ListChanTx[removed.ListChans[i] - 1].IsSelected = false;
                            }
                            danteObj.ListMulticastFlow.Remove(removed);
                            
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Rebuilds the encoding choices from the first avail_count entries of enc, labelled with
        /// an "L" prefix (24 becomes "L24"). PCM is then set to the current value.
        /// </summary>
        void MsgManager_DanteEncodingRes(object sender, NetEventArgs e)
        {
            try
            {
                var encoding = (DataStructs.dante_encoding)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == encoding.device_name);
                if (danteObj != null)
                {
                    // Clearing first makes each reply replace the choices rather than add to them.
                    danteObj.DicPCMS.Clear();
                    for (int i = 0; i < encoding.avail_count; i++)
                    {
                        danteObj.DicPCMS.Add(encoding.enc[i], "L" + encoding.enc[i].ToString());
                    }
                    danteObj.PCM = encoding.value_curr;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Rebuilds the sample-rate choices in the same way, labelling each rate in kHz: 48000
        /// gives "48Khz" and 44100 gives "44.1Khz", with the decimal separator of the current
        /// culture.
        /// </summary>
        void MsgManager_DanteSRateRes(object sender, NetEventArgs e)
        {
            try
            {
                var srate = (DataStructs.dante_srate)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == srate.device_name);
                if (danteObj != null)
                {
                    danteObj.DicSRates.Clear();
                    for (int i = 0; i < srate.avail_count; i++)
                    {
                        danteObj.DicSRates.Add(srate.rate[i], (srate.rate[i] / 1000.0f).ToString() + "Khz");
                    }
                    danteObj.SRate = srate.value_curr;
                }
            }
            catch (Exception ex)
            {

            }
        }

        void MsgManager_DanteLatencyRes(object sender, NetEventArgs e)
        {
        }

        /// <summary>
        /// Copies addressing for port 1, and for port 2 when nports is 2, into the receiver's
        /// string properties, then sets the network mode from info.flags.
        /// </summary>
        void MsgManager_DanteIPRes(object sender, NetEventArgs e)
        {
            try
            {
                DataStructs.dante_ip info = (DataStructs.dante_ip)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == info.device_name);
                if (danteObj != null)
                {
                    danteObj.Nports = info.nports;
                    danteObj.ModeAll = info.mode;
                    // A flag of 2 marks the port as manually addressed.
                    danteObj.IsManuIP1 = (info.flag[0] == 2);
                    danteObj.IPAddressStr1 = new System.Net.IPAddress(info.ipaddr[0].values).ToString();
                    danteObj.NetmaskStr1 = new System.Net.IPAddress(info.netmask[0].values).ToString();
                    danteObj.DNSStr1 = new System.Net.IPAddress(info.dns_server[0].values).ToString();
                    danteObj.GatewayStr1 = new System.Net.IPAddress(info.gateway[0].values).ToString();
                    danteObj.LinkSpeed1 = info.link_speed[0].ToString();
                    // When a reboot configuration is pending (reboot_config 1), the port is shown
                    // as manual, and the addresses that apply after reboot fill the separate
                    // reboot fields.
                    if (info.reboot_config[0] == 1)
                    {
                        danteObj.IsManuIP1 = true;
                        danteObj.IsReboot1 = true;
                        danteObj.IpAddressRebootStr1 = new System.Net.IPAddress(info.reboot_ipaddr[0].values).ToString();
                        danteObj.NetmaskRebootStr1 = new System.Net.IPAddress(info.reboot_netmask[0].values).ToString();
                        danteObj.DnsRebootStr1 = new System.Net.IPAddress(info.reboot_dns_server[0].values).ToString();
                        danteObj.GatewayRebootStr1 = new System.Net.IPAddress(info.reboot_gateway[0].values).ToString();
                    }

                    // Second-port fields are only written when the device reports two ports;
                    // otherwise they keep earlier values.
                    if (info.nports == 2)
                    {
                        danteObj.IPAddressStr2 = new System.Net.IPAddress(info.ipaddr[1].values).ToString();
                        danteObj.NetmaskStr2 = new System.Net.IPAddress(info.netmask[1].values).ToString();
                        danteObj.DNSStr2 = new System.Net.IPAddress(info.dns_server[1].values).ToString();
                        danteObj.GatewayStr2 = new System.Net.IPAddress(info.gateway[1].values).ToString();
                        danteObj.LinkSpeed2 = info.link_speed[1].ToString();
                        danteObj.IsManuIP2 = (info.flag[1] == 2);
                        if (info.reboot_config[1] == 1)
                        {
                            danteObj.IsManuIP2 = true;
                            danteObj.IsReboot2 = true;
                            danteObj.IpAddressRebootStr2 = new System.Net.IPAddress(info.reboot_ipaddr[1].values).ToString();
                            danteObj.NetmaskRebootStr2 = new System.Net.IPAddress(info.reboot_netmask[1].values).ToString();
                            danteObj.DnsRebootStr2 = new System.Net.IPAddress(info.reboot_dns_server[1].values).ToString();
                            danteObj.GatewayRebootStr2 = new System.Net.IPAddress(info.reboot_gateway[1].values).ToString();
                        }
                    }
                }
                danteObj.CurrentNetworkMode = (DanteNetworkMode)info.flags;
                // Flags 0 and 2 show the redundancy label and hide the second IP, while 1 and 3
                // show the switched label and the second IP. Flags 0 and 1 set IsSwitched, 2 and 3
                // set IsRedunance, and neither case clears the other property. Any other value
                // only changes CurrentNetworkMode.
                switch (info.flags)
                {
                    case 0:
                        danteObj.CurrentNetModeStr = "冗余模式";
                        danteObj.IsSwitched = true;
                        danteObj.IsHaveSecondIP = Visibility.Collapsed;
                        break;
                    case 1:
                        danteObj.CurrentNetModeStr = "交换模式";
                        danteObj.IsSwitched = true;
                        danteObj.IsHaveSecondIP = Visibility.Visible;
                        break;
                    case 2:
                        danteObj.CurrentNetModeStr = "冗余模式";
                        danteObj.IsRedunance = true;
                        danteObj.IsHaveSecondIP = Visibility.Collapsed;
                        break;
                    case 3:
                        danteObj.CurrentNetModeStr = "交换模式";
                        danteObj.IsRedunance = true;
                        danteObj.IsHaveSecondIP = Visibility.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stores model name and software version. Any model except "Dante DVS" is marked IsNotDvs.
        /// </summary>
        void MsgManager_DanteVersionRes(object sender, NetEventArgs e)
        {
            try
            {
                DataStructs.dante_device_version version = (DataStructs.dante_device_version)e.obj;
                var danteObj = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(o => o.DevName == version.device_name);
                if (danteObj != null)
                {
                    danteObj.ModeName = version.model_name;
                    danteObj.IsNotDvs = danteObj.ModeName == "Dante DVS" ? false : true;
                    danteObj.SoftwareVersion = version.mode_version;

                    // Devices from the two named manufacturers are marked as PoE. The PoE tab and
                    // ListPOE are changed through the Dispatcher so the UI-bound list is modified
                    // on the window's thread.
                    if (version.manufacturer_name == "MIDAS" || version.manufacturer_name == "Cisco")
                    {
                        var danteDvs = CommonData._danteMainViewModel.ListPOE.FirstOrDefault(o => o.DevName == version.device_name);
                        danteObj.IsPoE = true;
                        if (DevManager.CurrentDante != null && danteObj.DevName == DevManager.CurrentDante.DevName)
                        {
                            DevManager.CurrentDante.IsPoE = true;
                        }
                        Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            tabItem_poe.Visibility = Visibility.Visible;
                            // ListPOE is checked both before and inside the queued action, and the
                            // receiver is added only if absent both times, which keeps each device
                            // in the list once.
                            if (danteDvs == null && CommonData._danteMainViewModel.ListPOE.FirstOrDefault(o => o.DevName == danteObj.DevName) == null)
                            {
                                CommonData._danteMainViewModel.ListPOE.Add(danteObj);
                            }
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Any "info got" event ends the wait, whichever device it comes from.
        /// </summary>
        void MsgManager_DanteInfoGetted(object sender, NetEventArgs e)
        {
            Dispatcher.BeginInvoke(new System.Action(FinishedGetInfo),null);
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        
        private void InitTimer()
        {
            _timer.Elapsed += _timer_Elapsed;
            // Interval is in milliseconds, so the mask is dropped 5 seconds after a request that
            // gets no answer.
            _timer.Interval = 5000;
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so the UI work is queued on the Dispatcher.
        /// </summary>
        void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(new System.Action(NetTimeOut), null);
        }

        /// <summary>
        /// 网络超时
        /// </summary>
        private void NetTimeOut()
        {
            // Does the same as FinishedGetInfo; stopping the timer keeps its auto-reset from
            // raising Elapsed again.
            gridMask.Visibility = Visibility.Hidden;
            progressRing.IsActive = false;
            _timer.Stop();
        }

        /// <summary>
        /// 取消通知对象
        /// </summary>
        private void RemoveEvent()
        {
            // Every handler is detached from the static MsgManager events when the window closes.
            MsgManager.DanteInfoGetted -= MsgManager_DanteInfoGetted;
            MsgManager.DanteVersionRes -= MsgManager_DanteVersionRes;
            MsgManager.DanteIPRes -= MsgManager_DanteIPRes;
            MsgManager.DanteLatencyRes -= MsgManager_DanteLatencyRes;
            MsgManager.DanteEncodingRes -= MsgManager_DanteEncodingRes;
            MsgManager.DanteSRateRes -= MsgManager_DanteSRateRes;
            MsgManager.DanteFlowRes -= MsgManager_DanteFlowRes;
            MsgManager.DanteOffline -= MsgManager_DanteOffline;
            MsgManager.DanteTxchannelChanged -= MsgManager_DanteTxchannelChanged;
            MsgManager.DanteLevelReported -= MsgManager_DanteLevelReported;
            MsgManager.DanteLockRes -= MsgManager_DanteLockRes;
        }

        private void BeginRefreshDanteInfo()
        {
            // Queued instead of run directly from Loaded, so the refresh starts after the current
            // dispatcher work, including loading, has finished.
            Dispatcher.BeginInvoke(new System.Action(RefreshDanteInfo), null);
        }

        private void RefreshDevice()
        {
            if (NMCDevManager.CurrentDevice != null)
            {
            }
        }

        /// <summary>
        /// RefreshDevice only acts when NMCDevManager.CurrentDevice is set.
        /// </summary>
        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshDevice();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            BeginRefreshDanteInfo();
        }

        /// <summary>
        /// 取消发现
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The shared lists are cleared on close so that another dialog instance starts from
            // empty lists.
            CommonData._danteMainViewModel.ListDanteRx.Clear();
            CommonData._danteMainViewModel.ListDanteTx.Clear();
            // Handlers are detached before the timer is disposed. A reply or tick that arrives
            // after this does not reach the closing window.
            RemoveEvent();
            _timer.Stop();
            _timer.Dispose();
            us_danteRoute.Dispose();
            // The base OnClosing call comes last, after cleanup, and receives the same args.
            base.OnClosing(e);
        }

        private void btn_expander_Checked(object sender, RoutedEventArgs e)
        {
            // Asks every Dante item, through MsgManager, to expand, and swaps the two glyph
            // rectangles so the button shows its collapse form.
            MsgManager.NotifyDanteExpanderAll(true);
            rect_expand.Visibility = Visibility.Collapsed;
            rect_collasped.Visibility = Visibility.Visible;
        }

        private void btn_expander_Unchecked(object sender, RoutedEventArgs e)
        {
            // The reverse of the Checked handler: it collapses all items and restores the expand
            // glyph.
            MsgManager.NotifyDanteExpanderAll(false);
            rect_expand.Visibility = Visibility.Visible;
            rect_collasped.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 请求信息完毕
        /// </summary>
        private void FinishedGetInfo()
        {
            // Runs on the UI thread through the Dispatcher when the "info got" event fires, and
            // hides the mask before the timeout can.
            gridMask.Visibility = Visibility.Hidden;
            progressRing.IsActive = false;
            _timer.Stop();
        }

        private void RefreshDanteInfo()
        {
            // Lists are emptied before InitData, so replies to the new request fill fresh lists
            // instead of mixing with old entries.
            CommonData._danteMainViewModel.ListDanteRx.Clear();
            CommonData._danteMainViewModel.ListDanteTx.Clear();
            us_danteRoute.InitData();
            // The timeout starts only after the request is set up, so the 5 seconds count from
            // this point.
            _timer.Start();
        }
    }
}
