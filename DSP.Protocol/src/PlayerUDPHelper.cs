/*
 * Receives text control commands for a player or recorder as UDP datagrams on port 14043 and
 * forwards each parsed command through CommonMsgManager; it also sends hex-text or raw-byte
 * messages back out. Start binds the sockets and launches a listener thread, which loops on
 * ReceiveFrom while the shared static flag stays set. Each datagram goes to process, which splits
 * it on '|' and maps the first two fields to enum values through getControlTarget and
 * getControlType. Stop clears the flag and closes the listening socket to end the loop. All state
 * is static, so every caller shares one listener.
 */
using DSP.Common;
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace DSP.Protocol
{
    public class PlayerUDPHelper
    {
        /// <summary>
        /// Local port the listener binds to on all IPv4 interfaces. It is also the source port of
        /// the byte-array SendMsg, which sends through the listening socket.
        /// </summary>
        private static readonly int port = 14043;
        /// <summary>
        /// Destination port used by the string SendMsg, which replaces the port carried by its
        /// endPoint argument with this one.
        /// </summary>
        private static readonly int sendPort = 14044 ;
        private static Socket mServer;
        private static IPEndPoint mEndPoint;
        private static Thread mListenThread = null;
        /// <summary>
        /// Loop condition for the listener thread. Start sets it before starting the thread, and
        /// Stop clears it before closing the socket.
        /// </summary>
        private static bool flag = false;
        /// <summary>
        /// Separate socket for the string SendMsg, created only by initSockets. Before the first
        /// Start that overload sends nothing, and the resulting exception is swallowed.
        /// </summary>
        private static Socket mServerSend;
        public static event EventHandler<NetEventArgs> MsgRecived;

        /// <summary>
        /// 启动传声卡显示监听
        /// </summary>
        public static void Start()
        {
            // Rebinds port 14043 on every call, so a second Start without Stop fails to bind. A
            // finished thread cannot be started again, so each Start makes a new one.
            initSockets();
            mListenThread = new Thread(starListener);
            flag = true;
            mListenThread.Start();
        }
        /// <summary>
        /// 启动监听传声卡
        /// </summary>
        private static void starListener()
        {
            try
            {
                while (flag)
                {
                    // Fresh 1 KB buffer per datagram. A longer datagram, a network error or a
                    // failing handler loses only that datagram; Stop clears flag, and a socket
                    // left unbound by a failed second Start ends the loop.
                    try
                    {
                        byte[] data = new byte[1024];
                        // ReceiveFrom writes the sender's address into ep, but it is never read.
                        // The player address passed on comes from the payload's third field
                        // instead.
                        EndPoint ep = mEndPoint;
                        int length = mServer.ReceiveFrom(data, ref ep);
                        NetEventArgs arg = new NetEventArgs();
                        // The whole 1 KB buffer is handed on, including the zero bytes after the
                        // datagram; process removes them by trimming trailing '\0'.
                        arg.obj = data;
                        process(arg);
                    }
                    catch (Exception ex) when (mServer.IsBound)
                    { }
                }
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// 处理返回的数据
        /// </summary>
        /// <param name="args"></param>
        private static void process(NetEventArgs args)
        {
            // Expects ASCII text of the form target|type|address. For example,
            // "recorder.left|Pause|" followed by an IPv4 address becomes RECORDER_LEFT and PAUSE.
            // Fields after the third are ignored.
            string content = Encoding.ASCII.GetString((byte[])args.obj).TrimEnd('\0');
            if (string.IsNullOrEmpty(content))
                return;
            string[] strs = content.Split('|');
            if (strs.Length < 3)
                return;
            var msg = new PlayerControler()
            {
                target = getControlTarget(strs[0]),
                controlType = getControlType(strs[1])
            };
            // A message is forwarded only if the third field parses as an IP address. Unknown
            // target or type words still pass through as NONE.
            IPAddress PlayerIP = IPAddress.None;
            if (IPAddress.TryParse(strs[2], out PlayerIP))
            {
                NetEventArgs arg = new NetEventArgs();
                arg.IP = PlayerIP;
                arg.obj = msg;
                CommonMsgManager.NotifyPlayerMsgRecived(arg);
            }
        }
        /// <summary>
        /// 结束监听声卡
        /// </summary>
        public static void Stop()
        {
            // Closing the socket unblocks ReceiveFrom with an exception; with flag cleared, the
            // listener loop then ends.
            flag = false;
            try
            {
                // If Start never ran, mServer is null and the resulting exception lands in the
                // empty catch.
                mServer.Close();
                mServer.Dispose();
                mListenThread.Abort();
            }
            catch (Exception ex)
            { }
        }
        #region 私有方法
        /// <summary>
        /// 初始化监听套接字
        /// </summary>
        private static void initSockets()
        {
            mServer = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            mEndPoint = new IPEndPoint(IPAddress.Any, port);
            mServer.Bind(mEndPoint);

            // Bind is not called here, so the operating system picks a source port on the first
            // SendTo.
            mServerSend = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        }
        /// <summary>
        /// 向外发送消息
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="data"></param>
        public static void SendMsg(EndPoint endPoint, string data)
        {
            try
            {
                // Only the text before the first ':' of the endpoint's string form is used as the
                // host, so the message always goes to sendPort on that host.
                string[] str = endPoint.ToString().Split(':');
                IPEndPoint ip = new IPEndPoint(IPAddress.Parse(str[0]), sendPort);
                // Spaces and line breaks are removed first, so text formatted with them reaches
                // DataConvert.StrToHexByte as one unbroken string.
                data = data.Replace(" ", ""); 
                data = data.Replace("\n", ""); 
                data = data.Replace("\r", "");
                byte[] msg = DataConvert.StrToHexByte(data);
                mServerSend.SendTo(msg, ip);
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Sends the bytes unchanged to the given endpoint through the listening socket, so the
        /// datagram leaves from port 14043. Failures are swallowed.
        /// </summary>
        public static void SendMsg(IPEndPoint endPoint, byte[] data)
        {
            try
            {
                mServer.SendTo(data, endPoint);
            }
            catch (Exception ex)
            { }
        }
        #endregion
        #region 私有方法
        private static Enum_ControlTarget getControlTarget(string target)
        {
            // Matching is case-insensitive because of ToLower. Any word not listed, including an
            // empty field, yields NONE.
            Enum_ControlTarget result = Enum_ControlTarget.NONE;
            target = target.ToLower();
            switch (target)
            {
                case "player": result = Enum_ControlTarget.PLAYER; break;
                case "recorder": result = Enum_ControlTarget.RECORDER; break;
                case "recorder.left": result = Enum_ControlTarget.RECORDER_LEFT; break;
                case "recorder.right": result = Enum_ControlTarget.RECORDER_RIGHT; break;
            }
            return result;
        }
        private static Enum_ControlType getControlType(string typeStr)
        {
            Enum_ControlType result = Enum_ControlType.NONE;
            typeStr = typeStr.ToLower();
            switch (typeStr)
            {
                // "play" and "start" both map to PLAY, and "next" maps to the member spelled NETX.
                case "play":
                case "start":
                    result = Enum_ControlType.PLAY; break;
                case "pre":
                    result = Enum_ControlType.PRE; break;
                case "next":
                    result = Enum_ControlType.NETX; break;
                case "pause":
                    result = Enum_ControlType.PAUSE; break;
                case "stop":
                    result = Enum_ControlType.STOP; break;
                case "autoplay":
                    result = Enum_ControlType.AUTOPLAY; break;
                case "volume":
                    result = Enum_ControlType.VOLUME; break;
            }
            return result;
        }
        #endregion
    }
    /// <summary>
    /// 用于处理传声卡控制信息
    /// </summary>
    public class PlayerControler
    {
        public Enum_ControlTarget target;
        public Enum_ControlType controlType;
    }
}
