using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MeltaTec
{
    /// <summary>
    /// Text helpers shared by the library and the program: hex dumps for logs and hex or plain
    /// text turned into bytes.
    /// </summary>
    public static class StringPro
    {
        /// <summary>
        /// "44 47 01 00 " and a line end, the same layout as a received frame's CurMsg.
        /// </summary>
        public static string GetArrayLog(byte[] arr)
        {
            return GetArrayLog(arr, true);
        }

        /// <summary>
        /// The bytes as hex on one line; bNewLine false leaves the line end off, for text that
        /// goes on after the bytes.
        /// </summary>
        public static string GetArrayLog(byte[] arr, bool bNewLine)
        {
            string strLog = GetArrayLog(arr, 0, arr == null ? 0 : arr.Length, 0, 0);
            return bNewLine ? strLog : strLog.TrimEnd('\r', '\n');
        }

        /// <summary>
        /// The bytes as hex, lineLen bytes a line.
        /// </summary>
        public static string GetArrayLog(byte[] arr, int lineLen)
        {
            return GetArrayLog(arr, lineLen, arr == null ? 0 : arr.Length, 0, 0);
        }

        /// <summary>
        /// The first len bytes lineLen a line, then the rest on one line.
        /// </summary>
        public static string GetArrayLog(byte[] arr, int lineLen, int len)
        {
            return GetArrayLog(arr, lineLen, len / Math.Max(lineLen, 1), 0, 0);
        }

        /// <summary>
        /// lineCnt1 lines of lineLen1 bytes, then lineCnt2 lines of lineLen2 bytes, then the rest
        /// on one line, each byte as two hex digits and a space.
        /// </summary>
        public static string GetArrayLog(byte[] arr, int lineLen1, int lineCnt1, int lineLen2, int lineCnt2)
        {
            if (arr == null)
            {
                return "\r\n";
            }
            StringBuilder sb = new StringBuilder();
            int idx = 0;
            int[] lineLen = { lineLen1, lineLen2 };
            int[] lineCnt = { lineCnt1, lineCnt2 };
            for (int k = 0; k < 2; k++)
            {
                for (int n = 0; n < lineCnt[k] && lineLen[k] > 0 && idx < arr.Length; n++)
                {
                    for (int i = 0; i < lineLen[k] && idx < arr.Length; i++)
                    {
                        sb.Append(arr[idx++].ToString("X2")).Append(' ');
                    }
                    sb.Append("\r\n");
                }
            }
            if (idx < arr.Length || arr.Length == 0)
            {
                while (idx < arr.Length)
                {
                    sb.Append(arr[idx++].ToString("X2")).Append(' ');
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// "11 22 AB" with separator " " gives 11 22 AB; null when a part is not hex.
        /// </summary>
        public static byte[] HexStringToByte(string strHex, string strSep)
        {
            try
            {
                string[] parts = strHex.Split(new string[] { strSep }, StringSplitOptions.RemoveEmptyEntries);
                byte[] arr = new byte[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    arr[i] = Convert.ToByte(parts[i].Trim(), 16);
                }
                return arr;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The text's bytes in gb2312, the encoding the image comments are read with.
        /// </summary>
        public static byte[] StringToByte(string str)
        {
            return Encoding.GetEncoding("gb2312").GetBytes(str);
        }

        public static byte[] BinFileRead(string strPath)
        {
            return FilePro.BinFileRead(strPath);
        }

        /// <summary>
        /// The files in a folder, by name; empty when the folder is missing.
        /// </summary>
        public static List<string> GetFileList(string strFolder)
        {
            List<string> list = new List<string>();
            if (Directory.Exists(strFolder))
            {
                list.AddRange(Directory.GetFiles(strFolder));
                list.Sort(StringComparer.Ordinal);
            }
            return list;
        }
    }

    public static class FilePro
    {
        /// <summary>
        /// The whole file, or null when it cannot be read.
        /// </summary>
        public static byte[] BinFileRead(string strPath)
        {
            try
            {
                return File.ReadAllBytes(strPath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the data to strFolder/strName, making the folder if needed.
        /// </summary>
        public static void SaveDumpFile(byte[] arrData, string strFolder, string strName)
        {
            Directory.CreateDirectory(strFolder);
            File.WriteAllBytes(Path.Combine(strFolder, strName), arrData);
        }
    }

    public static class ArrPro
    {
        /// <summary>
        /// The plain byte sum that the frame builders use.
        /// </summary>
        public static int GetChecksum(byte[] arr, int offset, int len)
        {
            return new BleDfu().GetChecksum(arr, offset, len);
        }
    }
}
