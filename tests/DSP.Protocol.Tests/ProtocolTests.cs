/*
 * Tests DSP.Protocol in four areas: MsgManager paging and events over a loopback UDP socket that
 * plays the device, struct layouts, the player listener on a fixed port, and the unpacking of
 * AES67 microphone frames. Parallel test runs are turned off for the assembly, because the tests
 * share static state: UDPCollection.DefaultPortDes, DicUDPHelper, DicMsgManager, the static events
 * on MsgManager and CommonMsgManager, and port 14043. Each MsgManagerTests instance binds a new
 * device socket and registers a new manager, and Dispose undoes both. Replies skip the network and
 * are fed straight to Process, so the events they raise fire before the assertions run.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DSP.Common;
using DSP.Protocol;
using DSP.Protocol.AES67;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DSP.Protocol.Tests
{
    /// <summary>
    /// Commands go out through CmdManager and UDPSingle to a socket on 127.0.0.1 that plays the
    /// device; its replies are handed to MsgManager.Process, since Mono's Dispatcher lacks the
    /// BeginInvoke that the receive threads use to reach Process.
    /// </summary>
    public class MsgManagerTests : IDisposable
    {
        /// <summary>
        /// Payload size of one parameter pack. A 2500-byte image, for example, becomes (2500 +
        /// 1007) / 1008 = 3 packs.
        /// </summary>
        private const int PackLen = 1008;
        private readonly IPAddress ip = IPAddress.Loopback;
        /// <summary>
        /// Port 0 lets the system pick a free port, so each test instance gets its own device
        /// socket.
        /// </summary>
        private readonly UdpClient device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly MsgManager manager;

        public MsgManagerTests()
        {
            // Receive waits at most 3 s, so a command that never arrives fails the test instead of
            // hanging it.
            device.Client.ReceiveTimeout = 3000;
            // The tests rely on the commands going to DefaultPortDes, so pointing it at the device
            // socket routes them here.
            UDPCollection.DefaultPortDes = ((IPEndPoint)device.Client.LocalEndPoint).Port;
            // Added only once, because the dictionary is static and outlives each test instance.
            if (!UDPCollection.DicUDPHelper.ContainsKey(ip))
            {
                UDPCollection.DicUDPHelper.Add(ip, new UDPSingle(ip));   // as us_main.InitData does
            }
            manager = new MsgManager { DemoIP = ip };
            // Replaces any earlier manager under this address so lookups by address find this one.
            // Dispose removes it.
            HelperCollection.DicMsgManager[ip] = manager;
        }

        public void Dispose()
        {
            HelperCollection.DicMsgManager.Remove(ip);
            device.Close();
        }

        /// <summary>
        /// What the device received, parsed as the device would.
        /// </summary>
        private MsgData Request()
        {
            IPEndPoint from = null;
            MsgData m = new MsgData();
            // The datagram is parsed with the same MsgData layout the client uses to build it.
            m.FromBytes(device.Receive(ref from));
            return m;
        }

        private void Reply(MsgType type, byte subtype, int totalNum, int packIndex, byte[] data)
        {
            MsgData r = new MsgData { messageType = type, subtype = subtype, totalNum = totalNum, packIndex = packIndex, data = data };
            byte[] frame = r.ToBytes();
            // The sender endpoint carries the device's port, as a real reply would.
            manager.Process(new NetData(new IPEndPoint(ip, UDPCollection.DefaultPortDes), ref frame, 0, string.Empty));
        }

        [Fact]
        public void GetParam_fetches_the_parameters_pack_by_pack_and_raises_ProcParamGetted()
        {
            var setup = new DataStructs.tag_setup(0);
            setup.input.inputAttr[3].gain = -600;
            byte[] image = setup.ToBytes();
            // Rounds up, so a final partial chunk counts as a pack.
            int total = (image.Length + PackLen - 1) / PackLen;
            NetEventArgs got = null;
            manager.ProcParamGetted += (s, e) => got = e;

            CmdManager.GetParam(ip, ip, string.Empty);
            MsgData m = Request();
            Assert.Equal(MsgType.MSG_GET_DEVPARAM, m.messageType);
            for (int k = 0; k < total; k++)
            {
                Assert.Equal(k, m.packIndex);   // the client asks for the packs in order
                // Pack k carries bytes k*1008 up to (k+1)*1008 of the image, and the last pack may
                // be shorter.
                Reply(MsgType.MSG_GET_DEVPARAM_RES, 0, total, k, image.Skip(k * PackLen).Take(PackLen).ToArray());
                // After the last pack the client asks for nothing more; it assembles the image and
                // raises ProcParamGetted.
                if (k < total - 1)
                {
                    m = Request();
                    Assert.Equal(MsgType.MSG_GET_DEVPARAM, m.messageType);
                }
            }

            Assert.NotNull(got);
            // A field changed before sending survives the split and the reassembly.
            Assert.Equal(-600, ((DataStructs.tag_setup)got.obj).input.inputAttr[3].gain);
        }

        [Fact]
        public void Parameters_shorter_than_the_struct_are_reported_as_a_version_mismatch()
        {
            NetEventArgs got = null;
            bool dismatched = false;
            manager.ProcParamGetted += (s, e) => got = e;
            manager.VerDismatched += (s, e) => dismatched = true;

            // One zero pack of 1008 bytes, marked total 1, is shorter than the struct.
            // VerDismatched fires, and ProcParamGetted still fires with a null obj.
            Reply(MsgType.MSG_GET_DEVPARAM_RES, 0, 1, 0, new byte[PackLen]);

            Assert.True(dismatched);
            Assert.Null(got.obj);
        }

        [Fact]
        public void Camera_follow_upload_is_told_from_a_scene_upload_by_its_subtype()
        {
            NetEventArgs ats = null, scene = null;
            manager.AtsCmdSetting += (s, e) => ats = e;
            manager.SenceReupload += (s, e) => scene = e;

            CmdManager.SetAtsCmd(ip, ip, new byte[] { 1, 2, 3, 4 }, 3, 0, string.Empty);
            MsgData m = Request();
            Assert.Equal(MsgType.MSG_UPLOADSENCE, m.messageType);
            // The reply echoes the request's subtype and data, and that subtype is what routes it
            // to AtsCmdSetting.
            Reply(MsgType.MSG_UPLOADSENCE_RES, m.subtype, 3, 0, m.data);

            // The arguments 0 and 3 given to SetAtsCmd come back as tag and tag2.
            Assert.Equal(0, ats.tag);
            Assert.Equal(3, ats.tag2);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, (byte[])ats.obj);
            Assert.Null(scene);

            // The same reply type with the UPLOAD_SENCE subtype goes to SenceReupload instead,
            // even with no data.
            Reply(MsgType.MSG_UPLOADSENCE_RES, (byte)upload_t.UPLOAD_SENCE, 3, 0, null);
            Assert.Equal(0, scene.obj);
        }

        [Fact]
        public void A_scene_upload_to_the_backup_device_carries_the_scene_index_as_UploadSence_does()
        {
            IPEndPoint from = null;

            CmdManager.UploadSence(ip, ip, new byte[] { 1, 2, 3, 4 }, 2, 0, 5, string.Empty);
            byte[] scene = device.Receive(ref from);
            CmdManager.UploadSenceToBackUpDevice(ip, ip, new byte[] { 1, 2, 3, 4 }, 2, 0, 5, string.Empty);
            byte[] backup = device.Receive(ref from);

            Assert.Equal(5, scene[10]);   // the scene index rides in the first reserved header byte
            // The two datagrams must match entirely, not only in the scene index.
            Assert.Equal(scene, backup);
        }
    }

    public class DataStructsTests
    {
        [Fact]
        public void A_setup_built_with_the_int_constructor_has_its_group_masks()
        {
            // Index 16 and mask[1] can be read only if the int constructor allocated these arrays;
            // unallocated arrays would throw instead of giving 0.
            Assert.Equal(0u, new DataStructs.tag_setup(0).group.output_group[16].mask[1]);
            // The last index of this group array is MAX_OUTPUT_NUM / 2 - 1.
            Assert.Equal(0u, new DataStructs_4aec.tag_setup(0).group.output_group[DataStructs_4aec.MAX_OUTPUT_NUM / 2 - 1]);
        }

        [Fact]
        public void A_lock_request_carries_all_four_PIN_characters()
        {
            var request = new DataStructs.dante_lock(0) { pin = "1234".ToCharArray(), confirm_pin = "1234".ToCharArray() };
            // After the name and four more bytes come pin and then confirm_pin, read as eight
            // ASCII characters.
            Assert.Equal("12341234", Encoding.ASCII.GetString(request.ToBytes().Skip(DataStructs.MAX_DANTE_NAME + 4).ToArray()));
        }
    }

    public class PlayerUDPHelperTests
    {
        [Fact]
        public void The_player_listener_starts_again_after_Stop_and_outlives_a_failing_handler()
        {
            int got = 0;
            // Throws on the first message only. The second message must still arrive, which shows
            // the listener keeps running after a handler fails.
            EventHandler<NetEventArgs> handler = (s, e) => { if (++got == 1) throw new InvalidOperationException(); };
            CommonMsgManager.PlayerMsgRecived += handler;
            try
            {
                PlayerUDPHelper.Start();
                PlayerUDPHelper.Stop();
                // A Start after Stop must open the listener again.
                PlayerUDPHelper.Start();
                using (UdpClient player = new UdpClient())
                {
                    byte[] msg = Encoding.ASCII.GetBytes("player|next|127.0.0.1");
                    for (int k = 0; k < 2; k++)
                    {
                        player.Send(msg, msg.Length, new IPEndPoint(IPAddress.Loopback, 14043));
                        // Waits up to 3 s for the count to pass k before sending the next message.
                        System.Threading.SpinWait.SpinUntil(() => got > k, 3000);
                    }
                }
                Assert.Equal(2, got);
            }
            finally
            {
                // Stopped in finally so port 14043 and the static handler do not carry over into
                // other tests.
                PlayerUDPHelper.Stop();
                CommonMsgManager.PlayerMsgRecived -= handler;
            }
        }
    }

    /// <summary>
    /// Frames of the AES67 (Digisyn) microphones, as CommUDP hands them to DataUnPacket.
    /// </summary>
    public class Aes67NetCommTests
    {
        /// <summary>
        /// The discovery test expects the reported address to come from this sender endpoint.
        /// </summary>
        private readonly IPEndPoint from = new IPEndPoint(IPAddress.Loopback, 7999);

        [Fact]
        public void A_discovery_reply_announces_the_device_with_its_name_and_serial()
        {
            byte[] frame = new byte[40];
            // The leading byte that this test uses for a discovery reply.
            frame[0] = 0x6F;
            // The name starts at offset 5 and the serial at offset 21.
            Encoding.ASCII.GetBytes("MIC-01").CopyTo(frame, 5);
            Encoding.ASCII.GetBytes("SN123").CopyTo(frame, 21);
            // Byte 3 holds the low byte of the sum of all the other bytes; the cast to byte drops
            // the carry.
            frame[3] = (byte)frame.Where((b, i) => i != 3).Sum(b => b);

            var got = (AESDeviceListEventArgs)Unpack(frame);

            Assert.Equal(IPAddress.Loopback, got.Ipaddress);
            // The name is reported as Version and the serial as Alias.
            Assert.Equal("MIC-01", got.Version);
            Assert.Equal("SN123", got.Alias);
            Assert.True(got.SwitchStatus);
            Assert.Equal(CommonOperate.New, got.CommonOperate);
        }

        [Fact]
        public void A_preset_frame_gives_back_the_parameters_MicParamToBytes_wrote()
        {
            var param = new DataStructs_NMC.tag_setup(0);
            param.input.inputAttr[0].gain = -1250;
            param.input.inputAttr[0].phant = 1;
            param.xOver.highpass.freq = 120;
            param.eq.eqAttr[11].q = 141;
            param.comp.splitFreq = 2000;
            param.comp.lowComp.threshold = -2400;
            param.feedback.flt_depth = 1800;
            param.feedback.fltGroup[7].fc = 3150;
            // The fields set above are spread over input, crossover, EQ, compressor and feedback
            // sections, so each section's offset is checked.
            byte[] payload = Aes67NetComm.MicParamToBytes(param).ToArray();
            byte[] frame = Aes67NetComm.DataPacket(payload, payload.Length, 0x90, 0x01);   // NMCDataType.PRESET

            var got = (NetEventArgs)Unpack(frame);

            var back = (DataStructs_NMC.tag_setup)got.obj;
            Assert.Equal(DeviceCoreType.Digisyn, got.tag);
            Assert.Equal(-1250, back.input.inputAttr[0].gain);
            Assert.Equal(1, back.input.inputAttr[0].phant);
            Assert.Equal(120, back.xOver.highpass.freq);
            Assert.Equal(141, back.eq.eqAttr[11].q);
            Assert.Equal(2000, back.comp.splitFreq);
            Assert.Equal(-2400, back.comp.lowComp.threshold);
            Assert.Equal(1800, back.feedback.flt_depth);
            Assert.Equal(3150, back.feedback.fltGroup[7].fc);
        }

        [Fact]
        public void A_corrupt_or_short_frame_is_dropped()
        {
            byte[] payload = Aes67NetComm.MicParamToBytes(new DataStructs_NMC.tag_setup(0)).ToArray();
            byte[] corrupt = Aes67NetComm.DataPacket(payload, payload.Length, 0x90, 0x01);
            // Flipping one payload byte makes the checksum no longer match.
            corrupt[100] ^= 0xFF;   // the checksum no longer matches
            byte[] shortPreset = Aes67NetComm.DataPacket(payload, 194, 0x90, 0x01);   // one byte less than a preset
            // The frame ends before offset 5 + name length, so the name cannot be read.
            byte[] shortDiscovery = { 0x6F, 0, 0, 0x6F, 0, 0x41, 0x42 };            // no room for the name

            Assert.Null(Unpack(corrupt));
            Assert.Null(Unpack(shortPreset));
            Assert.Null(Unpack(shortDiscovery));
            // A single byte is too short for any header.
            Assert.Null(Unpack(new byte[] { 0xF4 }));
        }

        [Fact]
        public void A_preset_frame_cut_in_the_feedback_filters_is_dropped()
        {
            byte[] payload = Aes67NetComm.MicParamToBytes(new DataStructs_NMC.tag_setup(0)).ToArray();
            // A 229-byte payload ends inside the feedback filter data.
            Assert.Null(Unpack(Aes67NetComm.DataPacket(payload, 229, 0x90, 0x01)));   // one byte less than a preset
        }

        /// <summary>
        /// The preset (NMCDeviceSetted) or discovery (Aes67DeviceSearch) notice the frame gave, or null.
        /// </summary>
        private EventArgs Unpack(byte[] frame)
        {
            EventArgs got = null;
            EventHandler<NetEventArgs> preset = (s, e) => got = e;
            EventHandler<AESDeviceListEventArgs> search = (s, e) => got = e;
            // Both static events are hooked only for this call. DataUnPacket raises them before it
            // returns, so got is set by the time it is read.
            MsgManager.NMCDeviceSetted += preset;
            MsgManager.Aes67DeviceSearch += search;
            try
            {
                Aes67NetComm.DataUnPacket(from, frame, frame.Length);
            }
            finally
            {
                // Unhooked in finally so these handlers never catch a later test's frames.
                MsgManager.NMCDeviceSetted -= preset;
                MsgManager.Aes67DeviceSearch -= search;
            }
            // Null when neither event fired, which is how a dropped frame shows up.
            return got;
        }
    }
}
