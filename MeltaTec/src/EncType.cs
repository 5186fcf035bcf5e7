/*
 * Builds a 52-byte block for an encryption firmware image: checksum (4 bytes), load address (4),
 * image info (40), then a byte at offset 48 set to 1 once an image loads. The last three bytes
 * stay 0. The path constructor reads a FirmWareInfo and computes next_addr rounded up to 4 KiB for
 * placing the next image. The default constructor leaves the block all zero.
 */
using System;

namespace MeltaTec
{
    public class EncType
    {
        public Byte[] arrEncType;
        public UInt32 test_fw_checksum;
        public UInt32 test_fw_save_addr;
        public Byte[] arr_test_fw_img_info;
        public Byte enc_type;
        public FirmWareInfo fwInfo;
        public UInt32 next_addr;
        public UInt32 cur_load_addr;

        public static UInt16 Offset = 0x34E;
        public static UInt16 Length = 52;

        public EncType()
        {
            enc_type = 0;
            test_fw_checksum = 0;
            test_fw_save_addr = 0;
            arr_test_fw_img_info = new Byte[40];
            arrEncType = new Byte[52];
            for (int index = 0; index < arrEncType.Length; index++)
            {
                arrEncType[index] = 0;
            }
        }

        public EncType(UInt32 addrSave, string strDutPath)
        {
            arrEncType = new Byte[52];
            for (int index = 0; index < arrEncType.Length; index++)
            {
                arrEncType[index] = 0;
            }

            fwInfo = new FirmWareInfo(strDutPath);

            if (fwInfo == null)
            {
                return;
            }

            // On 0xFF, everything stays zero, including the flag at offset 48, and cur_load_addr
            // and next_addr stay 0.
            if (fwInfo.firmware_type == 0xFF)
            {
                return;
            }

            cur_load_addr = addrSave;
            int index1 = 0;
            //Firmware checksum
            arrEncType[index1++] = (Byte)fwInfo.checksum;
            arrEncType[index1++] = (Byte)(fwInfo.checksum >> 8);
            arrEncType[index1++] = (Byte)(fwInfo.checksum >> 16);
            arrEncType[index1++] = (Byte)(fwInfo.checksum >> 24);
            //Firmware save address
            arrEncType[index1++] = (Byte)cur_load_addr;
            arrEncType[index1++] = (Byte)(cur_load_addr >> 8);
            arrEncType[index1++] = (Byte)(cur_load_addr >> 16);
            arrEncType[index1++] = (Byte)(cur_load_addr >> 24);
            //Firmware image info
            for (int loop = 0; loop < 40; loop++)
                arrEncType[index1++] = fwInfo.imgInfo.arrImageInfo[loop];

            // For example, an app size of 0x1001 gives 0x1000 + 0x1000 = 0x2000 past
            // cur_load_addr.
            if ((fwInfo.imgInfo.bootInfo.u32AppSize % 0x1000) != 0)
                next_addr = cur_load_addr + ((fwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000) + 0x1000;
            else
                next_addr = cur_load_addr + ((fwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000);

            // index1 is 48 here (8 header bytes + 40 image bytes), so this marks the block as
            // loaded at offset 48.
            arrEncType[index1++] = 1;
        }

        public override string ToString()
        {
            string strDataValue = "";
            string strOut = "";

            // Both branches dump the same raw block. Only a loaded image adds the checksum and
            // address line and the image details.
            if(fwInfo?.imgInfo != null)
            {
                strDataValue = StringPro.GetArrayLog(arrEncType);
                strOut += "UserEncConfig(52 Bytes):   \r\n" + strDataValue;
                strOut += "UserEnc_Fw_Checksum  " + fwInfo.checksum.ToString("X2").PadLeft(8, '0') +
                        "    Test_Fw_SaveAddr  " + cur_load_addr.ToString("X2").PadLeft(8, '0') + "\r\n";

                strOut += fwInfo.imgInfo.ToString();
            }
            else
            {
                strDataValue = StringPro.GetArrayLog(arrEncType);
                strOut += "UserEncConfig(52 Bytes):   \r\n" + strDataValue;
            }

            return strOut;
        }
    }
}
