/*
 * Holds the process-wide static events for microphones (Dante and Digisyn), the Dante controller
 * and panels, plus the methods that raise them. Each Notify or Raise method packs its arguments
 * into an event-args object and hands it to EventHelper.RaiseNetEvent, and every call here passes
 * null as the sender. ProcDante and ProcPannel take a received MsgData, pick a branch from its
 * subtype, decode the payload with DataPack.ToStruct where needed, and raise the matching event.
 * Because the events are static, subscribers stay referenced until they unsubscribe, and all of
 * them share one set of handlers.
 */
using System;
using System.Net;
using DSP.Common;
using DSP.Protocol.AES67;
using static DSP.Protocol.DataStructs;

namespace DSP.Protocol
{
    /// <summary>
    /// 不分设备的静态消息：麦克风(Dante/Digisyn)、Dante控制器和面板。
    /// 麦克风的消息由Aes67NetComm.DataUnPacket或Dante库的回调通知，Dante子协议由Process转来，
    /// 面板的返回由CommonMsgManager转来。事件在通知者的线程上触发。
    /// </summary>
    public partial class MsgManager
    {
        #region 麦克风事件
        /// <summary>
        /// Static events hold a reference to every subscribed delegate and its target object, so a
        /// view that subscribes here is kept alive until it removes its handler.
        /// </summary>
        public static event EventHandler<NetEventArgs> NMCSaveSetted;
        public static event EventHandler<NetEventArgs> ModuleChanged;
        public static event EventHandler<NetEventArgs> UpgradeTimeOut;
        /// <summary>
        /// Unlike its neighbours, this event carries NMCEQEventArgs, so handlers get a raw pointer
        /// and a count rather than an object in obj.
        /// </summary>
        public static event EventHandler<NMCEQEventArgs> DeviceListChanged;
        public static event EventHandler<NetEventArgs> NMCUpgradeSendMsg;
        public static event EventHandler<NetEventArgs> NMCMicAdcGainSetted;
        public static event EventHandler<NetEventArgs> NMCDeviceSetted;
        public static event EventHandler<NetEventArgs> NMCPowerSetted;
        public static event EventHandler<NetEventArgs> NMCLevelSetted;
        public static event EventHandler<NetEventArgs> UpgradeDeviceSetted;
        public static event EventHandler<NetEventArgs> Aes67UpgradeDeviceSetted;
        public static event EventHandler<AESDeviceListEventArgs> Aes67DeviceSearch;
        public static event EventHandler<NetEventArgs> NMCDeviceCrcCheckFailed;
        public static event EventHandler<NetEventArgs> NetWorkCardChanged;
        public static event EventHandler<NetEventArgs> DanteParaCallback;
        public static event EventHandler<NetEventArgs> DevicePresetReloadCallback;
        public static event EventHandler<NetEventArgs> PresetNameCallback;
        /// <summary>
        /// These three events use CallbackEventArgs, which splits a reply into Category, Cmd and
        /// the raw MsgVec bytes instead of the generic obj and tag fields.
        /// </summary>
        public static event EventHandler<CallbackEventArgs> InputSourceCallback;
        public static event EventHandler<CallbackEventArgs> OutXOverCallback;
        public static event EventHandler<CallbackEventArgs> PoE60EQCallback;
        #endregion

        #region Dante控制器事件
        /// <summary>
        /// Raised from ProcDante when a Dante reply arrives. Some replies raise two events with the
        /// same args: DanteIPRes then DanteIPSetted, DanteRenameRes then DanteNameSetted, and
        /// DanteChNameSetted then DanteTxchannelChanged.
        /// </summary>
        public static event EventHandler<NetEventArgs> PoeReportted;
        public static event EventHandler<NetEventArgs> DanteInfoGetted;
        public static event EventHandler<NetEventArgs> DanteNetmodeSetted;
        public static event EventHandler<NetEventArgs> DanteIPSetted;
        public static event EventHandler<NetEventArgs> DanteIPRes;
        public static event EventHandler<NetEventArgs> DanteNameSetted;
        public static event EventHandler<NetEventArgs> DanteRenameRes;
        public static event EventHandler<NetEventArgs> DanteSRateRes;
        public static event EventHandler<NetEventArgs> DanteEncodingRes;
        public static event EventHandler<NetEventArgs> DanteLatencyRes;
        public static event EventHandler<NetEventArgs> DanteLockRes;
        public static event EventHandler<NetEventArgs> DanteChNameSetted;
        public static event EventHandler<NetEventArgs> DanteTxchannelChanged;
        public static event EventHandler<NetEventArgs> DanteRoutingSetted;
        public static event EventHandler<NetEventArgs> DanteFlowRes;
        public static event EventHandler<NetEventArgs> DanteLevelReported;
        public static event EventHandler<NetEventArgs> DanteVersionRes;
        public static event EventHandler<NetEventArgs> DanteOffline;
        public static event EventHandler<NetEventArgs> DanteRxchannelChanged;
        public static event EventHandler<NetEventArgs> DanteChannelInfoGetted;
        public static event EventHandler<NetEventArgs> DanteRouteInfoGetted;
        public static event EventHandler<NetEventArgs> DanteMulFlowInfoGetted;
        //界面之间
        public static event EventHandler<NetEventArgs> DanteRouteMouseMoved;
        /// <summary>
        /// These events are raised by the NotifyDante... methods below, not by ProcDante, so they
        /// carry UI state rather than device replies.
        /// </summary>
        public static event EventHandler<NetEventArgs> DanteExpanderButtonCheckChanged;
        public static event EventHandler<NetEventArgs> DanteExpanderAll;
        public static event EventHandler<NetEventArgs> CancelDanteRoute;
        #endregion

        #region 面板事件
        /// <summary>
        /// PannelIPSetted and MsgManager_ReUploadPannelInfo come from ProcPannel, while
        /// UploadPannelTimeout comes from RaiseUploadPannelTimeout.
        /// </summary>
        public static event EventHandler<NetEventArgs> PannelIPSetted;
        public static event EventHandler<NetEventArgs> MsgManager_ReUploadPannelInfo;
        public static event EventHandler<NetEventArgs> UploadPannelTimeout;
        #endregion

        #region 麦克风通知
        //保存预设成功
        public static void RaiseNMCSaveSetted(IPAddress ip)
        {
            // The sender is always null, so handlers must tell devices apart by the IP or tag
            // fields in the args.
            EventHelper.RaiseNetEvent(NMCSaveSetted, null, new NetEventArgs { IP = ip });
        }

        //切换模块页面 2分频 3EQ 4压缩 7反馈抑制
        public static void NotifyModuleChanged(int module)
        {
            // The int is cast to PreviewParamType without any range check, so an unknown value
            // still arrives as an enum value. For example, NotifyModuleChanged(3) puts
            // (PreviewParamType)3 in obj.
            EventHelper.RaiseNetEvent(ModuleChanged, null, new NetEventArgs { obj = (PreviewParamType)module });
        }

        public static void RaiseUpgradeTimeOut()
        {
            // The args are null here, so a handler must not read fields from e.
            EventHelper.RaiseNetEvent(UpgradeTimeOut, null, null);
        }

        //Dante设备列表变化，intPtr为nmc_devInfo，index为设备数
        public static void NotifyDeviceListChanged(IntPtr devInfo, int count)
        {
            // The pointer is passed through unchanged and the count goes in index, so a handler
            // reads index entries starting at intPtr.
            EventHelper.RaiseNetEvent(DeviceListChanged, null, new NMCEQEventArgs { intPtr = devInfo, index = count });
        }

        //升级发送出错
        public static void NotifyNMCUpgradeSendMsg(string msg)
        {
            EventHelper.RaiseNetEvent(NMCUpgradeSendMsg, null, new NetEventArgs { obj = msg });
        }

        //输入参数返回；录音增益(麦克风ADC增益)另行通知
        public static void NotifyInputSourceCallback(byte category, byte cmd, byte[] value)
        {
            // InputSourceCallback fires for every category. For RECORD_CONFIG_GAIN,
            // NMCMicAdcGainSetted fires as well, after it, with cmd in tag and the same byte array
            // instance in obj, so a change to the array in one handler is visible to the other.
            EventHelper.RaiseNetEvent(InputSourceCallback, null, new CallbackEventArgs { Category = category, Cmd = cmd, MsgVec = value });
            if ((ConfigEnum)category == ConfigEnum.RECORD_CONFIG_GAIN)
            {
                EventHelper.RaiseNetEvent(NMCMicAdcGainSetted, null, new NetEventArgs { tag = cmd, obj = value });
            }
        }

        public static void NotifyOutXOverCallback(byte category, byte cmd, byte[] value)
        {
            // This passes category, cmd and bytes through unchanged, and it does no filtering by
            // category.
            EventHelper.RaiseNetEvent(OutXOverCallback, null, new CallbackEventArgs { Category = category, Cmd = cmd, MsgVec = value });
        }

        public static void NotifyPoE60EqCallback(byte cmd, byte[] value)
        {
            // The category is fixed to EQ_CONFIG, so PoE60 EQ replies have the same
            // Category/Cmd/MsgVec shape as other callbacks and can be parsed the same way.
            EventHelper.RaiseNetEvent(PoE60EQCallback, null, new CallbackEventArgs { Category = (byte)ConfigEnum.EQ_CONFIG, Cmd = cmd, MsgVec = value });
        }

        //设备参数：Dante为指针(tag2设备名)，Digisyn为DataStructs_NMC.tag_setup(IP)
        public static void NotifyNMCDeviceSetted(string devName, IPAddress ip, object data, DeviceCoreType coreType)
        {
            // The mapping is IP, obj = data, tag = core type, tag2 = name. Handlers must check tag
            // before casting obj, because the type of obj depends on the core type.
            EventHelper.RaiseNetEvent(NMCDeviceSetted, null, new NetEventArgs { IP = ip, obj = data, tag = coreType, tag2 = devName });
        }

        //幻象电源：Dante为nmcPower指针和设备名，Digisyn为字节和IP
        public static void NotifyNMCPowerSetted(object data, object source, DeviceCoreType coreType)
        {
            // No IP field is set. The device is identified only through tag2, whose type changes
            // with coreType.
            EventHelper.RaiseNetEvent(NMCPowerSetted, null, new NetEventArgs { obj = data, tag = coreType, tag2 = source });
        }

        public static void NotifyNMCLevelSetted(object data, object source, DeviceCoreType coreType)
        {
            // This uses the same field layout as NotifyNMCPowerSetted: payload in obj, core type
            // in tag, and device identity in tag2.
            EventHelper.RaiseNetEvent(NMCLevelSetted, null, new NetEventArgs { obj = data, tag = coreType, tag2 = source });
        }

        //Dante升级包的应答，obj为已收到的包号
        public static void NotifyUpgradeDeviceSetted(int packIndex)
        {
            // The pack index is boxed into obj, so handlers unbox it as int.
            EventHelper.RaiseNetEvent(UpgradeDeviceSetted, null, new NetEventArgs { obj = packIndex });
        }

        //Digisyn升级应答 CC DD / EE FF
        public static void NotifyAes67UpgradeDeviceSetted(byte[] ack, IPAddress ip)
        {
            // The raw acknowledgement bytes go in obj unchanged, and the sending device's address
            // goes in IP.
            EventHelper.RaiseNetEvent(Aes67UpgradeDeviceSetted, null, new NetEventArgs { IP = ip, obj = ack });
        }

        public static void NotifyAes67DeviceSearch(IPAddress ip, string version, string alias, bool switchStatus, CommonOperate operate)
        {
            // Search results use their own args type with named properties rather than the generic
            // obj and tag slots.
            EventHelper.RaiseNetEvent(Aes67DeviceSearch, null, new AESDeviceListEventArgs { Ipaddress = ip, Version = version, Alias = alias, SwitchStatus = switchStatus, CommonOperate = operate });
        }

        public static void RaiseNMCDeviceCrcCheckFailed()
        {
            // This is raised with null args, like RaiseUpgradeTimeOut.
            EventHelper.RaiseNetEvent(NMCDeviceCrcCheckFailed, null, null);
        }

        //网卡变化，obj为true时由菜单发起
        public static void NotifyNetWorkCardChanged(bool fromMenu)
        {
            // The bool is boxed into obj. A handler unboxes it to tell a menu-driven change from
            // any other.
            EventHelper.RaiseNetEvent(NetWorkCardChanged, null, new NetEventArgs { obj = fromMenu });
        }

        //参数同步：Dante为short[]，Digisyn为带F4包头的byte[]
        public static void NotifyDanteParaCallback(object data, IPAddress ip, DeviceCoreType coreType)
        {
            // tag2 is left unset here, so a device is known only by IP and core type.
            EventHelper.RaiseNetEvent(DanteParaCallback, null, new NetEventArgs { IP = ip, obj = data, tag = coreType });
        }

        public static void NotifyPresetNameCallback(presetNames names, IPAddress ip, DeviceCoreType coreType)
        {
            // The presetNames value goes into obj as passed, keyed by IP and core type.
            EventHelper.RaiseNetEvent(PresetNameCallback, null, new NetEventArgs { IP = ip, obj = names, tag = coreType });
        }

        //设备重新上电后需重新加载参数
        public static void RaiseNMCDevicePresetReloadCallback(string devName, IPAddress ip, DeviceCoreType coreType)
        {
            // obj is left null. The event only identifies which device, by IP, name and core type,
            // must reload.
            EventHelper.RaiseNetEvent(DevicePresetReloadCallback, null, new NetEventArgs { IP = ip, tag = coreType, tag2 = devName });
        }
        #endregion

        #region Dante界面通知
        public static void NotifyMsg_DanteRouteMouseMoved(int[] pos, string[] devices, bool isHighlight)
        {
            // Positions go in tag, device names in tag2 and the highlight flag in obj. Handlers
            // must read each slot by this mapping, not by parameter order.
            EventHelper.RaiseNetEvent(DanteRouteMouseMoved, null, new NetEventArgs { tag = pos, tag2 = devices, obj = isHighlight });
        }

        public static void NotifyDanteExpanderButtonCheckChanged(string txName, string rxName, bool isExpanded)
        {
            // The transmitter name goes in tag, the receiver name in tag2, and the expanded state
            // is boxed into obj.
            EventHelper.RaiseNetEvent(DanteExpanderButtonCheckChanged, null, new NetEventArgs { tag = txName, tag2 = rxName, obj = isExpanded });
        }

        public static void NotifyDanteExpanderAll(bool isExpanded)
        {
            // Only the boxed expanded flag is sent, because it applies to every expander.
            EventHelper.RaiseNetEvent(DanteExpanderAll, null, new NetEventArgs { obj = isExpanded });
        }

        public static void NotifyCancelDanteRoute(string deviceName, int rxChannel, int txChannel)
        {
            // The device name goes in tag, the receive channel in tag2 and the transmit channel in
            // obj, each boxed int.
            EventHelper.RaiseNetEvent(CancelDanteRoute, null, new NetEventArgs { tag = deviceName, tag2 = rxChannel, obj = txChannel });
        }
        #endregion

        //上传面板配置超时
        public static void RaiseUploadPannelTimeout(string msg)
        {
            // The message text goes in obj, with no IP or tag set.
            EventHelper.RaiseNetEvent(UploadPannelTimeout, null, new NetEventArgs { obj = msg });
        }

        /// <summary>
        /// Dante子协议(MSG_DANTE_RES)的返回：按子类型转成对应的结构体，通知对应的事件
        /// </summary>
        private static void ProcDante(MsgData data, NetEventArgs arg)
        {
            // Subtypes not listed in this switch are ignored and raise nothing. The arg object
            // passed in is changed in place and reused for every event raised in a branch.
            switch ((DanteSubMsgType)data.subtype)
            {
                case DanteSubMsgType.POE_DEVICE_CONTROL_RES:
                    RaiseDante(PoeReportted, data, arg, typeof(poe_device_report));
                    break;
                case DanteSubMsgType.BKLN_DEVICES_GET_RES:
                    RaiseDante(DanteInfoGetted, data, arg, typeof(dante_network_devices_t));
                    break;
                case DanteSubMsgType.BKLN_SET_REDUNDANCY_RES:
                    // Only the redunancy field of the decoded struct is put in obj, not the whole
                    // struct, so handlers unbox that field's type.
                    arg.obj = ((dante_redunancy)DataPack.ToStruct(data.data, typeof(dante_redunancy))).redunancy;
                    EventHelper.RaiseNetEvent(DanteNetmodeSetted, null, arg);
                    break;
                case DanteSubMsgType.BKLN_SET_ADDRESS_RES:
                    // DanteIPSetted is raised after RaiseDante has filled arg.obj, so both events
                    // see the same decoded dante_ip.
                    RaiseDante(DanteIPRes, data, arg, typeof(dante_ip));
                    EventHelper.RaiseNetEvent(DanteIPSetted, null, arg);
                    break;
                case DanteSubMsgType.BKLN_SET_DEVICE_NAME_RES:
                    // obj holds just the device_named field. The rename and name-set events both
                    // fire with that same value.
                    arg.obj = ((dante_device_name)DataPack.ToStruct(data.data, typeof(dante_device_name))).device_named;
                    EventHelper.RaiseNetEvent(DanteRenameRes, null, arg);
                    EventHelper.RaiseNetEvent(DanteNameSetted, null, arg);
                    break;
                case DanteSubMsgType.BKLN_SET_SRATE_RES:
                    RaiseDante(DanteSRateRes, data, arg, typeof(dante_srate));
                    break;
                case DanteSubMsgType.BKLN_SET_ENCODING_RES:
                    RaiseDante(DanteEncodingRes, data, arg, typeof(dante_encoding));
                    break;
                case DanteSubMsgType.BKLN_SET_LATENCY_RES:
                    RaiseDante(DanteLatencyRes, data, arg, typeof(dante_latency));
                    break;
                case DanteSubMsgType.BKLN_SET_LOCK_RES:
                    RaiseDante(DanteLockRes, data, arg, typeof(dante_lock));
                    break;
                case DanteSubMsgType.BKLN_SET_CHANNEL_NAME_RES:
                    // DanteTxchannelChanged reuses arg after RaiseDante has set it, so it also
                    // carries the decoded dante_channel_name.
                    RaiseDante(DanteChNameSetted, data, arg, typeof(dante_channel_name));
                    EventHelper.RaiseNetEvent(DanteTxchannelChanged, null, arg);
                    break;
                case DanteSubMsgType.BKLN_SET_CHANNEL_SUB_RES:
                    RaiseDante(DanteRoutingSetted, data, arg, typeof(dante_subscript));
                    break;
                case DanteSubMsgType.BKLN_SET_MULTICAST_FLOW_RES:
                    RaiseDante(DanteFlowRes, data, arg, typeof(dante_flow));
                    break;
                case DanteSubMsgType.BKLN_LEVEL_REPORT:
                    RaiseDante(DanteLevelReported, data, arg, typeof(dante_level));
                    break;
                case DanteSubMsgType.BKLN_MANF_REPORT:
                    RaiseDante(DanteVersionRes, data, arg, typeof(dante_device_version));
                    break;
                case DanteSubMsgType.BKLN_DEVICE_OFFLINE:
                    RaiseDante(DanteOffline, data, arg, typeof(dante_offline));
                    break;
                case DanteSubMsgType.BKLN_RXCHANNEL_CHANGE_REPORT:
                    RaiseDante(DanteRxchannelChanged, data, arg, typeof(dante_rxchannel_change_t));
                    break;
                case DanteSubMsgType.BKLN_DEVICE_TXCHANNEL_NAME_RES:
                    RaiseDante(DanteChannelInfoGetted, data, arg, typeof(dante_device_txchannel_name_t));
                    break;
                case DanteSubMsgType.BKLN_DEVICE_RXSUB_RES:
                    RaiseDante(DanteRouteInfoGetted, data, arg, typeof(dante_device_rxsub_t));
                    break;
                case DanteSubMsgType.BKLN_DEVICE_TX_MULFLOW_RES:
                    RaiseDante(DanteMulFlowInfoGetted, data, arg, typeof(dante_device_mul_flow_t));
                    break;
            }
        }

        /// <summary>
        /// This is the common path for most Dante replies: decode, store in arg.obj, then raise.
        /// obj must be set before the raise, or handlers would see the previous contents of arg.
        /// </summary>
        private static void RaiseDante(EventHandler<NetEventArgs> handler, MsgData data, NetEventArgs arg, Type type)
        {
            // ToStruct returns object, so each handler casts obj back to the type passed in for
            // that subtype.
            arg.obj = DataPack.ToStruct(data.data, type);
            EventHelper.RaiseNetEvent(handler, null, arg);
        }

        /// <summary>
        /// 面板(MSG_NCP_PANNEL_RES)的返回，搜索之外的子类型。tag为面板原IP，tag2为新IP；
        /// 配置上传应答的obj为面板已收到的包号
        /// </summary>
        internal static void ProcPannel(MsgData data, NetEventArgs arg)
        {
            // Only the two subtypes below are handled. Any other panel subtype leaves arg
            // untouched and raises nothing.
            switch ((NCPSubMSgType)data.subtype)
            {
                case NCPSubMSgType.NCP_DEVICE_SET_IP_RES:
                    // The payload is decoded to tag_ip and its ipaddr is turned into an IPAddress
                    // for tag2. The address the reply came from, data.IP, goes in tag.
                    tag_ip ip = (tag_ip)DataPack.ToStruct(data.data, typeof(tag_ip));
                    arg.tag = data.IP;
                    arg.tag2 = new IPAddress(ip.ipaddr);
                    EventHelper.RaiseNetEvent(PannelIPSetted, null, arg);
                    break;
                case NCPSubMSgType.NCP_DEVICE_CONFIG_SET_RES:
                    // No payload is decoded for this subtype. Only data.packIndex is boxed into
                    // obj before the raise.
                    arg.obj = data.packIndex;
                    EventHelper.RaiseNetEvent(MsgManager_ReUploadPannelInfo, null, arg);
                    break;
            }
        }
    }
}
