/*
 * AppDataFileInfo records one data file's name, local and destination addresses, length and
 * checksum. AppDataInfo gathers these records in a list next to a 65-byte buffer, which starts as
 * zeros and is dumped by ToString.
 */
using System;
using System.Collections.Generic;

namespace MeltaTec
{
    public class AppDataFileInfo
    {
        public string FileName;
        public string strDestAddr;

        public UInt32 LocalAddr;
        public UInt32 DestAddr;
        public UInt32 DataLen;
        public Int32 CheckSum;


        public AppDataFileInfo(string file_name, UInt32 local_addr, UInt32 dest_addr, UInt32 file_len,Int32 check_sum) 
        {
            FileName = file_name;
            LocalAddr = local_addr;
            DestAddr = dest_addr;
            DataLen = file_len;
            CheckSum = check_sum;
            // "X2" gives uppercase hex with at least two digits. For example, 0x5 becomes "05" and
            // 0x10000 becomes "10000".
            strDestAddr = dest_addr.ToString("X2");
        }

        /// <summary>
        /// This form keeps the destination only as text, so DestAddr, DataLen and CheckSum stay
        /// zero.
        /// </summary>
        public AppDataFileInfo(string file_name,UInt32 local_addr ,string str_dest_addr)
        {
            FileName = file_name;
            strDestAddr = str_dest_addr;
            LocalAddr = local_addr;
        }
    }

    public class AppDataInfo
    {
        public bool load_flag;
        public bool check_flag;
        public byte app_data_count;
        public Int32 check_sum;
        public List<AppDataFileInfo> list_app_data_info;
        public byte[] arr_app_data_info;

        public AppDataInfo()
        {
            load_flag = false ;

            app_data_count = 0;
            check_sum = 0;

            list_app_data_info = new List<AppDataFileInfo>();
            // The buffer is a fixed 65 bytes and stays all zero until something writes into it.
            arr_app_data_info = new byte[65];
        }

        /// <returns>标签，文本框显示</returns>
        public override string ToString()
        {
            String strLog = "";
            String strOut = "";

            strLog = StringPro.GetArrayLog(arr_app_data_info);
            strOut = "AppDataConfig:    \r\n" + strLog;

            return strOut;
        }
    }
}
