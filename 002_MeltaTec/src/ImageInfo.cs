using System;

namespace MeltaTec
{
    /// <summary>
    /// The 48-byte image info block, as little-endian 32-bit words. Bytes 36..43 are skipped.
    /// </summary>
    public class BootInfo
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

        public BootInfo(Byte[] arrImgInfo)
        {
            // Any length other than 48 leaves every field zero.
            if (arrImgInfo.Length == 48)
            { 
                // The offset is always 0 here, because the length is exactly 48.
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
    /// The copy is bounded by u32AesFmSrcLen, which comes from the block itself. Values over 48
    /// would go past the input.
    /// </summary>
    public class AccessCode
    {
        public BootInfo bootInfo;
        public Byte[] arrAccessCode;

        public AccessCode(Byte[] arrImgInfo)
        {
            if (arrImgInfo.Length == 48)
            {
                bootInfo = new BootInfo(arrImgInfo);
                arrAccessCode = new Byte[bootInfo.u32AesFmSrcLen];

                for (int i = 0; i < arrAccessCode.Length; i++)
                {
                    arrAccessCode[i] = arrImgInfo[i];
                }
            }
        }
    }

    /// <summary>
    /// bootInfo stays null unless exactly 48 bytes are given. arrImgInfo is never assigned here.
    /// </summary>
    public class ImageInfo
    {
        public BootInfo bootInfo;
        public Byte[] arrImgInfo;

        public ImageInfo(Byte[] arrImgInfo)
        {
            if (arrImgInfo.Length == 48)
            {
                bootInfo = new BootInfo(arrImgInfo);
            }
        }
    }
}
