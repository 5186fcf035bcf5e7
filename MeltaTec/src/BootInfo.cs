/*
 * Holds a 24-byte boot header as six little-endian 32-bit words plus a copy of the raw bytes. Both
 * parsing constructors read the words in a fixed order at four-byte steps: size, checksum, load
 * address, run address, SPI access mode and boot config. They then build a BootConfig from the
 * last word and copy the 24 header bytes. ToString renders the decoded words as a text block for
 * display or logging.
 */
using System;

namespace MeltaTec
{
    public class BootInfo
    {
        public UInt32 u32AppSize;  //--------4bytes 
        public UInt32 u32CheckSum;//--------4bytes 
        public UInt32 u32LoadAddr; //--------4bytes 
        public UInt32 u32RunAddr;//--------4bytes 
        public UInt32 u32SpiAccessMode; //--------4bytes 
        public UInt32 u32BootConfig; //--------4bytes 
        /// <summary>
        /// Decoded view of u32BootConfig, built only by the parsing constructors; the parameterless
        /// constructor leaves it null.
        /// </summary>
        public BootConfig boot_config;
        /// <summary>
        /// Raw copy of the same 24 bytes the six words are decoded from, so it can be written back
        /// unchanged.
        /// </summary>
        public byte[] arrBoot;//--------24bytes

        public BootInfo()
        {
            u32AppSize =0;
            u32CheckSum =0;
            u32LoadAddr =0;
            u32RunAddr =0;
            u32SpiAccessMode =0;
            u32BootConfig =0;
            arrBoot = new byte[24];
        }
        /// <summary>
        /// Parses a header that starts at offset within a larger buffer; the buffer must hold at
        /// least offset + 24 bytes, and offset, being a byte, can only reach 255.
        /// </summary>
        public BootInfo(byte[] BootInfo,byte offset)
        {
            int i = offset;
            // Little-endian: the byte at i is least significant, so bytes 10 00 02 00 give
            // 0x00020010, or 131088.
            u32AppSize = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32CheckSum = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32LoadAddr = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32RunAddr = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32SpiAccessMode = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32BootConfig = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            // Only the last word feeds BootConfig; the other fields stay as raw numbers.
            boot_config = new BootConfig(u32BootConfig);
            arrBoot = new byte[24];
            for(int j = 0; j<arrBoot.Length;j++)
            {
                // Indexes from offset rather than i, because i has already moved 20 bytes ahead.
                arrBoot[j] = BootInfo[offset + j];
            }
        }
        /// <summary>
        /// Same parsing as the offset constructor with the header fixed at index 0.
        /// </summary>
        public BootInfo(byte[] BootInfo)
        {
            int i = 0;
            u32AppSize = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32CheckSum = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32LoadAddr = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32RunAddr = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32SpiAccessMode = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            i += 4;
            u32BootConfig = (UInt32)(BootInfo[i + 0]) + (UInt32)(BootInfo[i + 1] << 8) + (UInt32)(BootInfo[i + 2] << 16) + (UInt32)(BootInfo[i + 3] << 24);
            boot_config = new BootConfig(u32BootConfig);
            arrBoot = new byte[24];
            for (int j = 0; j < 24; j++)
            {
                arrBoot[j] = BootInfo[j];
            }
        }
        public override string ToString()
        {
            string StrData = "/************************   Boot Info   **********************/\r\n";
            string s = "";
            // Hex values are padded to eight digits, so 0x1A prints as 0000001A; only App Size
            // also shows decimal.
            s = "App Size:              " + u32AppSize.ToString() + "( 0x" + u32AppSize.ToString("X2").PadLeft(8, '0') + ")\r\n";
            StrData += s;
            s = "Check Sum:             " + u32CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";
            StrData += s;
            s = "Load Addr:             " + u32LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            StrData += s;
            // Plain X gives the same result here, since PadLeft fills to eight digits either way.
            s = "Run Addr:              " + u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
            StrData += s;
            s = "SPI Access Mode:       " + u32SpiAccessMode.ToString("X2").PadLeft(8, '0') + "\r\n";
            StrData += s;
            s = "Boot Config:           " + u32BootConfig.ToString("X2").PadLeft(8, '0') + "\r\n";
            StrData += s;
            s = "/************************      End      **********************/\r\n\r\n";
            StrData += s;
            return StrData;
        }
    }
}
