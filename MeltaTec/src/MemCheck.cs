/*
 * Builds a 52-byte block for a memory check firmware image: checksum (4 bytes), load address (4),
 * image info (40), then offset 48 set to 1 once an image loads. The last three bytes stay 0. The
 * path constructor reads a FirmWareInfo and sets next_addr to the load address plus the app size
 * rounded up to 4 KiB. The default constructor leaves the block zero. ToString always dumps the
 * raw bytes and adds decoded details only when image info exists.
 */
using System;

namespace MeltaTec
{
    public class MemCheck
    {
        public Byte[] arrMemCheck;
        public UInt32 mem_check_fw_checksum;
        public UInt32 mem_check_fw_save_addr;
        public Byte[] arr_mem_check_fw_img_info;
        public Byte mem_check_enable;
        public FirmWareInfo fwInfo;
        public UInt32 next_addr;
        public UInt32 cur_load_addr;

        public static UInt16 Offset = 0x382;
        public static UInt16 Length = 52;

        public MemCheck()
        {
            arrMemCheck = new Byte[52];
            mem_check_fw_checksum = 0;
            mem_check_fw_save_addr = 0;
            mem_check_enable = 0;
            arr_mem_check_fw_img_info = new Byte[40];
            for (int index = 0; index < arrMemCheck.Length; index++)
            {
                arrMemCheck[index] = 0;
            }
        }

        public MemCheck(UInt32 addrSave, string strDutPath)
        {
            arrMemCheck = new Byte[52];
            for (int index = 0; index < arrMemCheck.Length; index++)
            {
                arrMemCheck[index] = 0;
            }

            fwInfo = new FirmWareInfo(strDutPath);
            if (fwInfo == null)
            {
                return;
            }
            // On 0xFF the block stays all zero, the enable flag at 48 included, and cur_load_addr
            // and next_addr remain 0.
            if (fwInfo.firmware_type == 0xFF)
            {
                return;
            }

            cur_load_addr = addrSave;
            int index1 = 0;
            //DUT固件校验和
            arrMemCheck[index1++] = (Byte)fwInfo.checksum;
            arrMemCheck[index1++] = (Byte)(fwInfo.checksum >> 8);
            arrMemCheck[index1++] = (Byte)(fwInfo.checksum >> 16);
            arrMemCheck[index1++] = (Byte)(fwInfo.checksum >> 24);
            //DUT固件存储地址
            arrMemCheck[index1++] = (Byte)cur_load_addr;
            arrMemCheck[index1++] = (Byte)(cur_load_addr >> 8);
            arrMemCheck[index1++] = (Byte)(cur_load_addr >> 16);
            arrMemCheck[index1++] = (Byte)(cur_load_addr >> 24);
            //DUT镜像信息
            for (int loop = 0; loop < 40; loop++)
                arrMemCheck[index1++] = fwInfo.imgInfo.arrImageInfo[loop];

            // For example, an app size of 0x3000 adds exactly 0x3000, while 0x3001 adds 0x4000.
            if ((fwInfo.imgInfo.bootInfo.u32AppSize % 0x1000) != 0)
                next_addr = cur_load_addr + ((fwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000) + 0x1000;
            else
                next_addr = cur_load_addr + ((fwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000);

            // index1 is 48 here after the 8 header bytes and 40 image bytes, so this sets the
            // enable byte.
            arrMemCheck[index1++] = 1;

        }

        public override string ToString()
        {
            string strDataValue = "";
            string strOut = "";

            strDataValue = StringPro.GetArrayLog(arrMemCheck);
            strOut += "MemCheckConfig(52 Bytes):   \r\n" + strDataValue;

            if (fwInfo?.imgInfo != null)
            {
                strOut += "MemCheck_Fw_Checksum  " + fwInfo.checksum.ToString("X2").PadLeft(8, '0') +
                "    Test_Fw_SaveAddr  " + cur_load_addr.ToString("X2").PadLeft(8, '0') + "\r\n";
                strOut += fwInfo.imgInfo.ToString();
            }

            return strOut;
        }
    }
}
