// Stands in for a DSP device (台标仪 or panel) on the network, as CmdManager sends to it and
// MsgManager / CommonMsgManager (003) read its replies: it listens on UDP 127.0.0.1 (a free port,
// which the caller gives to UDPCollection.DefaultPortDes / PannelPortDes), answers the device and
// panel searches with its devInfo / tag_pannel and takes the upgrade slices, asking for the next
// one after each slice it keeps.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DSP.Common;
using DSP.Protocol;

namespace DspDevice
{
    public class Device : IDisposable
    {
        private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private MemoryStream image = new MemoryStream();
        private int expected;

        public byte DeviceType;
        public string Name;
        public string Version;

        /// <summary>
        /// What the device reported after the last slice; null until then.
        /// </summary>
        public strCode? Result;

        /// <summary>
        /// The slices kept so far, in order (the last one with the zero padding of its frame).
        /// </summary>
        public byte[] Image { get { return image.ToArray(); } }

        public int Port { get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; } }

        /// <summary>
        /// Raised with each frame the device sends back.
        /// </summary>
        public event Action<byte[]> Replied;

        public Device(byte deviceType, string name, string version)
        {
            DeviceType = deviceType;
            Name = name;
            Version = version;
            new Thread(Receive) { IsBackground = true }.Start();
        }

        private void Receive()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    MsgData m = new MsgData();
                    m.FromBytes(udp.Receive(ref from));
                    byte[] reply = Answer(m);
                    if (reply != null)
                    {
                        udp.Send(reply, reply.Length, from);
                        Replied?.Invoke(reply);
                    }
                }
            }
            catch (Exception)
            {
                // closed by Dispose
            }
        }

        private byte[] Answer(MsgData m)
        {
            switch (m.messageType)
            {
                case MsgType.MSG_GET_DEVINFO:
                    DataStructs.devInfo dev = Zero<DataStructs.devInfo>();
                    dev.device_type = DeviceType;
                    byte[] name = Encoding.UTF8.GetBytes(Name);
                    Array.Copy(name, dev.name, Math.Min(name.Length, 15));
                    dev.ipaddr = IPAddress.Loopback.GetAddressBytes();
                    dev.netmask = new byte[] { 255, 0, 0, 0 };
                    dev.version = Version;
                    return Frame(MsgType.MSG_GET_DEVINFO_RES, 0, 0, 0, strCode.Complete, dev.ToBytes());
                case MsgType.MSG_NCP_PANNEL_REQ:
                    DataStructs.tag_pannel pannel = Zero<DataStructs.tag_pannel>();
                    pannel.ptype = DeviceType;
                    pannel.name = Name;
                    pannel.ipadddr = IPAddress.Loopback.GetAddressBytes();
                    pannel.netmsk = new byte[] { 255, 0, 0, 0 };
                    pannel.ver = Version;
                    return Frame(MsgType.MSG_NCP_PANNEL_RES, (byte)NCPSubMSgType.NCP_DEVICE_SEARCH_RES, 0, 0, strCode.Complete, pannel.ToBytes());
                case MsgType.MSG_DEV_UPGRATE_REQ:
                    return Slice(m);
            }
            return null;
        }

        /// <summary>
        /// Keeps slice packIndex if it is the next one and asks for the one after it; a slice out
        /// of turn is dropped and the next one asked for again. After the last slice it checks the
        /// image and reports the result.
        /// </summary>
        private byte[] Slice(MsgData m)
        {
            if (m.packIndex == 0)
            {
                image = new MemoryStream();
                expected = 0;
                Result = null;
            }
            if (m.packIndex == expected)
            {
                image.Write(m.data, 0, m.data.Length);
                expected++;
            }
            if (expected == m.totalNum)
            {
                Result = Check(Image);
                return Frame(MsgType.MSG_DEV_UPGRATE_RES, 0, m.totalNum, expected - 1, Result.Value, null);
            }
            return Frame(MsgType.MSG_DEV_UPGRATE_RES, 0, m.totalNum, expected - 1, strCode.Complete, null);
        }

        /// <summary>
        /// An image starts with "JALRENOR" and holds the device type at offset 12; one for another
        /// device type is refused as a version error (True), a broken one as Failure.
        /// </summary>
        private strCode Check(byte[] img)
        {
            if (img.Length < 16 || Encoding.ASCII.GetString(img, 0, 8) != "JALRENOR")
            {
                return strCode.Failure;
            }
            return DataConvert.BytesToInt(img, 12, 4) == DeviceType ? strCode.Complete : strCode.True;
        }

        private static byte[] Frame(MsgType type, byte subtype, int totalNum, int packIndex, strCode result, byte[] data)
        {
            MsgData r = new MsgData();
            r.messageType = type;
            r.subtype = subtype;
            r.totalNum = totalNum;
            r.packIndex = packIndex;
            r.data = data;
            byte[] bytes = r.ToBytes();
            bytes[10] = (byte)result;
            return bytes;
        }

        private static T Zero<T>()
        {
            return (T)DataPack.ToStruct(new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(T))], typeof(T));
        }

        public void Dispose()
        {
            udp.Close();
        }
    }
}
