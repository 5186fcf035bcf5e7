/*
 * Holds a 9-byte limit block: repeat_count as 4 little-endian bytes, limit_count as 4 more, then
 * the enc_dut_data byte. The default constructor leaves all nine bytes zero. The block is built
 * only in the constructors, so changing the fields afterwards does not update it.
 */
using System;

namespace MeltaTec
{
    public class LimitInfo
    {
        //test_count
        public UInt32 repeat_count;
        //fail_stop_count
        public UInt32 limit_count;
        //encTestDatas
        public Byte enc_dut_data;
        public byte[] arrLimitData;

        public static UInt16 Offset = 0x3B6;
        public static UInt16 Length = 9;

        public LimitInfo()
        {
            repeat_count = 0;
            limit_count = 0;
            enc_dut_data = 0;

            arrLimitData = new Byte[9];
            for (int index = 0; index < arrLimitData.Length; index++)
            {
                arrLimitData[index] = 0;
            }
        }

        public LimitInfo(UInt32 reCnt, UInt32 limitCnt, Byte EncDutData)
        {
            repeat_count = reCnt;
            limit_count = limitCnt;
            enc_dut_data = EncDutData;

            arrLimitData = new Byte[9];
            for (int index = 0; index < arrLimitData.Length; index++)
            {
                arrLimitData[index] = 0;
            }

            int cnt = 0;
            // For example, repeat_count 1000 (0x3E8) is stored as E8 03 00 00 at offsets 0 to 3.
            // limit_count follows at 4 to 7 and the enc byte sits at 8.
            arrLimitData[cnt++] = (Byte)(repeat_count);
            arrLimitData[cnt++] = (Byte)(repeat_count >> 8);
            arrLimitData[cnt++] = (Byte)(repeat_count >> 16);
            arrLimitData[cnt++] = (Byte)(repeat_count >> 24);

            arrLimitData[cnt++] = (Byte)(limitCnt);
            arrLimitData[cnt++] = (Byte)(limitCnt >> 8);
            arrLimitData[cnt++] = (Byte)(limitCnt >> 16);
            arrLimitData[cnt++] = (Byte)(limitCnt >> 24);
            arrLimitData[cnt++] = EncDutData;
        }

        public override string ToString()
        {
            return "LimitInfo(9 Bytes): " + "\r\n" + StringPro.GetArrayLog(arrLimitData, 4);
        }
    }
}
