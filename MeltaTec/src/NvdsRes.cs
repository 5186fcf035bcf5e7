/*
 * Parses a tag read reply: an ack byte, a protocol byte and a 16-bit tag id, then for a successful
 * read a 16-bit length and the data, all little-endian. It also formats the reply as text.
 */
using System;

namespace MeltaTec
{
    public class NvdsRes
    {
        public Byte ack;
        public Byte pro;
        public UInt16 tag_id;
        public UInt16 len;
        public Byte[] arrData;

        public NvdsRes(Byte[] data)
        {
            Int32 offset = 0;

            ack = data[offset++];
            // Ack 2 or 3 stops after one byte, so pro stays 0 and ToString returns only CRLF.
            if ((0x03 == ack) || (0x02 == ack))
            {
                return;
            }

            pro = data[offset++];
            // Read by fixed index, so the reply must hold at least 4 bytes here.
            tag_id = (UInt16)((data[2]) | (data[3] << 8));
           
            // Only pro 1 with ack 1 carries data. Bytes 4–5 give the length (0x10, 0x00 is 16) and
            // the data follows from byte 6.
            if ((0x01 == pro) && (0x01 == ack))
            {
                len = (UInt16)((data[4]) | (data[5] << 8));
                arrData = new Byte[len];

                for (Int32 j = 0; j < len; j++)
                {
                    arrData[j] = data[6+j];
                }
            }
        }

        /// <summary>
        /// Only protocol 1 is formatted: ack 1 lists tag, length and data, and any other ack
        /// reports a failure.
        /// </summary>
        public override String ToString()
        {
            if (0x01 == this.pro)
            {
                String Str = "";
                if (ack == 1)
                {
                    Str = "TagID : " + tag_id.ToString("X2") + "\r\n";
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
            else
            {
                return "\r\n";
            }
        }
    }

    public class NvdsInfo
    {
        public NvdsInfo()
        {

        }
    }
}
