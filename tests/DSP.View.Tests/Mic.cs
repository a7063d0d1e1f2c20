using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.View.AES67;
using DSP.View.AES67.Models;
using DSP.View.NMC100;
using Xunit;
using Xunit.Sdk;
using static DSP.Protocol.DataStructs;
using tag_setup = DSP.Protocol.DataStructs_NMC.tag_setup;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DSP.View.Tests
{
    /// <summary>
    /// What DSP.Main.SelectNetWorkCard sets up once a card is chosen, with 127.0.0.1 as the card:
    /// the vendor library (NMCApiHelper) with its device-list and message listeners, the POE library
    /// (POEApiHelper) with its upgrade listener, and CommUDP listening on card:9996, whose multicast
    /// group CommUDP.MultiIpAddress points at the card. Main is a WPF window that Mono cannot load, so
    /// the listeners here read what the libraries hand over the way Main's callbacks read it.
    /// </summary>
    internal static class Mic
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);
        public static readonly IPAddress Card = IPAddress.Loopback;
        public static readonly IntPtr Instance;
        public static readonly CommUDP CommUdp;

        /// <summary>
        /// The Dante device list of the library's last report (nmc_devInfo, as Main.RefreshDeviceList reads it).
        /// </summary>
        public static List<nmc_devAttr> DanteDevices = new List<nmc_devAttr>();

        /// <summary>
        /// The firmware upgrade acks of the POE library: device, packet index, error code.
        /// </summary>
        public static readonly BlockingCollection<Tuple<string, int, int>> UpgradeAcks = new BlockingCollection<Tuple<string, int, int>>();

        /// <summary>
        /// Device announcements ("RecvDevicesAllInfo"), by address. On the network they come to the
        /// multicast group CommUDP joins; CommUDP.ReceiveCallBack keeps them in AesDataCenter, whose
        /// list of NMCDevice (WPF fields) Mono cannot create, so they come to a socket of the tests
        /// and are read the way ReceiveCallBack reads them.
        /// </summary>
        public static readonly ConcurrentDictionary<string, DeviceInfo> Announced = new ConcurrentDictionary<string, DeviceInfo>();
        public static readonly IPEndPoint Group;

        private static readonly List<Tuple<string, NMCDataType, object>> danteMessages = new List<Tuple<string, NMCDataType, object>>();

        // Held in static fields, as Main holds its callbacks, so the collector keeps them.
        private static readonly NMCApiHelper.C_DanteDeviceUpdateCbFuncType devicesCb = OnDanteDevices;
        private static readonly NMCApiHelper.C_DanteMsgCbFuncType messageCb = OnDanteMessage;
        private static readonly POEApiHelper.ResponseDevice poeDevicesCb = OnDanteDevices;
        private static readonly POEApiHelper.ResponseUpgrade upgradeCb = (dev, index, err) => UpgradeAcks.Add(Tuple.Create(dev, index, err));

        static Mic()
        {
            CommUDP.MultiIpAddress = Card;
            Instance = NMCApiHelper.Nmc100Init();
            MicrophoneTrans.SetCmmInterfaces(Instance, "lo", DeviceCoreType.Dante);
            NMCDevManager.CurrentIntPtr = Instance;
            NMCApiHelper.SetDanteDeviceUpdateListener(Instance, devicesCb);
            NMCApiHelper.SetDanteMsgListener(Instance, messageCb);
            POEApiHelper.conmon_tt_process_open(poeDevicesCb);
            POEApiHelper.set_mcu_fw_upgrade_ack_cb(upgradeCb);
            CommUdp = new CommUDP(Card);
            CommUdp.Start();

            UdpClient group = new UdpClient(new IPEndPoint(Card, 0));
            Group = (IPEndPoint)group.Client.LocalEndPoint;
            new Thread(() =>
            {
                while (true)
                {
                    IPEndPoint from = null;
                    DeviceInfo info = JsonHelper.Deserialize<DeviceInfo>(Encoding.UTF8.GetString(group.Receive(ref from)));
                    Announced[info.ip] = info;
                }
            }) { IsBackground = true }.Start();
        }

        private static void OnDanteDevices(IntPtr devInfo, int count)
        {
            nmc_devInfo list = (nmc_devInfo)Marshal.PtrToStructure(devInfo, typeof(nmc_devInfo));
            DanteDevices = list.eqAttr.Take(count).ToList();
        }

        /// <summary>
        /// The data is read during the call, by its type, as Main.NmcDanteMsgCbFunc and the handlers
        /// it notifies read it.
        /// </summary>
        private static void OnDanteMessage(string devName, int dataType, IntPtr data, int size)
        {
            object value = null;
            switch ((NMCDataType)dataType)
            {
                case NMCDataType.PRESET:
                    value = Marshal.PtrToStructure(data, typeof(tag_setup));
                    break;
                case NMCDataType.Power:
                    value = Marshal.PtrToStructure(data, typeof(nmcPower));
                    break;
                case NMCDataType.UPDATE_PRESET_NAME:
                    value = Marshal.PtrToStructure(data, typeof(presetNames));
                    break;
                case NMCDataType.MSG_SYNC:
                    short[] shorts = new short[size];
                    Marshal.Copy(data, shorts, 0, size);
                    value = shorts.Select(s => (byte)s).ToArray();
                    break;
            }
            danteMessages.Add(Tuple.Create(devName, (NMCDataType)dataType, value));
        }

        [DllImport("nmc100api")]
        private static extern int nmc_stub_add_device(string name, string ip, string version);

        [DllImport("poeapi")]
        private static extern int poe_stub_add_device(string name, string ip, string version);

        /// <summary>
        /// A Dante microphone appears on the network (test-only export of the vendor library's stand-in).
        /// </summary>
        public static string AddDanteDevice(string name, string ip)
        {
            Assert.Equal(0, nmc_stub_add_device(name, ip, "V2.1.0"));
            return name;
        }

        /// <summary>
        /// A device appears to the POE library (test-only export of its stand-in).
        /// </summary>
        public static string AddPoeDevice(string name, string ip)
        {
            Assert.Equal(0, poe_stub_add_device(name, ip, "V1.0.0"));
            return name;
        }

        /// <summary>
        /// The messages the vendor library sends back (to its listener, during the call) while act runs.
        /// </summary>
        public static List<Tuple<string, NMCDataType, object>> Dante(Action act)
        {
            danteMessages.Clear();
            act();
            return danteMessages.ToList();
        }

        /// <summary>
        /// The one message of this type sent back while act runs.
        /// </summary>
        public static T Dante<T>(NMCDataType type, Action act)
        {
            return (T)Dante(act).Single(m => m.Item2 == type).Item3;
        }

        /// <summary>
        /// An AES67 microphone on this machine that answers to the card and announces itself to Group.
        /// Frames still queued for another device are dropped, as Main does when it switches devices.
        /// </summary>
        public static Aes67Device.Device Aes67(string address, string name)
        {
            CommUDP.ClearQueue();
            return new Aes67Device.Device(IPAddress.Parse(address), name, "V1.0.3", new IPEndPoint(Card, 9996), Group);
        }

        /// <summary>
        /// What CommUDP.ReceiveCallBack does for an announcing device it does not know yet: the
        /// detect probe to its port 7999; the answer lists the device (Aes67DeviceSearch, New).
        /// </summary>
        public static AESDeviceListEventArgs Detect(Aes67Device.Device device)
        {
            Until(() => Announced.ContainsKey(device.Address.ToString()));
            return Answer<AESDeviceListEventArgs>(h => MsgManager.Aes67DeviceSearch += h, h => MsgManager.Aes67DeviceSearch -= h,
                e => device.Address.Equals(e.Ipaddress) && e.CommonOperate == CommonOperate.New, () =>
                {
                    byte[] probe = { 0x6F, 0x00, 0x00, 0x7F };
                    UDPHelper.UdpSend(IPAddress.Parse(Announced[device.Address.ToString()].ip), ref probe, probe.Length, 7999);
                });
        }

        /// <summary>
        /// The parameters handed to MicrophoneTrans.SetConfig as one native block for each device, as
        /// Main.OpenFile_Click and menuItem_saveAllScene_Click hand them.
        /// </summary>
        public static void SetConfig(tag_setup setup, DeviceCoreType type, params string[] devices)
        {
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(setup));
            try
            {
                Marshal.StructureToPtr(setup, buffer, false);
                foreach (string device in devices)
                {
                    MicrophoneTrans.SetConfig(Instance, device, buffer, type);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// CommUDP's send loop hands the frames MicrophoneTrans queues to NMCDevManager.CurrentDevice,
        /// an NMCDevice (WPF fields) that Mono cannot create: the queued frames are sent to the device
        /// as that loop sends them.
        /// </summary>
        public static void SendQueued(Aes67Device.Device device)
        {
            var queue = (ConcurrentQueue<byte[]>)typeof(CommUDP).GetField("_queueMsgRecv", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            byte[] item;
            while (queue.TryDequeue(out item))
            {
                UDPHelper.UdpSend(device.Address, ref item, item.Length, 7999);
            }
        }

        /// <summary>
        /// The first notice of the program (a static MsgManager event) that matches, after act.
        /// </summary>
        public static T Answer<T>(Action<EventHandler<T>> add, Action<EventHandler<T>> remove, Predicate<T> match, Action act) where T : EventArgs
        {
            using (Heard<T> heard = new Heard<T>(add, remove))
            {
                act();
                return heard.Next(match);
            }
        }

        /// <summary>
        /// Polls until the condition holds.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now + Timeout;
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new XunitException("no answer within " + Timeout);
                }
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>
    /// The notices a static event raises while this is alive.
    /// </summary>
    internal sealed class Heard<T> : IDisposable where T : EventArgs
    {
        private readonly BlockingCollection<T> got = new BlockingCollection<T>();
        private readonly Action<EventHandler<T>> remove;
        private readonly EventHandler<T> handler;

        public Heard(Action<EventHandler<T>> add, Action<EventHandler<T>> remove)
        {
            this.remove = remove;
            handler = (s, e) => got.Add(e);
            add(handler);
        }

        public T Next(Predicate<T> match)
        {
            DateTime end = DateTime.Now + Mic.Timeout;
            T e;
            while (got.TryTake(out e, TimeSpan.FromTicks(Math.Max(0, (end - DateTime.Now).Ticks))))
            {
                if (match(e))
                {
                    return e;
                }
            }
            throw new XunitException("no answer within " + Mic.Timeout);
        }

        public void Dispose()
        {
            remove(handler);
        }
    }
}
