/*
 * Parses firmware images and key blobs into byte-array fields. EfuseKeyInfo splits a 172-byte blob
 * into fixed-size fields in order. FirmWareInfo classifies an image by where a two-byte marker
 * appears near its end. It then copies the 48-byte info block, and in one layout the 856-byte
 * block after it, into separate arrays and builds cImageInfo and cSignInfo from them.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Resources;



namespace DTM
{
    public class EfuseKeyInfo
    {
        public byte[] Config;          
        public byte[] SwdDisable;     
        public byte[] EncEnable;       
        public byte[] Crc32;           
        public byte[] ChipID;          
        public byte[] ProductID;       
        public byte[] SignKeyHash;     
        public byte[] RootHashUnused;  
        public byte[] EccKey;          
        public byte[] FwKey;           
        public byte[] HmacKey;        
        public byte[] DataKey;         
        /// <summary>
        /// Every field starts zero-filled, and the blob constructor below copies into arrays of
        /// these same sizes.
        /// </summary>
        public EfuseKeyInfo()
        {
            Config = new byte[4] { 0, 0, 0, 0 };
            SwdDisable = new byte[2] { 0, 0 };
            EncEnable = new byte[2] { 0, 0 };
            Crc32 = new byte[4] { 0, 0, 0, 0 };
            ChipID = new byte[6] { 0, 0, 0, 0, 0, 0 };
            ProductID = new byte[2] { 0, 0 };
            SignKeyHash = new byte[16];
            RootHashUnused = new byte[16];
            EccKey = new byte[32];
            FwKey = new byte[32];
            HmacKey = new byte[32];
            DataKey = new byte[32];
        }

        public EfuseKeyInfo(byte[] arrKeyInfo)
        {
            Config = new byte[4] { 0, 0, 0, 0 };
            SwdDisable = new byte[2] { 0, 0 };
            EncEnable = new byte[2] { 0, 0 };
            Crc32 = new byte[4] { 0, 0, 0, 0 };
            ChipID = new byte[6] { 0, 0, 0, 0, 0, 0 };
            ProductID = new byte[2] { 0, 0 };
            SignKeyHash = new byte[16];
            RootHashUnused = new byte[16];
            EccKey = new byte[32];
            FwKey = new byte[32];
            HmacKey = new byte[32];
            DataKey = new byte[32];

            // Any other length leaves every field at its initial value. The copied fields sum to
            // 4+6+2+16+16+32*4 = 172 and are read in order from Crc32 on, so DataKey starts at
            // offset 140. Config, SwdDisable and EncEnable are never filled from the blob.
            if (arrKeyInfo.Length == 172)
            {
                int idx = 0;
                for (int i = 0; i < Crc32.Length; i++) { Crc32[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < ChipID.Length; i++) { ChipID[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < ProductID.Length; i++) { ProductID[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < SignKeyHash.Length; i++) { SignKeyHash[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < RootHashUnused.Length; i++) { RootHashUnused[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < EccKey.Length; i++) { EccKey[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < FwKey.Length; i++) { FwKey[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < HmacKey.Length; i++) { HmacKey[i] = arrKeyInfo[idx++]; }
                for (int i = 0; i < DataKey.Length; i++) { DataKey[i] = arrKeyInfo[idx++]; }
            }
        }
    } //	end of unit


    public class FirmWareInfo
    {
        private const int FirmSignSize = 48;
        private const int EncFirmSignSize = 856;

        public byte[] arrImageAll;
        public byte[] arrImageInfo;
        public byte[] arrImageSign;

        public cImageInfo imgInfo;
        public cSignInfo signInfo;

        public byte firmwaretype;

        public FirmWareInfo()         //constructor
        {
            arrImageAll = null;
            arrImageInfo = null;
            arrImageSign = null;
            imgInfo = new cImageInfo();
            signInfo = new cSignInfo();
            firmwaretype = 0xFF;
        }

        /// <summary>
        /// For an unrecognised image (0xFF), every array and both info objects stay null, unlike
        /// with the parameterless constructor.
        /// </summary>
        public FirmWareInfo(byte[] arrFirmware)             //constructor
        {
            firmwaretype = GetFirmwareType(arrFirmware);
            if (firmwaretype != 0xFF)
            {
                GetFirmwareInfo(arrFirmware, (byte)firmwaretype);
            }
        }

        private void GetFirmwareInfo(byte[] arrFirmware, byte type)
        {
            // This keeps the caller's array itself, not a copy.
            arrImageAll = arrFirmware;
            arrImageInfo = new byte[FirmSignSize];
            // Type 2 fills only imgInfo; signInfo is not assigned on this path.
            if (type == 2) //signed image
            {
                arrImageSign = null;
                for (int i = 0; i < FirmSignSize; i++) { arrImageInfo[i] = arrFirmware[arrFirmware.Length - FirmSignSize + i]; }
                imgInfo = new cImageInfo(arrImageInfo);
            }
            else if (type == 1) //encrypted image
            {
                // Example: for a 2048-byte image, the 856-byte block is bytes 1192-2047 and the
                // info block is bytes 1144-1191 just before it.
                arrImageSign = new byte[EncFirmSignSize];
                for (int i = 0; i < EncFirmSignSize; i++) { arrImageSign[i] = arrFirmware[arrFirmware.Length - EncFirmSignSize + i]; }
                for (int i = 0; i < FirmSignSize; i++) { arrImageInfo[i] = arrFirmware[arrFirmware.Length - FirmSignSize - EncFirmSignSize + i]; }
                imgInfo = new cImageInfo(arrImageInfo);
                signInfo = new cSignInfo(arrImageSign);
            }
        }

        private byte GetFirmwareType(byte[] arrFirmware)
        {
            // Images under 1024 bytes are rejected, which also keeps both marker offsets
            // non-negative.
            if (arrFirmware.Length < 1024)
            {
                return 0xFF;
            }

            int index = arrFirmware.Length - FirmSignSize;
            // The end position is tested first, so it wins if both positions match. These codes
            // are the reverse of FirmWarePro.firmware_check, which returns 1 for the end position
            // and 2 for the earlier one.
            if ((ushort)((arrFirmware[index] & 0xFF) | (arrFirmware[index + 1] << 8)) == 0x4744) //'DG'
            {
                return 2;
            }

            index = arrFirmware.Length - FirmSignSize - EncFirmSignSize;
            if ((ushort)((arrFirmware[index] & 0xFF) | (arrFirmware[index + 1] << 8)) == 0x4744) //'DG'
            {
                return 1;
            }
            return 0xFF;
        }
    }
}
