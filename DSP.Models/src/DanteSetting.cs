/*
 * Holds one device's Dante network settings as bindable properties and converts device replies
 * into them and back. The constructor subscribes to the message manager for the given address. A
 * successful setting reply is stored and applied, and then a redundancy query is sent; its reply
 * sets the redundancy mode that later setting replies and GetDanteSetting consult. GetDanteSetting
 * builds the outgoing settings from the bound fields. DistributeMsg routes asynchronous Dante
 * messages by Type to update channel names, online state and lock flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Net;
using System.Windows;
using DSP.Common;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    public class DanteSetting : INotifyPropertyChanged
    {
        /// <summary>
        /// 临时存储danteSetRedundancy
        /// </summary>
        public danteSetRedundancy mDanteSetRedundancy;

        /// <summary>
        /// 临时存储danteSetting
        /// </summary>
        public danteSetting mDanteSetting;

        public DanteInfo DanteInfo { get; set; }

        public Action<String> DanteCurrentIpChangedHandler { get; set; }

        /// <summary>
        /// Called from Deal_OnOffArgs when an online notice names a device other than the one in
        /// DanteInfo.
        /// </summary>
        public Action<String> DanteDeviceNameChangedHandler { get; set; }

        /// <summary>
        /// Address of the device this instance serves. It keys the message manager and is the
        /// target of the redundancy query.
        /// </summary>
        private readonly IPAddress mIpAddress;

        /// <summary>
        /// All-zero address written into every field of an interface slot that is not in use.
        /// </summary>
        private static readonly IPAddress DefaultIpaddress = new IPAddress(new byte[] { 0x00, 0x00, 0x00, 0x00 });

        /// <param name="ipaddr"></param>
        public DanteSetting(IPAddress ipaddr)
        {
            mIpAddress = ipaddr;
            // Starts in automatic addressing until the first setting reply says otherwise;
            // ManualSetIp stays false here.
            AutoSetIp = true;
            this.DanteInfo = new DanteInfo();
            HelperCollection.DicMsgManager[ipaddr].GetDanteSetting -= DanteSetting_GetDanteSetting;
            HelperCollection.DicMsgManager[ipaddr].GetDanteSetRedundancy -= DanteSetting_GetDanteSetRedundancy;
            HelperCollection.DicMsgManager[ipaddr].GetDepLogLevel -= DanteSetting_GetDepLogLevel;
            HelperCollection.DicMsgManager[ipaddr].GetDanteSetting += DanteSetting_GetDanteSetting;
            HelperCollection.DicMsgManager[ipaddr].GetDanteSetRedundancy += DanteSetting_GetDanteSetRedundancy;
            HelperCollection.DicMsgManager[ipaddr].GetDepLogLevel += DanteSetting_GetDepLogLevel;
        }


        /// <summary>
        /// Applies the reported log level on success or timeout. Failed replies and payloads of
        /// another type are ignored.
        /// </summary>
        private void DanteSetting_GetDepLogLevel(object sender, NetEventArgs e)
        {
            if (e.obj is dep_log_msg_data tempObjType)
            {
                switch ((OperateResult)(byte)e.tag)
                {
                    case OperateResult.mSUCCESS:
                    case OperateResult.mTIMEOUT:
                        DepLogLevel = (int)tempObjType.level;
                        break;
                    case OperateResult.mFAILED:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Stores and applies the redundancy reply on success or timeout. This is the reply to the
        /// query sent from DanteSetting_GetDanteSetting.
        /// </summary>
        private void DanteSetting_GetDanteSetRedundancy(object sender, NetEventArgs e)
        {
            if (e.obj is danteSetRedundancy tempObjType)
            {
                switch ((OperateResult)(byte)e.tag)
                {
                    case OperateResult.mSUCCESS:
                    case OperateResult.mTIMEOUT:
                        mDanteSetRedundancy = tempObjType;
                        SetDanteRedundancy(tempObjType);
                        break;
                    case OperateResult.mFAILED:
                    default:
                        break;
                }
            }
        }

        //返回内容{"danteAddressType":0,"ifs":[{"ipaddr":"192.168.1.73","netmask":"255.255.255.0","dnsServer":"0.0.0.0","gateway":"192.168.1.1"}]}
        //返回内容{"danteAddressType":1,"ifs":[{"ipaddr":"0.0.0.0","netmask":"0.0.0.0","dnsServer":"0.0.0.0","gateway":"0.0.0.0"}],"active_iface":0}
        private void DanteSetting_GetDanteSetting(object sender, NetEventArgs e)
        {
            // Only a successful reply is applied. Timeout and failure leave the stored settings
            // and bound fields unchanged, and no redundancy query is sent.
            if (e.obj is danteSetting tempObjType)
            {
                switch ((OperateResult)(byte)e.tag)
                {
                    case OperateResult.mSUCCESS:
                        mDanteSetting = tempObjType;
                        // The redundancy query is sent only after SetDanteSetting runs, so this
                        // pass uses the redundancy mode stored from an earlier reply.
                        SetDanteSetting(tempObjType);
                        //UI界面向设备获取当前冗余模式
                        CmdManager.SetDanteSetting(mIpAddress, DevManager.Demos[mIpAddress].Device.IPAddr,
                            new danteSetRedundancy(), CommonSetOrGet.Get);
                        break;
                    case OperateResult.mTIMEOUT:
                    case OperateResult.mFAILED:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 获取UI交换机Dante
        /// </summary>
        /// <returns></returns>
        public danteSetting GetDanteSetting()
        {
            // Reads active_iface from the last stored setting reply, so a setting reply must have
            // arrived first. Only two interface slots are sent.
            danteSetting instance = new danteSetting
            {
                ifs = new danteNetworkInfo[2],//仅支持两个冗余网口
                active_iface = mDanteSetting.active_iface
            };
            //设置自动设置Ip则只需要设置DanteAddressType
            if (ManualSetIp)
            {
                // Type 0 is manual addressing and 1 is automatic, matching what SetDanteSetting
                // reads back.
                instance.danteAddressType = 0;
                //冗余
                if (mDanteSetRedundancy.danteRedundancy == 0)
                {
                    // Redundant mode sends both address sets: the primary fields go in slot 0 and
                    // the Second fields in slot 1.
                    SetInterface(ref instance.ifs[0], DanteIpaddr, DanteSubnetMask, DnsServer, Gateway);
                    SetInterface(ref instance.ifs[1], DanteIpaddrSecond, DanteSubnetMaskSecond, DnsServerSecond, GatewaySecond);
                }
                //switched
                else
                {
                    //当前使用网口没变，则只设置第一个
                    SetInterface(ref instance.ifs[0], DanteIpaddr, DanteSubnetMask, DnsServer, Gateway);
                    // Switched mode sends only the primary set and zeroes the second slot.
                    SetDefaultInterface(ref instance.ifs[1]);
                }
            }
            else
            {
                // Automatic mode needs no addresses, so both slots are zeroed.
                instance.danteAddressType = 1;
                //指定默认Ip Dante设备ios值会变成1，此时第二个网卡需设置默认
                SetDefaultInterface(ref instance.ifs[0]);
                SetDefaultInterface(ref instance.ifs[1]);
            }
            return instance;
        }

        /// <summary>
        /// Parses each dotted string and stores the bytes LongToBytes makes from its numeric value.
        /// A null or malformed string makes IPAddress.Parse throw out of GetDanteSetting.
        /// </summary>
        private void SetInterface(ref danteNetworkInfo iface, string ip, string netmask, string dns, string gateway)
        {
            iface.ipaddr = DataConvert.LongToBytes(IPAddress.Parse(ip).Address);
            iface.netmask = DataConvert.LongToBytes(IPAddress.Parse(netmask).Address);
            iface.dnsServer = DataConvert.LongToBytes(IPAddress.Parse(dns).Address);
            iface.gateway = DataConvert.LongToBytes(IPAddress.Parse(gateway).Address);
        }

        private void SetDefaultInterface(ref danteNetworkInfo iface)
        {
            iface.ipaddr = DataConvert.LongToBytes(DefaultIpaddress.Address);
            iface.netmask = DataConvert.LongToBytes(DefaultIpaddress.Address);
            iface.dnsServer = DataConvert.LongToBytes(DefaultIpaddress.Address);
            iface.gateway = DataConvert.LongToBytes(DefaultIpaddress.Address);
        }

        #region （数据分发处理）
        /// <summary>
        /// Type 0 to 3 selects the subclass to cast to; other values are ignored. A mismatched
        /// cast, a null device name or a channel index outside the name list throws. The exception
        /// is caught here and its stack trace logged, so later messages are still handled.
        /// </summary>
        public void DistributeMsg(DanteApiMsgBase msg)
        {
            try
            {
                switch (msg.Type)
                {
                    case 0:
                        var callBackArgs = (CallBackArgs)msg;
                        Deal_CallBackArgs(callBackArgs);
                        break;
                    case 1:
                        var onOffArgs = (OnOffArgs)msg;
                        Deal_OnOffArgs(onOffArgs);
                        break;
                    case 2:
                        var devUpdateArgs = (DevUpdateArgs)msg;
                        break;
                    case 3:
                        var devLockStatus = (DevLockStatus)msg;
                        // Lock messages for other devices are ignored.
                        if (devLockStatus.DeviceName.Equals(this.DanteInfo.DeviceName))
                        {
                            // LockState 0 means unlocked and any other value means locked. IsLock
                            // and IsNotLock are always set as opposites.
                            if (devLockStatus.LockState == 0)
                            {
                                IsNotLock = true;
                                IsLock = false;
                            }
                            else
                            {
                                IsLock = true;
                                IsNotLock = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"{mIpAddress}-DistributeMsg->{ex.StackTrace.ToString()}");
            }

        }

        /// <summary>
        /// Only the receive and transmit channel-name kinds are handled. Each is skipped while its
        /// NotChannelBy flag in DanteInfo is false.
        /// </summary>
        private void Deal_CallBackArgs(CallBackArgs callBackArgs)
        {
            switch (callBackArgs.MsgType)
            {
                case Device_update.DEVICE_RXNAME:
                    if (this.DanteInfo.NotChannelByRX)
                    {
                        // The name list is updated only for this device, and ChannelIndex must
                        // already exist in it. The change notice below is sent either way, to the
                        // manager of the current demo rather than this instance's address.
                        if (callBackArgs.DeviceName == this.DanteInfo.DeviceName)
                        {
                            this.DanteInfo.RxChannelNames[callBackArgs.ChannelIndex] = callBackArgs.MsgData;
                        }
                        HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].NotifyDanteChannelChanges(callBackArgs.ChannelIndex);
                    }
                    break;
                case Device_update.DEVICE_TXNAME:
                    if (this.DanteInfo.NotChannelByTX)
                    {
                        if (callBackArgs.DeviceName == this.DanteInfo.DeviceName)
                        {
                            this.DanteInfo.TxChannelNames[callBackArgs.ChannelIndex] = callBackArgs.MsgData;
                        }
                        HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].NotifyOutputDanteChannelChanges(callBackArgs.ChannelIndex);
                    }
                    break;
            }
        }

        private void Deal_OnOffArgs(OnOffArgs args)
        {
            switch (args.MsgType)
            {
                case Device_update.DEVICE_ONLINE:
                    //通知Dante界面刷新
                    if (!args.DeviceName.Equals(this.DanteInfo.DeviceName))
                    {
                        DanteDeviceNameChangedHandler?.Invoke(args.DeviceName);
                    }
                    this.DanteInfo.DeviceStatus = Device_update.DEVICE_ONLINE;
                    break;
                case Device_update.DEVICE_OFFLINE:
                    //通知Dante界面刷新
                    if (args.DeviceName.Equals(this.DanteInfo.DeviceName))
                    {
                        this.DanteInfo.DeviceStatus = Device_update.DEVICE_OFFLINE;
                    }
                    break;
            }

        }
        #endregion



        #region Dante设置

        public void SetDanteRedundancy(danteSetRedundancy ds)
        {
            // Redundancy 0 shows the dante_redundant resource text; any other value shows
            // dante_Switched.
            RedundancyModeText = ds.danteRedundancy == 0 ?
                Application.Current.TryFindResource("dante_redundant").ToString()
                : Application.Current.TryFindResource("dante_Switched").ToString();
            //当前设备冗余方式
            DanteRedundancy = ds.danteRedundancy;
        }

        //返回内容{"danteAddressType":0,"ifs":[{"ipaddr":"192.168.1.73","netmask":"255.255.255.0","dnsServer":"0.0.0.0","gateway":"192.168.1.1"}]}
        /// <summary>
        /// 获取Demo当前Dante设置
        /// </summary>
        /// <param name="dts"></param>
        public void SetDanteSetting(danteSetting dts)
        {
            LogHelper.WriteLog("返回内容->" + JsonHelper.GetJsonString(dts));
            //danteAddressType 0为手动获取，1为自动获取(且返回自动获取时ifs没有内容，所以以此为依据进行设置)
            if (dts.danteAddressType == 1)
            {
                AutoSetIp = true;
                ManualSetIp = false;
            }
            else
            {
                // Any danteAddressType other than 1, not only 0, takes the manual path.
                ManualSetIp = true;
                AutoSetIp = false;
                //解决还未开机获取Dante设备IP出错的问题
                if (dts.ifs == null)
                {
                    if (Check_active(dts.active_iface))
                    {
                        return;
                    }
                }
                //冗余
                else if (mDanteSetRedundancy.danteRedundancy == 0)
                {
                    // Redundant mode reads two entries, so the list needs at least two. Each byte
                    // array must be 4 or 16 bytes for the IPAddress constructor.
                    DanteIpaddr = new IPAddress(dts.ifs[0].ipaddr).ToString();
                    DanteSubnetMask = new IPAddress(dts.ifs[0].netmask).ToString();
                    DnsServer = new IPAddress(dts.ifs[0].dnsServer).ToString();
                    Gateway = new IPAddress(dts.ifs[0].gateway).ToString();

                    DanteIpaddrSecond = new IPAddress(dts.ifs[1].ipaddr).ToString();
                    DanteSubnetMaskSecond = new IPAddress(dts.ifs[1].netmask).ToString();
                    DnsServerSecond = new IPAddress(dts.ifs[1].dnsServer).ToString();
                    GatewaySecond = new IPAddress(dts.ifs[1].gateway).ToString();
                }
                else
                {
                    // Switched mode copies only the entry at active_iface into the primary fields;
                    // the Second fields keep their previous values.
                    DanteIpaddr = new IPAddress(dts.ifs[dts.active_iface].ipaddr).ToString();
                    DanteSubnetMask = new IPAddress(dts.ifs[dts.active_iface].netmask).ToString();
                    DnsServer = new IPAddress(dts.ifs[dts.active_iface].dnsServer).ToString();
                    Gateway = new IPAddress(dts.ifs[dts.active_iface].gateway).ToString();
                }
            }
            //当前设备Ip
            LogHelper.WriteLog($"网卡Index->{dts.active_iface}");
            // Index 0 or 1 takes that entry's address; for example, with active_iface 1, CurrentIp
            // comes from ifs[1] and the device is marked online. This also runs in automatic mode,
            // so ifs must hold that entry there too. Values other than 0, 1 and 0xFF change
            // nothing.
            if (Check_active(dts.active_iface))
            {
                var getIp = new IPAddress(dts.ifs[dts.active_iface].ipaddr).ToString();
                LogHelper.WriteLog($"网卡 {dts.active_iface} 获取IP->" + getIp);
                CurrentIp = getIp;
                DanteCurrentIpChangedHandler?.Invoke(CurrentIp);
                this.DanteInfo.DeviceStatus = Device_update.DEVICE_ONLINE;
            }
            else if (dts.active_iface == 0xFF)
            {
                LogHelper.WriteLog($"网卡 {dts.active_iface} 设置默认IP->0.0.0.0");
                //开机中/开机失败/未设置冗余方式
                CurrentIp = "0.0.0.0";
                DanteCurrentIpChangedHandler?.Invoke(CurrentIp);
                this.DanteInfo.DeviceStatus = Device_update.DEVICE_OFFLINE;
            }
        }

        /// <summary>
        /// True only for the two interface indexes, 0 and 1.
        /// </summary>
        private bool Check_active(byte val)
        {
            return val == 0x00
                || val == 0x01;
        }

        #endregion

        #region Common Properties

        #region Dante通道业务

        private short _danteRedundancy;
        /// <summary>
        /// 0为冗余模式，1为独立模式,255(0xFF)为开机中
        /// </summary>
        public short DanteRedundancy
        {
            get { return _danteRedundancy; }
            set { SetField(ref _danteRedundancy, value, "DanteRedundancy"); }
        }


        /// <summary>
        /// SetDanteSetting always sets AutoSetIp and ManualSetIp as opposites; GetDanteSetting
        /// chooses the address type from ManualSetIp.
        /// </summary>
        private bool _autoSetIp;
        /// <summary>
        /// if false同时自动选中静态设置
        /// </summary>
        public bool AutoSetIp
        {
            get { return _autoSetIp; }
            set { SetField(ref _autoSetIp, value, "AutoSetIp"); }
        }

        private bool _manualSetIp;
        /// <summary>
        /// if false同时自动选中静态设置
        /// </summary>
        public bool ManualSetIp
        {
            get { return _manualSetIp; }
            set { SetField(ref _manualSetIp, value, "ManualSetIp"); }
        }

        /// <summary>
        /// Primary interface fields. GetDanteSetting parses them, so they must hold valid dotted
        /// addresses whenever manual addressing is sent.
        /// </summary>
        private String _danteIpaddr;

        public String DanteIpaddr
        {
            get { return _danteIpaddr; }
            set { SetField(ref _danteIpaddr, value, "DanteIpaddr"); }
        }

        private String _danteSubnetMask;

        public String DanteSubnetMask
        {
            get { return _danteSubnetMask; }
            set { SetField(ref _danteSubnetMask, value, "DanteSubnetMask"); }
        }
        private String _dnsServer;

        public String DnsServer
        {
            get { return _dnsServer; }
            set { SetField(ref _dnsServer, value, "DnsServer"); }
        }

        private String _gateway;

        public String Gateway
        {
            get { return _gateway; }
            set { SetField(ref _gateway, value, "Gateway"); }
        }


        private String _redundancyModeText;

        public String RedundancyModeText
        {
            get { return _redundancyModeText; }
            set { SetField(ref _redundancyModeText, value, "RedundancyModeText"); }
        }

        private String _currentIp;

        public String CurrentIp
        {
            get { return _currentIp; }
            set { SetField(ref _currentIp, value, "CurrentIp"); }
        }

        private String _danteDeviceName;

        public String DanteDeviceName
        {
            get { return _danteDeviceName; }
            set { SetField(ref _danteDeviceName, value, "DanteDeviceName"); }
        }

        private bool _isLock;

        public bool IsLock
        {
            get { return _isLock; }
            set { SetField(ref _isLock, value, "IsLock"); }
        }

        private bool _isNotLock;

        public bool IsNotLock
        {
            get { return _isNotLock; }
            set { SetField(ref _isNotLock, value, "IsNotLock"); }
        }
        #endregion

        /// <summary>
        /// Second interface fields, sent only in manual redundant mode and filled only from
        /// redundant replies.
        /// </summary>
        private String _danteIpaddrSecond;
        public String DanteIpaddrSecond
        {
            get { return _danteIpaddrSecond; }
            set { SetField(ref _danteIpaddrSecond, value, "DanteIpaddrSecond"); }
        }


        private String _danteSubnetMaskSecond;
        public String DanteSubnetMaskSecond
        {
            get { return _danteSubnetMaskSecond; }
            set { SetField(ref _danteSubnetMaskSecond, value, "DanteSubnetMaskSecond"); }
        }


        private String _dnsServerSecond;
        public String DnsServerSecond
        {
            get { return _dnsServerSecond; }
            set { SetField(ref _dnsServerSecond, value, "DnsServerSecond"); }
        }

        private String _gatewaySecond;
        public String GatewaySecond
        {
            get { return _gatewaySecond; }
            set { SetField(ref _gatewaySecond, value, "GatewaySecond"); }
        }

        /// <summary>
        /// 当前设备记录等级！
        /// </summary>
        public int DepLogLevel { get; set; }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the new value equals the current one under the
        /// default comparer, so strings compare by content. propertyName must match the property
        /// name exactly, or bindings miss the change.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion
    }
}
