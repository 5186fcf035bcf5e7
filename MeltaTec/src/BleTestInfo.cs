/*
 * Holds the crystal test and PA/RSSI test settings as separate fields and serialises them into a
 * 16-byte block through UpdateArr. ToString dumps that block as of the last UpdateArr call.
 */
using System;

namespace MeltaTec
{
    public class BleTestInfo
    {
        public byte[] arrTestData;

        public byte xo_sample_io;
        public byte xo_sample_pin;

        public byte xo_cnt_limit;
        public byte xo_enable;
        public bool xo_write_nvds;
        public byte xo_repeat_cnt;
        public byte xo_repeat_thrshold;
        public byte ReservedXo;

        public byte pa_input_io;
        public byte pa_input_pin;
        public byte pa_output_io;
        public byte pa_output_pin;
        public byte pa_enable;
        public SByte rssi_limit;
        public byte rssi_enable;
        public byte Reserved;

        public bool xo_test_flag;
        public bool rssi_test_flag;

        /// <summary>
        /// 793 + 16 = 809 is the end of this block in the larger configuration image.
        /// </summary>
        public static UInt16 Offset = 793;
        public static UInt16 Length = 16;


        /// <summary>
        /// arrTestData starts as 16 zero bytes, and field changes do not reach it until UpdateArr
        /// runs.
        /// </summary>
        public BleTestInfo()
        {
            xo_test_flag = false;
            xo_sample_io = 0;
            xo_sample_pin = 0;
            xo_cnt_limit = 0;

            rssi_test_flag = false;
            rssi_limit = 0;

            arrTestData = new byte[16];
        }

        /// <summary>
        /// Fills the 16 bytes in field order: the crystal test's eight bytes, then the PA and RSSI
        /// test's eight.
        /// </summary>
        public void UpdateArr()
        {
            // The bool becomes 1 or 0, and the signed RSSI limit keeps its bit pattern. For
            // example, -60 is stored as 0xC4 (196).
            arrTestData = new byte[] { xo_sample_io, xo_sample_pin, xo_cnt_limit, xo_enable, (byte)(xo_write_nvds ? 1 : 0), xo_repeat_cnt, xo_repeat_thrshold, ReservedXo,
                pa_input_io, pa_input_pin, pa_output_io, pa_output_pin, pa_enable, (byte)rssi_limit, rssi_enable, Reserved };
        }

        /// <returns>标签，文本框显示</returns>
        public override string ToString()
        {
            String strLog = "";
            String strOut = "";

            strLog = StringPro.GetArrayLog(arrTestData);
            strOut = "TestItemConfig(16 Bytes):   \r\n" + strLog;

            return strOut;
        }
    }
}
