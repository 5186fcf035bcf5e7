/*
 * Computes a 32-bit CRC with polynomial 0x04C11DB7, shifting left (unreflected), starting from
 * 0xFFFFFFFF and applying no final XOR. Both methods rebuild the 256-entry table on each call.
 * They feed the data two bytes at a time with the bytes of each pair swapped, and the static
 * overload limits the work to a range.
 */
namespace DTM
{
    public class cCRC
    {
        public cCRC()
        {
        }
        public uint GetCrc32(byte[] dataArr)
        {
            const uint polynomial = 0x04C11DB7;

            uint[] CrcTable = new uint[256];
            uint result;
            uint Remainder;

            int i, j;
            int size;
            int dindex;
            byte ndata;
            Remainder = 0;
            // Each entry is the remainder for byte value i placed in the top byte. For i = 1 the
            // top bit stays clear for seven shifts, and the eighth XORs in the polynomial, so
            // CrcTable[1] = 0x04C11DB7.
            for (i = 0; i < 256; i++)
            {
                result = (uint)(i << 24);
                Remainder = 0;
                for (j = 0; j < 8; j++)
                {
                    if (((result ^ Remainder) & 0x80000000) > 0)
                    {
                        Remainder = (Remainder << 1) ^ polynomial;
                    }
                    else
                    {
                        Remainder = (Remainder << 1);
                    }
                    result <<= 1;
                }
                CrcTable[i] = Remainder;
            }

            size = dataArr.Length;
            dindex = 0;
            result = 0xFFFFFFFF;

            do
            {
                // The byte at dindex + 1 goes in before the byte at dindex, so [0xAA, 0xBB] is
                // processed as 0xBB and then 0xAA.
                ndata = dataArr[dindex + 1];
                result = CrcTable[(int)((result >> 24) ^ ndata) & 0xFF] ^ (result << 8);
                ndata = dataArr[dindex + 0];
                result = CrcTable[(int)((result >> 24) ^ ndata) & 0xFF] ^ (result << 8);

                dindex += 2;
                // The loop body runs once before the test, so at least two bytes are required;
                // with an odd length the last byte is never included.
                size -= 2;
            } while (size >= 2);

            return result;
        }

        /// <summary>
        /// Cumpute Firmware Check Sun CRC32
        /// </summary>
        /// <param name="dataArr"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
         public static uint GetCrc32(byte[] dataArr,int offset,int length)
        {
            const uint polynomial = 0x04C11DB7;

            uint[] CrcTable = new uint[256];
            uint result;

            int i, j;
            int size;
            int dindex;
            byte ndata;
            uint Remainder = 0;
            for (i = 0; i < 256; i++)
            {
                result = (uint)(i << 24);
                Remainder = 0;
                for (j = 0; j < 8; j++)
                {
                    if (((result ^ Remainder) & 0x80000000) > 0)
                    {
                        Remainder = (Remainder << 1) ^ polynomial;
                    }
                    else
                    {
                        Remainder = (Remainder << 1);
                    }
                    result <<= 1;
                }
                CrcTable[i] = Remainder;
            }

            size = length;
            // length counts bytes from offset, and the same pair order and odd-length rule apply.
            dindex = offset;
            result = 0xFFFFFFFF;

            do
            {
                ndata = dataArr[dindex + 1];
                result = CrcTable[(int)((result >> 24) ^ ndata) & 0xFF] ^ (result << 8);
                ndata = dataArr[dindex + 0];
                result = CrcTable[(int)((result >> 24) ^ ndata) & 0xFF] ^ (result << 8);

                dindex += 2;
                size -= 2;
            } while (size >= 2);

            return result;
        }
	};
};
