/*
 * Holds the bindable state of one Dante network interface window and applies Dante API messages to
 * it. DistributeMsg is the entry point: it dispatches each message by its Type to a handler that
 * updates DanteInfo, the lock flags or the device status. When a device with a different name
 * comes online, the handler also calls DanteDeviceNameChangedHandler. Each bindable property
 * stores through SetField, which raises PropertyChanged only when the value actually changes, so
 * writing the same value again causes no notification. An exception during dispatch is logged with
 * the interface address and stack trace instead of being rethrown.
 */
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
namespace DSP.Models.Dante
{
    #region 管理数窗口的控件数据

    /// <summary>
    /// Dante窗口数据模型
    /// </summary>
    public class DanteSetting : System.ComponentModel.INotifyPropertyChanged
    {
        static readonly IPAddress DefaultIpaddress = new IPAddress(new byte[4]);
        /// <summary>
        /// Used only to prefix the log lines written by DistributeMsg, so entries can be told apart
        /// per interface.
        /// </summary>
        private readonly IPAddress mIpAddress;

        /// <summary>
        /// Dante硬件信息
        /// </summary>
        public DanteInfo DanteInfo { get; set; }
        public Action<string> DanteCurrentIpChangedHandler { get; set; }
        /// <summary>
        /// Invoked by Deal_OnOffArgs with the reported name when a device whose name differs from
        /// DanteInfo.DeviceName comes online; if it is left null, that name is just not forwarded.
        /// </summary>
        public Action<string> DanteDeviceNameChangedHandler { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="ipaddr"></param>
        public DanteSetting(IPAddress ipaddr)
        {
            mIpAddress = ipaddr;
            // This goes through SetField, but nothing can have subscribed to PropertyChanged yet
            // during construction, so no event is raised; ManualSetIp stays at its default of
            // false.
            AutoSetIp = true;
            // Created here so the handlers below can read DanteInfo.DeviceName and its channel
            // collections without a null check, although the public setter can still replace it
            // later.
            DanteInfo = new DanteInfo();
        }

        #region about danteapi

        /// <summary>
        /// Entry point for Dante API messages: the message's Type selects the concrete class to
        /// cast to, and the handler for that class updates this model. Several failures land in the
        /// catch below and are only logged, so a bad message is dropped rather than propagated to
        /// the caller: a Type whose object is not of the matching class (InvalidCastException), a
        /// null DeviceName in a lock or on/off message, and a channel index rejected in
        /// Deal_CallBackArgs.
        /// </summary>
        public void DistributeMsg(DanteApiMsgBase msg)
        {
            try
            {
                switch (msg.Type)
                {
                    case DanteApiMsgBase.DanteApiMsgType.CallBackArgs:
                        CallBackArgs callBackArgs = (CallBackArgs)msg;
                        Deal_CallBackArgs(callBackArgs);
                        break;
                    case DanteApiMsgBase.DanteApiMsgType.OnOffArgs:
                        OnOffArgs onOffArgs = (OnOffArgs)msg;
                        Deal_OnOffArgs(onOffArgs);
                        break;
                    case DanteApiMsgBase.DanteApiMsgType.DevUpdateArgs:
                        DevUpdateArgs devUpdateArgs = (DevUpdateArgs)msg;
                        break;
                    case DanteApiMsgBase.DanteApiMsgType.DevLockStatus:
                        DevLockStatus devLockStatus = (DevLockStatus)msg;
                        // Only lock reports naming the device shown in this window are applied;
                        // reports carrying any other device name are ignored.
                        if (devLockStatus.DeviceName.Equals(this.DanteInfo.DeviceName))
                        {
                            // LockState 0 means unlocked and any other value means locked. IsLock
                            // and IsNotLock are always set as a pair of opposites, so bindings on
                            // either flag see a consistent state.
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
            catch (Exception E)
            {
                // Only E.StackTrace is written, without E.Message, so the log shows where the
                // failure happened but not the exception text.
                LogHelper.WriteLog(string.Format(@"{0}-DistributeMsg->{1}", mIpAddress, E.StackTrace.ToString()));
            }
        }

        /// <summary>
        /// 对事件回调进行处理
        /// </summary>
        /// <param name="callBackArgs"></param>
        private void Deal_CallBackArgs(CallBackArgs callBackArgs)
        {
            // A channel name is stored only when the matching NotChannelByRX or NotChannelByTX
            // flag in DanteInfo is true and the callback names this window's device. ChannelIndex
            // goes straight into the collection indexer with no range check here, so an index the
            // collection rejects throws back into DistributeMsg's catch. Any other MsgType is
            // ignored.
            switch (callBackArgs.MsgType)
            {
                case Device_update.DEVICE_RXNAME:
                    if (DanteInfo.NotChannelByRX)
                    {
                        if (callBackArgs.DeviceName == DanteInfo.DeviceName)
                        {
                            DanteInfo.RxChannelNames[callBackArgs.ChannelIndex] = callBackArgs.MsgData;
                        }
                    }
                    break;
                // Same rule as the receive case, but the name is written into TxChannelNames.
                case Device_update.DEVICE_TXNAME:
                    if (DanteInfo.NotChannelByTX)
                    {
                        if (callBackArgs.DeviceName == DanteInfo.DeviceName)
                        {
                            DanteInfo.TxChannelNames[callBackArgs.ChannelIndex] = callBackArgs.MsgData;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 对于设备上下线事件进行处理
        /// </summary>
        /// <param name="args"></param>
        private void Deal_OnOffArgs(OnOffArgs args)
        {
            switch (args.MsgType)
            {
                // An online report from any device name updates DeviceStatus, and a differing name
                // is first passed to DanteDeviceNameChangedHandler. Example: DanteInfo.DeviceName
                // is "A" and "B" comes online, so the handler receives "B" and DeviceStatus
                // becomes DEVICE_ONLINE, while DanteInfo.DeviceName itself stays "A" here.
                case Device_update.DEVICE_ONLINE:
                    if (!args.DeviceName.Equals(this.DanteInfo.DeviceName))
                    {
                        if (DanteDeviceNameChangedHandler != null)
                        {
                            DanteDeviceNameChangedHandler(args.DeviceName);
                        }
                    }
                    DanteInfo.DeviceStatus = args.MsgType;
                    break;
                // An offline report changes DeviceStatus only when its name matches the shown
                // device, so another device going offline leaves the status unchanged.
                case Device_update.DEVICE_OFFLINE:
                    if (args.DeviceName.Equals(DanteInfo.DeviceName))
                    {
                        DanteInfo.DeviceStatus = args.MsgType;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true only for 0 or 1; for example, 2 or 255 give false.
        /// </summary>
        private bool Check_active(byte val)
        {
            return val == 0 || val == 1;
        }

        #endregion
        #region 双网口

        /// <summary>
        /// dante冗余
        /// </summary>
        private short _danteRedundancy;
        /// <summary>
        /// Every property below stores through SetField and passes its own name as a string
        /// literal. That literal must match the property name exactly, or bound views will not
        /// refresh, so it has to be updated whenever a property is renamed.
        /// </summary>
        public short DanteRedundancy
        {
            get { return _danteRedundancy; }
            set
            {
                SetField(ref _danteRedundancy, value, "DanteRedundancy");
            }
        }


        /// <summary>
        /// 是否自动获取IPaddress
        /// </summary>
        private bool _autoSetIp;
        /// <summary>
        /// 是否自动获取IPaddress
        /// </summary>
        public bool AutoSetIp
        {
            get { return _autoSetIp; }
            set
            {
                SetField(ref _autoSetIp, value, "AutoSetIp");
            }
        }

        /// <summary>
        /// 是否手动输入IPaddress
        /// </summary>
        private bool _manualSetIp;
        /// <summary>
        /// 是否手动输入IPaddress
        /// </summary>
        public bool ManualSetIp
        {
            get { return _manualSetIp; }
            set
            {
                SetField(ref _manualSetIp, value, "ManualSetIp");
            }
        }

        /// <summary>
        /// Dante设备IP地址
        /// </summary>
        private string _danteIpaddr;
        /// <summary>
        /// Dante设备IP地址
        /// </summary>
        public string DanteIpaddr
        {
            get { return _danteIpaddr; }
            set
            {
                SetField(ref _danteIpaddr, value, "DanteIpaddr");
            }
        }

        /// <summary>
        /// DanteSubnet掩码
        /// </summary>
        private string _danteSubnetMask;
        /// <summary>
        /// DanteSubnet掩码
        /// </summary>
        public string DanteSubnetMask
        {
            get { return _danteSubnetMask; }
            set
            {
                SetField(ref _danteSubnetMask, value, "DanteSubnetMask");
            }
        }

        /// <summary>
        /// Dns Server地址
        /// </summary>
        private string _dnsServer;
        /// <summary>
        /// Dns Server地址
        /// </summary>
        public string DnsServer
        {
            get { return _dnsServer; }
            set
            {
                SetField(ref _dnsServer, value, "DnsServer");
            }
        }

        /// <summary>
        /// Gateway地址
        /// </summary>
        private string _gateway;
        /// <summary>
        /// Gateway地址
        /// </summary>
        public string Gateway
        {
            get { return _gateway; }
            set
            {
                SetField(ref _gateway, value, "Gateway");
            }
        }

        /// <summary>
        /// 当前设备的网口还是双网口
        /// </summary>
        private string _redundancyModeText;
        /// <summary>
        /// 当前设备的网口还是双网口
        /// </summary>
        public string RedundancyModeText
        {
            get { return _redundancyModeText; }
            set
            {
                SetField(ref _redundancyModeText, value, "RedundancyModeText");
            }
        }

        /// <summary>
        /// 当前IP地址
        /// </summary>
        private string _currentIp;
        /// <summary>
        /// 当前IP地址
        /// </summary>
        public string CurrentIp
        {
            get { return _currentIp; }
            set
            {
                SetField(ref _currentIp, value, "CurrentIp");
            }
        }

        /// <summary>
        /// Dante设备名称
        /// </summary>
        private string _danteDeviceName;
        /// <summary>
        /// Dante设备名称
        /// </summary>
        public string DanteDeviceName
        {
            get { return _danteDeviceName; }
            set
            {
                SetField(ref _danteDeviceName, value, "DanteDeviceName");
            }
        }

        /// <summary>
        /// 锁定
        /// </summary>
        private bool _isLock;
        /// <summary>
        /// 锁定
        /// </summary>
        public bool IsLock
        {
            get { return _isLock; }
            set
            {
                SetField(ref _isLock, value, "IsLock");
            }
        }

        /// <summary>
        /// 未锁
        /// </summary>
        private bool _isNotLock;
        /// <summary>
        /// 未锁
        /// </summary>
        public bool IsNotLock
        {
            get { return _isNotLock; }
            set
            {
                SetField(ref _isNotLock, value, "IsNotLock");
            }
        }

        /// <summary>
        /// 双网口设置中第二个网口Dante设备IP地址
        /// </summary>
        private string _danteIpaddrSecond;
        /// <summary>
        /// 双网口设置中第二个网口Dante设备IP地址
        /// </summary>
        public string DanteIpaddrSecond
        {
            get { return _danteIpaddrSecond; }
            set
            {
                SetField(ref _danteIpaddrSecond, value, "DanteIpaddrSecond");
            }
        }

        /// <summary>
        /// 双网口设置中第二个网口DanteSubnet掩码
        /// </summary>
        private string _danteSubnetMaskSecond;
        /// <summary>
        /// 双网口设置中第二个网口DanteSubnet掩码
        /// </summary>
        public string DanteSubnetMaskSecond
        {
            get { return _danteSubnetMaskSecond; }
            set
            {
                SetField(ref _danteSubnetMaskSecond, value, "DanteSubnetMaskSecond");
            }
        }

        /// <summary>
        /// 双网口设置中第二个网口Dns Server地址
        /// </summary>
        private string _dnsServerSecond;
        /// <summary>
        /// 双网口设置中第二个网口Dns Server地址
        /// </summary>
        public string DnsServerSecond
        {
            get { return _dnsServerSecond; }
            set
            {
                SetField(ref _dnsServerSecond, value, "DnsServerSecond");
            }
        }

        /// <summary>
        /// 双网口设置中第二个网口Gateway地址
        /// </summary>
        private string _gatewaySecond;
        /// <summary>
        /// 双网口设置中第二个网口Gateway地址
        /// </summary>
        public string GatewaySecond
        {
            get { return _gatewaySecond; }
            set
            {
                SetField(ref _gatewaySecond, value, "GatewaySecond");
            }
        }

        /// <summary>
        /// Dep日志等级
        /// 1，只记录错误
        /// 0，记录所有
        /// </summary>
        public int DepLogLevel { get; set; }
        #endregion
        #region Notify property changed.

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; when there are no subscribers, nothing
        /// happens.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sets the specified field.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="field">The field.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// True if field changed.
        /// </returns>
        protected bool SetField<T>(ref T field, T value,
            string propertyName)
        {
            // EqualityComparer<T>.Default compares strings by content and bools or shorts by
            // value, so writing an equal value returns false and raises no event.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            else
            {
                // The field is stored before the event fires, so handlers that read the property
                // see the new value.
                field = value;
                OnPropertyChanged(propertyName);
                return true;
            }
        }
        #endregion
    }
    #endregion
}
