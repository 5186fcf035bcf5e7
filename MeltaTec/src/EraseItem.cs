/*
 * Holds one erase range as start and end addresses and derives 4096-byte page numbers from them.
 * Internal flash addresses (flash_type false) are taken relative to 0x1000000, so a start of
 * 0x1002000 gives page 2. External addresses are divided directly. EraseInfo.UpdateArr copies only
 * StartAddr and EndAddr into its block.
 */
using System;

namespace MeltaTec
{
    public class EraseItem
    {
        public bool exFlash;
        public UInt32 StartAddr;
        public UInt32 EndAddr;
        public Byte EraseType;
        public UInt16 StartPage;
        public UInt16 EndPage;

        public static UInt16 Offset = 0x2CD;
        public static UInt16 Length = 52;

        public EraseItem(bool flash_type, UInt32 start_addr, UInt32 end_addr)
        {
            exFlash = flash_type;
            StartAddr = start_addr;
            EndAddr = end_addr;
            if (flash_type)
            {
                StartPage = (UInt16)(start_addr / 4096);
                EndPage = (UInt16)(EndAddr / 4096);
            }
            else
            {
                StartPage = (UInt16)((start_addr - 0x1000000) / 4096);
                EndPage = (UInt16)((EndAddr - 0x1000000) / 4096);
            }
        }
    }
}
