/*
 * Parses the image-info block that trails a firmware file. ImageInfo splits it into a 2-byte
 * pattern, a 2-byte version, 24 boot-info bytes passed to BootInfo, and 12 comment bytes decoded
 * as GB2312. Its ToString renders these as a labelled report. BootHeader reads a separate 48-byte
 * little-endian header, and AccessCode pairs one with a prefix of the same bytes.
 */
using System;
using System.Text;

namespace MeltaTec
{
    /// <summary>
    /// Fields are read little-endian at fixed offsets: 0 magic, 4–27 the two
    /// address/length/destination triples, 28 load, 32 run and 44 feature. Bytes 36–43 are skipped.
    /// </summary>
    public class BootHeader
    {
        public UInt32 u32MagicId;

        public UInt32 u32AesFmSrcAddr; //特征代码的地址  
        public UInt32 u32AesFmSrcLen; //特征代码的长度  
        public UInt32 u32AesFmDstAddr; //特征代码加载目标地址  

        public UInt32 u32AesBizSrcAddr; //业务部分的代码地址  
        public UInt32 u32AesBizSrcLen; //业务部分的代码长度  
        public UInt32 u32AesBizDstAddr; //业务部分运行地址  

        public UInt32 u32LoadAddr; //APP的加载地址和入口地址  
        public UInt32 u32RunAddr; //特征代码的入口地址  
        public UInt32 u32Feature;

        public BootHeader(Byte[] arrImgInfo)
        {
            // Any length other than exactly 48 leaves every field 0, and for 48 the offset is
            // always 0.
            if (arrImgInfo.Length == 48)
            { 
                int offset = arrImgInfo.Length - 48;

                u32MagicId = (UInt32)(arrImgInfo[offset]) << 0 |
                    (UInt32)(arrImgInfo[offset+1]) << 8 |
                    (UInt32)(arrImgInfo[offset+2]) << 16 |
                    (UInt32)(arrImgInfo[offset+3]) << 24;

                u32AesFmSrcAddr = (UInt32)(arrImgInfo[offset+4]) << 0 |
                    (UInt32)(arrImgInfo[offset+5]) << 8 |
                    (UInt32)(arrImgInfo[offset+6]) << 16 |
                    (UInt32)(arrImgInfo[offset+7]) << 24;

                u32AesFmSrcLen = (UInt32)(arrImgInfo[offset + 8]) << 0 |
                    (UInt32)(arrImgInfo[offset + 9]) << 8 |
                    (UInt32)(arrImgInfo[offset + 10]) << 16 |
                    (UInt32)(arrImgInfo[offset + 11]) << 24;

                u32AesFmDstAddr = (UInt32)(arrImgInfo[offset + 12]) << 0 |
                   (UInt32)(arrImgInfo[offset + 13]) << 8 |
                   (UInt32)(arrImgInfo[offset + 14]) << 16 |
                   (UInt32)(arrImgInfo[offset + 15]) << 24;

                u32AesBizSrcAddr = (UInt32)(arrImgInfo[offset + 16]) << 0 |
                   (UInt32)(arrImgInfo[offset + 17]) << 8 |
                   (UInt32)(arrImgInfo[offset + 18]) << 16 |
                   (UInt32)(arrImgInfo[offset + 19]) << 24;

                u32AesBizSrcLen = (UInt32)(arrImgInfo[offset + 20]) << 0 |
                   (UInt32)(arrImgInfo[offset + 21]) << 8 |
                   (UInt32)(arrImgInfo[offset + 22]) << 16 |
                   (UInt32)(arrImgInfo[offset + 23]) << 24;

                u32AesBizDstAddr = (UInt32)(arrImgInfo[offset + 24]) << 0 |
                   (UInt32)(arrImgInfo[offset + 25]) << 8 |
                   (UInt32)(arrImgInfo[offset + 26]) << 16 |
                   (UInt32)(arrImgInfo[offset + 27]) << 24;

                u32LoadAddr = (UInt32)(arrImgInfo[offset + 28]) << 0 |
                   (UInt32)(arrImgInfo[offset + 29]) << 8 |
                   (UInt32)(arrImgInfo[offset + 30]) << 16 |
                   (UInt32)(arrImgInfo[offset + 31]) << 24;

                u32RunAddr = (UInt32)(arrImgInfo[offset + 32]) << 0 |
                   (UInt32)(arrImgInfo[offset + 33]) << 8 |
                   (UInt32)(arrImgInfo[offset + 34]) << 16 |
                   (UInt32)(arrImgInfo[offset + 35]) << 24;

                u32Feature = (UInt32)(arrImgInfo[offset + 44]) << 0 |
                   (UInt32)(arrImgInfo[offset + 45]) << 8 |
                   (UInt32)(arrImgInfo[offset + 46]) << 16 |
                   (UInt32)(arrImgInfo[offset + 47]) << 24;
            }
            else
            {
                u32MagicId = 0;
                u32AesFmSrcAddr = 0;
                u32AesFmSrcLen = 0;
                u32AesFmDstAddr = 0;

                u32AesBizSrcAddr = 0;
                u32AesBizSrcLen = 0;
                u32AesBizDstAddr = 0;

                u32LoadAddr = 0;
                u32RunAddr = 0;
                u32Feature = 0;
            }
        }
    }

    /// <summary>
    /// Copies the first u32AesFmSrcLen bytes of the same block. A length above 48 throws
    /// IndexOutOfRangeException, and an input that is not 48 bytes leaves both fields null.
    /// </summary>
    public class AccessCode
    {
        public BootHeader bootInfo;
        public Byte[] arrAccessCode;

        public AccessCode(Byte[] arrImgInfo)
        {
            if (arrImgInfo.Length == 48)
            {
                bootInfo = new BootHeader(arrImgInfo);
                arrAccessCode = new Byte[bootInfo.u32AesFmSrcLen];

                for (int i = 0; i < arrAccessCode.Length; i++)
                {
                    arrAccessCode[i] = arrImgInfo[i];
                }
            }
        }
    }

    /// <summary>
    /// ImageInfo（存储在整体固件文件中）
    /// </summary>
    public class ImageInfo
    {
        public UInt16 u16Pattern;
        public UInt16 u16Version;
        public byte[] arrBootInfo;
        public BootInfo bootInfo;
        public byte[] arrComments;
        public string strComments;
        public byte[] arrReserved;

        public byte[] arrImageInfo;

        /// <summary>
        /// Both constructors fix these at 0 and 0x28.
        /// </summary>
        public UInt32 u32ImageInfoAddr;
        public UInt32 u32ImageInfoLen;

        public bool bCheckSumOk;

        public string strImageInfo;
        public string strBootInfo;

        public bool bEnc;

        /// <summary>
        /// Zeroed arrays at the block's field sizes and an empty BootInfo; strComments,
        /// strImageInfo and strBootInfo stay null.
        /// </summary>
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
            u32ImageInfoLen = 0x28;

            bCheckSumOk = false;
            bEnc = false;
        }

        /// <summary>
        /// Needs at least 40 bytes (2+2+24+12); any bytes after those appear only in arrImageInfo
        /// and its hex dump.
        /// </summary>
        public ImageInfo(byte[] IamgeInfo)
        {
            int offset = 0;
            // C# evaluates operands left to right, so the first byte is the low half; e.g. 0x34,
            // 0x12 gives 0x1234.
            u16Pattern = (UInt16)(IamgeInfo[offset++] | (IamgeInfo[offset++] << 8));
            u16Version = (UInt16)(IamgeInfo[offset++] | (IamgeInfo[offset++] << 8));

            arrBootInfo = new byte[24];
            for (int i = 0; i < arrBootInfo.Length; i++)
                arrBootInfo[i] = IamgeInfo[offset++];

            arrComments = new byte[12];
            for (int i = 0; i < arrComments.Length; i++)
                arrComments[i] = IamgeInfo[offset++];

            // All 12 bytes are decoded, trailing zeros included; ToString instead stops at the
            // first zero.
            strComments = System.Text.Encoding.GetEncoding("gb2312").GetString(arrComments);

            // A copy, so later changes to the caller's array do not reach it.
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
            String strOut = "ImageInfo :" + strImageInfo;
            strOut = strOut + "BootInfo :" + "             " + strBootInfo;
            strOut = "";

            // Each line is label, value, CRLF. X2 followed by PadLeft(8) gives eight hex digits,
            // e.g. 0x1F00 prints 00001F00.
            strOut += ("/************************   Image Info   **********************/\r\n");
            // The pattern is not padded, so 0x000A prints as 0A.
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

            // X instead of X2 gives the same output once padded to 8.
            strLog = "Run Address:        " + bootInfo.u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "SPI Access Mode:    " + bootInfo.u32SpiAccessMode.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "Boot Config:        " + bootInfo.u32BootConfig.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            int nLen = 0;
            // Stops at the first zero byte; if there is none, nLen stays 12 and the whole field is
            // shown.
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
