/*
 * Describes a 512-byte efuse image. The section classes declare byte fields whose sizes add up to
 * the region lengths cEfuseInfo uses. cEfuseInfo splits a raw read into a user region plus backup
 * and main copies of the trim, control and key sections, and decodes three control values from the
 * main copy. cEfuseDisplay and cEfuseConst describe display rows, UserSetEnc keeps file paths for
 * XML settings, and cEnc holds four 32-byte buffers.
 */
using MeltaTec;

namespace DTM
{
    /// <summary>
    /// Four 32-byte fields, 128 bytes in all, which is the length of KeySectionMain and
    /// KeySectionBack.
    /// </summary>
    public class cEfuseKeySection
    {
        private byte[] data_key;
        private byte[] hmac_key;
        private byte[] fw_key;
        private byte[] ecc_key;

        public cEfuseKeySection()
        {
            data_key = new byte[32];
            hmac_key = new byte[32];
            fw_key = new byte[32];
            ecc_key = new byte[32];
        }
    }

    /// <summary>
    /// The field sizes 16+16+2+6+4+4+2+2 add up to 52 bytes, the length of each control section in
    /// cEfuseInfo.
    /// </summary>
    public class cEfuseCtrlSection
    {
        private byte[] root_public_key_has;
        private byte[] fw_public_key_hash;
        private byte[] product_id;
        private byte[] chip_id;
        private byte[] configuration;
        private byte[] crc32;
        private byte[] bypass;
        private byte[] test_mode;

        public cEfuseCtrlSection()
        {
            root_public_key_has = new byte[16];
            fw_public_key_hash = new byte[16];
            product_id = new byte[2];
            chip_id = new byte[6];
            configuration = new byte[4];
            crc32 = new byte[4];
            bypass = new byte[2];
            test_mode = new byte[2];
        }
    }

    /// <summary>
    /// Fourteen 4-byte trim words plus a 4-byte CRC make 60 bytes, the trim section length in
    /// cEfuseInfo.
    /// </summary>
    public class cEfuseTestSection
    {
        private byte[] trim14;
        private byte[] trim13;
        private byte[] trim12;
        private byte[] trim11;
        private byte[] trim10;
        private byte[] trim09;
        private byte[] trim08;
        private byte[] trim07;
        private byte[] trim06;
        private byte[] trim05;
        private byte[] trim04;
        private byte[] trim03;
        private byte[] trim02;
        private byte[] trim01;
        private byte[] crc32;

        public cEfuseTestSection()
        {
            trim14 = new byte[4];
            trim13 = new byte[4];
            trim12 = new byte[4];
            trim11 = new byte[4];
            trim10 = new byte[4];
            trim09 = new byte[4];
            trim08 = new byte[4];
            trim07 = new byte[4];
            trim06 = new byte[4];
            trim05 = new byte[4];
            trim04 = new byte[4];
            trim03 = new byte[4];
            trim02 = new byte[4];
            trim01 = new byte[4];
            crc32 = new byte[4];
        }
    }

    /// <summary>
    /// 28 + 4 = 32 bytes, the same length as UserRegion.
    /// </summary>
    public class cEfuseFTSection
    {
        private byte[] ft;
        private byte[] crc32;

        public cEfuseFTSection()
        {
            ft = new byte[28];
            crc32 = new byte[4];
        }
    }

    //efuse窗口显示内容类
    public class cEfuseDisplay
    {
        /// <summary>
        /// offset and parasize are bytes, so a row can only describe positions and sizes from 0 to
        /// 255.
        /// </summary>
        public string strName;
        public byte offset;
        public byte parasize;
        public string strType;
        public string strDes;
        public string strValue;

        public cEfuseDisplay()
        {
            strName = "";
            offset = 0;
            parasize = 0;
            strType = "hex";
            strDes = "";
            strValue = "";
        }

        public cEfuseDisplay(string paraname, byte paraoffset, byte size, string paratype)
        {
            strName = paraname;
            offset = paraoffset;
            parasize = size;
            strType = paratype;
            strDes = "";
            strValue = "";
        }
    }

    public class cEfuseConst
    {
        /// <summary>
        /// Indexes 0 to 5 follow the field order of cEfuseDisplay, from strName to strValue.
        /// </summary>
        public const int NAME_INDEX = 0x00;
        public const int OFFSET_INDEX = 0x01;
        public const int SIZE_INDEX = 0x02;
        public const int TYPE_INDEX = 0x03;
        public const int DES_INDEX = 0x04;
        public const int VALUE_INDEX = 0x05;
    }

    //读取efuse 并分部分存储 key mode TRIM
    public class cEfuseInfo
    {
        /// <summary>
        /// EfuseArr is allocated at 512 bytes, but the constructors copy input only into the
        /// section arrays below.
        /// </summary>
        public byte[] EfuseArr;
        public byte[] TrimSectionMain;
        public byte[] CtrlSectionMain;
        public byte[] KeySectionMain;
        public byte[] TrimSectionBack;
        public byte[] CtrlSectionBack;
        public byte[] KeySectionBack;
        public byte[] UserRegion;
        public short EncEnable;              //使能标志
        public short SWDDisable;             //关闭寄存器标志
        public int Configuration;            //保存各种配置信息

        public cEfuseInfo()
        {
            EfuseArr = new byte[512];

            KeySectionMain = new byte[128];
            CtrlSectionMain = new byte[52];
            TrimSectionMain = new byte[60];

            KeySectionBack = new byte[128];
            CtrlSectionBack = new byte[52];
            TrimSectionBack = new byte[60];

            UserRegion = new byte[32];
        }


        /// <summary>
        /// Input must be exactly 512 bytes. Any other length leaves every section zero and the
        /// decoded values 0, and a null array throws NullReferenceException. Copying is sequential,
        /// so the layout is UserRegion 0–31, backup trim 32–91, backup control 92–143, backup key
        /// 144–271, main trim 272–331, main control 332–383, main key 384–511.
        /// </summary>
        public cEfuseInfo(byte[] efuseArr)
        {
            int i = 0;

            EfuseArr = new byte[512];

            KeySectionMain = new byte[128];
            CtrlSectionMain = new byte[52];
            TrimSectionMain = new byte[60];

            KeySectionBack = new byte[128];
            CtrlSectionBack = new byte[52];
            TrimSectionBack = new byte[60];

            UserRegion = new byte[32];

            if (efuseArr.Length == 512)
            {
                for (int n = 0; n < UserRegion.Length; n++)
                {
                    UserRegion[n] = efuseArr[i++];
                }

                for (int n = 0; n < TrimSectionBack.Length; n++)
                {
                    TrimSectionBack[n] = efuseArr[i++];
                }

                for (int n = 0; n < CtrlSectionBack.Length; n++)
                {
                    CtrlSectionBack[n] = efuseArr[i++];
                }

                for (int n = 0; n < KeySectionBack.Length; n++)
                {
                    KeySectionBack[n] = efuseArr[i++];
                }

                for (int n = 0; n < TrimSectionMain.Length; n++)
                {
                    TrimSectionMain[n] = efuseArr[i++];
                }

                for (int n = 0; n < CtrlSectionMain.Length; n++)
                {
                    CtrlSectionMain[n] = efuseArr[i++];
                }

                for (int n = 0; n < KeySectionMain.Length; n++)
                {
                    KeySectionMain[n] = efuseArr[i++];
                }

                // Read from the main control copy only, low byte first. 0x34 at index 6 and 0x12
                // at index 7 give 0x1234, and results of 0x8000 or more turn negative in the short
                // cast.
                EncEnable = (short)(CtrlSectionMain[6] + CtrlSectionMain[7] * 256);
                SWDDisable = (short)(CtrlSectionMain[4] + CtrlSectionMain[5] * 256);
                // Four bytes, low byte first. A top byte of 0x80 or more lands in the sign bit and
                // makes Configuration negative.
                Configuration = CtrlSectionMain[0] + (CtrlSectionMain[1] << 8) + (CtrlSectionMain[2] << 16) + (CtrlSectionMain[3] << 24);
            }
        }
    }

    /// <summary>
    /// File paths stored as XML attributes. Each starts as an empty string, so none is null on a
    /// new object or after loading XML that omits it.
    /// </summary>
    public class UserSetEnc
    {
        [System.Xml.Serialization.XmlAttribute("FwKeyPath")]
        public string FwKeyPath
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("SignPriKeyPath")]
        public string SignPriKeyPath
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("SignPubKeyPath")]
        public string SignPubKeyPath
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("RandomPath")]
        public string RandomPath
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("KeyInfoPath")]
        public string KeyInfoPath
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("ModeCtrlPath")]
        public string ModeCtrlPath
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("EncBinPath")]
        public string EncBinPath
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("EfuseAllPath")]
        public string EfuseAllPath
        {
            get;
            set;
        }

        public UserSetEnc()
        {
            EfuseAllPath = "";
            FwKeyPath = "";
            SignPriKeyPath = "";
            SignPubKeyPath = "";
            RandomPath = "";
            KeyInfoPath = "";
            ModeCtrlPath = "";
            EncBinPath = "";
        }
    }

    public class cEnc
    {
        public byte[] firmware_key;
        public byte[] sign_private_key;
        public byte[] sign_public_key;
        public byte[] random_key;

        /// <summary>
        /// Only allocates the four 32-byte buffers; nothing here loads content into them.
        /// </summary>
        public cEnc()
        {
            // 获取加密密钥
            firmware_key = new byte[32];

            sign_private_key = new byte[32];

            // 读取公钥，用于程序验证
            sign_public_key = new byte[32];

            random_key = new byte[32];
        }

        /// <summary>
        /// Returns whatever FilePro.BinFileRead gives for the path. Its length is not checked
        /// against the 32-byte random_key buffer.
        /// </summary>
        private byte[] RandomGet(string strRandomPath)
        {
            return FilePro.BinFileRead(strRandomPath);
        }
    }
}
