/*
 * Converts between integers and byte arrays in the two byte orders the protocol uses, between
 * bytes and hexadecimal text, and between NUL-terminated byte buffers and strings. IntToBytes and
 * BytesToInt undo each other for little-endian fields. The hex parsers strip spaces before reading
 * pairs of digits.
 */
using System;
using System.Text;

namespace DSP.Common
{
    /// <summary>
    /// 数据转换帮助类：数值与字节、字节与十六进制文本、字节与字符串
    /// </summary>
    public class DataConvert
    {
        /// <summary>
        /// 允许输入的十六进制字符
        /// </summary>
        public const string VALID_HEX_CODE = "0123456789ABCDEF";

        /// <summary>
        /// 低16位转2字节，高字节在前（AES67设备的字节序）
        /// </summary>
        public static byte[] ShortToBytes(int value)
        {
            // The byte casts keep only the low 8 bits, so 0x1234 gives {0x12,0x34} and any bits
            // above 16 are dropped.
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// 低16位转2字节，低字节在前（协议包头的长度、包数、包序号均为2字节）
        /// </summary>
        public static byte[] IntToBytes(int value)
        {
            // 300 gives {0x2C,0x01}, which BytesToInt(data, start, 2) turns back into 300.
            return new byte[] { (byte)value, (byte)(value >> 8) };
        }

        /// <summary>
        /// 低32位转4字节，低字节在前；IPAddress.Address 由此得到网络顺序的4个字节
        /// </summary>
        public static byte[] LongToBytes(long value)
        {
            // The byte order follows BitConverter.IsLittleEndian, so "low byte first" holds on
            // little-endian machines.
            return BitConverter.GetBytes((uint)value);
        }

        /// <summary>
        /// 从start起取len个字节（低字节在前）转为无符号整数，例如 0x2C,0x01 得 300
        /// </summary>
        public static int BytesToInt(byte[] data, int start, int len)
        {
            int value = 0;
            // Walking from the last byte down leaves data[start] as the lowest byte. With len 4
            // and a top byte of 0x80 or more the result is negative, and any bytes beyond four are
            // shifted out.
            for (int i = len - 1; i >= 0; i--)
            {
                value = (value << 8) | data[start + i];
            }
            return value;
        }

        public static string ByteToHex(byte b)
        {
            return b.ToString("X2");
        }

        /// <summary>
        /// 字节数组转十六进制文本，无分隔符，例如 {0xA5,0x5A} 得 "A55A"
        /// </summary>
        public static string BytesToHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }

        public static byte HexToByte(string hex)
        {
            return Convert.ToByte(hex, 16);
        }

        /// <summary>
        /// 十六进制文本转字节数组，空格被忽略，例如 "55 AA" 得 {0x55,0xAA}
        /// </summary>
        public static byte[] StrToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            // The length is halved with truncation, so an odd-length string loses its final digit
            // here.
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
            {
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }
            return returnBytes;
        }

        /// <summary>
        /// 奇数位的十六进制文本：最后一位补0成为一个字节，例如 "55A" 得 {0x55,0x0A}
        /// </summary>
        public static byte[] OddStrToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if (hexString.Length % 2 != 0)
            {
                // The zero goes in front of the last digit, so "55A" becomes "550A".
                hexString = hexString.Insert(hexString.Length - 1, "0");
            }
            return StrToHexByte(hexString);
        }

        /// <summary>
        /// 左侧补0到指定长度
        /// </summary>
        public static string PolishZero(string str, int length)
        {
            return str.PadLeft(length, '0');
        }

        /// <summary>
        /// UTF8字节转字符串，截止到第一个'\0'
        /// </summary>
        public static string BytesToUTF8(byte[] data)
        {
            // Text after the first NUL, such as padding in a fixed-size field, is discarded.
            return Encoding.UTF8.GetString(data).Split('\0')[0];
        }

        /// <summary>
        /// GB2312字节转字符串，截止到第一个'\0'
        /// </summary>
        public static string BytesToGB2312(byte[] data)
        {
            return Encoding.GetEncoding("GB2312").GetString(data).Split('\0')[0];
        }
    }
}
