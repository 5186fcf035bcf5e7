using System;
using System.Collections.Generic;

namespace MeltaTec
{
    /// <summary>
    /// Holds five erase ranges and the 52-byte erase block that UpdateArr fills from them.
    /// </summary>
    public class EraseInfo
    {
        public Byte[] ArrEraseData;
        public List<EraseItem> ListEraseConfig;
        public Byte EraseCnt;
        public Byte EraseMode;
        public UInt16 Reserved;
        public Byte IntEraseMode;
        public Byte ExEraseMode;
        public Byte TransExEraseMode;
        public UInt32 EraseIntTimeout;
        public UInt32 EraseExtTimeout;

        public EraseInfo()
        {
            ListEraseConfig = new List<EraseItem>() { new EraseItem(false, 0, 0), new EraseItem(false, 0, 0),
                new EraseItem(false, 0, 0), new EraseItem(false, 0, 0), new EraseItem(false, 0, 0) };

            ArrEraseData = new byte[0x34];

            EraseCnt = 0;
            EraseIntTimeout = 0;
            EraseExtTimeout = 0;
        }

        /// <summary>
        /// Fills the 52-byte block: count, mode, reserved (2), five ranges of start and end
        /// address, then the internal and external erase timeouts, little-endian.
        /// </summary>
        public void UpdateArr()
        {
            int offset = 0;
            ArrEraseData[offset++] = EraseCnt;
            ArrEraseData[offset++] = EraseMode;
            BitConverter.GetBytes(Reserved).CopyTo(ArrEraseData, offset);
            offset += 2;
            foreach (EraseItem item in ListEraseConfig)
            {
                BitConverter.GetBytes(item.StartAddr).CopyTo(ArrEraseData, offset);
                BitConverter.GetBytes(item.EndAddr).CopyTo(ArrEraseData, offset + 4);
                offset += 8;
            }
            BitConverter.GetBytes(EraseIntTimeout).CopyTo(ArrEraseData, offset);
            BitConverter.GetBytes(EraseExtTimeout).CopyTo(ArrEraseData, offset + 4);
        }

        public override string ToString()
        {
            string strDataValue = "";
            strDataValue = StringPro.GetArrayLog(ArrEraseData, 8);
            return "EraseConfig(52 Bytes)" + ":  " + "\r\n" + strDataValue;
        }
    }
}
