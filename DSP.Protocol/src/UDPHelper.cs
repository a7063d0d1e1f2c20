/*
 * Sends and receives UDP datagrams for the protocol layer through cached per-local-IP sockets, and
 * passes every packet it receives to CommonMsgManager. Plain unicast sends are queued and drained
 * one per tick by a 10 ms timer that GetMultiNetIp starts. Search, broadcast and multicast sends
 * go out at once on each IPv4 address that GetMultiNetIp collected, so that method must run before
 * them. Each cached socket runs its own BeginReceive loop that re-arms after every datagram. A
 * separate level socket bound to a fixed port carries level traffic, and UdpEnd closes and clears
 * the cached lists.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Timers;
using System.Linq;
using DSP.Common;

namespace DSP.Protocol
{
	/// <summary>
	/// UDPHelper 的摘要说明。
	/// </summary>
	/// 
	public class UDPHelper
	{
        /// <summary>
        /// Rebuilt by GetMultiNetIp with one entry per IPv4 unicast address on interfaces that have
        /// a non-empty MAC; the search and multicast sends iterate it.
        /// </summary>
        public static List<MultiNetIpDic> multiNetIpList = new List<MultiNetIpDic>();
        /// <summary>
        /// Local IPs whose broadcast or multicast socket has had a receive callback fire; UdpSend
        /// falls back to the first entry when LocalIP is null or the destination is loopback.
        /// </summary>
        public static List<IPAddress> CanUsedIPList = new List<IPAddress>();

        //发送多播组地址
        public static IPAddress SendMulticastGroupAddr = IPAddress.Parse("239.0.0.188");//239.0.0.188
        //接收多播组地址
        public static IPAddress ReceviceMulticastGroupAddr = IPAddress.Parse("239.16.0.9");//239.16.0.9
        //多播组端口
        public static int MulticastGroupPort = 9996;

		#region Variables Definition
        public const int PortSource = 6000;
        /// <summary>
        /// Substituted when the queued UdpSend is given port 0, and used as the destination port
        /// for every UdpSendForLevel(IPAddress) call.
        /// </summary>
        public const int DefaultPortDes = 6001;
        public const int PannelPortDes = 50000;
        public const int DantePortDes = 8000;
        public const int MultiPort = 8000;

		/// <summary>
		/// Source address for unicast and level sockets, set by UdpInit or UdpSetLocalIP; while it
		/// is null UdpSend picks a fallback address instead.
		/// </summary>
		public static IPAddress LocalIP;
		public static ArrayList IPList = new ArrayList(0); // Save Local IP.
        /** WSAIoctl command to disable new UDP behavior. */
        public const uint IOC_IN = 0x80000000;
        /// <summary>
        /// ORed with IOC_IN and 12 to build the SIO_UDP_CONNRESET code in CreateUnicastUDPForLevel
        /// and CreateUnicastUDPForTimeOut; CreateUnicastUDP declares its own local copies.
        /// </summary>
        public const uint IOC_VENDOR = 0x18000000;

		/// <summary>
		/// Created lazily by UdpSendForLevel and set back to null by UdpRecvFuncForLevel when a
		/// receive fails, so the next level send builds a new socket.
		/// </summary>
		private static UdpClient _udpClientForLevel = null;

		/** Unicast Client List. */
        private static List<UnicastClient> UnicastClientList = new List<UnicastClient>();
        private static List<UnicastClient> UnicastClientListForLevel = new List<UnicastClient>();
        private static Dictionary<int,UdpClient> UnicastClientDic = new Dictionary<int,UdpClient>();

		/// <summary>
		/// Local port of the socket used by the most recent UdpSend(IPEndPoint) call.
		/// </summary>
		public static int ConnectedPort = 0;
		/// <summary>
		/// Bind attempts left for the level socket; it goes down once per failed bind and nothing
		/// here resets it, so all calls together get at most ten attempts.
		/// </summary>
		private static int _tryPortCount = 10;
        /// <summary>
        /// Port for the level socket, starting at 65432 and raised by one after each failed bind,
        /// so the tenth attempt uses 65441.
        /// </summary>
        private static int _levelPort = 65432;

        /// <summary>
        /// Guarded by locking the queue itself; UdpSend(IPAddress) enqueues and _timerSend_Elapsed
        /// dequeues.
        /// </summary>
        public static Queue<SendMsg> _queueMsgSend = new Queue<SendMsg>();
        /// <summary>
        /// Started by GetMultiNetIp with a 10 ms interval; each tick sends at most one queued
        /// message.
        /// </summary>
        public static System.Timers.Timer _timerSend = new System.Timers.Timer();
		
		#endregion

		#region Local IP and Subnet net
		/// <summary>
		/// Detect the Subnet and local ip
		/// </summary>
		public static bool DectectNetInterface(ref ArrayList LocalIP)
		{
			// Returns false only for a null list; otherwise the list is cleared and refilled, and
			// true is returned even if no adapter qualifies.
			if (LocalIP == null) 
				return false;
			
			//Collect the information of the local NICs.
			ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection nics = wmi.GetInstances();
			LocalIP.Clear();
			// Detect local ip
			foreach (ManagementObject nic in nics)
			{
				string serviceName = nic["ServiceName"] as string;
                // Adapters whose service name contains any of these substrings are skipped before
                // their addresses are read.
                if (serviceName.ToLower().Contains("vmnetadapter") ||
                    serviceName.ToLower().Contains("ppoe") ||
                    serviceName.ToLower().Contains("bthpan") ||
                    serviceName.ToLower().Contains("tapvpn") ||
                    serviceName.ToLower().Contains("ndisip") ||
                    serviceName.ToLower().Contains("sinforvnic"))//虚拟网卡
                {
                    continue;
                }
                if (System.Convert.ToBoolean(nic["ipEnabled"]))
                {
                    // IPAddress and IPSubnet are parallel arrays, so the mask for address i is
                    // read at the same index i.
                    for (int i = 0; i < (nic["IPAddress"] as string[]).Length; i++)
                    {
                        //IP v4
                        IPAddress ipLocal = IPAddress.Parse((nic["IPAddress"] as string[])[i]);
                        if (ipLocal.ToString().Equals("0.0.0.0"))
                            continue;
                        IPAddress net = IPAddress.Parse((nic["IPSubnet"] as string[])[i]);
                        string mac = nic["MacAddress"].ToString();
                        // Each address adds three entries in the order IP, subnet mask, MAC
                        // string, so readers of the list must step through it in groups of three.
                        LocalIP.Add(ipLocal);
                        LocalIP.Add(net);
                        LocalIP.Add(mac);
                    }
                }
				nic.Dispose();
			}
            return true;
		}

        public static void GetMultiNetIp()
        {
            // The list is rebuilt from scratch, so addresses that have disappeared are dropped.
            multiNetIpList.Clear();
            int sourceIndex = 0;
            // Messages still waiting in the queue are discarded here, not sent.
            _queueMsgSend.Clear();
            if (!_timerSend.Enabled)
            {
                _timerSend.Interval = 10;
                _timerSend.Start();
                // Removing the handler before adding it keeps it attached once, however many times
                // this method runs.
                _timerSend.Elapsed -= _timerSend_Elapsed;
                _timerSend.Elapsed += _timerSend_Elapsed;
            }
            NetworkInterface[] fNetworkInterface = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface fNI in fNetworkInterface)
            {
                // Counts every interface in enumeration order, including ones skipped below, and
                // the stored value adds 2; the third interface, for example, is stored as 5.
                sourceIndex++;
                if (fNI.Supports(NetworkInterfaceComponent.IPv4))
                {
                    UnicastIPAddressInformationCollection ipCollection = fNI.GetIPProperties().UnicastAddresses;
                    if (ipCollection.Count > 0)
                    {
                        foreach (UnicastIPAddressInformation ipadd in ipCollection)
                        {
                            if (ipadd.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                string macAdd = fNI.GetPhysicalAddress().ToString();
                                // Interfaces that report an empty physical address are left out.
                                if (!string.IsNullOrEmpty(macAdd))
                                {
                                    multiNetIpList.Add(new MultiNetIpDic 
                                    {
                                        mac = macAdd,
                                        ip = ipadd.Address,
                                        sourceIndex = sourceIndex + 2,
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

		#endregion

        public static IPAddress GetLocalBandIP()
        {
            return LocalIP;
        }

		/// <summary>
		/// Initialize UDP communication
		/// </summary>
		public static bool UdpInit( IPAddress LocalIP)
		{
		   // Only stores the address; sockets are created later, on first send.
		   UDPHelper.LocalIP = LocalIP;
		   return true;
		}

		/// <summary>
		/// Create unicast udp.
		/// </summary>
        private static UdpClient CreateUnicastUDP(IPEndPoint desAddr,IPAddress sourceIP)
		{
		    try
		    {
                IPAddress bindIP = sourceIP;
                if (desAddr.Address.Equals(IPAddress.Parse("127.0.0.1")))
                {
                    bindIP = IPAddress.Parse("0.0.0.0");
                }
                UdpClient udp = new UdpClient(new IPEndPoint(bindIP, 0));
		        //#define SIO_UDP_CONNRESET _WSAIOW(IOC_VENDOR,12)
                const uint IOC_IN = 0x80000000;
                const uint IOC_VENDOR = 0x18000000;
                // SIO_UDP_CONNRESET set to false stops Windows from reporting an ICMP
                // port-unreachable as a connection reset on later receives, which would otherwise
                // end the receive loop.
                const uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;
		        if (Environment.OSVersion.Platform == PlatformID.Win32NT)  //此控制码只有Windows支持
		            udp.Client.IOControl(unchecked((int)SIO_UDP_CONNRESET), new byte[] { Convert.ToByte(false) }, null);
                udp.Client.Blocking = false;

                // Index 0 holds the destination the socket was first created for and index 1 holds
                // the local IP it is cached under; the receive callbacks read them back by
                // position.
                List<Object> list = new List<object>();
                list.Add(desAddr);
                list.Add(sourceIP);

                // The state list holds the destination and the source IP the client is listed
                // under, in that order. UdpRecvFunc reads them back by position.
                udp.BeginReceive(new AsyncCallback(UdpRecvFunc), list);
				return udp;
			}
            catch (Exception )
			{
				// Any creation error is replaced by this generic exception, which the send methods
				// catch and turn into false or a skipped interface.
				throw new Exception("单播创建失败. ");
			}
		}

        private static UdpClient CreateUnicastUDPForLevel(IPEndPoint desAddr, IPAddress sourceIP)
        {
            try
            {
                // Bound to a fixed port on sourceIP, unlike the ephemeral unicast sockets, so that
                // replies come back to a known port.
                UdpClient udp = new UdpClient(new IPEndPoint(sourceIP, _levelPort));
                //#define SIO_UDP_CONNRESET _WSAIOW(IOC_VENDOR,12)
                const uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)  //此控制码只有Windows支持
                    udp.Client.IOControl(unchecked((int)SIO_UDP_CONNRESET), new byte[] { Convert.ToByte(false) }, null);
                udp.Client.Blocking = false;

                List<Object> list = new List<object>();
                list.Add(desAddr);
                list.Add(sourceIP);

                udp.BeginReceive(new AsyncCallback(UdpRecvFuncForLevel), list);
                return udp;
            }
            catch (Exception)
            {
                // On a bind failure the next port is tried recursively until _tryPortCount reaches
                // zero.
                _tryPortCount--;
                if (_tryPortCount > 0)
                {
                    _levelPort++;
                    return CreateUnicastUDPForLevel(desAddr, sourceIP);
                }
                else
                {
                    throw new Exception("单播创建失败. ");
                }
            }
        }

        private static UdpClient CreateUnicastUDPForTimeOut(int sourceIndex)
        {
            try
            {
                // Binds to any address on an ephemeral port; the timeout applies only to
                // synchronous receives.
                UdpClient udp = new UdpClient(0);
                //#define SIO_UDP_CONNRESET _WSAIOW(IOC_VENDOR,12)
                udp.Client.ReceiveTimeout = 5000;

                const uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)  //此控制码只有Windows支持
                    udp.Client.IOControl(unchecked((int)SIO_UDP_CONNRESET), new byte[] { Convert.ToByte(false) }, null);

                udp.BeginReceive(new AsyncCallback(UdpRecvFunc), sourceIndex);

                return udp;
            }
            catch (Exception)
            {
                throw new Exception("单播创建失败. ");
            }
        }

        public static bool UdpSetLocalIP(IPAddress localIP)
        {
            try
            {
                LocalIP = localIP;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

		/// <summary>
		/// 关闭并释放全部Udp.
		/// </summary>
		public static bool UdpEnd()
		{
			// Closes the sockets in the dictionary and in both lists, then empties each
			// collection; _udpClientForLevel is left as it is.
			foreach( UdpClient c in UnicastClientDic.Values)
			{
				c.Close();
			}
            UnicastClientDic.Clear();
            foreach (UnicastClient uc in UnicastClientList)
            {
                uc.udp.Close();
            }
            UnicastClientList.Clear();
            foreach (UnicastClient uc in UnicastClientListForLevel)
            {
                uc.udp.Close();
            }
            UnicastClientListForLevel.Clear();
            return true;
		}

		/// <summary>
		/// 发送UDP消息
		/// </summary>
        public static bool UdpSend(IPAddress IP, ref Byte[] SendData, int length, int port)
		{
		    if (IP == null) 
                return false;
			// A zero port is replaced by DefaultPortDes (6001) before the message is queued.
			if(port == 0)
			{
				port = DefaultPortDes;
			}
            // The caller's array is stored by reference, not copied, so its contents must stay
            // unchanged until the timer has sent it.
            SendMsg sendMsg = new SendMsg { ip = IP, data = SendData, length = length, port = port };
            lock (_queueMsgSend)
            {
                _queueMsgSend.Enqueue(sendMsg);
            }
            // True means only that the message was queued.
            return true; 

		}

        private static void _timerSend_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_queueMsgSend)
            {
                if (_queueMsgSend.Count > 0)
                {
                    // The message is peeked, sent, then dequeued; the send result is ignored, so a
                    // failed send is still removed and not retried.
                    SendMsg sm = _queueMsgSend.Peek();
                    if (sm != null)
                    {
                        // Routes through the IPEndPoint overload, which picks the socket by local
                        // IP; the lock is held during the send, so enqueuing callers wait.
                        UdpSend(new IPEndPoint(sm.ip, sm.port), ref sm.data, sm.length, 0);
                        _queueMsgSend.Dequeue();
                    }
                }
            }
        }

        public static bool UdpSendForSearch(IPAddress IP, ref Byte[] SendData, int length, int port)
        {
            if (IP == null)
                return false;
            // Unlike UdpSend(IPAddress), a zero port is passed through unchanged here.
            return UdpSendForSearch(new IPEndPoint(IP, port), ref SendData, length, 0);
        }

        public static bool UdpSendForLevel(IPAddress IP, ref Byte[] SendData, int length)
        {
            if (IP == null)
                return false;
            return UdpSendForLevel(new IPEndPoint(IP, DefaultPortDes), ref SendData, length, 1);
        }

        /// <summary>
        /// Local port of the socket whose UdpRecvFunc ran last; UdpSendForLevel writes it into each
        /// outgoing level packet.
        /// </summary>
        private static int _lastPort = 0;
        public static bool UdpSendForLevel(IPEndPoint addr, ref Byte[] sendData, int length, int sourceIndex)
        {
            try
            {
                if (_udpClientForLevel == null )
                {
                    _udpClientForLevel = CreateUnicastUDPForLevel(addr, LocalIP);
                }
                int port = _lastPort;
                byte[] bs = DataConvert.IntToBytes(port);
                // A copy is made so that the caller's array is not modified by the patches below.
                byte[] data = new byte[sendData.Length];
                Array.ConstrainedCopy(sendData, 0, data, 0, sendData.Length);
                // The port bytes go at offset 17 and byte 2 is set to 3, so sendData must be at
                // least 17 plus the IntToBytes length long; otherwise the copy throws and the
                // method returns false.
                Array.ConstrainedCopy(bs, 0, data, 17, bs.Length);
                data[2] = 3;
                _udpClientForLevel.Send(data, data.Length, addr);
            }
            catch (Exception )
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Unicast UDP Packet.
		/// </summary>
        public static bool UdpSend(IPEndPoint addr,ref Byte[] sendData, int length, int sourceIndex )
		{
			try
			{
                IPAddress localIp = LocalIP;
                if (localIp == null || addr.Address.Equals(IPAddress.Parse("127.0.0.1")))
                {
                    if (CanUsedIPList.Count == 0)
                    {
                        localIp = IPAddress.Parse("0.0.0.0");
                    }
                    else
                    {
                        localIp = CanUsedIPList.First<IPAddress>();
                    }
                }
                // Sockets are cached by local IP only, so one socket serves every destination;
                // endPoint records just the first one, and Send is always given addr.
                UnicastClient mclient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(localIp));
                if (mclient == null)
                {
                    mclient = new UnicastClient();
                    mclient.ip = localIp;
                    mclient.endPoint = addr;
                    mclient.udp = CreateUnicastUDP(addr, localIp);
                    UnicastClientList.Add(mclient);
                }
                UdpClient udp = mclient.udp;

                ConnectedPort = ((IPEndPoint)(udp.Client.LocalEndPoint)).Port;

                // Sends only the first length bytes of sendData.
                udp.Send(sendData, length, addr);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

        public static bool UdpSendForSearch(IPEndPoint addr, ref Byte[] sendData, int length, int sourceIndex)
        {
            try
            {
                // Each interface is tried on its own and a failure moves on to the next, so the
                // method returns true even when every send failed or the list is empty.
                foreach (MultiNetIpDic mIPDic in multiNetIpList)
                {
                    try
                    {
                        UnicastClient mclient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(mIPDic.ip));
                        if (mclient == null)
                        {
                            mclient = new UnicastClient();
                            mclient.ip = mIPDic.ip;
                            mclient.endPoint = addr;
                            mclient.udp = CreateUnicastUDP(addr, mIPDic.ip);
                            // sourceIndex is set only when the client is created here; a client
                            // first created by UdpSend keeps whatever value it had, because
                            // UdpSend does not set one.
                            mclient.sourceIndex = mIPDic.sourceIndex;
                            UnicastClientList.Add(mclient);
                        }
                        UdpClient udp = mclient.udp;

                        udp.Send(sendData, length, addr);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Unicast event function.
		/// </summary>
		/// <param name="Result">System.IAsyncResult</param>
        private static void UdpRecvFunc(IAsyncResult Result)
		{
            // State is the list built in CreateUnicastUDP; addr is the destination the socket was
            // created for, not the sender of this datagram.
            List<Object> list = Result.AsyncState as List<Object>;
            IPEndPoint addr = list[0] as IPEndPoint;
            IPAddress sourceIP = list[1] as IPAddress;
            UnicastClient mclient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(sourceIP));

            if (addr.Address.Equals(IPAddress.Broadcast) || addr.Address.Equals(SendMulticastGroupAddr))
            {
                // A reply on a broadcast or send-group socket marks its local IP as usable for
                // UdpSend's fallback; this happens before EndReceive, even if that call fails.
                if (sourceIP != null && !CanUsedIPList.Contains(sourceIP))
                    CanUsedIPList.Add(sourceIP);
            }

            // Callbacks for sockets no longer in UnicastClientList are ignored and their receive
            // loop stops.
            if (sourceIP != null && mclient != null)
            {
                UdpClient udp = mclient.udp;
                if (udp.Client == null)
                    return;
                _lastPort = ((IPEndPoint)(udp.Client.LocalEndPoint)).Port;
                try
                {
                    IPEndPoint groupep = null;
                    // groupep receives the actual sender, and that endpoint is what is passed on
                    // to CommonMsgManager.
                    byte[] data = udp.EndReceive(Result, ref groupep);
                    // Re-arming before the data is handled keeps the socket listening while this
                    // packet is processed.
                    udp.BeginReceive(new AsyncCallback(UdpRecvFunc), list);
                    if (data.Length > 8)
                    {
                        // The static helper has no per-device manager, so level packets (0xaa at
                        // offset 8) and all others go to the one CommonMsgManager list.
                        if (data[8] == 0xaa)
                        {
                            CommonMsgManager.AddDataToList1(groupep, ref data, mclient.sourceIndex, "");
                        }
                        else
                        {
                            CommonMsgManager.AddDataToList1(groupep, ref data, mclient.sourceIndex, "");
                        }
                    }
                    else
                    {
                        CommonMsgManager.AddDataToList1(groupep, ref data, mclient.sourceIndex, "");
                    }
                }
                catch (Exception)
                {
                    // A failed receive closes the socket and drops it from the cache, so the next
                    // send to that local IP creates a new one.
                    udp.Close();
                    UnicastClientList.Remove(mclient);
                }
            }
		}

        private static void UdpRecvFuncForLevel(IAsyncResult Result)
        {
            List<Object> list = Result.AsyncState as List<Object>;
            IPEndPoint addr = list[0] as IPEndPoint;
            IPAddress sourceIP = list[1] as IPAddress;

            if (sourceIP != null && _udpClientForLevel != null)
            {
                UdpClient udp = _udpClientForLevel;
                try
                {
                    IPEndPoint groupep = null;
                    byte[] data = udp.EndReceive(Result, ref groupep);
                    udp.BeginReceive(new AsyncCallback(UdpRecvFuncForLevel), list);
                    // Only datagrams from sender port 6002 are forwarded, with sourceIndex 0;
                    // others are dropped, but the loop has already re-armed.
                    if (groupep.Port == 6002)
                    {
                        CommonMsgManager.AddDataToList1(groupep, ref data, 0, "");
                    }
                }
                catch (Exception)
                {
                    // Clearing the field only if it still holds this socket keeps a newer level
                    // socket from being discarded.
                    udp.Close();
                    if (_udpClientForLevel == udp)
                        _udpClientForLevel = null;
                }
            }
        }

        public static void BroadcastSend(byte[] data, int port)
        {
            UdpSendForSearch(IPAddress.Broadcast, ref data, data.Length, port);
        }

        public static void MulticastGroupSend(byte[] data)
        {
            // Sends to SendMulticastGroupAddr on MulticastGroupPort, while replies are expected on
            // ReceviceMulticastGroupAddr, which each socket joins below.
            UdpSendForMulticastGroup(new IPEndPoint(SendMulticastGroupAddr, MulticastGroupPort), ref data, data.Length, 0);
        }

        public static bool UdpSendForMulticastGroup(IPEndPoint addr, ref Byte[] sendData, int length, int sourceIndex)
        {
            try
            {
                foreach (MultiNetIpDic mIPDic in multiNetIpList)
                {
                    try
                    {
                        UnicastClient mclient = UnicastClientList.FirstOrDefault(m => m.ip.Equals(mIPDic.ip));
                        if (mclient == null)
                        {
                            mclient = new UnicastClient();
                            mclient.ip = mIPDic.ip;
                            mclient.endPoint = addr;
                            mclient.udp = CreateUnicastUDP(addr, mIPDic.ip);
                            mclient.sourceIndex = mIPDic.sourceIndex;
                            UnicastClientList.Add(mclient);
                        }
                        UdpClient udp = mclient.udp;
                        try
                        {
                            // The join runs before every send; the finally block still sends if
                            // the join throws, and the exception then reaches the catch, which
                            // moves on to the next interface.
                            udp.JoinMulticastGroup(ReceviceMulticastGroupAddr);
                        }
                        finally
                        {
                            udp.Send(sendData, sendData.Length, addr);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
	}
}
