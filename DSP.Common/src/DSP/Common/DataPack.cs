/*
 * Packs and unpacks protocol structs through unmanaged memory, so the bytes follow each struct's
 * marshalling layout. It also joins byte arrays and sums header bytes for framing. Each struct
 * conversion allocates a buffer of Marshal.SizeOf bytes, copies through it and frees it in
 * finally, so the buffer is released even when marshalling throws.
 */
using System;
using System.Runtime.InteropServices;

namespace DSP.Common
{
    /// <summary>
    /// 结构体与字节数组互转（按结构体的 StructLayout/MarshalAs 排列）；
    /// 同时是扩展方法：obj.ToBytes()、bytes.ToStruct(type)、array.ToBytes&lt;T&gt;()
    /// </summary>
    public static class DataPack
    {
        /// <summary>
        /// 结构体转字节数组
        /// </summary>
        public static byte[] ToBytes(this object obj)
        {
            // Marshal.SizeOf gives the size of the unmanaged layout, which can differ from the
            // managed size.
            int size = Marshal.SizeOf(obj);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // fDeleteOld is false because the newly allocated block holds no earlier structure
                // to release.
                Marshal.StructureToPtr(obj, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        /// <summary>
        /// 基本类型数组转字节数组
        /// </summary>
        public static byte[] ToBytes<T>(this T[] array) where T : struct
        {
            // Copies the raw element memory in machine byte order, so three shorts give six bytes.
            byte[] bytes = new byte[Buffer.ByteLength(array)];
            Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// 字节数组转结构体；字节数少于结构体大小时返回null（版本不匹配）
        /// </summary>
        public static object ToStruct(this byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            // Only the first size bytes are read, and any extra trailing bytes are ignored.
            if (bytes == null || bytes.Length < size)
            {
                return null;
            }
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, ptr, size);
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public static T ToStruct<T>(byte[] bytes)
        {
            // When the array is too short, the null result throws when it is unboxed to a value
            // type T.
            return (T)ToStruct(bytes, typeof(T));
        }

        /// <summary>
        /// 包头校验和：长度、包数、包序号、类型、子类型和数据各字节相加（溢出回绕）
        /// </summary>
        public static byte GetCheckSum(byte[] len, byte[] totalNum, byte[] packIndex, byte type, byte subtype, byte[] data)
        {
            // Byte arithmetic wraps modulo 256, so type 0xF0 plus subtype 0x20 starts the sum at
            // 0x10.
            byte sum = (byte)(type + subtype);
            foreach (byte[] part in new[] { len, totalNum, packIndex, data })
            {
                foreach (byte b in part)
                {
                    sum += b;
                }
            }
            return sum;
        }

        /// <summary>
        /// 两个字节数组首尾相接
        /// </summary>
        public static byte[] CombineByte(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            Array.Copy(first, result, first.Length);
            Array.Copy(second, 0, result, first.Length, second.Length);
            return result;
        }
    }
}
