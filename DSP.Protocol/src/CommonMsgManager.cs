/*
 * Queues raw network packets from any thread and turns them into static events raised on a WPF
 * Dispatcher thread. It also serves as a static event hub through which other code raises
 * notifications. AddDataToList1 enqueues a packet and pulses a monitor. The background thread
 * created in Start wakes, drains the queue and posts each packet to M_Dispatcher. There Process
 * parses it and raises DevicesGetted, QuickIPSetted or PannelGetted, or hands NCP panel replies to
 * MsgManager.ProcPannel. Start must be called before queued packets get processed, because it
 * stores the dispatcher and launches the worker that reads the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DSP.Common;
using System.Windows.Threading;
using System.Net;
using System.Windows;

namespace DSP.Protocol
{
    public class CommonMsgManager
    {

        #region 创建Dipatcher
        /// <summary>
        /// 执行函数的调度器
        /// </summary>
        public static Dispatcher M_Dispatcher;




        #endregion

        #region Event
        /// <summary>
        /// 获取到设备消息，设备信息，发起请求的IP等
        /// </summary>
        public static event EventHandler<NetEventArgs> DevicesGetted;
        /// <summary>
        /// 快速设置IP完成响应
        /// </summary>
        public static event EventHandler<NetEventArgs> QuickIPSetted;
        /// <summary>
        /// 搜索到面板，obj为tag_pannel
        /// </summary>
        public static event EventHandler<NetEventArgs> PannelGetted;
        /// <summary>
        /// 按IP段过滤设备，obj为IPAddress[]
        /// </summary>
        public static event EventHandler<NetEventArgs> DeviceIpFilter;
        /// <summary>
        /// 通用提示信息处理
        /// </summary>
        public static event EventHandler<MessageEventArgs> MsgNotifyed;


        /// <summary>
        /// 中英文切换刷新界面
        /// </summary>
        public static event EventHandler<NetEventArgs> LanguageChanged;

        /// <summary>
        /// Cmd生成的事件，命令内容可供输出
        /// </summary>
        public static event EventHandler<NetEventArgs> CmdGenerated;
        /// <summary>
        /// 包括xml等其它消息数据生成 刷新日志界面
        /// </summary>
        public static event EventHandler<NetEventArgs> OtherCmdGenerated;
        /// <summary>
        /// 获取到设备消息，设备信息，发起请求的IP等
        /// </summary>
        public static event EventHandler<NetEventArgs> PlayerMsgRecived;
        /// <summary>
        /// 设备名称变更事件
        /// </summary>
        public static event EventHandler<NetEventArgs> DeviceNameChanged;
        /// <summary>
        /// 设置分组的回应消息 通知设备管理器作出修改
        /// </summary>
        public static event EventHandler<NetEventArgs> SetGroupNotified;

        /// <summary>
        /// Raised by NotifyDevLogined with a null sender and the caller's args passed through
        /// unchanged.
        /// </summary>
        public static event EventHandler<NetEventArgs> DevLogined;
        /// <summary>
        /// Raised by NotifyTipLogin; the only field set on its args is IP.
        /// </summary>
        public static event EventHandler<NetEventArgs> TipLogin;

        /// <summary>
        /// 锁屏通知事件
        /// </summary>
        public static event EventHandler<NetEventArgs> LockScreened;

        /// <summary>
        /// 场景切换事件
        /// </summary>
        public static event EventHandler<NetEventArgs> SceneChanged;

        /// <summary>
        /// 删除按钮属性控制下发rcp命令事件。
        /// </summary>
        public static event EventHandler<NetEventArgs> DeleteButtonPropertyCmd;

        /// <summary>
        /// 删除按钮下发rcp命令事件。
        /// </summary>
        public static event EventHandler<NetEventArgs> DeleteButtonRCPCmd;

        /// <summary>
        /// 设计器画布被点击
        /// </summary>
        public static event EventHandler<NetEventArgs> CanvasMouseDown;

        /// <summary>
        /// 显示控件的属性面板，sender为属性面板控件
        /// </summary>
        public static event EventHandler<NetEventArgs> ControlPropertyShow;

        /// <summary>
        /// 选中手机模板，obj为模板
        /// </summary>
        public static event EventHandler<NetEventArgs> MobileTemplateSelected;

        /// <summary>
        /// 删除、编辑本地设计模板，obj为模板
        /// </summary>
        public static event EventHandler<NetEventArgs> LocalDesignerTemplateDelete;
        /// <summary>
        /// Raised by NotifyLocalDesignerTemplateEdit; like the delete event above, obj holds the
        /// template.
        /// </summary>
        public static event EventHandler<NetEventArgs> LocalDesignerTemplateEdit;

        /// <summary>
        /// 重新搜索设备列表
        /// </summary>
        public static event EventHandler<NetEventArgs> RefreshDeviceList;

        /// <summary>
        /// Sender is null and the args are freshly constructed with no field set, so handlers only
        /// learn that a click happened.
        /// </summary>
        public static void NotifyCanvasMouseDown()
        {
            EventHelper.RaiseNetEvent(CanvasMouseDown, null, new NetEventArgs());
        }
        /// <summary>
        /// Unlike the other notifiers, this passes the property control as the sender rather than
        /// in obj.
        /// </summary>
        public static void NotifyControlPropertyShow(object propertyControl)
        {
            EventHelper.RaiseNetEvent(ControlPropertyShow, propertyControl, new NetEventArgs());
        }
        /// <summary>
        /// The template notifiers put the template in obj with a null sender, so handlers must cast
        /// obj themselves.
        /// </summary>
        public static void NotifyMobileTemplateSelected(object template)
        {
            EventHelper.RaiseNetEvent(MobileTemplateSelected, null, new NetEventArgs { obj = template });
        }
        public static void NotifyLocalDesignerTemplateDelete(object template)
        {
            EventHelper.RaiseNetEvent(LocalDesignerTemplateDelete, null, new NetEventArgs { obj = template });
        }
        public static void NotifyLocalDesignerTemplateEdit(object template)
        {
            EventHelper.RaiseNetEvent(LocalDesignerTemplateEdit, null, new NetEventArgs { obj = template });
        }
        public static void NotifyRefreshDeviceList()
        {
            EventHelper.RaiseNetEvent(RefreshDeviceList, null, new NetEventArgs());
        }

        /// <summary>
        /// 设备登录处理完成事件
        /// </summary>
        public static void NotifyDevLogined(NetEventArgs args)
        {
            EventHelper.RaiseNetEvent(DevLogined, null, args);
            
        }
        public static void DealDeviceIpFilter(NetEventArgs args)
        {
            EventHelper.RaiseNetEvent(DeviceIpFilter, null, args);
        }
        public static void NotifySetGroup(NetEventArgs args)
        {
            EventHelper.RaiseNetEvent(SetGroupNotified, null, args);
        }
        /// <summary>
        /// 消息提示统一处理，如直接计入消息提示框来提示
        /// </summary>
        public static void MsgNotify(MessageEventArgs args)
        {
            // Uses the generic overload because MsgNotifyed carries MessageEventArgs rather than
            // NetEventArgs.
            EventHelper.RaiseNetEvent<MessageEventArgs>(MsgNotifyed, null, args);
        }
        /// <summary>
        /// 生成数据Cmd命令的通知事件
        /// </summary>
        public static void NotifyCmdGenerated(string[] cmds)
        {
            // Args are built only when a handler is attached. The cmds array reference goes into
            // obj, so handlers see the caller's own array.
            if (CmdGenerated != null)
            {
                NetEventArgs args = new NetEventArgs();
                args.obj = cmds;
                CmdGenerated(null, args);
            }
        }
        /// <summary>
        /// 生成数据Cmd命令的通知事件
        /// </summary>
        public static void NotifyOtherCmdGenerated(string[] cmds)
        {
            // Same shape as NotifyCmdGenerated, but raises OtherCmdGenerated.
            if (OtherCmdGenerated != null)
            {
                NetEventArgs args = new NetEventArgs();
                args.obj = cmds;
                OtherCmdGenerated(null, args);
            }
        }
        /// <summary>
        /// 投影端消息通知
        /// </summary>
        public static void NotifyPlayerMsgRecived(NetEventArgs args)
        {
            // Raises with a null sender and the caller's args; with no handler attached nothing
            // happens.
            if (PlayerMsgRecived != null)
            {
                PlayerMsgRecived(null, args);
            }
        }



        public static void NotifyMsg_LanguageChanged(NetEventArgs args)
        {
            if (LanguageChanged != null)
            {
                LanguageChanged(null, args);
            }
        }
        public static void NotifyDeviceNameChanged(NetEventArgs args)
        {
            EventHelper.RaiseNetEvent(DeviceNameChanged, null, args);
        }

        /// <summary>
        /// 通知删除属性控制命令单项。
        /// </summary>
        public static void Notify_DeleteButtonPropertyCmd(object obj)
        {
            // obj is forwarded as is in a new NetEventArgs; with no subscriber nothing is
            // allocated.
            if (DeleteButtonPropertyCmd != null)
            {
                NetEventArgs eventArgs = new NetEventArgs();
                eventArgs.obj = obj;
                DeleteButtonPropertyCmd(null, eventArgs);
            }
        }

        /// <summary>
        /// 通知删除RCP命令单项
        /// </summary>
        public static void Notify_DeleteButtonRCPCmd(object obj)
        {
            if (DeleteButtonRCPCmd != null)
            {
                NetEventArgs eventArgs = new NetEventArgs();
                eventArgs.obj = obj;
                DeleteButtonRCPCmd(null, eventArgs);
            }
        }


        public static void NotifyTipLogin(IPAddress ip)
        {
            NetEventArgs eventArgs = new NetEventArgs();
            eventArgs.IP = ip;
            EventHelper.RaiseNetEvent(TipLogin, null, eventArgs);
        }
        /// <summary>
        /// The lock state travels boxed in tag, so handlers read it as (bool)e.tag, for example
        /// true after NotifyLockScreened(true).
        /// </summary>
        public static void NotifyLockScreened(bool isLock)
        {
            NetEventArgs eventArgs = new NetEventArgs();
            eventArgs.tag = isLock;
            EventHelper.RaiseNetEvent(LockScreened, null, eventArgs);
        }

        public static void NotifySceneChanged(NetEventArgs args)
        {
            EventHelper.RaiseNetEvent(SceneChanged, null, args);
        }


        #endregion


        //消息队列
        private static object _lockerMsgList = new object();
        /// <summary>
        /// Packets wait here between the receiving thread and NetDataProc. Every queue access locks
        /// the queue itself, while _lockerMsgList is used only for Wait/Pulse signalling.
        /// </summary>
        private static Queue<NetData> _msgList = new Queue<NetData>();


        //分包处理
        private static Dictionary<MsgType, MultiPackProcess> _dicMultiPack = new Dictionary<MsgType, MultiPackProcess>();
        private static Dictionary<DanteSubMsgType, MultiPackProcess> _dicMultiPackSub = new Dictionary<DanteSubMsgType, MultiPackProcess>();
        /// <summary>
        /// Holds one MsgProcess per device IP, each with its own NCP sub-type reassemblers;
        /// StopMultiSubProcess walks all of them.
        /// </summary>
        private static Dictionary<IPAddress,MsgProcess> _dicMultiPaskSub_ncp = new Dictionary<IPAddress,MsgProcess>();
        /// <summary>
        /// 停止分包处理
        /// </summary>
        public static void StopMultiPackProcess(MsgType msgType)
        {
            // Does nothing when no reassembler is registered for this type.
            if(_dicMultiPack.ContainsKey(msgType))
            {
                _dicMultiPack[msgType].Stop();
            }
        }
        public static void StopMultiSubProcess(MsgType msgType,int subMsgType)
        {
            // Only NCP panel requests are handled here. The sub-type, cast to NCPSubMSgType, is
            // stopped in every per-IP MsgProcess that holds it. MSG_DANTE_REQ and all other types
            // leave everything untouched.
            switch (msgType)
            {
                case MsgType.MSG_NCP_PANNEL_REQ:
                    foreach (MsgProcess msgProcess in _dicMultiPaskSub_ncp.Values)
                    {
                        if (msgProcess.DicMultiPaskSub_ncp.ContainsKey((NCPSubMSgType)subMsgType))
                        {
                            msgProcess.DicMultiPaskSub_ncp[(NCPSubMSgType)subMsgType].Stop();
                        }
                    }
                    break;
                case MsgType.MSG_DANTE_REQ:
                    
                    break;
                default:
                    break;
            }

        }





        #region 处理消息
        /// <summary>
        /// 启动处理消息数据的线程
        /// </summary>
        public static void Start(Dispatcher dispather)
        {
            // The dispatcher is stored before the thread starts because NetDataProc posts every
            // packet through it.
            M_Dispatcher = dispather;
            _threadEnd = false;
            _procThread = new Thread(NetDataProc);
            _procThread.Name = "NetMsgThread";
            // As a background thread it does not keep the process alive once all foreground
            // threads have ended.
            _procThread.IsBackground = true;
            _procThread.Start();
        }

        /// <summary>
        /// 循环处理数据队列消息
        /// </summary>
        private static bool _threadEnd = false;
        private static Thread _procThread = null;
        private static void NetDataProc()
        {

            while (!_threadEnd)
            {
                // The emptiness check and Wait both run while holding _lockerMsgList, and
                // AddDataToList1 must take the same lock to Pulse. A packet enqueued just after
                // the check still wakes the thread, because its Pulse can only run once Wait has
                // released the lock.
                lock (_lockerMsgList)
                {
                    // Sleeps until AddDataToList1 pulses, unless packets are already queued. One
                    // wake drains everything queued, so several packets can be handled per pulse.
                    bool isEmpty;
                    lock (_msgList) { isEmpty = _msgList.Count == 0; }
                    if (isEmpty)
                        Monitor.Wait(_lockerMsgList);
                }
                // The whole queue is drained under its lock. Each packet is posted with
                // BeginInvoke, so Process runs later on the dispatcher thread in queue order while
                // the worker returns to waiting.
                lock (_msgList)
                {
                    while (_msgList.Count > 0)
                    {
                        // netData is declared inside the loop, so each lambda captures its own
                        // packet rather than the last one dequeued.
                        NetData  netData = _msgList.Dequeue();
                        //线程切换
                        M_Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Process(netData);
                        }));
                        
                    }
                }
            }
        }
        /// <summary>
        /// 向消息队列添加消息数据
        /// </summary>
        public static void AddDataToList1(IPEndPoint ipinf, ref byte[] data, int sourceIndex, string tag)
        {
            // NetData is built before any lock is taken, so the queue lock covers only the
            // Enqueue.
            NetData netData = new NetData(ipinf, ref data, sourceIndex, tag);
            lock (_msgList)
            {
                _msgList.Enqueue(netData);
            }
            // Pulse is sent after the queue lock is released. If the worker is busy rather than
            // waiting, the pulse has no effect, but its next emptiness check finds the packet.
            lock (_lockerMsgList)
            {
                Monitor.Pulse(_lockerMsgList);
            }
        }
        /// <summary>
        /// 消息解析处理
        /// </summary>
        public static void Process(NetData netData)
        {
            // Any exception from parsing or from a handler is caught and dropped. One bad packet
            // or failing subscriber therefore does not stop later packets.
            try
            {
                MsgData msgData = new MsgData();
                msgData.FromBytes(netData.Data);
                
                if (!msgData.isFeedbackToSelf) return;

                // IP and port come from the endpoint the packet arrived from, not from the message
                // body.
                msgData.IP = netData.IP.Address;
                NetEventArgs e = new NetEventArgs(msgData);
               
                e.tag = netData.Tag;
                e.port = netData.IP.Port;
                // Message types not listed below are parsed but raise nothing.
                switch ((MsgType)msgData.messageType)
                {
                    case MsgType.MSG_GET_DEVINFO_RES://设备响应的信息
                        e.obj = DataPack.ToStruct(msgData.data, typeof(DataStructs.devInfo));

                        object sender = null;
                        // Only the IPv4 loopback matches here; ::1 is treated like any other
                        // address. For loopback packets the caller's tag becomes the event sender,
                        // while other devices are raised with a null sender.
                        if(netData.IP.Address.Equals(IPAddress.Parse("127.0.0.1")))
                        {
                            sender = netData.Tag;
                        }

                        EventHelper.RaiseNetEvent(DevicesGetted,sender, e);

                        break;
                    case MsgType.MSG_QUICK_SET_IP_RES:
                        e.obj = DataPack.ToStruct<DataStructs.tag_ip>(msgData.data);
                        EventHelper.RaiseNetEvent(QuickIPSetted, null, e);
                        break;
                    case MsgType.MSG_NCP_PANNEL_RES:
                        // Only the device-search reply sub-type is decoded here, as tag_pannel.
                        // Every other NCP panel reply goes undecoded to MsgManager.ProcPannel
                        // together with the args prepared above.
                        if (msgData.subtype == (byte)NCPSubMSgType.NCP_DEVICE_SEARCH_RES)
                        {
                            e.obj = DataPack.ToStruct(msgData.data, typeof(DataStructs.tag_pannel));
                            EventHelper.RaiseNetEvent(PannelGetted, null, e);
                        }
                        else
                        {
                            MsgManager.ProcPannel(msgData, e);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }


        #endregion
    }

}
