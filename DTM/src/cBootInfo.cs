/*
 * Decodes six 32-bit boot fields from a 24-byte little-endian block and formats them as a text
 * report. The byte-array constructor reads the fields in fixed order at offsets 0, 4, 8, 12, 16
 * and 20. The parameterless constructor leaves every field at zero.
 */
using System;

namespace DTM
{
    public class cBootInfo
    {
        public UInt32 u32AppSize;
        public UInt32 u32CheckSum;
        public UInt32 u32LoadAddr;
        public UInt32 u32RunAddr;
        public UInt32 u32SpiAccessMode;
        public UInt32 u32BootConfig;

        public cBootInfo()
        {
            u32AppSize = 0;
            u32CheckSum = 0;
            u32LoadAddr = 0;
            u32RunAddr = 0;
            u32SpiAccessMode = 0;
            u32BootConfig = 0;
        }


        /// <summary>
        /// The buffer needs at least 24 bytes from index 0, or an IndexOutOfRangeException is
        /// thrown. Extra bytes are ignored. Bytes 00 10 00 00 decode to 0x00001000, which is 4096.
        /// A top byte of 0x80 or more makes the shifted int negative, but the cast to UInt32 keeps
        /// the bit pattern in an unchecked context.
        /// </summary>
        public cBootInfo(Byte[] BootInfo)
        {
            Int32 idx = 0;

            u32AppSize = (UInt32)(BootInfo[idx + 0] | (BootInfo[idx + 1] << 8) | (BootInfo[idx + 2] << 16) | (BootInfo[idx + 3] << 24));
            idx += 4;

            u32CheckSum = (UInt32)(BootInfo[idx + 0] | (BootInfo[idx + 1] << 8) | (BootInfo[idx + 2] << 16) | (BootInfo[idx + 3] << 24));
            idx += 4;

            u32LoadAddr = (UInt32)(BootInfo[idx + 0] | (BootInfo[idx + 1] << 8) | (BootInfo[idx + 2] << 16) | (BootInfo[idx + 3] << 24));
            idx += 4;

            u32RunAddr = (UInt32)(BootInfo[idx + 0] | (BootInfo[idx + 1] << 8) | (BootInfo[idx + 2] << 16) | (BootInfo[idx + 3] << 24));
            idx += 4;

            u32SpiAccessMode = (UInt32)(BootInfo[idx + 0] | (BootInfo[idx + 1] << 8) | (BootInfo[idx + 2] << 16) | (BootInfo[idx + 3] << 24));
            idx += 4;

            u32BootConfig = (UInt32)(BootInfo[idx + 0] | (BootInfo[idx + 1] << 8) | (BootInfo[idx + 2] << 16) | (BootInfo[idx + 3] << 24));


        }

        /// <summary>
        /// "X2" yields at least two hex digits and PadLeft fills to eight, so 0x1A prints as
        /// 0000001A. Run Addr uses "X", which pads to the same result. The size is printed in both
        /// decimal and hex.
        /// </summary>
        public override string ToString()
        {
            string strGet = "/**********************   Boot Info   ************************/\r\n";

            string strSum = "";
            strSum = "App Size:              " + u32AppSize.ToString() + "( 0x" + u32AppSize.ToString("X2").PadLeft(8, '0') + ")\r\n";
            strGet += strSum;
            strSum = "Check Sum:             " + u32CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";
            strGet += strSum;
            strSum = "Load Addr:             " + u32LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strGet += strSum;
            strSum = "Run Addr:              " + u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
            strGet += strSum;
            strSum = "SPI Access Mode:       " + u32SpiAccessMode.ToString("X2").PadLeft(8, '0') + "\r\n";
            strGet += strSum;
            strSum = "Boot Config:           " + u32BootConfig.ToString("X2").PadLeft(8, '0') + "\r\n";
            strGet += strSum;

            return strGet;
        }
    }
}
