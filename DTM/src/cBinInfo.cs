/*
 * Plain record for a firmware image header: signature, version, size, checksum, save and run
 * addresses, XIP and misc words, and a 12-byte comment array. Its fields total 40 bytes and all
 * start at zero.
 */
namespace DTM
{
    public class cBinInfo
    {
        public ushort u16Signature;
        public ushort u16ImageVersion;
        public uint u32ImageSize;
        public uint u32ImageCheckSum;
        public uint u32SaveAddr;
        public uint u32RunAddr;
        public uint u32XipRun;
        public uint u32MiscInfo;
        public byte[] arrayComents;

        public cBinInfo()
        {
            u16Signature = 0;
            u16ImageVersion = 0;
            u32ImageSize = 0;
            u32ImageCheckSum = 0;
            u32SaveAddr = 0;
            u32RunAddr = 0;
            u32XipRun = 0;
            u32MiscInfo = 0;
            arrayComents = new byte[12];
        }

    }
}
