using System;

namespace MeltaTec
{   
    //固件类
    public class FirmWareInfo
    {
        /// <summary>
        /// Holds 0 for an unencrypted image, 2 for an encrypted, signed one, and 0xFF when the
        /// image could not be recognised.
        /// </summary>
        public Byte firmware_type;                 //固件类型
   
        public byte[] arrFirmWare;
        public byte[] arrImageInfo;
        public byte[] arrImageSign;
        public byte[] arrBootSetting;
        public BootSetting bootSetting;
        public ImageInfo imgInfo;
        public SignInfo signInfo;

        public int checksum;                       //计算简单校验和（bin+comment）
        public int checksum_fw;                    //计算简单校验和（only bin）

        public UInt32 loadAddr;
        public Int32 offsetComment;                //加密固件各种comment功能
        public Byte lenComment;
        /// <summary>
        /// Reads the image from a file path. On a null read or an unrecognised image, every array
        /// and parsed block is left null and the type is 0xFF.
        /// </summary>
        public FirmWareInfo(string strFwPath)
        {
            arrFirmWare = StringPro.BinFileRead(strFwPath);

            if (arrFirmWare != null)
            {
                checksum = ArrPro.GetChecksum( arrFirmWare, 0, arrFirmWare.Length );

                //解析固件类型
                firmware_type = GetFirmwareType(arrFirmWare);
                // A recognised type is the only case where the trailing blocks are parsed, so
                // callers must check for 0xFF before using imgInfo or loadAddr.
                if (firmware_type != 0xFF)
                {
                    GetFirmwareInfo(arrFirmWare, firmware_type);
                }
                else
                {
                    arrFirmWare = null;
                    arrImageInfo = null;
                    arrImageSign = null;
                    imgInfo = null;
                    signInfo = null;
                }
            }
            else
            {
                arrFirmWare = null;
                arrImageInfo = null;
                arrImageSign = null;

                imgInfo = null;
                signInfo = null;

                firmware_type = 0xFF;
            }
        }
        /// <summary>
        /// Same parsing as the path constructor, but works on an image already in memory. No
        /// checksum is computed here.
        /// </summary>
        public FirmWareInfo(byte[] arrFirmware)
        {
            if (arrFirmware != null)
            {
                //解析固件类型
                firmware_type = GetFirmwareType(arrFirmware);
                if (firmware_type != 0xFF)
                {
                    GetFirmwareInfo(arrFirmware, firmware_type);
                }
                else
                {
                    arrFirmWare = null;
                    arrImageInfo = null;
                    arrImageSign = null;
                    imgInfo = null;
                    signInfo = null;
                }
            }
            else
            {
                arrFirmWare = null;
                arrImageInfo = null;
                arrImageSign = null;

                imgInfo = null;
                signInfo = null;

                firmware_type = 0xFF;
            }
        }

        /// <summary>
        /// Splits the tail of the image into its descriptor blocks. The 48-byte image info is
        /// always the tail block, or sits just before an 856-byte signature block.
        /// </summary>
        void GetFirmwareInfo( byte[] arrFirmware, byte type )
        {
            arrFirmWare = arrFirmware;
            arrImageInfo = new byte[48];

            loadAddr = 0;

            // Type 0 layout is [code][48-byte info]. For example, a 4096-byte image has its info
            // at bytes 4048..4095.
            if (type == 0)
            {
                arrImageSign = null;
                for (int k = 0; k < 48; k++)
                {
                    arrImageInfo[k] = arrFirmware[arrFirmware.Length - 48 + k];
                }
                imgInfo = new ImageInfo(arrImageInfo);
                loadAddr = imgInfo.bootInfo.u32LoadAddr;

                signInfo = null;

                // The checksum excludes the 48-byte info trailer, so it covers the code bytes
                // only.
                checksum_fw = ArrPro.GetChecksum(arrFirmWare, 0, arrFirmWare.Length-48);
            }
            else if (type == 2)
            {
                arrImageSign = new byte[856];
                for (int k = 0; k < 856; k++)
                {
                    arrImageSign[k] = arrFirmware[arrFirmware.Length - 856 + k];
                }

                for (int k = 0; k < 48; k++)
                {
                    arrImageInfo[k] = arrFirmware[arrFirmware.Length - 48 - 856 + k];
                }
                imgInfo = new ImageInfo(arrImageInfo);
                loadAddr = imgInfo.bootInfo.u32LoadAddr;

                signInfo = new SignInfo(arrImageSign);
                // No code-only checksum is kept for encrypted images.
                checksum_fw = 0;
            }
        }

        /// <summary>
        /// Finds the image type by looking for the 0x4744 magic at the start of the info block. The
        /// plain layout is tried first, then the signed layout.
        /// </summary>
        Byte GetFirmwareType( Byte[] arrFirmware )
        {
            // Images under 1024 bytes are rejected. This also keeps the tail offsets below from
            // going negative.
            if (arrFirmware.Length < 1024)
            {
                return 0xFF;
            }

            //解析无密固件类型
            Int32 offset = arrFirmware.Length - 48;
            // The magic is read little-endian from the first two bytes of the info block.
            ushort magic = (ushort)((arrFirmware[offset]) | (arrFirmware[offset + 1] << 8));
            if (0x4744 == magic)
            {
                // The comment field starts 28 bytes into the info block.
                offsetComment = offset + 28;

                return 0;
            }

            //解析加密固件类型
            offset = arrFirmware.Length - 48 - 856;
            // The offset is set before the magic test, so it holds the signed-layout position even
            // when 0xFF is returned.
            offsetComment = offset + 28;
            magic = (ushort)((arrFirmware[offset]) | (arrFirmware[offset + 1] << 8));
            if (0x4744 == magic)
            {
                return 2;
            }

            return 0xFF;
        }

        public override string ToString()
        {
            if (firmware_type == 0)
            {
                return "TORLANEX firmware:    unencrypted \r\n";
            }
            else if (firmware_type == 2)
            {
                return "TORLANEX firmware:    encrypted \r\n";
            }
            else
            {
                return "Unkown firmware \r\n";
            }
        }
    }
}
