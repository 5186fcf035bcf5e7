/*
 * Computes a CRC-32 using the MSB-first polynomial 0x04C11DB7, starting from 0xFFFFFFFF with no
 * final XOR, over a whole byte array or a slice of one. Each call rebuilds its 256-entry lookup
 * table and then feeds the data two bytes at a time, higher-index byte first. The instance and
 * static overloads run the same steps and keep no state between calls.
 */
using System;

namespace MeltaTec
{
    public class CRC
    {
        public CRC()
        {

        }
        /// <summary>
        /// Hashes the whole array. An array shorter than two bytes throws IndexOutOfRangeException
        /// on the first read of index 1.
        /// </summary>
        public UInt32 GetCrc32(Byte[] dataArr)
        {
            UInt32[] crcTable = new UInt32[256];
            UInt32 CRC32 = 0x04c11DB7;
            int i = 0;
            int j;
            uint crc_tmp1 = 0;
            uint crc_tmp2 = 0;
            for (i = 0; i < 256; i++)
            {
                crc_tmp1 = ((uint)(i << 24));
                crc_tmp2 = 0;
                for (j = 0; j < 8; j++)
                {
                    // Tests the top bit of the remainder combined with the shifted input. For i =
                    // 1 only the eighth step sets it, so crcTable[1] ends as 0x04C11DB7.
                    if ((((crc_tmp1 ^ crc_tmp2) & 0x80000000) > 0))
                    {
                        crc_tmp2 = (crc_tmp2 << 1) ^ CRC32;
                    }
                    else
                    {
                        crc_tmp2 = crc_tmp2 << 1;
                    }
                    crc_tmp1 = crc_tmp1 << 1;
                }
                crcTable[i] = crc_tmp2;
            }
            int len = dataArr.Length;
            uint crc = UInt32.MaxValue;
            int pdata = 0;
            byte tmp = 0;
            // The do-while hashes one pair before it checks len and stops once fewer than two
            // bytes remain. With five bytes, pairs 0-1 and 2-3 are hashed and byte 4 is skipped.
            do
            {
                // Within each pair the higher-index byte goes in first, so the bytes {0x12, 0x34}
                // are hashed as 0x34 and then 0x12.
                tmp = dataArr[pdata + 1];
                crc = (crcTable[((byte)(crc >> 24) ^ tmp) & 0xff] ^ (crc << 8));
                tmp = dataArr[pdata];
                crc = (crcTable[((byte)(crc >> 24) ^ tmp) & 0xff] ^ (crc << 8));
                pdata = pdata + 2;
                len = len - 2;
            } while (len >= 2);
            // The result is returned without inversion, so no final XOR is applied.
            return crc;
        }
        /// <summary>
        /// Runs the same algorithm from offset over length bytes. A length below two still reads
        /// offset and offset + 1.
        /// </summary>
        public static UInt32 GetCrc32(Byte[] dataArr, int offset, int length)
        {
            UInt32[] crcTable = new UInt32[256];
            UInt32 CRC32 = 0x04c11DB7;
            int i = 0;
            int j;
            uint crc_tmp1 = 0;
            uint crc_tmp2 = 0;
            for (i = 0; i < 256; i++)
            {
                crc_tmp1 = ((uint)(i << 24));
                crc_tmp2 = 0;
                for (j = 0; j < 8; j++)
                {
                    if ((((crc_tmp1 ^ crc_tmp2) & 0x80000000) > 0))
                    {
                        crc_tmp2 = (crc_tmp2 << 1) ^ CRC32;
                    }
                    else
                    {
                        crc_tmp2 = crc_tmp2 << 1;
                    }
                    crc_tmp1 = crc_tmp1 << 1;
                }
                crcTable[i] = crc_tmp2;
            }
            int len = length;
            uint crc = UInt32.MaxValue;
            int pdata = offset;
            byte tmp = 0;
            do
            {
                tmp = dataArr[pdata + 1];
                crc = (crcTable[((byte)(crc >> 24) ^ tmp) & 0xff] ^ (crc << 8));
                tmp = dataArr[pdata];
                crc = (crcTable[((byte)(crc >> 24) ^ tmp) & 0xff] ^ (crc << 8));
                pdata = pdata + 2;
                len = len - 2;
            } while (len >= 2);
            return crc;
        }
    }
}
