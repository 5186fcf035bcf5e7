/*
 * Turns one firmware file into the 56-byte entry used by AppFwInfo's table. It loads the file
 * through FirmWareInfo and rejects it when the firmware type is 255. Otherwise it packs,
 * little-endian, the checksum, the save address, 40 bytes of image info, the name address, the
 * name length, the firmware type and two reserved bytes. It also works out addrNext, the 4
 * KB-aligned address where the next file may start. The two-string constructor only records a name
 * and an address and leaves arrAppInfo null.
 */
using System;

namespace MeltaTec
{
    public class AppFwFileInfo
    {
        public string FileName;
        public string strDestAddr;

        public FirmWareInfo fwInfo;

        public UInt32 DestAddr;
        public UInt32 DataLen;
        public byte[] arrAppInfo;
        public Int32 CheckSum;

        public UInt32 LocalAddr;
        public byte[] arrImgInfo;
        public UInt32 NameAddr;
        public byte NameLen;
        public byte FwType;
        public UInt16 Reserved;

        public UInt32 addrNext;
        public UInt32 addrCurr;
        public bool bCheckPass;

        public AppFwFileInfo(String strPath,UInt32 addrLocal) 
        {
            arrAppInfo = new byte[56];
            for (int i = 0; i < arrAppInfo.Length; i++)
                arrAppInfo[i] = 0;

            // On rejection, bCheckPass stays false, addrNext equals addrLocal and arrAppInfo stays
            // all zero, so the caller can skip the file without moving its address.
            bCheckPass = false;
            addrNext = addrLocal;

            fwInfo = new FirmWareInfo(strPath);
            for (int i = 0; i < arrAppInfo.Length; i++)
                arrAppInfo[i] = 0;

            if (null == fwInfo)
            {
                return;
            }
            if (255 == fwInfo.firmware_type)
            {
                return ;
            }
            bCheckPass = true;

            int offset = 0;
            arrAppInfo[offset++] = (byte)(fwInfo.checksum & 0xFF);
            arrAppInfo[offset++] = (byte)((fwInfo.checksum >> 8) & 0xFF);
            arrAppInfo[offset++] = (byte)((fwInfo.checksum >> 16) & 0xFF);
            arrAppInfo[offset++] = (byte)((fwInfo.checksum >> 24) & 0xFF);

            // Bytes 0..3 hold the checksum and bytes 4..7 hold this save address.
            addrCurr = addrLocal;
            arrAppInfo[offset++] = (byte)(addrLocal & 0xFF);
            arrAppInfo[offset++] = (byte)((addrLocal >> 8) &0xFF);
            arrAppInfo[offset++] = (byte)((addrLocal >> 16) &0xFF);
            arrAppInfo[offset++] = (byte)((addrLocal >> 24) &0xFF);

            // Bytes 8..47 hold the first 40 bytes of the image info array.
            for (int i = 0; i < 40; i++)
            {
                arrAppInfo[offset++] = fwInfo.imgInfo.arrImageInfo[i];

            }

            // The app size is rounded up to whole 4 KB pages. A size of 5000 leaves remainder 904,
            // so addrNext = addrLocal + 4096 + 4096. A size of 8192 gives exactly +8192, and a
            // size of 0 gives addrLocal.
            UInt32 u32Offset = fwInfo.imgInfo.bootInfo.u32AppSize % 4096;
            if (0 != u32Offset)
            {
                addrNext = addrLocal + (fwInfo.imgInfo.bootInfo.u32AppSize / 4096) * 4096 + 4096;
            }
            else
            {
                addrNext = addrLocal + (fwInfo.imgInfo.bootInfo.u32AppSize / 4096) * 4096;
            }

            // This is computed in 64 bits and truncated to 32, then stored in bytes 48..51.
            NameAddr = (UInt32)(((Int64)addrLocal) + fwInfo.offsetComment);
            arrAppInfo[offset++] = (byte)(NameAddr & 0xFF);
            arrAppInfo[offset++] = (byte)((NameAddr >> 8) & 0xFF);
            arrAppInfo[offset++] = (byte)((NameAddr >> 16) & 0xFF);
            arrAppInfo[offset++] = (byte)((NameAddr >> 24) & 0xFF);


            // The name length is fixed at 12 and goes in byte 52. The type goes in byte 53 and the
            // reserved word in bytes 54..55.
            NameLen = 12;
            arrAppInfo[offset++] = (byte)NameLen;

            arrAppInfo[offset++] = fwInfo.firmware_type;
            Reserved = 0x0000;
            arrAppInfo[offset++] = (byte)Reserved;
            arrAppInfo[offset++] = (byte)(Reserved >> 8);
        }

        public AppFwFileInfo(string file_name, string str_load_addr)
        {
            FileName = file_name;
            strDestAddr = str_load_addr;
        }

        public override string ToString()
        {
            String strOut = "";

            // This guard covers the two-string constructor, whose null arrAppInfo (and unset
            // fwInfo) would otherwise be dereferenced below.
            if (null == arrAppInfo)
                return "Invalid";

            if (arrAppInfo.Length != 56)
                return "Invalid";

            strOut = strOut + "App_Fw_Checksum  " + fwInfo.checksum.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut = strOut + "App_Fw_SaveAddr  " + addrCurr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += fwInfo.imgInfo.ToString();
            strOut = strOut + "App_Fw_NameAddr  " + NameAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut = strOut + "App_Fw_NameLen   " + NameLen.ToString("X2").PadLeft(2, '0') + "\r\n";
            strOut = strOut + "App_Fw_Type      " + fwInfo.firmware_type.ToString("X2").PadLeft(2, '0') + "\r\n";
            strOut = strOut + ("\r\n");

            return strOut;
        }
    }
}
