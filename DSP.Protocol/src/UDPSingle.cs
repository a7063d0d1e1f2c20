/*
 * Sends UDP frames to devices through one socket per local IP and passes received frames on to
 * message managers. Unicast frames from UdpSend(IPAddress, ...) go into a queue that a 10 ms timer
 * drains one frame per tick, except pulse frames, which are sent at once. Sockets are created on
 * first use, keyed by local IP, and each one starts a receive loop. That loop records usable local
 * IPs, parses each frame into MsgData and routes it by message type to CommonMsgManager or to the
 * manager stored under _demoIP in HelperCollection.DicMsgManager. Broadcast and multicast sends go
 * out once for each entry in UDPCollection.MultiNetIpList.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Windows;

namespace DSP.Protocol
{
    public class UDPSingle
    {

        #region 成员变量

        public IPAddress LocalIP;
        /// <summary>
        /// Key into HelperCollection.DicMsgManager; replies are dropped when no manager is stored
        /// under it.
        /// </summary>
        private IPAddress _demoIP;

        private System.Timers.Timer _timerSend = new System.Timers.Timer();
        /// <summary>
        /// At most one entry per local IP, because every creation path first looks the IP up with
        /// FirstOrDefault. The stored endPoint and receive-loop state keep the destination of the
        /// first send made for that IP.
        /// </summary>
        List<UnicastClient> UnicastClientList = new List<UnicastClient>();

        /// <summary>
        /// Shared by UdpSend callers and the timer thread; both lock on the queue itself.
        /// </summary>
        private readonly Queue<SendMsg> _queueMsgSend = new Queue<SendMsg>();

        #endregion

        #region 主要接口
        public UDPSingle(IPAddress demoIP)
        {
            _demoIP = demoIP;

            initData();
        }



        /// <summary>
        /// The timer is started only if it is not already running, and removing the handler before
        /// adding it keeps the handler attached exactly once.
        /// </summary>
        void initData()
        {
            _queueMsgSend.Clear();          

            if (!(_timerSend.Enabled))
            {
                _timerSend.Interval = 10;
                _timerSend.Start();
                _timerSend.Elapsed -= _timerSend_Elapsed;
                _timerSend.Elapsed += _timerSend_Elapsed;
            }
        }

        /// <summary>
        /// Only records the address; no socket is opened until the first send.
        /// </summary>
        public bool UdpInit(IPAddress localIP)
        {
            LocalIP = localIP;

            return true;
        }

        private UdpClient CreateUnicastUDP(IPEndPoint desAddr, IPAddress sourceIP)
        {
            try
            {
                IPAddress keyIP = sourceIP;
                if (desAddr.Address.Equals(IPAddress.Parse("127.0.0.1")))
                {
                    sourceIP = IPAddress.Parse("0.0.0.0");
                }


                UdpClient udp = new UdpClient(new IPEndPoint(sourceIP, 0));
                
                // On Windows, turning SIO_UDP_CONNRESET off stops an ICMP port-unreachable from
                // surfacing as a reset on a later receive, which would make EndReceive throw.
                uint SIO_UDP_CONNRESET = UDPCollection.IOC_IN | UDPCollection.IOC_VENDOR | 12;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)  //此控制码只有Windows支持
                    udp.Client.IOControl((int)SIO_UDP_CONNRESET, new byte[] { Convert.ToByte(false) }, null);

                udp.Client.Blocking = false;

                // Receive state: index 0 holds the destination endpoint and index 1 the key IP;
                // UdpRecvFunc reads them back in that order.
                List<object> list = new List<object>();
                list.Add(desAddr);
                list.Add(keyIP);
                udp.BeginReceive(UdpRecvFunc,list);
                

                return udp;  

            }
            catch (Exception)
            {

                // Any failure becomes this generic exception; the send methods catch it and return
                // false or skip that interface.
                throw new Exception("单播创建失败. ");
            }
        }

        public bool UdpSetLocalIP(long localIP)
        {
            try
            {
                LocalIP = new IPAddress(localIP);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stops and disposes the timer, so frames still waiting in _queueMsgSend are not sent.
        /// </summary>
        public bool UdpEnd()
        {
            _timerSend.Stop();
            _timerSend.Dispose();

            foreach (UnicastClient unicastClient in UnicastClientList)
            {
                unicastClient.udp.Close();
            }
            UnicastClientList.Clear();

            return true;
        }

        /// <summary>
        /// Blocks, polling every 100 ms, until the timer has emptied the queue. The timer is then
        /// stopped while the sockets are closed, so a tick cannot recreate a socket in the middle
        /// of the clear.
        /// </summary>
        public void Clear()
        {
            while (_queueMsgSend.Count > 0)
            {
                Thread.Sleep(100);
            }

            _timerSend.Stop();

            foreach (UnicastClient unicastClient in UnicastClientList)
            {
                unicastClient.udp.Close();
            }
            UnicastClientList.Clear();

            _timerSend.Start();
        }



        /// <summary>
        /// 通信帧单独报文，需要知道接收端地址
        /// </summary>
        /// <param name="IP">接收端地址。</param>
        /// <param name="SendData">要发送的报文</param>
        /// <param name="length">发送报文长度</param>
        /// <param name="port">默认：0</param>
        /// <returns></returns>
        public bool UdpSend(IPAddress IP, ref byte[] SendData, int length, int port)
        {
            if (IP == null ) { return false; }

            // A port of 0 means UDPCollection.DefaultPortDes.
            if (port == 0) { port = UDPCollection.DefaultPortDes; }

            SendMsg sendMsg = new SendMsg();
            sendMsg.ip = IP;
            sendMsg.data = SendData;
            sendMsg.length = length;
            sendMsg.port = port;

            // Byte 8 of the frame holds the message type, so SendData must be at least 9 bytes
            // long. The array is queued by reference, so changes the caller makes before the tick
            // are what gets sent.
            if (sendMsg.data[8] == (byte)MsgType.MSG_PULS)
            {
                // The trailing 0 fills the sourceIndex slot, which the endpoint overload does not
                // read.
                UdpSend(new IPEndPoint(sendMsg.ip, sendMsg.port), ref sendMsg.data,
                    sendMsg.length, 0);
                return true;
            }

            lock (_queueMsgSend)
            {
                _queueMsgSend.Enqueue(sendMsg);
            }
            return true;
        }

        /// <summary>
        /// Sends at most one frame per tick. The frame is removed only after the send, and the send
        /// result is ignored, so a failed frame is dropped rather than retried.
        /// </summary>
        void _timerSend_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_queueMsgSend)
            {
                if (_queueMsgSend.Count > 0)
                {
                    SendMsg msg = _queueMsgSend.Peek();
                    if (msg != null)
                    {

                        UdpSend(new IPEndPoint(msg.ip, msg.port), ref msg.data,
                            msg.length, 0);
                        _queueMsgSend.Dequeue();
                    }     
                }
            }
        }


        /// <summary>
        /// Sends length bytes through the socket for the local IP, creating it on first use. Any
        /// exception, including a failure to create the socket, returns false.
        /// </summary>
        public bool UdpSend(IPEndPoint addr, ref byte[] sendData, int length, int sourceIndex)
        {
            try
            {

                IPAddress localIp = LocalIP;
                //////特殊情况下 LocalIP 为空
                if (localIp == null)
                {
                    if (UDPCollection.CanUsedIPList.Count == 0)
                    {
                        localIp = IPAddress.Parse("0.0.0.0");
                    }
                    else
                    {
                        localIp = UDPCollection.CanUsedIPList.First();
                    }
                }

                UnicastClient unicastClient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(localIp));

                if (unicastClient == null)
                {
                    unicastClient = new UnicastClient();
                    unicastClient.ip = localIp;
                    unicastClient.endPoint = addr;
                    unicastClient.udp = CreateUnicastUDP(addr, localIp);
                    UnicastClientList.Add(unicastClient);
                }
                UdpClient udp = unicastClient.udp;

                udp.Send(sendData, length, addr);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        private void UdpRecvFunc(IAsyncResult Result)
        {
            try
            {
                List<object> list = Result.AsyncState as List<object>;
                IPEndPoint desIP = list[0] as IPEndPoint;
                IPAddress sourceIP = list[1] as IPAddress;

                UnicastClient unicastClient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(sourceIP));


                // A socket first used for a broadcast or multicast destination adds its own local
                // IP to CanUsedIPList on each completed receive. The Contains check keeps that
                // list free of duplicates.
                if (desIP.Address.Equals(UDPCollection.BroadcastAddr) || desIP.Address.Equals(UDPCollection.SendMulticastGroupAddr))
                {
                    //检测广播返回，本机IP 
                    if (sourceIP != null && !UDPCollection.CanUsedIPList.Contains(sourceIP))
                    {
                        UDPCollection.CanUsedIPList.Add(sourceIP);
                    }
                }

                if (sourceIP != null && unicastClient != null)
                {
                    UdpClient udp = unicastClient.udp;
                    IPEndPoint retIp = null;
                    byte[] getData = udp.EndReceive(Result, ref retIp);  

                    // The next receive is started before this frame is parsed, so a parse
                    // exception does not stop the loop. An exception from EndReceive itself lands
                    // in the empty catch, and no further receive is started for that socket.
                    udp.BeginReceive(UdpRecvFunc, list);

                    NetData netData = new NetData(retIp, ref getData, unicastClient.sourceIndex, string.Empty);

                    MsgData msgData = new MsgData();
                    msgData.FromBytes(netData.Data);
                    // Frames whose isFeedbackToSelf is false are dropped here.
                    if (!msgData.isFeedbackToSelf)
                    { return; }
                    msgData.IP = netData.IP.Address;
                    NetEventArgs ea = new NetEventArgs(msgData);
                    ea.tag = netData.Tag;



                    switch (msgData.messageType)
                    {
                        // Device-info, quick-set-IP and panel replies go to the shared CommonMsgManager,
                        // because they can arrive before any per-device manager exists.
                        case MsgType.MSG_GET_DEVINFO_RES:
                        case MsgType.MSG_QUICK_SET_IP_RES:
                        case MsgType.MSG_NCP_PANNEL_RES:
                            CommonMsgManager.AddDataToList1(retIp, ref getData, unicastClient.sourceIndex, string.Empty);
                            break;
                        // Pulse frames go to AddDataToList2; other replies for the device go to
                        // AddDataToList1. Both are dropped if no manager exists for _demoIP.
                        case MsgType.MSG_PULS:
                            {
                                if (HelperCollection.DicMsgManager.ContainsKey(_demoIP))
                                {
                                    HelperCollection.DicMsgManager[_demoIP].AddDataToList2(retIp, ref getData, unicastClient.sourceIndex, string.Empty);
                                }
                            }
                            break;
                        default:
                            if (HelperCollection.DicMsgManager.ContainsKey(_demoIP))
                            {
                                HelperCollection.DicMsgManager[_demoIP].AddDataToList1(retIp, ref getData, unicastClient.sourceIndex, string.Empty);
                            }
                            break;
                    }
                    
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 广播发送数据。
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="port">端口</param>
        public void BroadcastSend(byte[] data, int port)
        {
            // The port is passed in the sourceIndex slot, which UdpSendForSearch does not read;
            // the full array length is always sent.
            UdpSendForSearch(new IPEndPoint(UDPCollection.BroadcastAddr, port), ref data, data.Length, port);
        }

        /// <summary>
        /// Sends once per interface in MultiNetIpList. A failure on one interface is swallowed so
        /// the others still send, and the method returns true unless enumerating the list throws.
        /// New sockets take sourceIndex from the list entry, and UdpRecvFunc passes it along with
        /// received data.
        /// </summary>
        public bool UdpSendForSearch(IPEndPoint addr, ref byte[] sendData, int length, int sourceIndex)
        {
            try
            {
                foreach (MultiNetIpDic mIPDic in UDPCollection.MultiNetIpList)
                {
                    try
                    {
                        UnicastClient unicastClient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(mIPDic.ip));

                        if (unicastClient == null)
                        {
                            unicastClient = new UnicastClient();
                            unicastClient.ip = mIPDic.ip;
                            unicastClient.endPoint = addr;
                            unicastClient.udp = CreateUnicastUDP(addr, mIPDic.ip);
                            unicastClient.sourceIndex = mIPDic.sourceIndex;
                            UnicastClientList.Add(unicastClient);
                        }
                        UdpClient udp = unicastClient.udp;
                        udp.Send(sendData, sendData.Length, addr);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        public void MulticastGroupSend(byte[] data)
        {
            // Sends to UDPCollection.SendMulticastGroupAddr but joins
            // UDPCollection.ReceviceMulticastGroupAddr, so replies come back on the group address.
            UdpSendForMulticastGroup(new IPEndPoint(UDPCollection.SendMulticastGroupAddr, UDPCollection.MulticastGroupPort), ref data, data.Length, 0);
        }

        public bool UdpSendForMulticastGroup(IPEndPoint addr, ref byte[] sendData, int length, int sourceIndex)
        {
            try
            {
                foreach (MultiNetIpDic mIPDic in UDPCollection.MultiNetIpList)
                {
                    try
                    {
                        UnicastClient unicastClient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(mIPDic.ip));

                        if (unicastClient == null)
                        {
                            unicastClient = new UnicastClient();
                            unicastClient.ip = mIPDic.ip;
                            unicastClient.endPoint = addr;
                            unicastClient.udp = CreateUnicastUDP(addr, mIPDic.ip);
                            unicastClient.sourceIndex = mIPDic.sourceIndex;
                            UnicastClientList.Add(unicastClient);
                        }
                        UdpClient udp = unicastClient.udp;
                        // The group is joined on every send, and the finally block makes the send
                        // happen even if the join throws.
                        try { udp.JoinMulticastGroup(UDPCollection.ReceviceMulticastGroupAddr); }   //加入组播
                        finally
                        {
                            udp.Send(sendData, sendData.Length, addr);
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        #endregion
    }

    public class SendMsg
    {
        public IPAddress ip;
        public byte[] data;
        public int length;
        public int port;
        public SendMsg()
        {
            // UdpSend always overwrites this default.
            port = 6001;
        }
    }

    public class UnicastClient
    {
        public IPAddress ip; 
        public IPEndPoint endPoint;
        public UdpClient udp;
        /// <summary>
        /// Stays 0 for sockets created by the unicast UdpSend; only the search and multicast paths
        /// set it.
        /// </summary>
        public int sourceIndex = 0;
    }
    

    public class MultiNetIpDic
    {
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public string mac;
        public IPAddress ip;
        public int sourceIndex;
    }

}
