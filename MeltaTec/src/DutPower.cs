/*
 * Holds a 3-byte DUT power block: a 16-bit delay stored low byte first, then a power-off enable
 * byte. The array is built only in the constructors, so changing the public fields afterwards
 * leaves arrDutPower unchanged.
 */
using System;

namespace MeltaTec
{
    public class DutPower
    {
        //脚本DUT开关机配置数据
        public Byte[] arrDutPower;

        public UInt16 dut_power_delay;
        public Byte dut_power_off_enable;

        /// <summary>
        /// These are static and shared by all instances. Length 3 matches the array size.
        /// </summary>
        public static UInt16 Offset = 0x34B;
        public static UInt16 Length = 3;

        //可选修改的DUT开关机配置数据
        public DutPower()
        {
            dut_power_delay = 0;
            dut_power_off_enable = 0;

            arrDutPower = new Byte[3];
            int index = 0;
            // For example, a delay of 500 (0x01F4) is stored as F4 01, followed by the enable
            // byte.
            arrDutPower[index++] = (Byte)(dut_power_delay & 0xFF);
            arrDutPower[index++] = (Byte)(dut_power_delay >> 8 & 0xFF);
            arrDutPower[index++] = dut_power_off_enable;
        }

        //可选修改的DUT开关机配置数据
        public DutPower(UInt16 delay, Byte poweroffEnable)
        {
            dut_power_delay = delay;
            dut_power_off_enable = poweroffEnable;

            arrDutPower = new Byte[3];
            int index = 0;
            arrDutPower[index++] = (Byte)(dut_power_delay & 0xFF);
            arrDutPower[index++] = (Byte)(dut_power_delay >> 8 & 0xFF);
            arrDutPower[index++] = dut_power_off_enable;
        }

        public override string ToString()
        {
            string strDataValue = "";
            string strOut = "";

            strDataValue = StringPro.GetArrayLog(arrDutPower);
            strOut += "PowerOffInfo(3 Bytes):   \r\n" + strDataValue;
            return strOut;
        }
    }
}
