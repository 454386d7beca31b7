/*
 * Moves structs to and from byte arrays through a temporary unmanaged buffer of the type's
 * marshalled size, freed in finally blocks. It also computes CRC-16/MODBUS and CRC-32 checksums
 * over a leading slice of an array.
 */
using System;
using System.Runtime.InteropServices;

namespace Tiger.bas.Core
{
    /// <summary>
    /// 结构体与字节数组的转换及校验
    /// </summary>
    public static class DataPack
    {
        /// <summary>
        /// 字节数组转结构体(Pack=1)；长度不足补0，多余部分忽略
        /// </summary>
        public static object ToStruct(this byte[] bytes, Type type)
        {
            // The zero-filled staging buffer sets the length rule: null input gives an all-zero
            // struct, and 3 bytes for an 8-byte struct leave the last 5 bytes zero.
            int size = Marshal.SizeOf(type);
            byte[] buffer = new byte[size];
            if (bytes != null)
            {
                Array.Copy(bytes, buffer, Math.Min(bytes.Length, size));
            }
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buffer, 0, ptr, size);
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// 结构体转字节数组
        /// </summary>
        public static byte[] ToBytes(this object structure)
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // The last argument is false because the buffer is freshly allocated and holds no
                // earlier structure to release.
                Marshal.StructureToPtr(structure, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        /// <summary>
        /// CRC16 (MODBUS：多项式0xA001反序，初值0xFFFF)，计算前length个字节
        /// </summary>
        public static ushort CalCRC16(byte[] data, ushort length)
        {
            ushort crc = 0xFFFF;
            // Stops at whichever comes first, length or the end of the array; length 0 returns the
            // initial 0xFFFF.
            for (int i = 0; i < length && i < data.Length; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    // This is a reflected update: shift right, and XOR 0xA001 when the bit shifted
                    // out was 1. The ASCII bytes of 123456789 give the standard check value
                    // 0x4B37.
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// CRC32 (IEEE 802.3)，计算前length个字节
        /// </summary>
        public static uint CalCrc32(byte[] data, uint length)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < length && i < data.Length; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            // Final inversion; the ASCII bytes of 123456789 give 0xCBF43926, and length 0 gives 0.
            return ~crc;
        }
    }
}
