/*
 * Builds a 177-byte (0xB1) efuse block: 4 mode-control bytes, then 172 (0xAC) key bytes, then one
 * last byte at offset 0xB0. The two file-based constructors read the key and mode-control files
 * with FilePro.BinFileRead. They fill the block only when the files are exactly 0xAC and 4 bytes
 * long. The byte-array constructor copies an existing block out of a buffer. In every case,
 * swd_disable and enc_enable are the first and second 16-bit little-endian words of the
 * mode-control bytes.
 */
using System;
using System.IO;

namespace MeltaTec
{
    public class EfuseDataInfo
    {
        public byte[] arrEfuse;

        public string keyInfoFolder;
        public string keyFilePath;
        public string ctlFilePath;
        public UInt16 swd_disable;
        public UInt16 enc_enable;

        public static UInt16 Offset = 4;
        public static UInt16 Length = 0xB1;

        public EfuseDataInfo()
        {
            arrEfuse = new Byte[0xB1];
            for(int loop = 0; loop < arrEfuse.Length; loop++)
            {
                arrEfuse[loop] = 0;
            }
        }

        /// <summary>
        /// If the buffer holds fewer than 0xB1 bytes from idx, the block stays zero and both flags
        /// are 0.
        /// </summary>
        public EfuseDataInfo(byte[] arrData, int idx)
        {
            arrEfuse = new Byte[0xB1];
            if (arrData.Length < idx + arrEfuse.Length)
            {
                for (int loop = 0; loop < arrEfuse.Length; loop++)
                {
                    arrEfuse[loop] = 0;
                }
                swd_disable = 0;
                enc_enable = 0;
                return;
            }

            for(int loop = 0; loop < arrEfuse.Length; loop++)
            {
                arrEfuse[loop] = arrData[idx + loop];
            }
            // The 4 mode-control bytes at the start, as the file-based constructors read them.
            swd_disable = (UInt16)((UInt16)arrEfuse[0] | ((UInt16)arrEfuse[1] << 8));
            enc_enable = (UInt16)((UInt16)arrEfuse[2] | ((UInt16)arrEfuse[3] << 8));
        }

        /// <summary>
        /// With bEnc false, the result is an all-zero block with flags 0 and the file paths unset.
        /// With bEnc true, the block is dropped to null and rebuilt only when both files pass every
        /// check; on success byte 0xB0 is set to 1.
        /// </summary>
        public EfuseDataInfo(bool bEnc, string strKeyInfo, string strMode)
        {
            swd_disable = 0;
            enc_enable = 0;
            arrEfuse = new Byte[0xB1];

            //默认为0
            for (int loop = 0; loop < arrEfuse.Length; loop++)
            {
                arrEfuse[loop] = 0;
            }

            if (bEnc == false)
                return;

            keyFilePath = strKeyInfo;
            ctlFilePath = strMode;
            // From here on, every early return leaves arrEfuse null rather than an all-zero array.
            // This differs from the folder constructor.
            arrEfuse = null;

            if (File.Exists(keyFilePath) == false)
            { return; }
            if (File.Exists(ctlFilePath) == false)
            { return; }

            var arrKeyInfo = FilePro.BinFileRead(keyFilePath);
            if (arrKeyInfo == null)
            {
                return;
            }
            if (arrKeyInfo.Length != 0xAC)
            {
                return;
            }

            var arrCtllInfo = FilePro.BinFileRead(ctlFilePath);
            if (arrCtllInfo == null)
            {
                return;
            }
            if (arrCtllInfo.Length != 4)
            {
                return;
            }
            arrEfuse = new Byte[0xB1];
            int index = 0;
            // Layout: bytes 0 to 3 hold mode control and bytes 4 to 0xAF hold the key (4 + 172 =
            // 176 = 0xB0), so 0xB0 is the only byte left.
            arrEfuse[0xB0] = 1;
            //add mode control info
            for (int loop = 0; loop < 4; loop++)
            {
                arrEfuse[index++] = arrCtllInfo[loop];
            }

            for(int loop = 0; loop < 0xAC; loop++)
            {
                arrEfuse[index++] = arrKeyInfo[loop];
            }

            // For example, control bytes 01 00 01 00 give swd_disable = 1 and enc_enable = 1.
            swd_disable = (UInt16)((UInt16)arrCtllInfo[0] | ((UInt16)arrCtllInfo[1] << 8));
            enc_enable = (UInt16)((UInt16)arrCtllInfo[2] | ((UInt16)arrCtllInfo[3] << 8));
        }

        /// <summary>
        /// The paths are the folder plus fixed file names joined with a backslash. Any failed check
        /// leaves a zero-filled block with flags 0. On success, byte 0xB0 takes the pattern value
        /// instead of 1.
        /// </summary>
        public EfuseDataInfo(byte pattern, string efuse_folder)
        {
            keyInfoFolder = efuse_folder;
            keyFilePath = efuse_folder + @"\Encrypt_key_info.bin";
            ctlFilePath = efuse_folder + @"\Mode_control.bin";
            arrEfuse = new byte[0xB1];

            for (int loop = 0; loop < arrEfuse.Length; loop++)
            {
                arrEfuse[loop] = 0;
            }

            if (File.Exists(keyFilePath) == false)
            { return; }
            if (File.Exists(ctlFilePath) == false)
            { return; }

            var arrKeyInfo = FilePro.BinFileRead(keyFilePath);
            if (arrKeyInfo == null)
            {
                return;
            }
            if (arrKeyInfo.Length != 0xAC)
            {
                return;
            }

            var arrCtllInfo = FilePro.BinFileRead(ctlFilePath);
            if (arrCtllInfo == null)
            {
                return;
            }
            if (arrCtllInfo.Length != 4)
            {
                return;
            }

            int index = 0;
            arrEfuse[0xB0] = (byte)(pattern & 0xFF);
            //add mode control info
            for (int loop = 0; loop < 4; loop++)
            {
                arrEfuse[index++] = arrCtllInfo[loop];
            }

            for (int loop = 0; loop < 0xAC; loop++)
            {
                arrEfuse[index++] = arrKeyInfo[loop];
            }

            swd_disable = (UInt16)((UInt16)arrCtllInfo[0] | ((UInt16)arrCtllInfo[1] << 8));
            enc_enable = (UInt16)((UInt16)arrCtllInfo[2] | ((UInt16)arrCtllInfo[3] << 8));
        }

        public override string ToString()
        {
            string strDataValue = "";
            strDataValue = StringPro.GetArrayLog(arrEfuse, 16);

            return "EfuseConfig(177 Bytes):             \r\n" + strDataValue + "\r\n";
        }

    }
}
