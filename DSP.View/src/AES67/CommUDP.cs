/*
 * Binds a UDP socket on port 9996 to one local IPv4 address and joins a multicast group on it. It
 * receives datagrams through a chain of asynchronous receives. Datagrams whose UTF-8 text contains
 * "RecvDevicesAllInfo" update AesDataCenter, and every other datagram goes to
 * Aes67NetComm.DataUnPacket. Two static queues are drained by background threads that send to port
 * 7999: one to the current NMC device, the other to an address paired with each packet. Call Start
 * after constructing with a non-null address; it binds, arms the first receive, then starts the
 * threads, and Close replaces the queues and closes the socket.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Protocol.AES67;
using DSP.View.AES67.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace DSP.View.AES67
{
    public class CommUDP
    {
        /// <summary>
        /// These locks and queues are static, so every instance shares them. This lock guards
        /// enqueueing into _queueMsgRecv and the queue swap in ClearQueue.
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// Raw packets that RecvProcess forwards to the current device. Resets replace the queue
        /// object rather than emptying it, and the drain loop rereads the field on every pass.
        /// </summary>
        private static ConcurrentQueue<byte[]> _queueMsgRecv = new ConcurrentQueue<byte[]>();
        private static readonly object obj2 = new object();
        /// <summary>
        /// Destination address and payload pairs that SendProcess sends, each to its own address.
        /// </summary>
        private static ConcurrentQueue<KeyValuePair<IPAddress, byte[]>> _queueMsgSend = new ConcurrentQueue<KeyValuePair<IPAddress, byte[]>>();
        public UdpClient udpClient;
        private readonly IPAddress multiIp; // 组播地址
        private readonly int port; // 监听UDP端口
        /// <summary>
        /// Serializes UdpReceiveBegin and ReceiveCallBack, so arming a receive and handling a
        /// completed one never overlap.
        /// </summary>
        private readonly object syncLock;
        /// <summary>
        /// True once a receive chain is armed. UdpBind resets it so the chain can be armed again on
        /// the new socket, and the callback stops re-arming while it is false.
        /// </summary>
        private bool recvRunning;
        /// <summary>
        /// Each thread loop keeps running only while its flag stays true; both flags are set just
        /// before their threads start.
        /// </summary>
        private bool startSendAndReceiveProcess;
        private bool startAES67SendProcess;
        public IPAddress IPAddress;
        /// <summary>
        /// 设备上线信息的组播地址（测试时指向本机）
        /// </summary>
        public static IPAddress MultiIpAddress = IPAddress.Parse("239.0.99.99");
               
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CommUDP(IPAddress iPAddress)
        {
            // The multicast address is read from the static MultiIpAddress at construction, so
            // later changes to that static do not affect existing instances.
            this.multiIp = MultiIpAddress;
            this.port = 9996;
            recvRunning = false;
            startSendAndReceiveProcess = false;
            startAES67SendProcess = false;
            this.syncLock = new object();

            // With a null address the constructor leaves IPAddress null and skips
            // UDPHelper.GetMultiNetIp, yet Start's bind and multicast join both use IPAddress.
            if (iPAddress == null)
            {
                return;
            }
            this.IPAddress = iPAddress;
            UDPHelper.GetMultiNetIp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            // The order matters: UdpReceiveBegin needs the socket that UdpBind creates, and the
            // drain threads start last.
            UdpBind();
            UdpReceiveBegin();
            StartSendAndReceiveThread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UdpBind()
        {
            try
            {
                // Clearing the flag lets UdpReceiveBegin arm a fresh receive on the replacement
                // socket.
                recvRunning = false;
                if (udpClient != null)
                {
                    try
                    {
                        udpClient.Close();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(@"udpClient.Close exception: " + ex.Message);
                    }
                    udpClient = null;
                }
                udpClient = new UdpClient();
                Console.WriteLine(string.Format("UDP port set to {0}", this.port));
                // ReuseAddress must be set before Bind so other sockets can also bind port 9996.
                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // The literal 9996 equals this.port, which is otherwise used only in the log line
                // above.
                var localEp = new IPEndPoint(IPAddress, 9996);
                udpClient.Client.Bind(localEp);
                // Joining on IPAddress makes group traffic arrive through that interface.
                udpClient.JoinMulticastGroup(this.multiIp, this.IPAddress);
                Console.WriteLine(string.Format("Local ip addr set to {0}", this.IPAddress));
            }
            catch (Exception ex)
            {
                // A failure here is only logged, and Start still goes on to arm a receive and
                // start the threads.
                Console.WriteLine(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UdpReceiveBegin()
        {
            try
            {
                lock (syncLock)
                {
                    if (udpClient == null) { Console.WriteLine("UDP not open"); return; }
                    // Prevents a second concurrent BeginReceive if Start runs again while a chain
                    // is active.
                    if (recvRunning)
                    {
                        return;
                    }
                    recvRunning = true;
                    udpClient.BeginReceive(ReceiveCallBack, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(@"UDP BeginReceiver failed." + ex.Message);
            }
        }

        /// <summary>
        /// 接收到数据回调函数
        /// </summary>
        /// <param name="ar"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReceiveCallBack(IAsyncResult ar)
        {
            try
            {
                lock (syncLock)
                {
                    // Ends the receive chain once Close has nulled the socket or UdpBind has
                    // cleared the flag.
                    if (udpClient == null || !recvRunning) { return; }
                    // EndReceive overwrites this with the sender's endpoint, which DataUnPacket
                    // then receives.
                    var ipep = new IPEndPoint(IPAddress.Any, 0);
                    try
                    {
                    var data = udpClient.EndReceive(ar, ref ipep);

                    var receivedString = Encoding.UTF8.GetString(data);
                    // The whole datagram is decoded as text and tested for a substring, so binary
                    // packets go to the else branch unless their bytes happen to contain it.
                    if (receivedString.Contains("RecvDevicesAllInfo"))
                    {
                        DeviceInfo resp = JsonHelper.Deserialize<DeviceInfo>(receivedString);
                        // An ip that IPAddress.Parse cannot read throws inside the inner try, is
                        // logged, and the receive is still re-armed.
                        if (resp != null && !string.IsNullOrEmpty(resp.ip))
                        {
                            // A fixed four-byte packet goes to port 7999 only for senders not yet
                            // registered as NMC devices.
                            if (AesDataCenter.GetNmcDevice(IPAddress.Parse(resp.ip)) == null)
                            {
                                var msgV = new byte[] { 0x6F, 0x00, 0x00, 0x7F };
                                UDPHelper.UdpSend(IPAddress.Parse(resp.ip), ref msgV, msgV.Length, 7999);
                            }
                            // The old entry is fetched before the clone replaces it, so the name
                            // comparison sees the previous name.
                            var oldinfo = AesDataCenter.GetAESDeviceInfo(resp.ip);
                            AesDataCenter.SetAESDeviceInfo(resp.Clone());
                            if (oldinfo != null)
                            {
                                // 若修改了设备的名字，则发送Update event
                                if (!oldinfo.name.Equals(resp.name))
                                {
                                    // An Update is sent only when an already known device reports
                                    // a different name; a device seen for the first time raises
                                    // nothing here.
                                    MsgManager.NotifyAes67DeviceSearch(IPAddress.Parse(resp.ip), "", "", false, CommonOperate.Update);
                                }

                            }
                        }
                    }

                    else
                    {
                        Aes67NetComm.DataUnPacket(ipep, data, data.Length);
                    }
                    }
                    catch (ObjectDisposedException)
                    {
                        // Rethrowing skips the re-arm below, so the outer catch ends the chain on
                        // a disposed socket.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(@"Udp recieve error..." + ex.Message);
                    }
                    // Each callback re-arms exactly one BeginReceive, also after a failed
                    // datagram, unless the socket has been disposed.
                    udpClient.BeginReceive(ReceiveCallBack, null);
                }
            }
            catch (ObjectDisposedException)
            {
                Console.WriteLine(@"UDP Socket was closed...");
            }
            catch (SocketException ex)
            {
                Console.WriteLine(@"Udp recieve error..." + ex.Message);
            }
            catch (Exception ex)
            {
               Console.WriteLine(@"Udp recieve error..." + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<IPAddress> GetNetworkCards()
        {
            // Collects the IPv4 unicast addresses of interfaces that are up and not loopback, one
            // entry per address.
            var ips = new List<IPAddress>();
            var nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics)
            {
                if (adapter.OperationalStatus != OperationalStatus.Up ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;

                foreach (var uni in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (uni.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ips.Add(uni.Address);
                    }
                }
            }
            return ips;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartDevUpgrade(IPAddress ipaddr, ushort tatal_size, ushort checkCRC)
        {
            // Builds a six-byte start frame: 0xA5, 0x01, the total size in two bytes, then the CRC
            // in two bytes. Both values are ushort, so the size cannot exceed 65535.
            byte[] devUpgradeStart = new byte[6];
            devUpgradeStart[0] = 0xA5;
            devUpgradeStart[1] = 0x01;
            byte[] task_size = DataConvert.ShortToBytes(tatal_size);
            byte[] crc_code = DataConvert.ShortToBytes(checkCRC);
            Array.ConstrainedCopy(task_size, 0, devUpgradeStart, 2, 2);
            Array.ConstrainedCopy(crc_code, 0, devUpgradeStart, 4, 2);
            UDPHelper.UdpSend(ipaddr, ref devUpgradeStart, devUpgradeStart.Length, 7999);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendDevUpgradePack(IPAddress ipaddr, ushort packIndex, byte[] data, int lenght)
        {
            byte[] devUpgradePath = new byte[2 + lenght];
            // OR-ing sets the top four bits, so only the low 12 bits of the index survive. For
            // example, 5 becomes 0xF005, and 0x1005 also becomes 0xF005.
            ushort indexFalg = (ushort)(packIndex | 0xF000);
            Array.ConstrainedCopy(DataConvert.ShortToBytes(indexFalg), 0, devUpgradePath, 0, 2);
            // lenght must not exceed data.Length, or ConstrainedCopy throws.
            Array.ConstrainedCopy(data, 0, devUpgradePath, 2, lenght);
            UDPHelper.UdpSend(ipaddr, ref devUpgradePath, devUpgradePath.Length, 7999);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSendAndReceiveThread()
        {
            startSendAndReceiveProcess = true;
            // Background threads do not keep the process alive after the foreground threads exit.
            var t = new Thread(RecvProcess) { Name = "DSPServerNetWork_recv", IsBackground = true };
            t.Start();
            startAES67SendProcess = true;
            var t1 = new Thread(SendProcess) { Name = "SendProcess", IsBackground = true };
            t1.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SendProcess()
        {
            try
            {
                while (startAES67SendProcess)
                {
                    // With no current device nothing is sent, and items pile up until the size
                    // check below discards them.
                    if (NMCDevManager.CurrentDevice != null)
                    {
                        while (!_queueMsgSend.IsEmpty)
                        {
                            KeyValuePair<IPAddress, byte[]> item;
                            if (_queueMsgSend.TryDequeue(out item))
                            {
                                var val = item.Value;
                                UDPHelper.UdpSend(item.Key, ref val, item.Value.Length, 7999);
                            }
                        }
                    }

                    // Over 1000 pending items, the whole queue is dropped by swapping in a new one
                    // rather than trimming it.
                    if (_queueMsgSend.Count > 1000)
                    {
                        Console.WriteLine(string.Format("clear queue _queueMsgSend: {0}", _queueMsgSend.Count));
                        _queueMsgSend = new ConcurrentQueue<KeyValuePair<IPAddress, byte[]>>();
                    }
                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("OnTransmitterSearch" + ex.StackTrace);
            }


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RecvProcess()
        {
            try
            {
                // Start of the interval for the dead-device sweep below.
                var delSearchTime = DateTime.Now;

                while (startSendAndReceiveProcess)
                {
                    // The current device is read once per pass, so the null check and the sends
                    // use the same object.
                    var currentDevice = NMCDevManager.CurrentDevice;
                    if (currentDevice != null)
                    {
                        while (!_queueMsgRecv.IsEmpty)
                        {
                            byte[] item;
                            if (_queueMsgRecv.TryDequeue(out item))
                            {
                                // Every queued packet goes to the device that was current when
                                // this drain pass began, not when it was queued.
                                UDPHelper.UdpSend(currentDevice.IPAddr, ref item, item.Length, 7999);
                            }
                        }
                    }

                    if (_queueMsgRecv.Count > 1000)
                    {
                        Console.WriteLine(string.Format("clear queue _queueMsgRecv: {0}", _queueMsgRecv.Count));
                        _queueMsgRecv = new ConcurrentQueue<byte[]>();
                    }

                    // Runs about every 500 ms whether or not a device is current; with 10 ms
                    // sleeps that is roughly every 50 passes.
                    if (DateTime.Now.Subtract(delSearchTime).TotalMilliseconds > 500)
                    {
                        delSearchTime = DateTime.Now;
                        AesDataCenter.DeleteDieDevices();
                    }


                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("OnTransmitterSearch" + ex.StackTrace);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            // Close does not stop the drain threads or reset recvRunning. A pending receive
            // callback returns when it finds udpClient null, or ends the chain when EndReceive
            // reports ObjectDisposedException.
            if (udpClient != null)
            {
                try
                {
                    // The queues are static, so this discards pending packets for every instance,
                    // and UDPHelper's send queue is cleared as well.
                    _queueMsgSend = new ConcurrentQueue<KeyValuePair<IPAddress, byte[]>>();
                    _queueMsgRecv = new ConcurrentQueue<byte[]>();
                    UDPHelper._queueMsgSend.Clear();
                    udpClient.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(@"udpClient.Close exception: " + ex.Message);
                }
                udpClient = null;
            }
        }

        /// <summary>
        /// 设置数据到队列
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPackToQueue(byte[] data)
        {
            // The lock is shared with ClearQueue, so an enqueue cannot interleave with the swap
            // there.
            lock (obj)
            {
                // 所有需要处理的数据放到队列里面
                _queueMsgRecv.Enqueue(data);
            }
        }

        /// <summary>
        /// 清空队列
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearQueue()
        {
            // New queues replace the old ones; the drain threads pick them up on their next pass
            // because they reread the fields.
            lock (obj)
            {
                _queueMsgSend = new ConcurrentQueue<KeyValuePair<IPAddress, byte[]>>();
                _queueMsgRecv = new ConcurrentQueue<byte[]>();
            }
        }

        /// <summary>
        /// 获取本机IP列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<NetWorkCard> GetNetworkCardsInfo()
        {
            // Uses the same filter as GetNetworkCards but also keeps the adapter name, so an
            // adapter with two IPv4 addresses appears twice.
            var ips = new List<NetWorkCard>();
            var nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics)
            {
                if (adapter.OperationalStatus != OperationalStatus.Up ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (var uni in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (uni.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        NetWorkCard temp = new NetWorkCard { Ipaddress = uni.Address, NetWorkCardName = adapter.Name };
                        ips.Add(temp);
                    }
                }
            }
            return ips;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RecvQueuePush(KeyValuePair<IPAddress, byte[]> kv)
        {
            // _queueMsgSend is enqueued under obj2, while ClearQueue replaces it under obj.
            lock (obj2)
            {
                // 所有需要处理的数据放到队列里面
                _queueMsgSend.Enqueue(kv);
            }
        }
    }

    /// <summary>
    /// One adapter address for display. CardInfos shows the adapter name, a colon, then the address
    /// text, and IsSelect holds a selection flag.
    /// </summary>
    public class NetWorkCard
    {
        public bool IsSelect { get; set; }
        public string NetWorkCardName { get; set; }
        public IPAddress Ipaddress { get; set; }

        public string CardInfos
        {
            get { return string.Format("{0}:{1}", NetWorkCardName, Ipaddress); }
        }
    }
}
