/*
 * Loads a firmware image from a file or a byte array and classifies it by a 16-bit magic checked
 * at two places near the end. One is just before a trailing image-info block (unencrypted). The
 * other is before an image-info block that is followed by a sign block (encrypted). On a match,
 * GetFirmwareInfo copies those trailing blocks out and parses them into ImageInfo and SignInfo.
 * Otherwise the arrays and parsed objects are left null and the type is unknown. GetFirmwareType
 * also sets offsetComment while it checks.
 */
using System;

namespace MeltaTec
{   
    //固件类
    public class FirmWareInfo
    {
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
        /// This path form also sums the whole file into checksum before classification. The
        /// byte-array form leaves checksum at 0.
        /// </summary>
        public FirmWareInfo(string strFwPath)
        {
            arrFirmWare = StringPro.BinFileRead(strFwPath);

            if (arrFirmWare != null)
            {
                checksum = ArrPro.GetChecksum( arrFirmWare, 0, arrFirmWare.Length );

                //解析固件类型
                firmware_type = GetFirmwareType(arrFirmWare);
                if (firmware_type != Const.FW_TYPE_UNKNOWN)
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

                firmware_type = Const.FW_TYPE_UNKNOWN;
            }
        }
        public FirmWareInfo(byte[] arrFirmware)
        {
            if (arrFirmware != null)
            {
                //解析固件类型
                firmware_type = GetFirmwareType(arrFirmware);
                if (firmware_type != Const.FW_TYPE_UNKNOWN)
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

                firmware_type = Const.FW_TYPE_UNKNOWN;
            }
        }

        /// <summary>
        /// Called only after GetFirmwareType matched, which guarantees at least 1024 bytes, so the
        /// tail slices are in range. arrFirmWare keeps a reference to the caller's array.
        /// </summary>
        void GetFirmwareInfo( byte[] arrFirmware, byte type )
        {
            arrFirmWare = arrFirmware;
            arrImageInfo = new byte[Const.BLE_IMG_INFO_LEN];

            loadAddr = 0;

            // Unencrypted layout is [code][image info]. The info is the last BLE_IMG_INFO_LEN
            // bytes, and checksum_fw covers only the code before it.
            if (type == Const.FW_TYPE_UNENC)
            {
                arrImageSign = null;
                for (int k = 0; k < Const.BLE_IMG_INFO_LEN; k++)
                {
                    arrImageInfo[k] = arrFirmware[arrFirmware.Length - Const.BLE_IMG_INFO_LEN + k];
                }
                imgInfo = new ImageInfo(arrImageInfo);
                loadAddr = imgInfo.bootInfo.u32LoadAddr;

                signInfo = null;

                checksum_fw = ArrPro.GetChecksum(arrFirmWare, 0, arrFirmWare.Length-Const.BLE_IMG_INFO_LEN);
            }
            else if (type == Const.FW_TYPE_ENC)
            {
                // Encrypted layout is [code][image info][sign]. The sign block is the last
                // BLE_ENC_INFO_LEN bytes, the info sits just before it, and checksum_fw stays 0.
                arrImageSign = new byte[Const.BLE_ENC_INFO_LEN];
                for (int k = 0; k < Const.BLE_ENC_INFO_LEN; k++)
                {
                    arrImageSign[k] = arrFirmware[arrFirmware.Length - Const.BLE_ENC_INFO_LEN + k];
                }

                for (int k = 0; k < Const.BLE_IMG_INFO_LEN; k++)
                {
                    arrImageInfo[k] = arrFirmware[arrFirmware.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN + k];
                }
                imgInfo = new ImageInfo(arrImageInfo);
                loadAddr = imgInfo.bootInfo.u32LoadAddr;

                signInfo = new SignInfo(arrImageSign);
                checksum_fw = 0;
            }
        }

        Byte GetFirmwareType( Byte[] arrFirmware )
        {
            // Short inputs are rejected before any tail offset is computed, so the offsets below
            // never go negative for the sizes used.
            if (arrFirmware.Length < 1024)
            {
                return Const.FW_TYPE_UNKNOWN;
            }

            //解析无密固件类型
            Int32 offset = arrFirmware.Length - Const.BLE_IMG_INFO_LEN;
            // The magic is read little-endian from the first two bytes of the candidate info
            // block.
            ushort magic = (ushort)((arrFirmware[offset]) | (arrFirmware[offset + 1] << 8));
            if (Const.TORLANEX_PATTERN == magic)
            {
                // 28 bytes into the info block is where ImageInfo's comment bytes begin (2 pattern
                // + 2 version + 24 boot info).
                offsetComment = offset + 28;

                return Const.FW_TYPE_UNENC;
            }

            //解析加密固件类型
            offset = arrFirmware.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
            // This is set before the match test, so it holds the encrypted-layout offset even when
            // neither layout matches.
            offsetComment = offset + 28;
            magic = (ushort)((arrFirmware[offset]) | (arrFirmware[offset + 1] << 8));
            if (Const.TORLANEX_PATTERN == magic)
            {
                return Const.FW_TYPE_ENC;
            }

            return Const.FW_TYPE_UNKNOWN;
        }

        /// <summary>
        /// Reports only the classification, not the parsed contents.
        /// </summary>
        public override string ToString()
        {
            if (firmware_type == Const.FW_TYPE_UNENC)
            {
                return "TORLANEX firmware:    unencrypted \r\n";
            }
            else if (firmware_type == Const.FW_TYPE_ENC)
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
