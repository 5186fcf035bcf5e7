using System;
using System.Collections.Generic;

namespace MeltaTec
{
    /// <summary>
    /// Holds five erase ranges and the 52-byte erase block; ArrEraseData stays zero here and is
    /// filled elsewhere.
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

        public override string ToString()
        {
            string strDataValue = "";
            strDataValue = StringPro.GetArrayLog(ArrEraseData, 8);
            return "EraseConfig(52 Bytes)" + ":  " + "\r\n" + strDataValue;
        }
    }
}
