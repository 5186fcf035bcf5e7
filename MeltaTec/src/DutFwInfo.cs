/*
 * Builds or parses a 48-byte firmware descriptor block, written little-endian: a 4-byte checksum,
 * a 4-byte load address, then 40 bytes of image info. Two constructors read a FirmWareInfo and
 * fill the block. One takes the path directly; the other picks a path from a folder. Both also set
 * nextAddr to the load address plus the app size rounded up to 4 KiB, so the next image can be
 * placed right after this one. The third constructor copies an existing block out of a larger
 * buffer and decodes only its first 8 bytes. ToString dumps the raw block and, when image info is
 * present, the decoded checksum, address and image details.
 */
using System;
using System.IO;

namespace MeltaTec
{
    public class DutFwInfo
    {
        public int dutFwCheckSum;
        public UInt32 curLoadAddr;
        public Byte[] arrDutData;
        public UInt32 nextAddr;
        public bool DutLoadFlag;
        public FirmWareInfo dutFwInfo;

        /// <summary>
        /// These are static and shared by every instance. Length matches the 48-byte array that
        /// each constructor writes.
        /// </summary>
        public static UInt16 Offset = 0xB5;
        public static UInt16 Length = 48;

        /// <summary>
        /// This constructor only ever sets DutLoadFlag to false. The block stays all zero unless
        /// the firmware loads with a type other than 0xFF.
        /// </summary>
        public DutFwInfo(UInt32 addrSave, string strDutPath)
        {
            arrDutData = new Byte[48];
            dutFwInfo = new FirmWareInfo(strDutPath);

            DutLoadFlag = false;

            for (int i = 0; i < arrDutData.Length; i++)
            {
                arrDutData[i] = 0;
            }

            if (dutFwInfo == null)
            {
                return;
            }

            // This return comes before curLoadAddr is assigned, so curLoadAddr and nextAddr both
            // stay 0 when the type reads 0xFF.
            if (dutFwInfo.firmware_type == 0xFF)
            {
                return;
            }

            curLoadAddr = addrSave;
            // Values are written low byte first. For example, checksum 0x12345678 becomes 78 56 34
            // 12 at offsets 0 to 3. The address fills offsets 4 to 7 and the image info fills 8 to
            // 47 (8 + 40 = 48).
            int index = 0;
            //DUT固件校验和
            arrDutData[index++] = (Byte)dutFwInfo.checksum;
            arrDutData[index++] = (Byte)(dutFwInfo.checksum >> 8);
            arrDutData[index++] = (Byte)(dutFwInfo.checksum >> 16);
            arrDutData[index++] = (Byte)(dutFwInfo.checksum >> 24);
            //DUT固件存储地址
            arrDutData[index++] = (Byte)curLoadAddr;
            arrDutData[index++] = (Byte)(curLoadAddr >> 8);
            arrDutData[index++] = (Byte)(curLoadAddr >> 16);
            arrDutData[index++] = (Byte)(curLoadAddr >> 24);
            //DUT镜像信息
            for (int loop = 0; loop < 40; loop++)
                arrDutData[index++] = dutFwInfo.imgInfo.arrImageInfo[loop];

            // Rounds the app size up to whole 0x1000 units. An app size of 0x2345 gives 0x2000 +
            // 0x1000 = 0x3000 added to curLoadAddr. A size of exactly 0x2000 adds just 0x2000.
            if ((dutFwInfo.imgInfo.bootInfo.u32AppSize % 0x1000) != 0)
                nextAddr = curLoadAddr + ((dutFwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000) + 0x1000;
            else
                nextAddr = curLoadAddr + ((dutFwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000);
        }

        /// <summary>
        /// If fewer than 48 bytes remain from idx, the block stays all zero and both decoded fields
        /// come out 0. dutFwInfo is left null here, so ToString prints only the raw bytes.
        /// </summary>
        public DutFwInfo(byte[] pData, int idx)
        {
            arrDutData = new Byte[48];
            if (pData.Length < (idx + arrDutData.Length))
            {
                for (int loop = 0; loop < arrDutData.Length; loop++)
                { arrDutData[loop] = 0; }
            }
            else
            {
                for (int loop = 0; loop < arrDutData.Length; loop++)
                { arrDutData[loop] = pData[idx + loop]; }
            }

            // dutFwCheckSum is a signed int, so a top byte of 0x80 or more makes it negative.
            // curLoadAddr is cast to uint and keeps the full unsigned value.
            dutFwCheckSum = arrDutData[0] | (arrDutData[1] << 8) | (arrDutData[2] << 16) | (arrDutData[3] << 24);
            curLoadAddr = (uint)(arrDutData[4] | (arrDutData[5] << 8) | (arrDutData[6] << 16) | (arrDutData[7] << 24));
        }

        /// <summary>
        /// Picks the DUT image from a folder by looking for "DUT" in the first two .bin names.
        /// Without a valid DUT image the block stays all zero and DutLoadFlag false.
        /// </summary>
        public DutFwInfo(string str_folder, uint save_addr_base)
        {
            // When the folder does not exist, this constructor returns with arrDutData still null,
            // not zeroed.
            arrDutData = null;

            if (!Directory.Exists(str_folder))
                return;

            // Only the first two .bin entries are examined, in whatever order GetFiles returns
            // them. If both names contain "DUT", the second wins. If neither does, path_dut stays
            // empty and is still passed to FirmWareInfo.
            string[] filenames = Directory.GetFiles(str_folder, "*.bin");
            string name1 = filenames.Length > 0 ? Path.GetFileName(filenames[0]) : "";
            string name2 = filenames.Length > 1 ? Path.GetFileName(filenames[1]) : "";
            string path_dut = "";
            if (name1.Contains("DUT")) path_dut = filenames[0];
            if (name2.Contains("DUT")) path_dut = filenames[1];

            DutLoadFlag = false;
            arrDutData = new Byte[48];
            // Unlike the path constructor, curLoadAddr is set before the 0xFF check. So it keeps
            // save_addr_base even when no image loads, while nextAddr stays 0.
            curLoadAddr = save_addr_base;

            dutFwInfo = new FirmWareInfo(path_dut);
            if (dutFwInfo.firmware_type == 0xFF)
            { return; }

            //DUT固件校验和
            int index = 0;
            arrDutData[index++] = (Byte)dutFwInfo.checksum;
            arrDutData[index++] = (Byte)(dutFwInfo.checksum >> 8);
            arrDutData[index++] = (Byte)(dutFwInfo.checksum >> 16);
            arrDutData[index++] = (Byte)(dutFwInfo.checksum >> 24);
            //DUT固件存储地址
            arrDutData[index++] = (Byte)curLoadAddr;
            arrDutData[index++] = (Byte)(curLoadAddr >> 8);
            arrDutData[index++] = (Byte)(curLoadAddr >> 16);
            arrDutData[index++] = (Byte)(curLoadAddr >> 24);
            //DUT镜像信息
            for (int loop = 0; loop < 40; loop++)
                arrDutData[index++] = dutFwInfo.imgInfo.arrImageInfo[loop];

            if ((dutFwInfo.imgInfo.bootInfo.u32AppSize % 0x1000) != 0)
                nextAddr = curLoadAddr + ((dutFwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000) + 0x1000;
            else
                nextAddr = curLoadAddr + ((dutFwInfo.imgInfo.bootInfo.u32AppSize / 0x1000) * 0x1000);
        }

        public override string ToString()
        {
            string strDataValue = "";
            string strOut = "";

            strDataValue = StringPro.GetArrayLog(arrDutData, 8);
            strOut += "DutFwConfig(48 Bytes):   \r\n" + strDataValue;

            if (dutFwInfo?.imgInfo != null)
            {
                // X2 prints only as many hex digits as the value needs, so PadLeft gives a fixed
                // 8-digit width. For example, 0x1A00 prints as 00001A00.
                strOut += "Test_Fw_Checksum  " + dutFwInfo.checksum.ToString("X2").PadLeft(8, '0') +
                    "    Test_Fw_SaveAddr  " + curLoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";

                strOut += dutFwInfo.imgInfo.ToString();
            }

            return strOut;
        }
    }
}
