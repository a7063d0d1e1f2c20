/*
 * Extracts one bit of a byte as an int 0 or 1, with position 0 being the least significant bit.
 */
using System;

namespace JALRENOR.Common
{
    public static class ByteExtensions
    {
        //是byte类型的扩展方法,表示取得这个byte的某一位的值
        public static int GetBit(this byte b, int bitPosition)
        {
            if (bitPosition < 0 || bitPosition > 7)
                throw new ArgumentOutOfRangeException("bitPosition", "位位置必须是 0~7");
            // Example: 0x05 at position 2 shifts to 0x01, and masking gives 1.
            return (b >> bitPosition) & 0x01;
        }
    }
}
