/*
 * Holds an 8-byte log setting block: the language type byte, the log type byte, then six zero
 * bytes. The array is filled only in the constructors, so later field changes are not reflected.
 * The default constructor gives all zeros.
 */
using System;
namespace MeltaTec
{
    public class LanguageInfo
    {
        public byte LogLanguageType;
        public byte LogType;
        public byte[] arrLangData;

        /// <summary>
        /// These are static and shared by all instances. Length 8 matches the array size.
        /// </summary>
        public static UInt16 Offset = 0x3CF;
        public static UInt16 Length = 8;

        public LanguageInfo(byte lang, byte logType)
        {
            LogLanguageType = lang;
            LogType = logType;

            arrLangData = new byte[8];

            int index = 0;
            arrLangData[index++] = LogLanguageType;
            arrLangData[index++] = LogType;
            arrLangData[index++] = 0;
            arrLangData[index++] = 0;

            arrLangData[index++] = 0;
            arrLangData[index++] = 0;
            arrLangData[index++] = 0;
            arrLangData[index++] = 0;
        }

        public LanguageInfo()
        {
            LogLanguageType = 0;
            LogType = 0;

            arrLangData = new byte[8];

            int index = 0;
            arrLangData[index++] = LogLanguageType;
            arrLangData[index++] = LogType;
            arrLangData[index++] = 0;
            arrLangData[index++] = 0;

            arrLangData[index++] = 0;
            arrLangData[index++] = 0;
            arrLangData[index++] = 0;
            arrLangData[index++] = 0;
        }

        public override string ToString()
        {
            return "LanguageInfo(8 Bytes): " + "\r\n" + StringPro.GetArrayLog(arrLangData);
        }
    }
}
