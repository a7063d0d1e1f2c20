// Stands in for an AES67 (Digisyn) microphone on the network, as CommUDP / MicrophoneTrans (006
// src/AES67, src/NMC100) and Aes67NetComm (003) talk to it. It announces itself once a second with
// the JSON "RecvDevicesAllInfo" (to the controller, 127.0.0.1:9996 unless told otherwise, or to
// the endpoint given in place of the multicast group; never to a multicast group), answers what is
// sent to its UDP port 7999 (the detect probe 6F, the F4 frames, the upgrade start A5 01 and
// packets F0xx) to the controller and takes the rename text sent to its port 9995. It
// keeps what it is sent - the parameter block in Aes67NetComm.MicParamToBytes' layout, the presets,
// the preset names, the name and alias, the firmware image - so that a read returns what was written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DSP.Protocol.AES67;

namespace Aes67Device
{
    public class Device : IDisposable
    {
        private const int ConfigSize = 230;

        /// <summary>
        /// (group &lt;&lt; 8 | command) of a parameter frame -> its offset in Config and, for frames
        /// whose first byte is an index (band, filter, compressor band), the stride per index. The
        /// compressor bands are numbered as Main reads the reports: the knee 0 high / 1 low, the
        /// other values 0 low / 1 high (stride -11 from the low band).
        /// </summary>
        private static readonly Dictionary<int, int[]> Fields = new Dictionary<int, int[]>
        {
            { 0x0401, new[] { 37, 0 } }, { 0x0402, new[] { 42, 0 } }, { 0x0404, new[] { 39, 0 } }, { 0x0409, new[] { 41, 0 } },
            { 0x040D, new[] { 33, 0 } }, { 0x040E, new[] { 35, 0 } },
            { 0x0501, new[] { 43, 0 } }, { 0x0502, new[] { 44, 0 } }, { 0x0503, new[] { 49, 0 } }, { 0x0504, new[] { 47, 0 } }, { 0x0505, new[] { 45, 0 } },
            { 0x0511, new[] { 50, 0 } }, { 0x0512, new[] { 51, 0 } }, { 0x0513, new[] { 56, 0 } }, { 0x0514, new[] { 54, 0 } }, { 0x0515, new[] { 52, 0 } },
            { 0x0601, new[] { 57, 0 } }, { 0x0602, new[] { 58, 8 } }, { 0x0606, new[] { 59, 8 } }, { 0x0604, new[] { 60, 8 } }, { 0x0603, new[] { 62, 8 } }, { 0x0605, new[] { 64, 8 } },
            { 0x0701, new[] { 154, 0 } }, { 0x0702, new[] { 155, 0 } }, { 0x0708, new[] { 168, -11 } }, { 0x0703, new[] { 159, 11 } }, { 0x0704, new[] { 171, -11 } },
            { 0x0705, new[] { 173, -11 } }, { 0x0706, new[] { 175, -11 } }, { 0x0707, new[] { 177, -11 } },
            { 0x0801, new[] { 179, 0 } }, { 0x0808, new[] { 180, 0 } }, { 0x0809, new[] { 182, 0 } }, { 0x080A, new[] { 184, 0 } }, { 0x0804, new[] { 186, 0 } }, { 0x0806, new[] { 188, 0 } },
            { 0x0805, new[] { 190, 5 } }, { 0x0803, new[] { 191, 5 } }, { 0x0802, new[] { 193, 5 } },
        };

        private readonly UdpClient udp;
        private readonly UdpClient text;
        private readonly IPEndPoint controller;
        private readonly Timer announce;
        private MemoryStream image;
        private bool upgrading;
        private int packCount, packSum, lastPack;

        public readonly IPAddress Address;
        public string Name;
        public string Version;
        public byte[] Alias = new byte[16];
        public byte[] Config = new byte[ConfigSize];
        public readonly Dictionary<int, byte[]> Presets = new Dictionary<int, byte[]>();
        public byte[] PresetNames = new byte[240];

        /// <summary>
        /// Every datagram received on 7999 and 9995, in order.
        /// </summary>
        public readonly List<byte[]> Received = new List<byte[]>();

        /// <summary>
        /// The firmware received so far; null before any upgrade start.
        /// </summary>
        public byte[] Image { get { return image?.ToArray(); } }

        public Device(IPAddress address, string name, string version)
            : this(address, name, version, new IPEndPoint(IPAddress.Loopback, 9996))
        {
        }

        public Device(IPAddress address, string name, string version, IPEndPoint controller)
            : this(address, name, version, controller, controller)
        {
        }

        /// <summary>
        /// group: where the announcements go (on a network the multicast group that CommUDP joins),
        /// apart from the answers, which go to the controller.
        /// </summary>
        public Device(IPAddress address, string name, string version, IPEndPoint controller, IPEndPoint group)
        {
            Address = address;
            Name = name;
            Version = version;
            this.controller = controller;
            udp = new UdpClient(new IPEndPoint(address, 7999));
            text = new UdpClient(new IPEndPoint(address, 9995));
            new Thread(() => Receive(udp, Answer)) { IsBackground = true }.Start();
            new Thread(() => Receive(text, Rename)) { IsBackground = true }.Start();
            announce = new Timer(_ => Send(Encoding.UTF8.GetBytes("{\"ops\":\"RecvDevicesAllInfo\",\"name\":\"" + Name + "\",\"ip\":\"" + Address + "\"}"), group), null, 0, 1000);
        }

        private void Receive(UdpClient client, Action<byte[]> answer)
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] data = client.Receive(ref from);
                    lock (Received)
                    {
                        Received.Add(data);
                    }
                    try
                    {
                        answer(data);
                    }
                    catch (Exception)
                    {
                        // a malformed frame is dropped, as a device would
                    }
                }
            }
            catch (Exception)
            {
                // closed by Dispose
            }
        }

        private void Rename(byte[] data)
        {
            Match m = Regex.Match(Encoding.UTF8.GetString(data), "\"name\"\\s*:\\s*\"([^\"]*)\"");
            if (m.Success)
            {
                Name = m.Groups[1].Value;
            }
        }

        private void Answer(byte[] data)
        {
            if (data[0] == 0xA5 && data[1] == 0x01)
            {
                image = new MemoryStream();
                upgrading = true;
                packCount = (data[2] << 8) | data[3];
                packSum = (data[4] << 8) | data[5];
                lastPack = 0;
                Send(new byte[] { 0xCC, 0xDD, 0, 0 });
            }
            else if (upgrading && data[0] >= 0xF0)
            {
                Pack(((data[0] << 8) | data[1]) & 0x0FFF, data);
            }
            else if (data[0] == 0x6F)
            {
                Detect();
            }
            else if (data[0] == 0xF4 && data.Length >= 5 + data[3])
            {
                Frame(data[1], data[2], data.Skip(5).Take(data[3]).ToArray());
            }
        }

        /// <summary>
        /// Keeps the next packet in turn and acks the last one kept; after the last packet the
        /// 16-bit byte sum of the image is checked against the start frame's (EE FF FF FF if wrong).
        /// </summary>
        private void Pack(int index, byte[] data)
        {
            if (index == lastPack + 1)
            {
                image.Write(data, 2, data.Length - 2);
                lastPack = index;
            }
            if (lastPack == packCount)
            {
                upgrading = false;
                if ((image.ToArray().Sum(b => b) & 0xFFFF) != packSum)
                {
                    Send(new byte[] { 0xEE, 0xFF, 0xFF, 0xFF });
                    return;
                }
            }
            Send(new byte[] { 0xCC, 0xDD, (byte)(lastPack >> 8), (byte)lastPack });
        }

        /// <summary>
        /// The detect reply: phantom flag at 4, version at 5..19, alias from 21 up to a zero byte,
        /// checksum at 3 over all other bytes.
        /// </summary>
        private void Detect()
        {
            byte[] r = new byte[21 + Alias.Length + 1];
            r[0] = 0x6F;
            r[1] = 0x01;
            r[2] = (byte)(r.Length - 4);
            r[4] = Config[39];
            byte[] version = Encoding.ASCII.GetBytes(Version);
            Array.Copy(version, 0, r, 5, Math.Min(15, version.Length));
            Array.Copy(Alias, 0, r, 21, Alias.Length);
            r[3] = (byte)r.Where((b, i) => i != 3).Sum(b => b);
            Send(r);
        }

        private void Frame(byte group, byte cmd, byte[] payload)
        {
            int[] f;
            if (Fields.TryGetValue((group << 8) | cmd, out f))
            {
                int skip = f[1] != 0 ? 1 : 0;
                int at = f[0] + (skip == 1 ? payload[0] * f[1] : 0);
                Array.Copy(payload, skip, Config, at, Math.Min(payload.Length - skip, ConfigSize - at));
                if (group == 4 && cmd == 4)
                {
                    Reply(0x02, new[] { Config[39] });
                }
                return;
            }
            if (group == 8 && cmd == 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    Array.Copy(new byte[] { 0, 0, 0, 0, 20 }, 0, Config, 190 + 5 * i, 5);
                }
            }
            if (group != 16)
            {
                return;
            }
            switch (cmd)
            {
                case 1:
                    Array.Copy(payload, Config, Math.Min(payload.Length, ConfigSize));
                    break;
                case 3:
                    Alias = payload.Take(16).ToArray();
                    break;
                case 5:
                    Reply(0x01, Config);
                    break;
                case 9:
                    Presets[payload[0]] = (byte[])Config.Clone();
                    Reply(0x03, payload);
                    break;
                case 13:
                    byte[] preset;
                    Config = Presets.TryGetValue(payload[0], out preset) ? (byte[])preset.Clone() : new byte[ConfigSize];
                    Config[0] = payload[0];
                    Reply(0x01, Config);
                    break;
                case 14:
                    Reply(0x07, PresetNames);
                    break;
                case 15:
                    PresetNames = payload;
                    Reply(0x07, PresetNames);
                    break;
                case 16:
                    Presets.Clear();
                    PresetNames = new byte[PresetNames.Length];
                    Reply(0x08, new byte[1]);
                    break;
            }
        }

        private void Reply(byte cmd, byte[] payload)
        {
            Send(Aes67NetComm.DataPacket(payload, payload.Length, 0x90, cmd));
        }

        private void Send(byte[] data, IPEndPoint to = null)
        {
            try
            {
                udp.Send(data, data.Length, to ?? controller);
            }
            catch (Exception)
            {
                // closed by Dispose while the announce timer was due
            }
        }

        public void Dispose()
        {
            announce.Dispose();
            udp.Close();
            text.Close();
        }
    }
}
