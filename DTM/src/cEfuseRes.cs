/*
 * Decodes a response buffer. Byte 0 is the result, byte 1 the command, bytes 2–3 the offset and
 * bytes 4–5 the length, both little-endian, followed by len data bytes starting at byte 6.
 */
namespace DTM
{
	public class cEfuseRes
	{
        public byte res;
        public byte cmd;
        public int offset;
        public int len;
        public byte[] data;

        public cEfuseRes()
        {
            res = 0;
            cmd = 0;
            offset = 0;
            len = 0;
            data = new byte[40];
        }

        /// <summary>
        /// The buffer must hold at least 6 + len bytes. Length bytes 10 00 give len 16, which
        /// copies bytes 6 to 21. The parameterless constructor instead allocates 40 bytes with len
        /// 0, so there data.Length and len differ.
        /// </summary>
        public cEfuseRes(byte[] arrayEfuseResData)
        {
            res = arrayEfuseResData[0];
            cmd = arrayEfuseResData[1];
            len = 0;
            int vLen1 = arrayEfuseResData[2];
            int vLen2 = arrayEfuseResData[3];
            offset = ((vLen2 << 8) | vLen1);
            
            int vLen3 = arrayEfuseResData[4];
            int vLen4 = arrayEfuseResData[5];
            len = ((vLen4 << 8) | vLen3);
            
            data = new byte[len];
            for (int i = 0; i < len; i++)
            {
                data[i] = arrayEfuseResData[i + 6];
            }
        }
	}
}
