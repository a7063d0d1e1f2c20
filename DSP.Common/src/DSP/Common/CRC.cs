/*
 * Computes the CRC-32 the device uses: reflected polynomial 0xEDB88320, start value 0 and no final
 * inversion. The 256-entry lookup table is built on the first call and reused after that.
 */
namespace DSP.Common
{
    /// <summary>
    /// CRC32校验（多项式0xEDB88320，初值0，结果不取反，与设备端 ssh_crc32 相同）
    /// </summary>
    public class CRC
    {
        private static uint[] crc32Table;

        public static uint ssh_crc32(byte[] buf, int size)
        {
            if (crc32Table == null)
            {
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    table[i] = c;
                }
                crc32Table = table;
            }
            // Only the first size bytes of buf are read, and a size of 0 returns 0.
            uint crc = 0;
            for (int i = 0; i < size; i++)
            {
                crc = crc32Table[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
