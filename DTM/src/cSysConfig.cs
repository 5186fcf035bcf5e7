/*
 * Decodes a system config area of ten consecutive 40-byte image info records into a list of
 * cImageInfo and formats them as a report. addr and len describe that area, since 400 is 10 × 40,
 * and addr gives each record its address. The parsing constructor fills default cImageInfo objects
 * directly instead of calling cImageInfo's byte-array constructor. ToString prints records whose
 * pattern is 0x4744 in full and marks every other record invalid.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DTM
{
    public class cSysConfig
    {
        /// <summary>
        /// Both constructors set the same defaults. The parsing loop hard-codes 10 records of 40
        /// bytes, so changing len alone does not change what gets parsed.
        /// </summary>
        public Int32 addr;
        public Int32 len;

        public List<cImageInfo> ListImageInfo;

        public cSysConfig()
        {
            addr = 0x010000C0;
            len = 400;
            ListImageInfo = new List<cImageInfo>();
        }

        /// <summary>
        /// arrayConfigData must hold at least idx + 400 bytes, with idx being the offset of the
        /// first record. Exactly ten entries are added, whether or not they hold a valid pattern.
        /// </summary>
        public cSysConfig(Byte[] arrayConfigData, Int32 idx)
        {
            addr = 0x010000C0;
            len = 400;
            ListImageInfo = new List<cImageInfo>();

            for (Int32 i = 0; i < 10; i++)
            {
                cImageInfo imginfo = new cImageInfo();
                for (Int32 j = 0; j < 40; j++)
                {
                    // Record i starts at idx + 40·i. With i = 3 and idx = 0, that is bytes 120 to
                    // 159.
                    imginfo.arrImageInfo[j] = arrayConfigData[idx + 40 * i + j];
                }

                // Slot 3 gets 0x010000C0 + 120 = 0x01000138.
                imginfo.u32ImageInfoAddr = (UInt32)(addr + 40 * i);
                imginfo.u32ImageInfoLen = 40;

                // The byte layout matches cImageInfo's byte-array constructor: pattern at 0–1,
                // version at 2–3, then six little-endian UInt32 values at 4–27.
                imginfo.u16Pattern = (UInt16)(imginfo.arrImageInfo[0] | (imginfo.arrImageInfo[1] << 8));
                imginfo.u16Version = (UInt16)(imginfo.arrImageInfo[2] | (imginfo.arrImageInfo[3] << 8));

                // bootInfo fields are written directly here rather than through cBootInfo(byte[]),
                // so any layout change has to be made in both places.
                imginfo.bootInfo.u32AppSize = (UInt32)(imginfo.arrImageInfo[4] | (imginfo.arrImageInfo[5] << 8) | (imginfo.arrImageInfo[6] << 16) | (imginfo.arrImageInfo[7] << 24));

                imginfo.bootInfo.u32CheckSum = (UInt32)(imginfo.arrImageInfo[8] | (imginfo.arrImageInfo[9] << 8) | (imginfo.arrImageInfo[10] << 16) | (imginfo.arrImageInfo[11] << 24));

                imginfo.bootInfo.u32LoadAddr = (UInt32)(imginfo.arrImageInfo[12] | (imginfo.arrImageInfo[13] << 8) | (imginfo.arrImageInfo[14] << 16) | (imginfo.arrImageInfo[15] << 24));

                imginfo.bootInfo.u32RunAddr = (UInt32)(imginfo.arrImageInfo[16] | (imginfo.arrImageInfo[17] << 8) | (imginfo.arrImageInfo[18] << 16) | (imginfo.arrImageInfo[19] << 24));

                imginfo.bootInfo.u32SpiAccessMode = (UInt32)(imginfo.arrImageInfo[20] | (imginfo.arrImageInfo[21] << 8) | (imginfo.arrImageInfo[22] << 16) | (imginfo.arrImageInfo[23] << 24));

                imginfo.bootInfo.u32BootConfig = (UInt32)(imginfo.arrImageInfo[24] | (imginfo.arrImageInfo[25] << 8) | (imginfo.arrImageInfo[26] << 16) | (imginfo.arrImageInfo[27] << 24));


                // Comments come from bytes 28–39. arrReserved is left untouched.
                for (Int32 j = 0; j < imginfo.arrComments.Length; j++)
                {
                    imginfo.arrComments[j] = imginfo.arrImageInfo[28 + j];
                }

                // arrBootInfo receives raw bytes 4–27, the same bytes already decoded into
                // bootInfo above.
                for (Int32 k = 0; k < imginfo.arrBootInfo.Length; k++)
                {
                    imginfo.arrBootInfo[k] = imginfo.arrImageInfo[4 + k];
                }
                
                ListImageInfo.Add(imginfo);
            }
        }


        public override string ToString()
        {
            string strGet = "/********************** System Config ************************/\r\n";

            string strSum = "";
            strSum = "Config start addr:     " + addr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strGet += strSum;
            strSum = "Config len(D):         " + len.ToString() + "\r\n\r\n";
            strGet += strSum;

            Int32 cnt = 0;
            foreach (cImageInfo item in ListImageInfo)
            {
                // 0x4744 is bytes 44 47 read little-endian. Any other pattern produces only a
                // single "Invalid !" line.
                if (item.u16Pattern == 0x4744)
                {

                    // No line break follows the index, so the index and the start address share
                    // one line.
                    strGet = strGet + "ImageInfo:  " + cnt.ToString();
                    strSum = "          Start Addr:" + item.u32ImageInfoAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
                    strGet += strSum;
                    strSum = "Pattern:               " + item.u16Pattern.ToString("X2") + "\r\n";
                    strGet += strSum;
                    strSum = "Version:               " + item.u16Version.ToString("X2") + "\r\n";
                    strGet += strSum;
                    strSum = "App Size(D):           " + item.bootInfo.u32AppSize.ToString() + "\r\n";
                    strGet += strSum;
                    strSum = "Check Sum:             " + item.bootInfo.u32CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";
                    strGet += strSum;
                    strSum = "Load Addr:             " + item.bootInfo.u32LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
                    strGet += strSum;
                    strSum = "Run Addr:              " + item.bootInfo.u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
                    strGet += strSum;
                    strSum = "SPI Access Mode:       " + item.bootInfo.u32SpiAccessMode.ToString("X2") + "\r\n";
                    strGet += strSum;
                    strSum = "Boot Config:           " + item.bootInfo.u32BootConfig.ToString("X2") + "\r\n";
                    strGet += strSum;
                    strSum = System.Text.Encoding.GetEncoding("gb2312").GetString(item.arrComments);
                    strSum = "Comments:              " + strSum + "\r\n";
                    strGet += strSum;
                    strSum = "\r\n";
                    strGet += strSum;
                }
                else
                {
                    strSum = "ImageInfo: " + cnt.ToString() + "        Invalid !\r\n";
                    strGet += strSum;
                }
                // cnt advances for every slot, valid or not, so the printed numbers match slot
                // positions 0–9.
                cnt++;
            }

            strGet += "/**********************      End      **********************/";
            strGet += "\r\n";
            strGet += "\r\n";
            return strGet;
        }
    }
}
