/*
 * Describes one data file for flash: name, addresses, length, checksum and type.
 * FlashDataInfo.FlashDataGet packs these into 20-byte records. The second constructor keeps the
 * load address as text and leaves the numeric addresses, length and checksum at 0.
 */
using System;

namespace MeltaTec
{
    public class FlashDataFileInfo
    {
        public string FileName;
        public string strLoadAddr;
        public UInt32 DestAddr;
        public Int32 CheckSum;
        public UInt32 LocalAddr;
        public UInt32 DataLen;
        public Byte FlashDataType;

        public FlashDataFileInfo(string file_name, UInt32 local_addr, UInt32 dest_addr, UInt32 file_len, Int32 check_sum)
        {
            FileName = file_name;
            LocalAddr = local_addr;
            DestAddr = dest_addr;
            DataLen = file_len;
            CheckSum = check_sum;
        }

        public FlashDataFileInfo(string file_name, string load_addr)
        {
            FileName = file_name;
            strLoadAddr = load_addr;
            DestAddr = 0;
            DataLen = 0;
            CheckSum = 0;
        }
    }
}
