/*
 * Packs a chip type into byte 0 of an 8-byte block, with bytes 1..7 always zero. The block's
 * Offset, 967, is where AlarmInfo's 4-byte block ends.
 */
using System;

namespace MeltaTec
{
    public class ChipTypeInfo
    {
        public byte chip_type;
        public byte[] arrChipData;

        public static UInt16 Offset = 967;
        public static UInt16 Length = 8;

        public ChipTypeInfo()
        {
            chip_type = 0;

            arrChipData = new byte[8];
            for (int i = 0; i < arrChipData.Length; i++)
                arrChipData[i] = 0;
        }

        public ChipTypeInfo(byte type)
        {
            chip_type = type;

            arrChipData = new byte[8];
            arrChipData[0] = type;
            for (int i = 1; i < arrChipData.Length; i++)
                arrChipData[i] = 0;
        }

        public override string ToString()
        {
            return "ChipTypeInfo(8 Bytes): \r\n" + StringPro.GetArrayLog(arrChipData);
        }
    }
}
