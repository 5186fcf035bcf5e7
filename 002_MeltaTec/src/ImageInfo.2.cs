using System;
using System.Text;

namespace MeltaTec
{
    /// <summary>
    /// ImageInfo（存储在整体固件文件中）
    /// </summary>
    public class ImageInfo
    {
        /// <summary>
        /// Parsed layout: pattern at 0..1, version at 2..3, boot info at 4..27, comments at 28..39.
        /// </summary>
        public UInt16 u16Pattern;
        public UInt16 u16Version;
        public byte[] arrBootInfo;
        public BootInfo bootInfo;
        public byte[] arrComments;
        public string strComments;
        public byte[] arrReserved;

        public byte[] arrImageInfo;

        public UInt32 u32ImageInfoAddr;
        public UInt32 u32ImageInfoLen;

        public bool bCheckSumOk;

        public string strImageInfo;
        public string strBootInfo;

        public bool bEnc;

        public ImageInfo()
        {
            u16Pattern = 0x0000;
            u16Version = 0x0000;

            arrBootInfo = new byte[24];
            arrComments = new byte[12];
            arrReserved = new byte[8]; 

            arrImageInfo = new byte[48];

            bootInfo = new BootInfo();
            u32ImageInfoAddr = 0x00;
            // 0x28 is 40 bytes, the prefix that AppFwFileInfo copies from arrImageInfo.
            u32ImageInfoLen = 0x28;

            bCheckSumOk = false;
            bEnc = false;
        }

        /// <summary>
        /// The input must hold at least 40 bytes or the byte reads throw; arrImageInfo keeps the
        /// whole input, whatever its length.
        /// </summary>
        public ImageInfo(byte[] IamgeInfo)
        {
            int offset = 0;
            u16Pattern = (UInt16)(IamgeInfo[offset++] | (IamgeInfo[offset++] << 8));
            u16Version = (UInt16)(IamgeInfo[offset++] | (IamgeInfo[offset++] << 8));

            arrBootInfo = new byte[24];
            for (int i = 0; i < arrBootInfo.Length; i++)
                arrBootInfo[i] = IamgeInfo[offset++];

            arrComments = new byte[12];
            for (int i = 0; i < arrComments.Length; i++)
                arrComments[i] = IamgeInfo[offset++];

            strComments = System.Text.Encoding.GetEncoding("gb2312").GetString(arrComments);

            arrImageInfo = new byte[IamgeInfo.Length];
            for (int i = 0; i < arrImageInfo.Length; i++)
                arrImageInfo[i] = IamgeInfo[i];

            bootInfo = new BootInfo(arrBootInfo);
            u32ImageInfoAddr = 0x00;
            u32ImageInfoLen = 0x28;

            bCheckSumOk = false;
            strImageInfo = StringPro.GetArrayLog(arrImageInfo);
            strBootInfo = StringPro.GetArrayLog(arrBootInfo);
        }

        /// <returns>标签，文本框显示</returns>
        public override string ToString()
        {
            String strLog = "";
            // The raw dumps built here are discarded by the reset that follows, so only the
            // formatted text is returned.
            String strOut = "ImageInfo :" + strImageInfo;
            strOut = strOut + "BootInfo :" + "             " + strBootInfo;
            strOut = "";

            strOut += ("/************************   Image Info   **********************/\r\n");
            strLog = ("Signature:          " + u16Pattern.ToString("X2") + "\r\n");
            strOut += strLog;

            strLog = "Image Version:      " + u16Version.ToString("X2").PadLeft(4, '0') + "\r\n";
            strOut += strLog;

            strLog = "Image Size(D):      " + bootInfo.u32AppSize.ToString() + "(0x" + bootInfo.u32AppSize.ToString("X2").PadLeft(8, '0') + ")\r\n";
            strOut += strLog;

            strLog = "Image Check Sum:    " + bootInfo.u32CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;
            
            strLog = "Load Address:       " + bootInfo.u32LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "Run Address:        " + bootInfo.u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "SPI Access Mode:    " + bootInfo.u32SpiAccessMode.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "Boot Config:        " + bootInfo.u32BootConfig.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            int nLen = 0;
            // Cuts the comment at the first zero byte so no trailing NUL characters show; all
            // twelve bytes are used when none is zero.
            for (nLen = 0; nLen < arrComments.Length;nLen ++)
            {
                if (arrComments[nLen] == 0) 
                    break;
            }

            byte[] arrTmep = new byte[nLen];
            for (int i = 0; i < arrTmep.Length; i++) 
                arrTmep[i] = arrComments[i];
            strLog = System.Text.Encoding.GetEncoding("gb2312").GetString(arrTmep);
            strLog = "coments:            " + strLog;
            strOut += (strLog + "\r\n");

            strOut += ("/************************      End      **********************/\r\n\r\n");

            return strOut;
        }
    }

}
