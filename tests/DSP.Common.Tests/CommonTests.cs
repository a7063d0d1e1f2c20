using System.Runtime.InteropServices;
using JALRENOR.Common;
using Xunit;

namespace DSP.Common.Tests
{
    public class CommonTests
    {
        [Fact]
        public void StringEx_accepts_an_IPv4_address_and_a_contiguous_mask_only()
        {
            Assert.True("192.168.1.20".IsValidIPAddress());
            Assert.False("::1".IsValidIPAddress());
            Assert.False("192.168.1.300".IsValidIPAddress());
            Assert.True("255.255.255.0".IsValidSubnetMask());
            Assert.False("255.0.255.0".IsValidSubnetMask());
        }

        /// <summary>
        /// A device reply laid out like the protocol's structs (DataStructs: Sequential, fixed arrays).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tag_test
        {
            public byte type;
            public short gain;
            public int freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;
        }

        [Fact]
        public void DataPack_round_trips_a_struct_and_refuses_too_few_bytes()
        {
            var tag = new tag_test { type = 3, gain = -150, freq = 1000, ipaddr = new byte[] { 192, 168, 1, 20 } };

            byte[] bytes = tag.ToBytes();
            Assert.Equal(new byte[] { 3, 0x6A, 0xFF, 0xE8, 0x03, 0, 0, 192, 168, 1, 20 }, bytes);

            var back = (tag_test)DataPack.ToStruct(bytes, typeof(tag_test));
            Assert.Equal(-150, back.gain);
            Assert.Equal(1000, back.freq);
            Assert.Equal(tag.ipaddr, back.ipaddr);
            // A reply shorter than the struct is a version mismatch: no struct comes back.
            Assert.Null(DataPack.ToStruct(new byte[10], typeof(tag_test)));
        }

        [Fact]
        public void CRC_ssh_crc32_of_a_frame()
        {
            byte[] frame = DataConvert.StrToHexByte("A55A100001000000010200000000000031323334");
            // Expected value worked out with Python: zlib.crc32(frame, 0xFFFFFFFF) ^ 0xFFFFFFFF
            // (the same table CRC with start value 0 and no final inversion).
            Assert.Equal(0x807D0BF6u, CRC.ssh_crc32(frame, frame.Length));
            // Only the first size bytes count.
            Assert.Equal(0x807D0BF6u, CRC.ssh_crc32(DataPack.CombineByte(frame, new byte[] { 1, 2 }), frame.Length));
        }

        [Fact]
        public void Lib_refuses_a_bad_address_and_mask()
        {
            Assert.True(Lib.IsValidIP("192.168.1.20"));
            Assert.False(Lib.IsValidIP("192.168.1.256"));
            Assert.False(Lib.IsValidMask("255.255.0.255"));
            Assert.Equal("192.168.1.10", Lib.CorrectIP("192.168.001.010"));
            Assert.Equal(0, Lib.CompIPSameNat("192.168.1.20", "255.255.255.0", "192.168.1.7", "255.255.255.0"));
            Assert.Equal(1, Lib.CompIPSameNat("192.168.2.20", "255.255.255.0", "192.168.1.7", "255.255.255.0"));
        }
    }
}
