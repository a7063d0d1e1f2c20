/*
 * Holds two shared settings plus static conversions for values, bits and IPv4 subnet masks.
 */
using System;
using System.Net;
using JALRENOR.Common;

namespace DSP.Common
{
    public class MyConvert
    {
        /// <summary>
        /// 为true时，加载模块使用已保存的参数（导入/导出模块期间）
        /// </summary>
        public static bool Module = false;

        /// <summary>
        /// 上次登录的用户名
        /// </summary>
        public static string userName = "";

        /// <summary>
        /// 转为指定类型，null得默认值
        /// </summary>
        public static T ConvertTo<T>(object value)
        {
            if (value == null)
            {
                // A null value gives the default for T, such as 0 for int or null for string.
                return default(T);
            }
            // Convert.ChangeType throws InvalidCastException when value is not IConvertible, and
            // it parses strings with the current culture.
            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// 取第index位（0为最低位）是否为1
        /// </summary>
        public static bool UintGetBitValue(uint value, int index)
        {
            // The index selects a byte by shifting: index 10 shifts by 8 and then asks for bit 2
            // of that byte.
            return ((byte)(value >> (index / 8 * 8))).GetBit(index % 8) == 1;
        }

        /// <summary>
        /// 前缀长度转子网掩码，例如 24 得 "255.255.255.0"
        /// </summary>
        public static string PrefixLengthToSubnetMask(int prefixLength)
        {
            uint mask = prefixLength <= 0 ? 0 : uint.MaxValue << (32 - prefixLength);
            return new IPAddress(new byte[] { (byte)(mask >> 24), (byte)(mask >> 16), (byte)(mask >> 8), (byte)mask }).ToString();
        }

        /// <summary>
        /// 子网掩码转前缀长度，例如 "255.255.255.0" 得 24
        /// </summary>
        public static int SubnetMaskToPrefixLength(string subnetMask)
        {
            int length = 0;
            foreach (byte b in IPAddress.Parse(subnetMask).GetAddressBytes())
            {
                // Within each byte, bits are counted from the top down, stopping at the first bit
                // that is not 1.
                for (int i = 7; i >= 0 && b.GetBit(i) == 1; i--)
                {
                    length++;
                }
            }
            return length;
        }

        /// <summary>
        /// "192.168.1.10" 得 {192,168,1,10}
        /// </summary>
        public static int[] StrTo4IntArray(string str)
        {
            return Array.ConvertAll(str.Split('.'), int.Parse);
        }
    }
}
