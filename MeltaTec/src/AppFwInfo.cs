/*
 * Builds the 288-byte app firmware table from a folder of up to five firmware files. Each accepted
 * file contributes a 56-byte AppFwFileInfo entry, and the entries are placed back to back from a
 * base address, with each start rounded up to 4 KB. Bytes 280..287 then carry the pre-firmware
 * start address, the entry count, the index of the start app and the download type. Another
 * constructor instead copies 288 bytes out of a larger buffer. strErrInfo and strShowInfo collect
 * text for display.
 */
using System;
using System.Collections.Generic;

namespace MeltaTec
{
    /// <summary>应用固件信息</summary>
    public class AppFwInfo
    {
        public byte[] arrAppData;

        public bool load_flag;
        public bool check_flag;

        public List<string> list_app_fw_path;       //用户固件的引用路径
        public List<AppFwFileInfo> listAppFwFileInfo; //用户APP固件信息
        public string app_fw_folder;            //固件路径
        public int app_fw_file_num;             //固件数目
        public UInt32 app_addr_base;            //APP保存基地址

        public string start_app_path;           //start_app_path
        public int start_app_lenth;

        public UInt32 cur_load_addr;              //起始地址，根据索引 向上4KB对齐
        public UInt32 app_prefw_start_addr;
        public byte app_fw_count;               //APP固件数目， 最多5个
        public byte app_run_index;              //App运行的id
        public byte appDownType;                //download type, 1 一次性 ，2：边下边升
        public byte Reserved;

        public string strErrInfo;

        public UInt32 addrCur;
        public UInt32 addrNext;
        public bool bCheckPass;

        public string strShowInfo;


        /// <summary>
        /// Length matches the 288-byte arrAppData: five 56-byte slots (280 bytes) plus an 8-byte
        /// trailer.
        /// </summary>
        public static UInt16 Offset = 229;
        public static UInt16 Length = 288;

        public AppFwInfo()
        {
            check_flag = false;
            load_flag = false;

            app_fw_count = 0;
            app_run_index = 0;

            arrAppData = new byte[288];

            strErrInfo = "";

            strShowInfo = "";
        }

        public AppFwInfo(byte[] arrData, int idx)
        {
            check_flag = false;
            load_flag = false;

            app_fw_count = 0;
            app_run_index = 0;

            arrAppData = new byte[288];
            strErrInfo = "";
            strShowInfo = "";

            // Reads 288 bytes starting at idx. A buffer too short for that leaves the whole block
            // zero instead of copying part of it.
            if (arrData.Length < (idx + arrAppData.Length))
            {
                for (int i = 0; i < arrAppData.Length; i++)
                    arrAppData[i] = 0;
            }
            else
            {
                for (int i = 0; i < arrAppData.Length; i++)
                    arrAppData[i] = arrData[idx + i];
            }
        }


        public AppFwInfo(bool bSelected, bool bProDownload,UInt32 preFwStart, string str_folder, string str_start_file, UInt32 save_addr_base)
        {
            strShowInfo = "";
            strErrInfo = "";

            start_app_path = str_start_file;
            app_addr_base = save_addr_base;

            check_flag = false;

            app_fw_count = 0;
            app_run_index = 0;

            arrAppData = new byte[288];

            start_app_lenth = 0;

            bCheckPass = false;

            load_flag = bSelected;
            appDownType = bProDownload ? (byte)0x01 : (byte)0x02;

            // When the table is not selected, it stays all zero, and listAppFwFileInfo and
            // list_app_fw_path stay null.
            if (false == bSelected)
            {
                for (int i = 0; i < arrAppData.Length; i++)
                    arrAppData[i] = 0;
                return;
            }

            list_app_fw_path = StringPro.GetFileList(str_folder);

            // With more than five files, the constructor returns before anything is packed,
            // leaving arrAppData zero, app_fw_count 0 and listAppFwFileInfo null.
            if (list_app_fw_path.Count > 5)
            {
                strErrInfo = strErrInfo + "User app count more than 5 \r\n";
                bCheckPass = false;
                return;
            }

            string strFileName = "";
            cur_load_addr = save_addr_base;
            addrCur = save_addr_base;

            listAppFwFileInfo = new List<AppFwFileInfo>();
            // The check passes unless a file fails its own checks. A failed file is skipped and
            // does not advance addrCur, so the next valid file takes its place.
            bCheckPass = true;
            foreach (string strPath in list_app_fw_path)
            {
                strFileName = System.IO.Path.GetFileName(strPath);
                AppFwFileInfo appFwFileInfo = new AppFwFileInfo(strPath, addrCur);
                if (!appFwFileInfo.bCheckPass)
                {
                    strErrInfo = strErrInfo + strFileName + "  not correct ! \r\n";
                    bCheckPass = false;
                    continue;
                }

                addrCur = appFwFileInfo.addrNext;
                addrNext = appFwFileInfo.addrNext;
                listAppFwFileInfo.Add(appFwFileInfo);

                // The start app is matched by bare file name. app_run_index is its position among
                // accepted files only. For example, with files A (rejected), B and C and start
                // file C, the index is 1. With no match, both the index and start_app_lenth stay
                // 0.
                if ((str_start_file == strFileName))
                {
                    app_run_index = app_fw_count;
                    start_app_lenth = appFwFileInfo.fwInfo.arrFirmWare.Length;
                }
                app_fw_count++;
            }

            for (int i = 0; i < listAppFwFileInfo.Count; i++)
            {
                // Entry i goes at byte i*56, so a fifth entry ends at byte 279. Slots for missing
                // files stay zero.
                listAppFwFileInfo[i].arrAppInfo.CopyTo(arrAppData, (i*56));
                strShowInfo += listAppFwFileInfo[i].ToString();
            }

            app_prefw_start_addr = preFwStart;
            // The pre-firmware start address is written little-endian into bytes 280..283, the
            // first part of the trailer after the five slots.
            arrAppData[280] = (byte)(app_prefw_start_addr);
            arrAppData[281] = (byte)(app_prefw_start_addr>>8);
            arrAppData[282] = (byte)(app_prefw_start_addr>>16);
            arrAppData[283] = (byte)(app_prefw_start_addr>>24);
            strShowInfo = strShowInfo + "APP_PreFW_start_addr(4B) " + app_prefw_start_addr.ToString("X2").PadLeft(8, '0') + "\r\n";

            arrAppData[284] = app_fw_count;
            arrAppData[285] = app_run_index;
            arrAppData[286] = appDownType;
            arrAppData[287] = Reserved;


            strShowInfo = strShowInfo + ("app_fw_count    " + app_fw_count.ToString("X2").PadLeft(2, '0') + "\r\n");
            strShowInfo = strShowInfo + ("app_run_index   " + app_run_index.ToString("X2").PadLeft(2, '0') + "\r\n");
            strShowInfo = strShowInfo + ("appDownType     " + appDownType.ToString("X2").PadLeft(2, '0') + "\r\n");
            strShowInfo = strShowInfo + ("\r\n\r\n");
        }

        /// <returns>标签，文本框显示</returns>
        public override string ToString()
        {
            String strLog = "";
            String strOut = "";

            strLog = StringPro.GetArrayLog(arrAppData, 0x38);
            strOut = "AppFwConfig(288 Bytes):   \r\n" + strLog;

            strOut = strOut + strShowInfo;

            return strOut;
        }
    }
}
