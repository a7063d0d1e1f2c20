/*
 * Finds which local IPv4 address can reach a given device, and holds shared network settings.
 * StartSelect sends one cached device-info request from a UDP socket bound to each address in
 * UDPCollection.IPList. The first socket whose asynchronous receive completes while a check is
 * open reports its address to the caller's callback, and a DispatcherTimer closes the check after
 * 200 ms per address. The mIsChecking flag and the callback are shared by StartSelect, the receive
 * callbacks and the timer, all guarded by mCheckingLock. The per-address sockets stay cached and
 * keep receiving between checks. UDPCollection's static fields hold adapter lists, ports and
 * multicast addresses, and its two methods fill the lists from the system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.Collections;
using System.Management;
using DSP.Common;

namespace DSP.Protocol
{
    /// <summary>
    /// 自动选卡辅助类
    /// </summary>
    public class NICSelectHelper
    {
        /// <summary>
        /// Boxed bool meaning a selection window is open. StartSelect sets it, and only the timer
        /// tick clears it.
        /// </summary>
        static object mIsChecking = false;  //检测标志位
        static readonly object mCheckingLock = new object();

        static byte[] mSendData;

        /// <summary>
        /// Callback for the current check. It is set to null after the first report or when the
        /// window closes, so it fires at most once per check.
        /// </summary>
        static Action<IPAddress> NICSelected;

        static System.Windows.Threading.DispatcherTimer mTimer;

        /// <summary>
        /// One receiving UdpClient per local address, created on first use and reused by later
        /// checks.
        /// </summary>
        static Dictionary<IPAddress, UdpClient> mUdpClientDics = new Dictionary<IPAddress, UdpClient>();
        /// <summary>
        /// 开始网卡检测
        /// </summary>
        public static void StartSelect(IPAddress desAddr, Action<IPAddress> nicSelected)
        {
            if (mSendData == null)
            {   
                InitSendData();
            }

            if (mTimer == null)
            {
                InitTimer();
            }

            lock (mCheckingLock)
            {
                // A call made while a window is open returns at once and leaves the earlier
                // callback in place, so the new callback is never invoked.
                if ((bool)mIsChecking)
                {
                    return;
                }
                mIsChecking = true;
            }

            NICSelected = nicSelected;

            //IPList包含未初始化得和回环地址，需要滤出
            List<IPAddress> ipList = new List<IPAddress>();
            // IPList holds flat triples of address, subnet mask and MAC string, as
            // DectectNetInterface fills it, so stepping by 3 visits only the addresses.
            for (int i = 0; i < UDPCollection.IPList.Count; i += 3)
            {
                string ip = UDPCollection.IPList[i].ToString();
                IPAddress ipAddr = IPAddress.Parse(ip);
                ipList.Add(ipAddr);
            }
            ipList = ipList.FindAll(x => x.AddressFamily == AddressFamily.InterNetwork);

            // The window grows with the number of addresses; for example, three addresses give 3 ×
            // 200 = 600 ms.
            mTimer.Interval = TimeSpan.FromMilliseconds(ipList.Count * 200);

            IPEndPoint ep = new IPEndPoint(desAddr, UDPCollection.DefaultPortDes);
            foreach (IPAddress ipAddr in ipList)
            {


                try
                {
                    if (!mUdpClientDics.ContainsKey(ipAddr))
                    {
                        // A failure to create a client or to send for one address is swallowed, so
                        // that address simply takes no part in this check.
                        UdpClient client = CreateUnicastUDP(ipAddr);
                        mUdpClientDics.Add(ipAddr, client);
                    }
                    mUdpClientDics[ipAddr].Send(mSendData, mSendData.Length, ep);
                }
                catch
                {

                }
            }

            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it in
            // InitTimer, so closing the window depends on that thread's dispatcher running.
            mTimer.Start();

        }

        //创建本地单播UDP
        static UdpClient CreateUnicastUDP(IPAddress sourceIP)
        {
            try
            {
                // Port 0 lets the system choose a free port, so each address gets its own socket
                // without a fixed local port.
                UdpClient UDPClient = new UdpClient(new IPEndPoint(sourceIP, 0));
                uint IOC_IN = 0x80000000;
                uint IOC_VENDOR = 0x18000000;
                // The combined code is 0x80000000 | 0x18000000 | 12 = 0x9800000C. Passing false
                // turns off Windows' reporting of ICMP port-unreachable replies as a connection
                // reset, so a send to a closed port does not make the pending receive fail.
                uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)  //此控制码只有Windows支持
                    UDPClient.Client.IOControl((int)SIO_UDP_CONNRESET, new byte[] { Convert.ToByte(false) }, null);
                UDPClient.Client.Blocking = false;
                List<object> paramList = new List<object>();
                paramList.Add(sourceIP);
                // The source address travels in the async state so the callback can find its
                // client in mUdpClientDics.
                UDPClient.BeginReceive(UdpRecvFunc, paramList);
                return UDPClient;
            }
            catch (Exception)
            {
                // The underlying exception is replaced by this generic one, which StartSelect's
                // catch then swallows.
                throw new Exception("单播创建失败. ");
            }
        }

        //单播监听
        static void UdpRecvFunc(IAsyncResult Result)
        {
            try
            {
                var paramList = Result.AsyncState as List<object>;
                IPAddress sourceIP = paramList[0] as IPAddress;

                // The address is reported when the receive completes, before EndReceive reads the
                // datagram. Clearing NICSelected inside the lock lets only the first responding
                // address reach the caller. The callback runs on the thread that completes the
                // receive, not on the dispatcher.
                lock (mCheckingLock)
                {
                    if ((bool)mIsChecking && mUdpClientDics.ContainsKey(sourceIP))
                    {
                        if (NICSelected != null)
                        {
                            try
                            {
                                NICSelected(sourceIP);
                            }
                            catch (Exception)
                            {

                            }
                            NICSelected = null;
                        }
                    }
                }

                if (sourceIP != null && mUdpClientDics.ContainsKey(sourceIP))
                {
                    UdpClient U = mUdpClientDics[sourceIP];
                    //根据 .NET F/W 的不同版本决定采用同步或异步来接收数据
                    //异步方式
                    IPEndPoint IPEP = null;
                    byte[] buffer = null;
                    try
                    {
                        buffer = U.EndReceive(Result, ref IPEP);
                    }
                    catch (Exception)
                    {

                    }


                    // Re-arming after every completion, even after a failed EndReceive, keeps the
                    // socket listening for later checks. If BeginReceive itself throws, the outer
                    // catch ends the receive chain for that socket.
                    U.BeginReceive(UdpRecvFunc, paramList);

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 获取IP
        /// </summary>
        static void InitSendData()
        {
            // No data is set, so ToBytes pads the payload with 16 zero bytes. The frame is built
            // once and reused for every address and every check.
            MsgData msgData = new MsgData
            {
                messageType = MsgType.MSG_GET_DEVINFO,
                subtype = 2,
                port = UDPCollection.DefaultPortDes
            };

            mSendData = msgData.ToBytes();
        }

        static void InitTimer()
        {
            mTimer = new System.Windows.Threading.DispatcherTimer();
            mTimer.Tick += MTimer_Tick;
        }
        private static void MTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per check. Clearing the flag lets the next
            // StartSelect proceed and makes any late reply be ignored.
            mTimer.Stop();
            lock (mCheckingLock)
            {
                mIsChecking = false;
                NICSelected = null;
            }
        }


    }
    /// <summary>
    /// UDP协议辅助类
    /// </summary>
    public class UDPCollection
    {
        public static List<MultiNetIpDic> MultiNetIpList = new List<MultiNetIpDic>();

        public static UDPSingle BackUpUDP;

        public static Dictionary<IPAddress, UDPSingle> DicUDPHelper = new Dictionary<IPAddress, UDPSingle>();    //底层机器设备集合

        public static ArrayList IPList = new ArrayList(0);      //本机IP地址、子网掩码、IP地址对数组

        //目标端口，默认为 6001
        public static int DefaultPortDes = 6001;

        //面板端口
        public static int PannelPortDes = 50000;

        //广播地址，测试时可指向本机
        public static IPAddress BroadcastAddr = IPAddress.Broadcast;

        //IO控制码：当 code 参数为 SIO_UDP_CONNRESET 时，如果传入true值，
        //则 sock 对象在接收UDP数据包时，
        //当底层返回强制关闭连接的操作系统状态后，将不在 BeginReceive 方法的异步回调函数中返回异常，
        //而是将异常捕获到异步操作上下文的异常参数中。

        //当 code 参数为由=2550136840（=0x98000006） 时，如果传入true值，
        //则 sock 对象在接收UDP数据包时，会将 Internet 控制报文协议 (ICMP) 的控制消息视为异常。
        //因此，底层ICMP返回的 端口不可达 错误，
        //将不在 BeginReceive 方法的异步回调函数中返回异常，
        //而是将异常捕获到异步操作上下文的异常参数中。

        public static uint IOC_IN = 0x80000000;
        public static uint IOC_VENDOR = 0x18000000;


        //组播地址相关参数

        //发送组播地址，自动换卡时使用
        public static IPAddress SendMulticastGroupAddr = IPAddress.Parse("239.16.0.8");

        //接收组播地址，自动换卡时使用
        public static IPAddress ReceviceMulticastGroupAddr = IPAddress.Parse("239.16.0.9");

        //组播端口号，自动换卡时使用
        public static int MulticastGroupPort = 6001;

        //存放Common卡中可点选使用的IP集合列表
        public static List<IPAddress> CanUsedIPList = new List<IPAddress>();

        //公用UDP对象类
        public static UDPSingle CommonUDP = new UDPSingle(IPAddress.None);

        public static void GetMultiNetIp()
        {
            MultiNetIpList.Clear();

            // The counter advances for every interface, including those without IPv4 or a MAC, and
            // is stored plus 2. The first enumerated interface gives 3 and the second gives 4, and
            // all addresses of one interface share that value.
            int sourceIndex = 0; //获取到多网卡时 从2 开离始  默认 两张卡  一个不支持IPV4   两个都为 0~1

            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface item in interfaces)
            {
                sourceIndex++;
                if (item.Supports(NetworkInterfaceComponent.IPv4))
                {
                    UnicastIPAddressInformationCollection IpCollection = item.GetIPProperties().UnicastAddresses;  //一张网卡可以绑定多个IP
                    if (IpCollection.Count > 0)
                    {
                        foreach (UnicastIPAddressInformation IpA in IpCollection)
                        {
                            if (IpA.Address.AddressFamily == AddressFamily.InterNetwork)  //只取IPV4 的网卡地址
                            {
                                string sPhy = item.GetPhysicalAddress().ToString();
                                // Interfaces with an empty physical address are skipped, though
                                // they have already advanced sourceIndex.
                                if (!string.IsNullOrEmpty(sPhy))
                                {
                                    MultiNetIpList.Add(new MultiNetIpDic() { mac = sPhy, ip = IpA.Address, sourceIndex = sourceIndex + 2 });
                                }
                            }
                        }
                    }
                }
            }
        }

        //判断网卡是否可用
        public static bool DectectNetInterface(ref ArrayList LocalIP)
        {
            // Returns false only for a null list. Otherwise the list is cleared and refilled in
            // place, and true is returned even when no adapter qualifies.
            if (LocalIP == null)
                return false;
            LocalIP.Clear();
            using (ManagementClass mgmtClss = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            {
                using (ManagementObjectCollection objCol = mgmtClss.GetInstances())
                {
                    foreach (ManagementObject obj in objCol)
                    {
                        string svcName = obj["ServiceName"] as string ?? string.Empty;
                        string svcNameLower = svcName.ToLower();
                        // Adapters whose WMI service name contains any of these substrings are
                        // left out entirely.
                        if (svcNameLower.Contains("vmnetadapter")
                            || svcNameLower.Contains("ppoe")
                            || svcNameLower.Contains("bthpan")
                            || svcNameLower.Contains("tapvpn")
                            || svcNameLower.Contains("ndisip")
                            || svcNameLower.Contains("sinforvnic"))
                            continue;

                        bool ipEnable = false;
                        try
                        {
                            // A missing or unconvertible value counts as disabled.
                            ipEnable = Convert.ToBoolean(obj["ipEnabled"]);
                        }
                        catch { }
                        if (!ipEnable)
                            continue;

                        string[] ips = obj["IPAddress"] as string[];
                        string[] subnets = obj["IPSubnet"] as string[];
                        string mac = obj["MacAddress"] as string ?? "";
                        if (ips == null || subnets == null)
                            continue;

                        // Addresses and subnet masks are paired by position up to the shorter
                        // array. For example, 2 addresses and 1 mask yield only the first pair.
                        int num = Math.Min(ips.Length, subnets.Length);

                        for (int i = 0; i < num; i++)
                        {
                            if (string.IsNullOrWhiteSpace(ips[i]) || string.IsNullOrWhiteSpace(subnets[i]))
                                continue;
                            if (ips[i] == "0.0.0.0")
                                continue;
                            IPAddress ip, subnet;
                            if (!IPAddress.TryParse(ips[i], out ip) ||
                                !IPAddress.TryParse(subnets[i], out subnet))
                                continue;
                            LocalIP.Add(ip);
                            LocalIP.Add(subnet);
                            // Each accepted address appends exactly three entries, keeping the
                            // triple layout that StartSelect relies on. The MAC is the WMI string,
                            // or empty when absent.
                            LocalIP.Add(mac);
                        }
                    }
                }
            }
            return true;
        }
    }
}
