/*
 * Assembles a 132-byte flash data block from a list of FlashDataFileInfo entries plus external
 * flash pin and mode settings. The constructors only allocate a zeroed array. The block is filled
 * when FlashDataGet runs, and each call rebuilds it from scratch. Records start at offset 0 and
 * are 20 bytes per file: destination address, checksum, local address and length, each 4 bytes
 * little-endian, then a type byte and three zero bytes. From offset 100 come six 4-byte pin
 * entries, six setting bytes and two zero bytes.
 */
using System;
using System.Collections.Generic;

namespace MeltaTec
{
    public class FlashDataInfo
    {
        public bool load_flag;
        public bool check_flag;
        public Byte flash_pin_config;
        public Int32 check_sum;
        public bool ex_flash_flag;
        public Byte[] arr_app_fw_info;
        public List<FlashDataFileInfo> list_flash_data_file_info;

        public ExFlashPin pinConfig;
        public Byte exFlashSpiType;
        public Byte flash_data_count;
        public Byte exFlashInitEnable;
        public Byte exFlashSpeed;
        public Byte exFlashPageMode;
        public Byte exFlashBlockErase;
        public Byte[] arrFlashData;

        public static UInt16 Offset = 0x249;
        public static UInt16 Length = 132;

        /// <summary>
        /// Five records fill offsets 0 to 99 exactly (5 × 20), and the pin section begins at 100.
        /// </summary>
        public void FlashDataGet()
        {
            arrFlashData = new Byte[132];
            for (int loop = 0; loop < arrFlashData.Length; loop++)
            {
                arrFlashData[loop] = 0;
            }

            int index = 0;
            // Record n starts at offset 20 × n. For example, the third file (loop 2) occupies
            // offsets 40 to 59.
            for (int loop = 0; loop < list_flash_data_file_info.Count; loop++)
            {
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DestAddr);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DestAddr >> 8);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DestAddr >> 16);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DestAddr >> 24);

                // A negative checksum is stored as its two's-complement bytes; for example, -1
                // gives FF FF FF FF.
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].CheckSum);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].CheckSum >> 8);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].CheckSum >> 16);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].CheckSum >> 24);

                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].LocalAddr);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].LocalAddr >> 8);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].LocalAddr >> 16);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].LocalAddr >> 24);

                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DataLen);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DataLen >> 8);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DataLen >> 16);
                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].DataLen >> 24);

                arrFlashData[index++] = (Byte)(list_flash_data_file_info[loop].FlashDataType);
                arrFlashData[index++] = 0;
                arrFlashData[index++] = 0;
                arrFlashData[index++] = 0;
            }

            // With no pin config, offsets 100 to 131 stay zero. That includes flash_data_count and
            // the other setting bytes.
            if (pinConfig == null)
                return;
            //CS
            index = 100;
            arrFlashData[index++] = pinConfig.cs.ioType;
            arrFlashData[index++] = pinConfig.cs.ioPinIdx;
            arrFlashData[index++] = pinConfig.cs.ioPinMux;
            arrFlashData[index++] = 0;
            //CLK
            arrFlashData[index++] = pinConfig.clk.ioType;
            arrFlashData[index++] = pinConfig.clk.ioPinIdx;
            arrFlashData[index++] = pinConfig.clk.ioPinMux;
            arrFlashData[index++] = 0;
            //IO0
            arrFlashData[index++] = pinConfig.io0.ioType;
            arrFlashData[index++] = pinConfig.io0.ioPinIdx;
            arrFlashData[index++] = pinConfig.io0.ioPinMux;
            arrFlashData[index++] = 0;
            //IO1
            arrFlashData[index++] = pinConfig.io1.ioType;
            arrFlashData[index++] = pinConfig.io1.ioPinIdx;
            arrFlashData[index++] = pinConfig.io1.ioPinMux;
            arrFlashData[index++] = 0;
            //IO2
            arrFlashData[index++] = pinConfig.io2.ioType;
            arrFlashData[index++] = pinConfig.io2.ioPinIdx;
            arrFlashData[index++] = pinConfig.io2.ioPinMux;
            arrFlashData[index++] = 0;
            //IO3
            arrFlashData[index++] = pinConfig.io3.ioType;
            arrFlashData[index++] = pinConfig.io3.ioPinIdx;
            arrFlashData[index++] = pinConfig.io3.ioPinMux;
            arrFlashData[index++] = 0;
            //Type
            arrFlashData[index++] = exFlashSpiType;
            // flash_data_count is written as stored, not taken from the list length. Both
            // constructors set it to 0.
            arrFlashData[index++] = flash_data_count;
            arrFlashData[index++] = exFlashInitEnable;
            //Speed
            arrFlashData[index++] = exFlashSpeed;
            //PageMode
            arrFlashData[index++] = exFlashPageMode;
            //BlockErase
            arrFlashData[index++] = exFlashBlockErase;
            arrFlashData[index++] = 0;
            arrFlashData[index++] = 0;
        }

        public FlashDataInfo()
        {
            flash_data_count = 0;
            flash_pin_config = 0;
            check_sum = 0;
            list_flash_data_file_info = new List<FlashDataFileInfo>();
            arrFlashData = new Byte[132];
        }

        public FlashDataInfo(List<FlashDataFileInfo> list_flash_data)
        {
            flash_data_count = 0;
            flash_pin_config = 0;
            check_sum = 0;
            // Copies the list, so later adds or removes on the caller's list do not reach this
            // one. The entries themselves are still the same objects.
            list_flash_data_file_info = new List<FlashDataFileInfo>(list_flash_data);
            arrFlashData = new Byte[132];
        }

        public override string ToString()
        {
            string strDataValue = "";
            strDataValue = StringPro.GetArrayLog(arrFlashData, 20);
            return "FlashDataConfig(132 Bytes):   \r\n" + strDataValue;
        }
    }
}
