using System;
using System.Linq;
using System.Text;
using DSP.Protocol;
using Xunit;
using Xunit.Sdk;

namespace DSP.View.Tests
{
    /// <summary>
    /// The firmware upgrade as Main.UpgradeProc runs it: a start with the packet count and
    /// the byte sum, then on each device ack the next 254-byte packet (Main.SendUpgradePack). Dante
    /// devices through POEApiHelper and its ack listener, AES67 devices through CommUDP, whose acks
    /// come back as MsgManager.Aes67UpgradeDeviceSetted. The loop itself, with its one-second resend,
    /// runs inside the WPF window and cannot load under Mono.
    /// </summary>
    public class FirmwareUpgradeTests
    {
        /// <summary>
        /// A firmware file as Main.OpenUpgradeAll takes it: it begins with "version".
        /// </summary>
        private static readonly byte[] Firmware = Encoding.ASCII.GetBytes("version").Concat(Enumerable.Range(0, 593).Select(i => (byte)(i * 7))).ToArray();
        private static readonly int Count = (int)Math.Ceiling(Firmware.Length / 254d);
        private static readonly int Sum = Firmware.Sum(b => b);

        private static byte[] Pack(int index)
        {
            return Firmware.Skip((index - 1) * 254).Take(254).ToArray();
        }

        /// <summary>
        /// The last ack of a Dante device's upgrade: its packet index (65535 for a CRC failure).
        /// </summary>
        private static int UpgradeDante(string dev, int checkSum)
        {
            POEApiHelper.send_starting_fw_upgrade(dev, Count, checkSum);
            while (true)
            {
                Tuple<string, int, int> ack;
                if (!Mic.UpgradeAcks.TryTake(out ack, Mic.Timeout))
                {
                    throw new XunitException("no ack within " + Mic.Timeout);
                }
                Assert.Equal(dev, ack.Item1);
                Assert.Equal(0, ack.Item3);
                if (ack.Item2 >= Count)
                {
                    return ack.Item2;
                }
                byte[] pack = Pack(ack.Item2 + 1);
                POEApiHelper.send_fw_pack(dev, ack.Item2 + 1, pack, pack.Length);
            }
        }

        /// <summary>
        /// The last ack of an AES67 device's upgrade: CC DD and the big-endian packet index, or EE FF FF FF.
        /// </summary>
        private static byte[] UpgradeAes67(Aes67Device.Device device, int checkSum)
        {
            using (var acks = new Heard<NetEventArgs>(h => MsgManager.Aes67UpgradeDeviceSetted += h, h => MsgManager.Aes67UpgradeDeviceSetted -= h))
            {
                // StartDigisynUpgrade sends the low 16 bits of the sum.
                Mic.CommUdp.StartDevUpgrade(device.Address, (ushort)Count, (ushort)checkSum);
                while (true)
                {
                    byte[] ack = (byte[])acks.Next(e => device.Address.Equals(e.IP)).obj;
                    int index = (ack[2] << 8) | ack[3];
                    if (ack[0] != 0xCC || index >= Count)
                    {
                        return ack;
                    }
                    byte[] pack = Pack(index + 1);
                    Mic.CommUdp.SendDevUpgradePack(device.Address, (ushort)(index + 1), pack, pack.Length);
                }
            }
        }

        [Fact]
        public void A_Dante_device_takes_the_firmware_packet_by_packet()
        {
            Mic.AddPoeDevice("POE-UPGRADE", "127.0.0.51");

            Assert.Equal(Count, UpgradeDante("POE-UPGRADE", Sum));
        }

        [Fact]
        public void An_AES67_device_takes_the_firmware_packet_by_packet()
        {
            using (var device = Mic.Aes67("127.0.0.32", "AES-UPGRADE"))
            {
                Assert.Equal(new byte[] { 0xCC, 0xDD, 0, (byte)Count }, UpgradeAes67(device, Sum));
                Assert.Equal(Firmware, device.Image);
            }
        }

        [Fact]
        public void A_firmware_that_fails_the_devices_CRC_check_is_reported()
        {
            Mic.AddPoeDevice("POE-CRC", "127.0.0.52");
            using (var device = Mic.Aes67("127.0.0.33", "AES-CRC"))
            {
                // Main.ResponseUpgradeCb and OnAes67UpgradeDeviceSetted raise NMCDeviceCrcCheckFailed on these.
                Assert.Equal(65535, UpgradeDante("POE-CRC", Sum + 1));
                Assert.Equal(new byte[] { 0xEE, 0xFF, 0xFF, 0xFF }, UpgradeAes67(device, Sum + 1));
            }
        }
    }
}
