/*
 * Turns raw device packets into application events and also serves as a shared event hub for UI
 * notifications. Bytes fed to AddDataToList1 are queued for a background worker, which posts each
 * packet to the Dispatcher given to Start, so Process parses and routes it on that Dispatcher's
 * thread. AddDataToList2 instead parses on the caller's thread and raises DevPulsed at once.
 * Process chooses an event by message type. For transfers that span many packets, it keeps one
 * MultiPackProcess per request type in a dictionary that collects the packets and reports progress
 * or completion. The Notify and Raise methods let UI code fire the same events directly, Start
 * must run before data arrives, and Stop ends the workers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using static DSP.Protocol.DataStructs;
using System.Windows.Threading;
using System.Net;
using System.Threading.Tasks;
using DSP.Common;
using DSP.Config;


namespace DSP.Protocol
{
    public partial class MsgManager
    {
        /// <summary>
        /// Set by Start. Both workers post every Process call here with BeginInvoke, so events
        /// raised from Process on that path run on this dispatcher's thread.
        /// </summary>
        public Dispatcher M_Dispatcher;
        /// <summary>
        /// The workers wait on this monitor object and the producers pulse it. The queue itself is
        /// locked separately, so waiting and enqueueing use different locks.
        /// </summary>
        private object _lockerMsgList = new object();
        /// <summary>
        /// Monitor object for the second worker, paired with _msgList2 in the same way.
        /// </summary>
        private object _lockerMsgList2 = new object();
        /// <summary>
        /// Raw packets waiting for NetDataProc. Every access locks the queue object itself.
        /// </summary>
        private Queue<NetData> _msgList = new Queue<NetData>();
        /// <summary>
        /// Queue scanned by the NetDataProc2 task under its own lock.
        /// </summary>
        private Queue<NetData> _msgList2 = new Queue<NetData>();
        /// <summary>
        /// Loop condition for the first worker, read on each pass. Stop sets it and then pulses so
        /// a sleeping worker wakes up and sees it.
        /// </summary>
        private bool _threadEnd;
        private bool _threadEnd2;
        /// <summary>
        /// Replaced on each call to Start. The background flag set there means the thread does not
        /// keep the process alive.
        /// </summary>
        private Thread _procThread;
        private Thread _procThread2;
        /// <summary>
        /// One MultiPackProcess per request type, created on the first response packet or by
        /// StartParamTimeoutTimer. It is reused so all packets of one transfer accumulate in the
        /// same object. Keys are request types such as MSG_GET_DEVPARAM, not the response types
        /// that arrive.
        /// </summary>
        private Dictionary<MsgType, MultiPackProcess> _dicMultiPack = new Dictionary<MsgType, MultiPackProcess>();
        private Dictionary<DanteSubMsgType, MultiPackProcess> _dicMultiPackSub = new Dictionary<DanteSubMsgType, MultiPackProcess>();
        /// <summary>
        /// StopMultiSubProcess looks processors up here by NCP sub-type.
        /// </summary>
        private Dictionary<NCPSubMSgType, MultiPackProcess> _dicMultiPaskSub_ncp = new Dictionary<NCPSubMSgType, MultiPackProcess>();

        /// <summary>
        /// Chooses which tag_setup layout Process uses to decode parameter and all-scene transfers.
        /// AEC, DDA and AI5 each get their own struct, and any other value uses the default
        /// tag_setup from DataStructs.
        /// </summary>
        public EnumDeviceType DeviceType;
        /// <summary>
        /// Passed as the demo address to every MultiPackProcess call in Process.
        /// StartParamTimeoutTimer takes its demo address as a parameter instead.
        /// </summary>
        public IPAddress DemoIP;

        #region 事件汇总
        /// <summary>
        /// Most raisers pass a null sender, but some put the payload there instead, such as a
        /// device IP, a channel index, a pasted object, a PreviewParam or a role sub-type. Handlers
        /// must check the sender as well as the args.
        /// </summary>
        public event EventHandler<NetEventArgs> DevicesGetted;
        public event EventHandler<NetEventArgs> ProcParamGetted;
        public event EventHandler<NetEventArgs> ProcParamSetted;
        public event EventHandler<NetEventArgs> ProcParamLoading;
        public event EventHandler<NetEventArgs> ProcParamExporting;
        public event EventHandler<NetEventArgs> LevelReported;
        public event EventHandler<NetEventArgs> DevPulsed;
        public event EventHandler<NetEventArgs> DspSourceInfoGetted;
        public event EventHandler<NetEventArgs> DisconnectSetted;
        public event EventHandler<NetEventArgs> DeviceInfoSetted;
        public event EventHandler<NetEventArgs> QuickIPSetted;
        public event EventHandler<NetEventArgs> UsericeInfoSetted;
        public event EventHandler<NetEventArgs> SenceReupload;
        public event EventHandler<NetEventArgs> GetAllSenceUpload;
        public event EventHandler<NetEventArgs> LeadingInSence;
        public event EventHandler<NetEventArgs> GetSenceTimeout;
        public event EventHandler<NetEventArgs> GetLocalDanteInfoTimeOut;
        public event EventHandler<NetEventArgs> GetRemoteDanteInfoTimeOut;
        public event EventHandler<NetEventArgs> NotifyGetSence;
        public event EventHandler<NetEventArgs> NotifyScene;
        public event EventHandler<NetEventArgs> SystemGainSetted;
        public event EventHandler<NetEventArgs> GpioGetted;
        public event EventHandler<NetEventArgs> GpioSetted;
        public event EventHandler<NetEventArgs> TopParamSetted;
        public event EventHandler<NetEventArgs> SenceNameChanged;
        public event EventHandler<NetEventArgs> SenceSaved;
        /// <summary>
        /// Raised through the generic overload, so handlers receive the caller's MessageEventArgs
        /// unchanged.
        /// </summary>
        public event EventHandler<MessageEventArgs> MsgNotifyed;
        //View
        public event EventHandler<NetEventArgs> InputViewDetailMouseHeeled;
        public event EventHandler<NetEventArgs> OutputViewDetailMouseHeeled;
        public event EventHandler<NetEventArgs> UploadTimeOut;
        public event EventHandler<NetEventArgs> IndexPageDspParamClicked;
        public event EventHandler<NetEventArgs> PlayItemDoubleClicked;
        public event EventHandler<NetEventArgs> SongPlaying;
        public event EventHandler<NetEventArgs> AddedSongItems;
        public event EventHandler<NetEventArgs> DeleteSongItemEvent;
        public event EventHandler<NetEventArgs> ClearSongItemsEvent;
        public event EventHandler<NetEventArgs> OpenSongListEvent;
        public event EventHandler<NetEventArgs> DeleteRecordItemEvent;
        public event EventHandler<NetEventArgs> PlayerSliderProgressChanged;
        public event EventHandler<NetEventArgs> GroupSetted;
        public event EventHandler<NetEventArgs> GroupSetRes;
        public event EventHandler<NetEventArgs> InputPageDataSetted;
        public event EventHandler<NetEventArgs> OutputPageDataSetted;
        public event EventHandler<NetEventArgs> AutoMixerPageDataSetted;
        public event EventHandler<NetEventArgs> MainMixerPageDataSetted;
        public event EventHandler<NetEventArgs> InputPageClicked;
        public event EventHandler<NetEventArgs> OutputPageClicked;
        public event EventHandler<NetEventArgs> UploadDevUpgradeFileTimeOut;
        public event EventHandler<NetEventArgs> ConfirmUpgradeEvent;
        public event EventHandler<NetEventArgs> DevUpgradeFileReupload;
        public event EventHandler<NetEventArgs> InputGainLimiterShow;
        public event EventHandler<NetEventArgs> OutputGainLimiterShow;
        /// <summary>
        /// These EventArgs events are raised with null args. Any value they carry, such as the
        /// channel index, travels in the sender.
        /// </summary>
        public event EventHandler<EventArgs> CurrentInputChanChanged;
        public event EventHandler<EventArgs> CurrentOutputChanChanged;
        public event EventHandler<EventArgs> CanceledSelectInputChanel;
        public event EventHandler<EventArgs> CanceledSelectOutputChanel;
        public event EventHandler<EventArgs> SelectedInputChanel;
        public event EventHandler<EventArgs> SelectedOutputChanel;
        public event EventHandler<EventArgs> InputChannelChecked;
        public event EventHandler<EventArgs> OutputChannelChecked;
        public event EventHandler<EventArgs> PreviewParamClicked;
        public event EventHandler<EventArgs> PreviewParamRightClicked;
        public event EventHandler<NetEventArgs> ModuleEditted;
        public event EventHandler<NetEventArgs> ModuleUnEditted;
        public event EventHandler<NetEventArgs> CurrentAutoMixerTypeChanged;
        public event EventHandler<NetEventArgs> CurrentANSTypeChanged;
        public event EventHandler<NetEventArgs> InputMoudlePasted;
        public event EventHandler<NetEventArgs> OutputMoudlePasted;
        public event EventHandler<NetEventArgs> ClearAllInputModule;
        public event EventHandler<NetEventArgs> ClearAllOutputModule;
        public event EventHandler<NetEventArgs> CPU1Changed;
        public event EventHandler<NetEventArgs> CPU2Changed;
        public event EventHandler<NetEventArgs> ParamUILoaed;
        public event EventHandler<NetEventArgs> VoiceTrackGetted;
        public event EventHandler<NetEventArgs> VoiceTrackGetting;
        public event EventHandler<NetEventArgs> VoiceTrackSetRES;
        public event EventHandler<NetEventArgs> AtsCmdSetting;
        public event EventHandler<ClearModuleEventArgs> ClearInputModule;
        public event EventHandler<ClearModuleEventArgs> ClearOutputModule;

        //登陆、设置权限
        public event EventHandler<NetEventArgs> DevLogined;
        public event EventHandler<NetEventArgs> VerDismatched;//设缺版本不匹配
        public event EventHandler<EventArgs> ModuleEditCancled;
        public event EventHandler<NetEventArgs> UsericesGetted;
        public event EventHandler<NetEventArgs> DevAdmined;
        public event EventHandler<NetEventArgs> MainMixered;
        public event EventHandler<NetEventArgs> Reversal;//角色反转
        //SystemLog
        public event EventHandler<NetEventArgs> GetLogInformation;
        public event EventHandler<NetEventArgs> GetLogDataFinished;
        public event EventHandler<NetEventArgs> GetLogDataLoading;
        //Dante
        public event EventHandler<NetEventArgs> GetDanteSetting;
        public event EventHandler<NetEventArgs> GetDanteSetRedundancy;
        public event EventHandler<NetEventArgs> GetDepLogLevel;
        //Theme
        public event EventHandler<NetEventArgs> ThemeChanged;
        //主动更新
        public event EventHandler<NetEventArgs> DanteInfoChanges;
        public event EventHandler<NetEventArgs> InputDanteChannelChanges;
        public event EventHandler<NetEventArgs> OutputDanteChannelChanges;

        #endregion

        //发送主题改变
        public void RaiseThemeChanged()
        {
            // Both sender and args are null, so handlers only learn that the theme changed, not
            // what it changed to.
            EventHelper.RaiseNetEvent(ThemeChanged, null, null);
        }

        private MsgManager instance;

        /// <summary>
        /// Creates a MsgManager on the first read and keeps it in the instance field, so later
        /// reads of this object return the same one.
        /// </summary>
        public MsgManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MsgManager();
                }
                return instance;
            }
        }

        //发送DANTE信息通道改变
        public void NotifyDanteChannelChanges(int index)
        {
            // The channel index travels in args.tag, and the sender stays null.
            EventHelper.RaiseNetEvent(InputDanteChannelChanges, null, new NetEventArgs{tag = index});
        }

        //发送OUTPUT的DANTE信息通道改变
        public void NotifyOutputDanteChannelChanges(int index)
        {
            EventHelper.RaiseNetEvent(OutputDanteChannelChanges, null, new NetEventArgs { tag = index });
        }

        //DANTE信息改变，到达动态刷新的目的
        public void NotifyDanteInfoChanges()
        {
            // Carries no data. Subscribers must re-read the Dante state themselves.
            EventHelper.RaiseNetEvent(DanteInfoChanges, null, null);
        }

        //自动混音完成，发送变灰command
        public void MsgNotifyMainMixered()
        {
            NetEventArgs args = new NetEventArgs();
            // Sends an empty NetEventArgs, so handlers cannot tell this call from the
            // MSG_MIXER_QUICK_SET_RES case in Process, which raises the same event with the parsed
            // message.
            EventHelper.RaiseNetEvent(MainMixered, null, args);
        }

        //通知：版本不匹配
        public void NotifyVerDismatch(IPAddress devIp)
        {
            // The device address is passed as the sender with null args, so handlers read the IP
            // from sender.
            EventHelper.RaiseNetEvent(VerDismatched, devIp, null);
        }

        //通知参数修改成功
        public void NotifyParamSetted()
        {
            NetEventArgs args = new NetEventArgs();
            // Sends an empty NetEventArgs rather than null, so handlers can read its fields
            // without a null check on args.
            EventHelper.RaiseNetEvent(TopParamSetted, null, args);
        }

        //Msg
        public void MsgNotify(MessageEventArgs args)
        {
            EventHelper.RaiseNetEvent<MessageEventArgs>(MsgNotifyed, null, args);
        }

        //Module修改事件
        public void MsgNotifyModuleEditted()
        {
            // Invoked directly with a null sender and null args. With no subscribers, nothing
            // happens.
            if (ModuleEditted != null)
            {
                ModuleEditted(null, null);
            }
        }

        //Module取消修改事件
        public void MsgNotifyModuleUnEditted()
        {
            if (ModuleUnEditted != null)
            {
                ModuleUnEditted(null, null);
            }
        }

        //登陆事件
        public void NotifyLogined(IPAddress ip)
        {
            // Only the IP is filled in. This raises the same DevLogined event that Process raises
            // when a login response reports success.
            NetEventArgs args = new NetEventArgs();
            args.IP = ip;
            EventHelper.RaiseNetEvent(DevLogined, null, args);
        }

        #region Public Methods

        //获取场景Time out
        public void RaiseGetSenceTimeOut()
        {
            // Raised with null sender and args. Handlers only learn that the scene request timed
            // out.
            EventHelper.RaiseNetEvent(GetSenceTimeout, null, null);
        }

        public void RaiseGetLocalDanteInfoTimeOut()
        {
            EventHelper.RaiseNetEvent(GetLocalDanteInfoTimeOut, null, null);
        }

        public void RaiseUploadTimeOut()
        {
            EventHelper.RaiseNetEvent(UploadTimeOut, null, null);
        }

        //GetRemoteDanteInfoTimeOut
        public void RaiseGetRemoteDanteInfoTimeOut()
        {
            EventHelper.RaiseNetEvent(GetRemoteDanteInfoTimeOut, null, null);
        }

        //发送场景Name改变
        public void NotifySenceNameChanged()
        {
            EventHelper.RaiseNetEvent(SenceNameChanged, null, null);
        }

        //设置默认View界面为Detail界面
        public void RaiseInputDetailViewMouseHeeled()
        {
            // No data is sent. Each subscriber decides how to switch its view to the detail
            // layout.
            EventHelper.RaiseNetEvent(InputViewDetailMouseHeeled, null, null);
        }

        //设置默认View界面为Detail界面
        public void RaiseOutputDetailViewMouseHeeled()
        {
            EventHelper.RaiseNetEvent(OutputViewDetailMouseHeeled, null, null);
        }



        //设备固件文件上传时间到
        public void RaiseUploadDevUpgradeFileTimeOut()
        {
            // Carries no packet index. Handlers must keep their own upload position.
            EventHelper.RaiseNetEvent(UploadDevUpgradeFileTimeOut, null, null);
        }

        //播放器滑块进度改变
        public void RaisePlayerProgressChanged(double value)
        {
            NetEventArgs args = new NetEventArgs();
            // The slider value is boxed into args.obj as a double, so handlers must unbox it as a
            // double.
            args.obj = value;
            EventHelper.RaiseNetEvent(PlayerSliderProgressChanged, null, args);
        }

        //Input chanel改变
        public void NotifyCurrentInputChanChanged(int chanIndex)
        {
            // The channel index goes in the sender and the args are null.
            EventHelper.RaiseNetEvent<EventArgs>(CurrentInputChanChanged, chanIndex, null);
        }

        //Output chanel改变
        public void NotifyCurrentOutputChanChanged(int chanIndex)
        {
            EventHelper.RaiseNetEvent<EventArgs>(CurrentOutputChanChanged, chanIndex, null);
        }

        //发送AutoMixer类型改变
        public void NotifyCurrentAutoMixerTypeChanged(object procType)
        {
            // The type value is passed as the sender, boxed as an object, with null args.
            EventHelper.RaiseNetEvent(CurrentAutoMixerTypeChanged, procType, null);
        }

        //发送ANS类型改变
        public void NotifyCurrentANSTypeChanged(object procType)
        {
            EventHelper.RaiseNetEvent(CurrentANSTypeChanged, procType, null);
        }

        //发送InputModule粘贴消息
        public void NotifyInputModulePasted(object obj)
        {
            // The pasted module object is the sender. The args stay null.
            EventHelper.RaiseNetEvent(InputMoudlePasted, obj, null);
        }

        //发送OutputModule粘贴消息
        public void NotifyOutputModulePasted(object obj)
        {
            EventHelper.RaiseNetEvent(OutputMoudlePasted, obj, null);
        }

        //发送确认升级请求
        public void RaiseConfirmUpgradeEvent(string msg)
        {
            NetEventArgs args = new NetEventArgs();
            // The message text is placed in args.obj for the handler to show.
            args.obj = msg;
            EventHelper.RaiseNetEvent(ConfirmUpgradeEvent, null, args);
        }

        //取消选择位于InputPage顶部的Channel
        public void CancelSelectInputChanel()
        {
            // These select and cancel notifiers carry no channel. Handlers act on whatever channel
            // the page currently holds.
            EventHelper.RaiseNetEvent<EventArgs>(CanceledSelectInputChanel, null, null);
        }

        //取消选择位于OutputPage顶部的Channel
        public void CancelSelectOutputChannel()
        {
            EventHelper.RaiseNetEvent<EventArgs>(CanceledSelectOutputChanel, null, null);
        }

        //选中位于InputPage顶部的Channel
        public void SelectInputChannel()
        {
            EventHelper.RaiseNetEvent<EventArgs>(SelectedInputChanel, null, null);
        }

        //选中OutputPage顶部的Channel
        public void SelectOutputChannel()
        {
            EventHelper.RaiseNetEvent<EventArgs>(SelectedOutputChanel, null, null);
        }

        //通知是否选择了InputChannel
        public void NotifyInputChannelChecked()
        {
            EventHelper.RaiseNetEvent<EventArgs>(InputChannelChecked, null, null);
        }

        public void NotifyClearAllInputModule()
        {
            // Clears every input channel's modules. NotifyClearInputModule below targets one
            // channel through ClearModuleEventArgs.
            EventHelper.RaiseNetEvent(ClearAllInputModule, null, null);
        }

        //清除某输入通道的模块
        public void NotifyClearInputModule(ClearModuleEventArgs args)
        {
            // Forwards the caller's ClearModuleEventArgs unchanged, with a null sender.
            EventHelper.RaiseNetEvent(ClearInputModule, null, args);
        }

        //清除某输出通道的模块
        public void NotifyClearOutputModule(ClearModuleEventArgs args)
        {
            EventHelper.RaiseNetEvent(ClearOutputModule, null, args);
        }

        public void NotifyModuleEditCancled()
        {
            EventHelper.RaiseNetEvent<EventArgs>(ModuleEditCancled, null, null);
        }

        //解析预用及参数完成，目的是为了检测预用及参数界面是否退出
        public void NotifyParamUILoaded()
        {
            // Carries no data. Subscribers use it only as a signal that the parameter UI has
            // finished loading.
            EventHelper.RaiseNetEvent(ParamUILoaed, null, null);
        }

        //发送清除OutputModule命令
        public void NotifyClearAllOutputModule()
        {
            EventHelper.RaiseNetEvent(ClearAllOutputModule, null, null);
        }

        public void NotifyCPU1Changed()
        {
            // CPU1Changed and CPU2Changed carry no data. Subscribers must read the new state
            // elsewhere.
            EventHelper.RaiseNetEvent(CPU1Changed, null, null);
        }

        public void NotifyCPU2Changed()
        {
            EventHelper.RaiseNetEvent(CPU2Changed, null, null);
        }

        //通知是否选择了Output Channel
        public void NotifyOutputChannelChecked()
        {
            EventHelper.RaiseNetEvent<EventArgs>(OutputChannelChecked, null, null);
        }

        //Input主界面，左侧页面点击，改变了主界面
        public void NotifyInputPageClicked(int index)
        {
            // The args object is built only when someone subscribes. The page index is boxed into
            // args.obj.
            if (InputPageClicked != null)
            {
                NetEventArgs args = new NetEventArgs();
                args.obj = index;
                InputPageClicked(null, args);
            }
        }

        //Output主界面，左侧页面点击，改变了主界面
        public void NotifyOutputPageClicked(int index)
        {
            if (OutputPageClicked != null)
            {
                NetEventArgs args = new NetEventArgs();
                args.obj = index;
                OutputPageClicked(null, args);
            }
        }

        //清除播放列表
        public void NotifyMsg_ClearSongItems(NetEventArgs args)
        {
            // The song-list notifiers pass the caller's args straight through, with a null sender.
            if (ClearSongItemsEvent != null)
            {
                ClearSongItemsEvent(null, args);
            }
        }

        //打开列表
        public void NotifyMsg_OpenSongList(NetEventArgs args)
        {
            if (OpenSongListEvent != null)
            {
                OpenSongListEvent(null, args);
            }

        }

        //播放列表双击曲目项
        public void NotifyMsg_SongItemDouleClicked(NetEventArgs args)
        {
            if (PlayItemDoubleClicked != null)
            {
                PlayItemDoubleClicked(null, args);
            }
        }

        //正在播放音乐时间
        public void NotifyMsg_SongPlaying(NetEventArgs args)
        {
            if (SongPlaying != null)
            {
                SongPlaying(null, args);
            }
        }

        //添加播放列表项
        public void NotifyMsg_AddedSongItems(NetEventArgs args)
        {
            if (AddedSongItems != null)
            {
                AddedSongItems(null, args);
            }
        }

        //删除播放列表项
        public void NotifyMsg_DeleteSongItem(NetEventArgs args)
        {
            if (DeleteSongItemEvent != null)
            {
                DeleteSongItemEvent(null, args);
            }
        }

        //删除录音文件
        public void NotifyMsg_RemovedRecordFile(NetEventArgs args)
        {
            if (DeleteRecordItemEvent != null)
            {
                DeleteRecordItemEvent(null, args);
            }
        }


        //GroupSet
        public void NotifyMsg_GroupSetted()
        {
            // Raised with null sender and args. The result of a group set arrives separately
            // through GroupSetRes in Process.
            if (GroupSetted != null)
            {
                GroupSetted(null, null);
            }
        }


        //Input主界面数据读写完成
        public void Notify_InputPageDataSetted()
        {
            // These page-data notifiers raise with null sender and null args. They signal only
            // that the read or write finished.
            if (InputPageDataSetted != null)
            {
                InputPageDataSetted(null, null);
            }
        }


        //Output主界面数据读写完成
        public void Notify_OutputPageDataSetted()
        {
            if (OutputPageDataSetted != null)
            {
                OutputPageDataSetted(null, null);
            }
        }


        //AutoMixer主界面数据读写完成
        public void Notify_AutoMixerPageDataSetted()
        {
            if (AutoMixerPageDataSetted != null)
            {
                AutoMixerPageDataSetted(null, null);
            }
        }


        //MainMixer主界面数据读写完成
        public void Notify_MainMixerPageDataSetted()
        {
            if (MainMixerPageDataSetted != null)
            {
                MainMixerPageDataSetted(null, null);
            }
        }


        /// <summary>
        /// The PreviewParam itself is the sender, and the args are null.
        /// </summary>
        public void PreviewParamOnClick(PreviewParam param)
        {
            EventHelper.RaiseNetEvent<EventArgs>(PreviewParamClicked, param, null);
        }

        public void PreviewParamOnRightClick(PreviewParam param)
        {
            EventHelper.RaiseNetEvent<EventArgs>(PreviewParamRightClicked, param, null);
        }

        public void NotifyMsg_InputGainLimiterShow(int index)
        {
            if (InputGainLimiterShow != null)
            {
                // Unlike the page-click notifiers, the index goes in args.tag rather than
                // args.obj.
                NetEventArgs args = new NetEventArgs();
                args.tag = index;
                InputGainLimiterShow(null, args);
            }
        }

        public void NotifyMsg_OutputGainLimiterShow(int index)
        {
            if (OutputGainLimiterShow != null)
            {
                NetEventArgs args = new NetEventArgs();
                args.tag = index;
                OutputGainLimiterShow(null, args);
            }
        }

        public void IndexPageDspParamClick(int chanIndex, EnumDspType dspType)
        {
            // The channel index goes in tag and the DSP type in tag2, with a null sender.
            var args = new NetEventArgs();
            args.tag = chanIndex;
            args.tag2 = dspType;
            EventHelper.RaiseNetEvent(IndexPageDspParamClicked, null, args);
        }
        #endregion

        #region Main

        /// <summary>
        /// Decodes one packet and raises the event for its message type. Packets whose parsed
        /// header says they are not feedback to this machine are dropped first. Every exception,
        /// whether from parsing, a cast or a subscriber, is caught and discarded. A bad packet or a
        /// throwing handler therefore ends only that packet's handling, and no event reports the
        /// failure.
        /// </summary>
        public void Process(NetData netData)
        {
            try
            {
                var data = new MsgData();
                // FromBytes fills the header fields and the payload from the raw buffer. A
                // malformed buffer lands in the catch at the end.
                data.FromBytes(netData.Data);
                //只处理此机器发送出去的消息
                if (!data.isFeedbackToSelf) return;

                // The endpoint's address is written over data.IP before the args are built. Tag is
                // copied so handlers can tell packet sources apart.
                data.IP = netData.IP.Address;
                var arg = new NetEventArgs(data);
                arg.tag = netData.Tag;

                switch (data.messageType)
                {
                    case MsgType.MSG_GET_DEVINFO_RES:
                        // The payload is decoded into a devInfo struct and boxed into args.obj.
                        arg.obj = DataPack.ToStruct(data.data, typeof(devInfo));
                         object dest1 = null;
                        // A reply from the loopback address uses the packet's Tag as the sender so
                        // handlers can tell it from network devices. For any other address the
                        // sender is null. MSG_DEV_GET_USER_RES follows the same rule.
                        if (netData.IP.Address.Equals(IPAddress.Parse("127.0.0.1")))
                        {
                            dest1 = netData.Tag;
                        }
                        EventHelper.RaiseNetEvent(DevicesGetted, dest1, arg);
                        break;

                    case MsgType.MSG_MIXER_QUICK_SET_RES:
                        EventHelper.RaiseNetEvent(MainMixered, null, arg);
                        break;

                    case MsgType.MSG_SET_DEVINFO:
                        break;

                    case MsgType.MSG_SET_DEVINFO_RES:
                    // Both responses share DeviceInfoSetted and pass the raw payload, so handlers
                    // cannot tell the two message types apart from obj alone.
                    case MsgType.MSG_ALL_DEV__CONFIG_RES:
                        arg.obj = data.data;
                        EventHelper.RaiseNetEvent(DeviceInfoSetted, null, arg);
                        break;

                    case MsgType.MSG_QUICK_SET_IP_RES:
                        arg.obj = DataPack.ToStruct(data.data, typeof(tag_ip));
                        EventHelper.RaiseNetEvent(QuickIPSetted, null, arg);
                        break;

                    case MsgType.MSG_DISCONNECT:
                        EventHelper.RaiseNetEvent(DisconnectSetted, null, arg);
                        break;

                    case MsgType.MSG_GET_DEVPARAM_RES:
                        {
                            // Keyed by the request type. The first response creates the processor
                            // and later packets of the transfer reuse it, so their data
                            // accumulates in one place.
                            if (!_dicMultiPack.ContainsKey(MsgType.MSG_GET_DEVPARAM))
                            {
                                var multiProcess = new MultiPackProcess();
                                multiProcess.msgType = MsgType.MSG_GET_DEVPARAM;
                                _dicMultiPack.Add(MsgType.MSG_GET_DEVPARAM, multiProcess);
                            }
                            // Called on every packet of the transfer, before the packet is merged.
                            _dicMultiPack[MsgType.MSG_GET_DEVPARAM].StartTimeOutCheckThread();
                            var ss = typeof(tag_setup);
                            // Other device types have no case here and keep the default tag_setup
                            // chosen just above.
                            switch (DeviceType)
                            {
                                case EnumDeviceType.AEC:
                                    ss = typeof(DataStructs_4aec.tag_setup);
                                    break;
                                case EnumDeviceType.DDA:
                                    ss = typeof(DataStructs_44DA.tag_setup);
                                    break;
                                case EnumDeviceType.AI5:
                                    ss = typeof(DataStructs_64D.tag_setup);
                                    break;
                            }
                            // ProcParamDownProc merges this packet and returns a state together
                            // with a NetEventArgs in resultObj, which the casts below rely on.
                            var result = _dicMultiPack[MsgType.MSG_GET_DEVPARAM].ProcParamDownProc(DemoIP, data, netData.Tag.ToString(), ss);

                            //导入成功
                            switch (result.pType)
                            {
                                // FINISHED raises ProcParamGetted once the whole parameter set has
                                // arrived, and PROCESSING reports progress through
                                // ProcParamLoading. Any other state raises nothing.
                                case ProcessType.FINISHED:
                                    EventHelper.RaiseNetEvent(ProcParamGetted, null, (NetEventArgs)(result.resultObj));
                                    break;

                                case ProcessType.PROCESSING:
                                    EventHelper.RaiseNetEvent(ProcParamLoading, null, (NetEventArgs)(result.resultObj));
                                    break;
                            }
                        }
                        break;

                    case MsgType.MSG_SAVESENCE_RES:
                        EventHelper.RaiseNetEvent(SenceSaved, null, arg);
                        break;

                    case MsgType.MSG_LOADSENCE_RES:
                        // Only the first payload byte is passed on. An empty or null payload
                        // throws here, and the catch at the end swallows it, so no event is
                        // raised.
                        arg.obj = data.data[0];
                        EventHelper.RaiseNetEvent(NotifyGetSence, null, arg);
                        break;

                    case MsgType.MSG_SET_DEVPARAM:
                        arg.obj = data.data;
                        EventHelper.RaiseNetEvent(ProcParamSetted, null, arg);
                        break;

                    case MsgType.MSG_START_LEVEL:
                        // The packet's Tag is handed over as well, but ProcLevel builds its own
                        // args without it.
                        ProcLevel(data,netData.Tag);
                        break;

                    case MsgType.MSG_DSP_USAGE_RES:
                        arg.obj = data.data;
                        EventHelper.RaiseNetEvent(DspSourceInfoGetted, null, arg);
                        break;

                    case MsgType.MSG_PULS:
                        EventHelper.RaiseNetEvent(DevPulsed, null, arg);
                        break;

                    case MsgType.MSG_UPLOADSENCE:
                        {
                            arg.obj = data.packIndex;
                        }
                        break;

                    case MsgType.MSG_UPLOADSENCE_RES:
                        // 摄像跟踪(ATS)配置也用上传报文，子类型为UPLOAD_ATS；tag为包号，tag2为总包数
                        if (data.subtype == (byte)upload_t.UPLOAD_ATS)
                        {
                            // The break inside this block leaves the switch, so ATS packets never
                            // reach the reupload logic below.
                            arg.tag = data.packIndex;
                            arg.tag2 = data.totalNum;
                            arg.obj = data.data;
                            EventHelper.RaiseNetEvent(AtsCmdSetting, null, arg);
                            break;
                        }
                        // Example: with totalNum 5, packets 0 to 3 raise SenceReupload with their
                        // index, and packet 4, the last one, raises LeadingInSence with the
                        // device's result code.
                        if (data.packIndex < data.totalNum - 1)
                        {
                            //重上传

                            arg.obj = data.packIndex;
                            EventHelper.RaiseNetEvent(SenceReupload, null, arg);
                        }
                        else
                        {
                            //处理结果
                            arg.obj = data.result;
                            EventHelper.RaiseNetEvent(LeadingInSence, null, arg);
                        }
                        break;

                    case MsgType.MSG_ALL_SCENE_LOAD_RES:
                        // As with the parameter download, the processor is keyed by the request
                        // type and created on the first response.
                        if (!_dicMultiPack.ContainsKey(MsgType.MSG_ALL_SCENE_LOAD_REQ))
                        {
                            var multiProcess = new MultiPackProcess();
                            multiProcess.msgType = MsgType.MSG_ALL_SCENE_LOAD_REQ;
                            _dicMultiPack.Add(MsgType.MSG_ALL_SCENE_LOAD_REQ, multiProcess);
                        }
                        // Called again on every packet before the packet is merged.
                        _dicMultiPack[MsgType.MSG_ALL_SCENE_LOAD_REQ].StartTimeOutCheckThread();
                        var st = typeof(tag_setup);
                        switch (DeviceType)
                        {
                            case EnumDeviceType.AEC:
                                st = typeof(DataStructs_4aec.tag_setup);
                                break;
                            case EnumDeviceType.DDA:
                                st = typeof(DataStructs_44DA.tag_setup);
                                break;
                            case EnumDeviceType.AI5:
                                st = typeof(DataStructs_64D.tag_setup);
                                break;
                        }
                        // This must come before ProcParamAllDownProc, which receives the data with
                        // reverse already set from result.
                        data.reverse = (byte)data.result;//传入角色先移到此
                        var result2 = _dicMultiPack[MsgType.MSG_ALL_SCENE_LOAD_REQ].ProcParamAllDownProc(DemoIP, data, netData.Tag.ToString(), st);
                        //导入成功
                        switch (result2.pType)
                        {
                            // FINISHED raises GetAllSenceUpload with the collected scenes, and
                            // PROCESSING reports progress through ProcParamExporting.
                            case ProcessType.FINISHED:
                                EventHelper.RaiseNetEvent(GetAllSenceUpload, null, (NetEventArgs)(result2.resultObj));
                                break;

                            case ProcessType.PROCESSING:
                                EventHelper.RaiseNetEvent(ProcParamExporting, null, (NetEventArgs)(result2.resultObj));
                                break;
                        }
                        break;

                    case MsgType.MSG_DANTE_RES:
                        ProcDante(data, arg);
                        break;

                    case MsgType.MSG_DEV_SET_GROUP_RES:
                        arg.obj = data.data;
                        EventHelper.RaiseNetEvent(GroupSetRes, null, arg);
                        break;

                    case MsgType.MSG_DEV_UPGRATE_RES:
                        // Only the packet index is forwarded, in args.obj.
                        arg.obj = data.packIndex;
                        EventHelper.RaiseNetEvent(DevUpgradeFileReupload, null, arg);
                        break;

                    case MsgType.MSG_GET_GPIO_RES:
                        arg.obj = DataPack.ToStruct(data.data, typeof(tag_gpio));
                        EventHelper.RaiseNetEvent(GpioGetted, null, arg);
                        break;

                    case MsgType.MSG_SET_GPIO_RES:
                        arg.obj = data.data;
                        EventHelper.RaiseNetEvent(GpioSetted, null, arg);
                        break;
                    case MsgType.MSG_DANTESETTING_REQ:
                        // Each Dante and log-level reply decodes its own struct and passes the
                        // sub-type in args.tag.
                        arg.obj = DataPack.ToStruct(data.data, typeof(danteSetting));
                        arg.tag = data.subtype;
                        EventHelper.RaiseNetEvent(GetDanteSetting, null, arg);
                        break;

                    case MsgType.MSG_DANTESETREDUNDANCY_REQ:
                        arg.obj = DataPack.ToStruct(data.data, typeof(danteSetRedundancy));
                        arg.tag = data.subtype;
                        EventHelper.RaiseNetEvent(GetDanteSetRedundancy, null, arg);
                        break;

                    case MsgType.MSG_DEP_LOG_LEVEL_REQ:
                        arg.obj = DataPack.ToStruct(data.data, typeof(dep_log_msg_data));
                        arg.tag = data.subtype;
                        EventHelper.RaiseNetEvent(GetDepLogLevel, null, arg);
                        break;

                    case MsgType.MSG_LOG_REQ:
                        // Only sub-types 0 and 2 are handled. Any other sub-type is ignored
                        // without an event.
                        switch (data.subtype)
                        {
                            case 0: //发送Log信息
                                arg.IP = data.IP;
                                // The struct is cast to tag_logfileinfo and then boxed again into
                                // obj. The cast throws if ToStruct returns another type, which the
                                // outer catch swallows.
                                arg.obj = (tag_logfileinfo)DataPack.ToStruct(data.data, typeof(tag_logfileinfo));
                                EventHelper.RaiseNetEvent(GetLogInformation, null, arg);
                                break;

                            case 2: //要去Log下载
                                // The processor stores subMsgType 2 only when it is first created.
                                if (!_dicMultiPack.ContainsKey(MsgType.MSG_LOG_REQ))
                                {
                                    var multiProcess = new MultiPackProcess();
                                    multiProcess.msgType = MsgType.MSG_LOG_REQ;
                                    multiProcess.subMsgType = 2;
                                    _dicMultiPack.Add(MsgType.MSG_LOG_REQ, multiProcess);
                                }
                                _dicMultiPack[MsgType.MSG_LOG_REQ].StartTimeOutCheckThread();
                                // typeof(string) is passed as the target type here, not a struct
                                // layout as in the parameter transfers.
                                var result = _dicMultiPack[MsgType.MSG_LOG_REQ].ProcParamDownProc(DemoIP, data, netData.Tag.ToString(), typeof(string));
                                //下载成功
                                switch (result.pType)
                                {
                                    case ProcessType.FINISHED:
                                        EventHelper.RaiseNetEvent(GetLogDataFinished, null, (NetEventArgs)(result.resultObj));
                                        break;

                                    case ProcessType.PROCESSING:
                                        EventHelper.RaiseNetEvent(GetLogDataLoading, null, (NetEventArgs)(result.resultObj));
                                        break;
                                }
                                break;
                        }
                        break;

                    case MsgType.MSG_GET_CAM_CONFIG_RES:
                        // The timeout check starts only when this processor is created, not on
                        // every packet as in the other transfers.
                        if (!_dicMultiPack.ContainsKey(MsgType.MSG_GET_CAM_CONFIG_REQ))
                        {
                            var multiProcess = new MultiPackProcess { msgType = MsgType.MSG_GET_CAM_CONFIG_REQ };
                            _dicMultiPack.Add(MsgType.MSG_GET_CAM_CONFIG_REQ, multiProcess);
                            _dicMultiPack[MsgType.MSG_GET_CAM_CONFIG_REQ].StartTimeOutCheckThread();
                        }

                        var result3 = _dicMultiPack[MsgType.MSG_GET_CAM_CONFIG_REQ].
                                   ProcParamDownProc(DemoIP, data, netData.Tag.ToString(),
                                   typeof(DataStructs_VoiceTrack.tag_camtrack));
                        //下载成功
                        switch (result3.pType)
                        {
                            case ProcessType.FINISHED:
                                EventHelper.RaiseNetEvent(VoiceTrackGetted, null, (NetEventArgs)(result3.resultObj));
                                break;

                            case ProcessType.PROCESSING:
                                EventHelper.RaiseNetEvent(VoiceTrackGetting, null, (NetEventArgs)(result3.resultObj));
                                break;
                        }
                        break;

                    case MsgType.MSG_CTR_CAM_RES:
                        break;

                    case MsgType.MSG_SAVE_CAM_CONFIG_RES:
                        arg.obj = data.packIndex;
                        EventHelper.RaiseNetEvent(VoiceTrackSetRES, null, arg);
                        break;

                    case MsgType.MSG_LOGIN_RES:
                        // Success is read straight from byte 6 of the raw buffer, not from parsed
                        // fields. Only zero raises DevLogined, and any other value raises nothing.
                        if (netData.Data[6] == 0)
                        {
                            EventHelper.RaiseNetEvent(DevLogined, null, arg);
                        }
                        break;

                    case MsgType.MSG_DEV_LOCK_RES:
                        break;

                    case MsgType.MSG_DEV_GET_USER_RES:
                        arg.obj = DataPack.ToStruct(data.data, typeof(tag_role_group));
                        object dest = null;
                        if (netData.IP.Address.Equals(IPAddress.Parse("127.0.0.1")))
                        {
                            dest = netData.Tag;
                        }
                        EventHelper.RaiseNetEvent(UsericesGetted, dest, arg);
                        break;

                    case MsgType.MSG_USER_CONFIG_RES:
                        // Same raw-buffer test as the login case. Only zero at byte 6 raises
                        // DevAdmined.
                        if (netData.Data[6] == 0)
                        {
                            EventHelper.RaiseNetEvent(DevAdmined, null, arg);
                        }
                        break;

                    case MsgType.MSG_ROLE_REVERSAL_RES:
                         // Only ROLE_REFRESH_PARAM_RES raises Reversal, with the sub-type boxed as
                         // the sender. All other sub-types are ignored.
                         var subtype = (SubType)data.subtype; //取得subtype
                        switch (subtype)
                        {
                            case SubType.ROLE_REFRESH_PARAM_RES:
                                EventHelper.RaiseNetEvent(Reversal, (SubType)data.subtype, arg);
                                break;

                            default:
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
            }
        }

        #endregion Main

        #region 第三方停止传输

        /// <summary>
        /// Stops the processor registered under msgType. A type with no processor yet is a no-op.
        /// Callers must pass request types, as those are the keys Process uses.
        /// </summary>
        public void StopMultiPackProcess(MsgType msgType)
        {
            if (_dicMultiPack.ContainsKey(msgType))
            {
                _dicMultiPack[msgType].Stop();
            }
        }

        /// <summary>
        /// Only MSG_NCP_PANNEL_REQ does anything. subMsgType is cast to NCPSubMSgType and that
        /// processor is stopped if present. MSG_DANTE_REQ and every other type return without
        /// effect.
        /// </summary>
        public void StopMultiSubProcess(MsgType msgType, int subMsgType)
        {
            switch (msgType)
            {
                case MsgType.MSG_NCP_PANNEL_REQ:
                    if (_dicMultiPaskSub_ncp.ContainsKey((NCPSubMSgType)subMsgType))
                    {
                        _dicMultiPaskSub_ncp[(NCPSubMSgType)subMsgType].Stop();
                    }
                    break;

                case MsgType.MSG_DANTE_REQ:
                    break;
            }
        }

        #endregion 第三方停止传输

        /// <summary>
        /// Forwards a level packet as LevelReported with a null sender. totalNum goes in tag and
        /// packIndex in tag2, the reverse of the ATS upload case. Exceptions from handlers are
        /// swallowed here as well as in Process.
        /// </summary>
        private void ProcLevel(MsgData msg, string tag)
        {
            try
            {
                var arg = new NetEventArgs();
                arg.obj = msg.data;
                arg.IP = msg.IP;
                arg.tag = msg.totalNum;
                arg.tag2 = msg.packIndex;
                EventHelper.RaiseNetEvent(LevelReported, null, arg);
            }
            catch (Exception ex)
            {

            }
        }

        #region 人为超时 TimeoutCheck

        /// <summary>
        /// Arms the timeout for a transfer before any response arrives. It creates the processor if
        /// needed, stores both addresses and then starts the check. Calling it for a type that
        /// already has a processor overwrites that processor's addresses.
        /// </summary>
        public void StartParamTimeoutTimer(IPAddress demoIP, IPAddress ip, MsgType msgType)
        {
            if (!_dicMultiPack.ContainsKey(msgType))
            {
                var multiProcess = new MultiPackProcess();
                multiProcess.msgType = msgType;
                _dicMultiPack.Add(msgType, multiProcess);
            }

            _dicMultiPack[msgType]._currentIP = ip;
            _dicMultiPack[msgType]._demoIP = demoIP;
            _dicMultiPack[msgType].StartTimeOutCheckThread();
        }

        #endregion

        #region 线程函数
        /// <summary>
        /// Stores the dispatcher and starts both workers as background threads. Call it before
        /// feeding data. Each call starts a new pair of threads on the same queues and flags.
        /// </summary>
        public void Start(Dispatcher dispather)
        {
            M_Dispatcher = dispather;
            _threadEnd = false;
            _procThread = new Thread(NetDataProc);
            _procThread.Name = "NetMsgThread";
            _procThread.IsBackground = true;
            _procThread.Start();

            _threadEnd2 = false;
            _procThread2 = new Thread(NetDataProc2);
            _procThread2.Name = "NetMsgThread2";
            _procThread2.IsBackground = true;
            _procThread2.Start();
        }

        public void Stop()
        {
            // The flags are set before the pulses so a woken worker sees them and leaves its loop.
            // Queued packets are discarded rather than processed.
            _threadEnd = true;
            _threadEnd2 = true;
            lock (_msgList)
            {
                _msgList.Clear();
            }
            lock (_msgList2)
            {
                _msgList2.Clear();
            }
            // Monitor.Pulse throws unless the caller holds the monitor, hence the lock around each
            // pulse.
            lock (_lockerMsgList)
            {
                Monitor.Pulse(_lockerMsgList);
            }
            lock (_lockerMsgList2)
            {
                Monitor.Pulse(_lockerMsgList2);
            }
        }

        /// <summary>
        /// Loops until Stop. It waits for a pulse while the queue is empty, then empties the queue
        /// and posts each packet to the dispatcher. The queue lock is held only while dequeuing and
        /// posting, not while Process runs, because BeginInvoke returns without waiting.
        /// </summary>
        private void NetDataProc()
        {
           
            while (!_threadEnd)
            {
                lock (_lockerMsgList)
                {
                    // The worker sleeps here until a Pulse on _lockerMsgList. It checks the queue
                    // before waiting, so anything queued before it starts waiting is drained
                    // without needing another Pulse.
                    bool queueEmpty;
                    lock (_msgList)
                    {
                        queueEmpty = _msgList.Count == 0;
                    }
                    if (queueEmpty)
                    {
                        // Wait releases _lockerMsgList while asleep, which lets AddDataToList1
                        // take it to pulse.
                        Monitor.Wait(_lockerMsgList);
                    }
                }

                lock (_msgList)
                {
                    while (_msgList.Count > 0)
                    {
                        // netData is declared inside the loop, so each posted lambda captures its
                        // own packet rather than the last one.
                        NetData netData = _msgList.Dequeue();
                        // Packets with a null buffer are dropped without reaching Process.
                        if (netData.Data != null)
                        {
                            M_Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Process(netData);
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The thread body only schedules a task that runs the loop and then returns. NetMsgThread2
        /// therefore ends at once, and the loop runs on a thread-pool thread.
        /// </summary>
        private void NetDataProc2()
        {
            Task.Factory.StartNew(new Action(() =>
            {
                while (!_threadEnd2)
                {
                    lock (_lockerMsgList2)
                    {
                        // Waits without first checking the queue, so it wakes only for a Pulse
                        // issued while it is already waiting.
                        Monitor.Wait(_lockerMsgList2);
                    }
                    lock (_msgList2)
                    {
                        while (_msgList2.Count > 0)
                        {
                            NetData netData = _msgList2.Dequeue();
                            M_Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Process(netData);
                            }));
                        }
                    }
                }
            }));
        }

        #endregion 线程函数

        public void AddDataToList1(IPEndPoint ipinf, ref byte[] data, int sourceIndex, string tag)
        {
            var netData = new NetData(ipinf, ref data, sourceIndex, tag);
            lock (_msgList)
            {
                // The packet is enqueued before the pulse. A worker woken by the pulse, or one
                // that checks the queue before waiting, then finds it.
                _msgList.Enqueue(netData);
            }
            // The two locks are taken one after the other, never nested, while NetDataProc nests
            // _msgList inside _lockerMsgList. Because this side never holds both, the two locks
            // are never held in opposite order.
            lock (_lockerMsgList)
            {
                Monitor.Pulse(_lockerMsgList);
            }
        }

        /// <summary>
        /// Handles the second path on the caller's thread. It parses the packet, drops it if it is
        /// not feedback to self, and raises DevPulsed right away with a null sender. Nothing is
        /// added to _msgList2.
        /// </summary>
        public void AddDataToList2(IPEndPoint ipinf, ref byte[] data, int sourceIndex, string tag)
        {


            var netData = new NetData(ipinf, ref data, sourceIndex, tag);
            lock (_msgList2)
            {
                var msg = new MsgData();
                msg.FromBytes(netData.Data);
                // The return happens inside the lock, so a dropped packet also skips the pulse
                // below.
                if (!msg.isFeedbackToSelf) return;
                msg.IP = netData.IP.Address;
                var arg = new NetEventArgs(msg);
               arg.tag = netData.Tag;
                // Handlers run on the receiving thread, not the dispatcher, while _msgList2 is
                // still locked.
                EventHelper.RaiseNetEvent(DevPulsed, null, arg);

            }
            lock (_lockerMsgList2)
            {
                Monitor.Pulse(_lockerMsgList2);
            }
        }
    }
}
