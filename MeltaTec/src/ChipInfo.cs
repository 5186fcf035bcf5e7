/*
 * Holds the memory layout that a chip type implies: boot and system info addresses and lengths,
 * plus two program-start lengths. The constructor sets all of them once from the type byte.
 */
using System;

namespace MeltaTec
{
    public class ChipInfo
    {
        public uint SysInfoAddr;
        public uint SysInfoLen;
        /* boot information */
        public uint BootInfoAddr;
        public uint BootInfoLen;
        /* program desc offset and offset */
        public ushort ProDataStartLen;
        public ushort ProFlashStartLen;
        public byte chipType;
        /// <summary>
        /// A type byte that matches no case is still stored in chipType, but every address and
        /// length stays at zero.
        /// </summary>
        public ChipInfo(byte Type)
        {
            chipType = Type;
            switch (chipType)
            {
                // Both branches set the same lengths and differ only in base address. In each one,
                // system info starts 0x40 after boot info.
                case Const.CHIP_TYPE_BALBOA:
                    SysInfoAddr = 0x1000040;
                    BootInfoAddr = 0x1000000;
                    SysInfoLen = 400;
                    BootInfoLen = 40;
                    ProFlashStartLen = 41;
                    ProDataStartLen = 9;
                    break;
                case Const.CHIP_TYPE_BALI:
                case Const.CHIP_TYPE_CAIRO:
                case Const.CHIP_TYPE_BALBOAII:
                case Const.CHIP_TYPE_5405:
                case Const.CHIP_TYPE_5410:
                case Const.CHIP_TYPE_BALI_FPGA:
                    SysInfoAddr = 0x200040;
                    BootInfoAddr = 0x200000;
                    SysInfoLen = 400;
                    BootInfoLen = 40;
                    ProFlashStartLen = 41;
                    ProDataStartLen = 9;
                    break;
            }
        }
    }
}
