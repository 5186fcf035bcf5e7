/*
 * Holds one NVDS item: text fields for id, length, name, description, type, value and format, plus
 * a numeric tag id and length, value bytes, checksum and save address. The constructor sets every
 * string to empty and zeros CheckSum and SaveAddr. arr_value stays null and TagId and TagLen stay
 * 0 until assigned.
 */
using System;
using System.Runtime.ConstrainedExecution;

namespace MeltaTec
{
    public class NvdsItemInfo
    {
        public string strId;
        public string length;
        public string strName;
        public string strDesc;
        public string strType;
        public string strValue;
        public string strFormat;
        public UInt16 TagId;
        public Byte[] arr_value;
        public UInt16 TagLen;
        public Int32 CheckSum;
        public UInt32 SaveAddr;

        public static UInt16 Offset = 0x205;
        public static UInt16 Length = 68;

        public NvdsItemInfo()
        {
            strId = "";
            length = "";
            strName = "";
            strDesc = "";
            strType = "";
            strValue = "";
            strFormat = "";
            CheckSum = 0;
            SaveAddr = 0;
        }
    }
}
