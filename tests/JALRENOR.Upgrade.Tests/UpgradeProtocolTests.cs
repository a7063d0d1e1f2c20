using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using DSP.Common;
using DSP.Protocol;
using DspDevice;
using Xunit;

namespace JALRENOR.Upgrade.Tests
{
    /// <summary>
    /// The upgrade program's jobs against the device stand-in on 127.0.0.1, through the protocol
    /// calls its classes make (Upgrade.SearchDevice, UpgrageDevice.UploadDevUpgradeFile and its
    /// DevUpgradeFileReupload handler). The program's own classes hold WPF types (Window,
    /// Visibility, Application), which do not load under Mono; and Mono's Dispatcher lacks the
    /// BeginInvoke that hands received frames to Process, so each reply is given to Process here.
    /// </summary>
    public class UpgradeProtocolTests : IDisposable
    {
        /// <summary>
        /// Each upgrade frame carries 1008 bytes of file data, and both total and the slice offsets
        /// are derived from this value.
        /// </summary>
        private const int SliceLen = 1024 - 16;   // UpgrageDevice: dataPer - 16
        private readonly IPAddress ip = IPAddress.Loopback;
        private readonly Device device = new Device(1, "DSP-1", "1.23.4");

        public UpgradeProtocolTests()
        {
            UDPCollection.DefaultPortDes = device.Port;
            UDPCollection.PannelPortDes = device.Port;
            UDPCollection.MulticastGroupPort = device.Port;
            UDPCollection.SendMulticastGroupAddr = ip;
            UDPCollection.ReceviceMulticastGroupAddr = ip;
            UDPCollection.BroadcastAddr = ip;
            UDPCollection.MultiNetIpList.Clear();
            UDPCollection.MultiNetIpList.Add(new MultiNetIpDic { ip = IPAddress.Any });
            if (!UDPCollection.DicUDPHelper.ContainsKey(ip))
            {
                // The check is needed because DicUDPHelper outlives the test instance, and adding
                // the same address twice would throw.
                UDPCollection.DicUDPHelper.Add(ip, new UDPSingle(ip));   // as the UpgrageDevice constructor does
            }
        }

        public void Dispose()
        {
            device.Dispose();
        }

        private NetData Received(byte[] frame)
        {
            return new NetData(new IPEndPoint(ip, device.Port), ref frame, 0, string.Empty);
        }

        private static byte[] UpgradeFile(int deviceType, int length)
        {
            byte[] data = new byte[length];
            // Seeding with the length makes the content repeatable for a given size.
            new Random(length).NextBytes(data);
            Encoding.ASCII.GetBytes("JALRENOR").CopyTo(data, 0);
            BitConverter.GetBytes(deviceType).CopyTo(data, 12);
            return data;
        }

        /// <summary>
        /// Sends slice 0 and then, on each DevUpgradeFileReupload that reports Complete, the slice
        /// after the one acknowledged, as UpgrageDevice does; returns the last reply.
        /// </summary>
        private NetEventArgs Upload(byte[] file, Device target = null, int port = 0)
        {
            // Rounds up to whole slices. For 2500 bytes, (2500 + 1007) / 1008 = 3, giving slices
            // of 1008, 1008 and 484 bytes.
            int total = (file.Length + SliceLen - 1) / SliceLen;
            Func<int, byte[]> slice = i => file.Skip(i * SliceLen).Take(SliceLen).ToArray();
            NetEventArgs last = null;
            ManualResetEvent done = new ManualResetEvent(false);
            MsgManager manager = new MsgManager();
            manager.DevUpgradeFileReupload += (s, e) =>
            {
                // The reply's obj is the index of the slice that was just acknowledged, so the
                // next request is one higher.
                int next = int.Parse(e.obj.ToString()) + 1;
                // A non-Complete result, or an acknowledgement of the final index, ends the
                // upload. With total 3, index 2 gives next 3, which is not below 3.
                if (e.result == strCode.Complete && next < total)
                {
                    CmdManager.UploadDevUpgradeFile(ip, ip, slice(next), total, next, string.Empty, port);
                    return;
                }
                last = e;
                done.Set();
            };
            (target ?? device).Replied += frame => manager.Process(Received(frame));

            // Only the first slice is sent here, and every later one is sent from the handler as
            // replies arrive.
            CmdManager.UploadDevUpgradeFile(ip, ip, slice(0), total, 0, string.Empty, port);

            Assert.True(done.WaitOne(10000), "the device did not finish the upgrade");
            return last;
        }

        /// <summary>
        /// Runs a search and returns the first answer that CommonMsgManager raises for it.
        /// </summary>
        private NetEventArgs Search(Action search)
        {
            NetEventArgs found = null;
            ManualResetEvent answered = new ManualResetEvent(false);
            EventHandler<NetEventArgs> handler = (s, e) => { found = e; answered.Set(); };
            // The same handler serves both events, so one helper covers a device search and a
            // panel search.
            CommonMsgManager.DevicesGetted += handler;
            CommonMsgManager.PannelGetted += handler;
            device.Replied += frame => CommonMsgManager.Process(Received(frame));
            try
            {
                search();

                Assert.True(answered.WaitOne(5000), "nothing answered the search");
                return found;
            }
            finally
            {
                // Unsubscribing matters because these events are static; a stale handler would
                // write into a finished test's locals.
                CommonMsgManager.DevicesGetted -= handler;
                CommonMsgManager.PannelGetted -= handler;
            }
        }

        [Fact]
        public void Search_DeviceAnswersWithTypeNameVersionAndAddress()
        {
            NetEventArgs e = Search(CmdManager.SearchNetDevices);

            DataStructs.devInfo found = (DataStructs.devInfo)e.obj;
            Assert.Equal(1, found.device_type);
            Assert.Equal("DSP-1", DataConvert.BytesToUTF8(found.name));
            Assert.Equal("1.23.4", found.version);
            Assert.Equal(ip, new IPAddress(found.ipaddr));
            Assert.Equal(device.Port, e.port);   // DeviceListViewModel keeps it as the device's MsgPort
        }

        [Fact]
        public void SearchPannel_PanelAnswersWithTypeNameVersionAndAddress()
        {
            DataStructs.tag_pannel found = (DataStructs.tag_pannel)Search(CmdManager.SearchPannel).obj;

            Assert.Equal(1, found.ptype);
            Assert.Equal("DSP-1", found.name);
            Assert.Equal("1.23.4", found.ver);
            Assert.Equal(ip, new IPAddress(found.ipadddr));
        }

        [Fact]
        public void Upgrade_DeviceAsksForEachNextSliceAndReportsComplete()
        {
            byte[] file = UpgradeFile(1, 2500);   // three slices: 1008, 1008 and 484 bytes

            NetEventArgs last = Upload(file);

            Assert.Equal(strCode.Complete, last.result);
            // 2 is the last index of a three-slice file, so Complete here means the device took
            // every slice.
            Assert.Equal(2, last.obj);
            Assert.Equal(file, device.Image.Take(file.Length).ToArray());
        }

        [Fact]
        public void Upgrade_PanelOnThePanelPort_ReportsCompleteAndTheDeviceGetsNothing()
        {
            using (Device panel = new Device(2, "NCP-1", "2.23.4"))
            {
                UDPCollection.PannelPortDes = panel.Port;
                byte[] file = UpgradeFile(2, 2500);

                // Passing the panel port sends the slices to the panel rather than the default
                // device, and the empty device image shows the default device got none of them.
                NetEventArgs last = Upload(file, panel, UDPCollection.PannelPortDes);   // a panel's MsgPort

                Assert.Equal(strCode.Complete, last.result);
                Assert.Equal(file, panel.Image.Take(file.Length).ToArray());
                Assert.Empty(device.Image);
            }
        }

        [Fact]
        public void Upgrade_FileOfAnotherDeviceType_DeviceReportsVersionError()
        {
            NetEventArgs last = Upload(UpgradeFile(2, 1200));

            // A type mismatch yields strCode.True instead of Complete on the first reply, which
            // ends the upload after one slice.
            Assert.Equal(strCode.True, last.result);
        }
    }
}
