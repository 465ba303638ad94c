/*
 * Writes 16- and 32-bit integers into a caller's array at an offset, lowest byte first, as
 * MessageManage does for frame headers, and renders a packed IPv4 int as dotted text.
 */
using System;

namespace ClientSocket
{
    /// <summary>
    /// Byte helpers for message bodies and headers, all little-endian.
    /// </summary>
    public static class GameZXMath
    {
        public static void Int32ToBytes(int value, byte[] bytes, int offset)
        {
            // Each cast keeps the low 8 bits, so 0x12345678 becomes 78 56 34 12; four bytes from
            // offset must fit.
            bytes[offset] = (byte)value;
            bytes[offset + 1] = (byte)(value >> 8);
            bytes[offset + 2] = (byte)(value >> 16);
            bytes[offset + 3] = (byte)(value >> 24);
        }

        public static void Int32ToBytes(int value, byte[] bytes)
        {
            Int32ToBytes(value, bytes, 0);
        }

        public static void Short16ToBytes(short value, byte[] bytes, int offset)
        {
            // The cast keeps the bits, so -2 is written as FE FF.
            Ushort16ToBytes((UInt16)value, bytes, offset);
        }

        public static void Ushort16ToBytes(UInt16 value, byte[] bytes, int offset)
        {
            bytes[offset] = (byte)value;
            bytes[offset + 1] = (byte)(value >> 8);
        }

        /// <summary>
        /// The address bytes in wire order are the octets: 127,0,0,1 gives "127.0.0.1".
        /// </summary>
        public static string IP2String(int ip)
        {
            // Masking after each shift drops the sign bits that >> copies in for a negative int.
            return (ip & 0xFF) + "." + ((ip >> 8) & 0xFF) + "." + ((ip >> 16) & 0xFF) + "." + ((ip >> 24) & 0xFF);
        }
    }
}
