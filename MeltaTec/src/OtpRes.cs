/*
 * Parses a read reply (an ack byte, a 32-bit address and a 16-bit length, little-endian, then the
 * data) and formats it as text.
 */
using System;

namespace MeltaTec
{
    public class OtpRes
    {
        public Byte ack;
        public UInt32 addr;
        public UInt16 len;
        public Byte[] arrData;

        /// <summary>
        /// Every field is read whatever the ack, so even a failure reply must hold 7 bytes plus len
        /// or Array.Copy throws; e.g. len 4 needs 11 bytes.
        /// </summary>
        public OtpRes(Byte[] data)
        {
            Int32 offset = 0;

            ack = data[offset++];
            addr = (UInt32)(data[1] | (data[2] << 8) | (data[3] << 16) | (data[4] << 24));
            len = (UInt16)((data[5]) | (data[6] << 8));
            // The data follows the 7-byte header.
            arrData = new Byte[len];
            Array.Copy(data, 7, arrData, 0, len);
        }

        public override String ToString()
        {
            String Str = "";

            if (ack == 1)
            {
                // X2 drops leading zeros, so 0x1000 prints as 1000.
                Str = "Addr : " + addr.ToString("X2") + "\r\n";
                String szTmp = "";

                szTmp = "DataLen : " + len.ToString() + "\r\n";
                Str += szTmp;

                szTmp = "Data: " + StringPro.GetArrayLog(arrData);
                Str += szTmp;
            }
            else
            {
                Str = "Read result fail !\r\n";
            }

            return Str;
        }
    }
}
