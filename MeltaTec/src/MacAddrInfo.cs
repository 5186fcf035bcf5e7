/*
 * Holds a 24-byte MAC config block that the constructor zeros and UpdateCheckSum clears and
 * rebuilds from the fields. Layout, all little-endian: end address at 0 to 5, start address at 6
 * to 11, zero at 12, flash data address at 13 to 16, length at 17 to 20, zero at 21, enable at 22
 * and write_nvds_enable at 23. mac_type, mac_enable, detect_repeat and load_flag are not written
 * into the block.
 */
using System;

namespace MeltaTec
{
    public class MacAddrInfo
    {
        public byte[] arrMacData;

        public UInt64 start_addr;
        public UInt64 end_addr;
        public byte detect_repeat;
        public UInt32 flash_data_addr;
        public UInt32 flash_data_len;
        public byte mac_type;
        public byte mac_enable;
        public byte write_nvds_enable;

        public bool load_flag;

        public static UInt16 Offset = 0x301;
        public static UInt16 Length = 24;

        public MacAddrInfo()
        {
            flash_data_addr = 0;
            flash_data_len = 0;
            load_flag = false;
            start_addr = 0;
            end_addr = 0;

            arrMacData = new Byte[24];
            for (int index = 0; index < arrMacData.Length; index++)
            {
                arrMacData[index] = 0;
            }
        }

        public void UpdateCheckSum(byte enable)
        {
            for (int index = 0; index < arrMacData.Length; index++)
            {
                arrMacData[index] = 0;
            }

            int cnt = 0;
            // Only the low 48 bits of each 64-bit address are kept. For example, end_addr
            // 0x0011223344556677 is stored as 77 66 55 44 33 22.
            arrMacData[cnt++] = (Byte)(end_addr & 0xFF);
            arrMacData[cnt++] = (Byte)(end_addr >> 8 & 0xFF);
            arrMacData[cnt++] = (Byte)(end_addr >> 16 & 0xFF);
            arrMacData[cnt++] = (Byte)(end_addr >> 24 & 0xFF);
            arrMacData[cnt++] = (Byte)(end_addr >> 32 & 0xFF);
            arrMacData[cnt++] = (Byte)(end_addr >> 40 & 0xFF);

            arrMacData[cnt++] = (Byte)(start_addr);
            arrMacData[cnt++] = (Byte)(start_addr >> 8);
            arrMacData[cnt++] = (Byte)(start_addr >> 16);
            arrMacData[cnt++] = (Byte)(start_addr >> 24);
            arrMacData[cnt++] = (Byte)(start_addr >> 32);
            arrMacData[cnt++] = (Byte)(start_addr >> 40);

            arrMacData[cnt++] = 0;

            arrMacData[cnt++] = (Byte)(flash_data_addr);
            arrMacData[cnt++] = (Byte)(flash_data_addr >> 8);
            arrMacData[cnt++] = (Byte)(flash_data_addr >> 16);
            arrMacData[cnt++] = (Byte)(flash_data_addr >> 24);
            arrMacData[cnt++] = (Byte)(flash_data_len);
            arrMacData[cnt++] = (Byte)(flash_data_len >> 8);
            arrMacData[cnt++] = (Byte)(flash_data_len >> 16);
            arrMacData[cnt++] = (Byte)(flash_data_len >> 24);
            arrMacData[cnt++] = 0;

            // The enable value comes from the parameter, not from the mac_enable field.
            arrMacData[cnt++] = enable;
            arrMacData[cnt++] = this.write_nvds_enable;
        }

        public override string ToString()
        {
            string strDataValue = "";
            strDataValue = StringPro.GetArrayLog(arrMacData);
            return "MacConfig(24 Bytes):  \r\n" + strDataValue;
        }
    }
}
