/*
 * One DFU frame: a command type, a data length, the data bytes and a 16-bit checksum. A parsed
 * frame has two header bytes that are not read, then cmd_type, data_len, the data and check_sum,
 * with each 16-bit field stored low byte first.
 */
namespace MeltaTec
{
    public class DfuFrameInfo
    {
        public ushort cmd_type;
        public ushort data_len;
        public byte[] arrayData;
        public ushort check_sum;

        public DfuFrameInfo(ushort datalen)
        {
            cmd_type = 0;
            data_len = datalen;
            // A zero length still gets a one-byte array.
            if (datalen == 0)
            {
                arrayData = new byte[datalen+1];
            }
            else
            {
                arrayData = new byte[datalen];
            }
           
            check_sum = 0;
        }

        public DfuFrameInfo(byte[] arrFrame)
        {
            // Shorter input leaves every field at its default, with arrayData null.
            if (arrFrame.Length < 8)
            {
                return;
            }
            // Example: bytes 0x10 and 0x01 at indexes 4 and 5 give data_len 0x0110 = 272.
            cmd_type = (ushort)(arrFrame[2] + arrFrame[3] * 256);
            data_len = (ushort)(arrFrame[4] + arrFrame[5] * 256);
            if (data_len == 0)
            {
                arrayData = new byte[data_len + 1];
            }
            else
            { 
                arrayData = new byte[data_len]; 
            }

           //check Data_len
           if (data_len+8 == arrFrame.Length)
           {
                // Data and checksum are copied only when data_len + 8 equals the frame size; for
                // example, data_len 4 needs 12 bytes, with check_sum at indexes 10 and 11. On a
                // mismatch arrayData stays zeroed and check_sum stays 0.
                for (int i = 0; i < data_len; i++)
                {
                    arrayData[i] = arrFrame[6 + i];
                }
                check_sum = (ushort)(arrFrame[6 + data_len] + arrFrame[7 + data_len] * 256);
           }
         }

        public DfuFrameInfo()
        {
            cmd_type = 0;
            data_len = 0;
            arrayData = new byte[2000];
            check_sum = 0;
        }

    }
}
