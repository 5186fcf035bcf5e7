/*
 * Represents one 40-byte image info record: a 16-bit pattern, a 16-bit version, a 24-byte boot
 * block decoded through cBootInfo, and 12 comment bytes. The byte-array constructor slices these
 * parts from its input and keeps a full copy in arrImageInfo. The parameterless constructor
 * supplies empty buffers, which cSysConfig fills field by field. ToString reports the boot fields
 * through bootInfo and decodes the comments as GB2312.
 */
using System;
using System.Text;

namespace DTM
{
    public class cImageInfo
    {
        public UInt16 u16Pattern;
        public UInt16 u16Version;
        public Byte[] arrBootInfo;
        public Byte[] arrComments;
        public Byte[] arrReserved;
        public cBootInfo bootInfo;
        public Byte[] arrImageInfo;

        /// <summary>
        /// u32ImageInfoLen is 40 in both constructors. u32ImageInfoAddr is 0 unless a caller such
        /// as cSysConfig sets it.
        /// </summary>
        public UInt32 u32ImageInfoAddr;
        public UInt32 u32ImageInfoLen;

        public bool bCheckSumOk;
        public cImageInfo()
        {
            u16Pattern = 0;
            u16Version = 0;
            arrBootInfo = new Byte[24];
            arrComments = new Byte[12];
            arrReserved = new Byte[8];
            // The buffer is 48 bytes although a record is 40. When cSysConfig fills it, bytes
            // 40–47 stay zero.
            arrImageInfo = new Byte[48];
            bootInfo = new cBootInfo();
            u32ImageInfoAddr = 0;
            u32ImageInfoLen = 40;
            bCheckSumOk = false;
        }

        /// <summary>
        /// The input needs at least 40 bytes: pattern at 0–1, version at 2–3, boot block at 4–27
        /// and comments at 28–39. Bytes 44 47 at the start give u16Pattern 0x4744. arrReserved is
        /// not assigned here, so it stays null.
        /// </summary>
        public cImageInfo(Byte[] IamgeInfo)
        {
            Int32 idx = 0;
            u16Pattern = (UInt16)(IamgeInfo[idx + 0] | (IamgeInfo[idx + 1] << 8));
            idx += 2;

            u16Version = (UInt16)(IamgeInfo[idx + 0] | (IamgeInfo[idx + 1] << 8));
            idx += 2;

            arrBootInfo = new Byte[24];
            for (Int32 i = 0; i < arrBootInfo.Length; i++)
            {
                arrBootInfo[i] = IamgeInfo[idx++];
            }

            arrComments = new Byte[12];
            for (Int32 i = 0; i < arrComments.Length; i++)
            {
                arrComments[i] = IamgeInfo[idx++];
            }


            // Copies the whole input, so arrImageInfo takes the caller's length rather than 40.
            arrImageInfo = new Byte[IamgeInfo.Length];
            for (Int32 i = 0; i < arrImageInfo.Length; i++)
            {
                arrImageInfo[i] = IamgeInfo[i];
            }

            bootInfo = new cBootInfo(arrBootInfo);
            u32ImageInfoAddr = 0;
            u32ImageInfoLen = 40;
            bCheckSumOk = false;
        }


        public override string ToString()
        {
            string strGet = "";

            string strADD = "/************************   Image Info   **********************/\r\n";
            strGet = "Signature:          " + u16Pattern.ToString("X2") + "\r\n";
            strADD += strGet;
            strGet = "Image Version:      " + u16Version.ToString("X2").PadLeft(4, '0') + "\r\n";
            strADD += strGet;
            strGet = "Image Size(D):      " + bootInfo.u32AppSize.ToString() + "( 0x" + bootInfo.u32AppSize.ToString("X2").PadLeft(8, '0') + ")\r\n";
            strADD += strGet;
            strGet = "Image Check Sum:    " + bootInfo.u32CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";
            strADD += strGet;
            strGet = "Save Address:       " + bootInfo.u32LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strADD += strGet;
            strGet = "Run Address:        " + bootInfo.u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
            strADD += strGet;
            strGet = "Xip cmd:            " + bootInfo.u32SpiAccessMode.ToString("X2").PadLeft(8, '0') + "\r\n";
            strADD += strGet;
            strGet = "Misc Info:          " + bootInfo.u32BootConfig.ToString("X2").PadLeft(8, '0') + "\r\n";
            strADD += strGet;
            // All 12 comment bytes are decoded, so zero padding comes through as NUL characters
            // instead of being trimmed.
            strGet = System.Text.Encoding.GetEncoding("gb2312").GetString(arrComments);
            strGet = "coments:            " + strGet;
            strADD = strADD + strGet + "\r\n";
            strADD += "/************************      End      **********************/\r\n\r\n";
            return strADD;            
        } 
    }
}
