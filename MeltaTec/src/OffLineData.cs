/*
 * Builds and parses a fixed 1006-byte configuration image made of a 4-byte pattern, 22 fixed-size
 * sections and a trailing 4-byte checksum, and renders it as text. The offset constants chain each
 * section to the end of the one before, and ToArr, the byte-array constructor and the text
 * formatters all place sections by these constants. A typical path is: the default constructor
 * creates every section object, callers fill the sections' byte arrays, and ToArr packs them,
 * computes the checksum and keeps a copy in arrCfgData for ShowInfoGet. The byte-array constructor
 * goes the other way, slicing an existing image back into section objects.
 */
using System;
using System.Collections.Generic;

namespace MeltaTec

{
    /// <summary>
    /// Data format of offline.cfg
    /// </summary>
    public class OffLineData
    {
        //EFS	177 Bytes including Burn efuse key/Check efuse key/Info parse param/ iBeacon Major-Minor
        //DutDataInfo	48 Bytes including PC UN port / Picture Header Info / Picture Tail Info
        //AppFwInfo	288 Bytes including APP FW bin path / CFG bin path /FLAHS_NVDS bin path / NVDS bin path/ FW bin path for upgrade about NVDS
        //NvdsDataInfo	68 Bytes including g_nvds_data / wrt_nvds_param
        //FlashDataInfo	132 Bytes  including Patch & Cfg Addr/FirstItemAddr/FirstItemLen


        /* len = 0004 + 177 + 48 + 288 + 68 + 132 + 52 + 24 + 16+ 12 + 12 + 6 + 4 + 3 + 52 + 52 + 9 + 4 + 4 + 8 + 8 + 3 + 16 + 4  = 1006*/

        public const int PATTERN_DATA_INFO_OFFSET = 0;
        /// <summary>
        /// Each *_OFFSET below is the previous offset plus the previous length, so the layout is
        /// fully chained. Worked through: EFUSE = 0 + 4 = 4, DUT = 4 + 177 = 181, APP = 181 + 48 =
        /// 229, and so on up to SUM = 986 + 16 = 1002, and 1002 + 4 = 1006 equals len. Resizing or
        /// inserting a section shifts every later offset, while the range comments on the fields,
        /// the literal 1006 in both constructors and the literal lengths in the byte-array
        /// constructor stay as written.
        /// </summary>
        public const int PATTERN_INFO_LEN = 4;

        public const int EFUSE_INFO_OFFSET = PATTERN_DATA_INFO_OFFSET + PATTERN_INFO_LEN;
        public const int EFUSE_INFO_LEN = 177;


        public const int DUT_DATA_INFO_OFFSET = EFUSE_INFO_OFFSET + EFUSE_INFO_LEN;
        public const int DUT_DATA_INFO_LEN = 48;

        public const int APP_FW_INFO_OFFSET = DUT_DATA_INFO_OFFSET + DUT_DATA_INFO_LEN;
        public const int APP_FW_INFO_LEN = 288;

        public const int NVDS_INFO_OFFSET = APP_FW_INFO_OFFSET + APP_FW_INFO_LEN;
        public const int NVDS_INFO_LEN = 68;

        public const int FLASH_DATA_INFO_OFFSET = NVDS_INFO_OFFSET + NVDS_INFO_LEN;
        public const int FLASH_DATA_INFO_LEN = 132;
        

        public const int ERASE_DATA_INFO_OFFSET = FLASH_DATA_INFO_OFFSET + FLASH_DATA_INFO_LEN;
        public const int ERASE_INFO_LEN = 52;

        public const int MAC_DATA_INFO_OFFSET = ERASE_DATA_INFO_OFFSET + ERASE_INFO_LEN;
        public const int MAC_INFO_LEN = 24;

        public const int TEST_DATA_INFO_OFFSET = MAC_DATA_INFO_OFFSET + MAC_INFO_LEN;
        public const int TEST_INFO_LEN = 16;

        public const int ROLLING_DATA_INFO_OFFSET = TEST_DATA_INFO_OFFSET + TEST_INFO_LEN;
        public const int ROLLING_INFO_LEN = 12;

        public const int VOL_DATA_INFO_OFFSET = ROLLING_DATA_INFO_OFFSET + ROLLING_INFO_LEN;
        public const int VOL_INFO_LEN = 12;

        public const int START_TYPE_INFO_OFFSET = VOL_DATA_INFO_OFFSET + VOL_INFO_LEN;
        public const int START_TYPE_INFO_LEN = 6;

        public const int OUT_TYPE_INFO_OFFSET = START_TYPE_INFO_OFFSET + START_TYPE_INFO_LEN;
        public const int OUT_TYPE_INFO_LEN = 4;

        public const int DUT_POWER_INFO_OFFSET = OUT_TYPE_INFO_OFFSET + OUT_TYPE_INFO_LEN;
        public const int DUT_POWER_INFO_LEN = 3;

        public const int ENC_TYPE_INFO_OFFSET = DUT_POWER_INFO_OFFSET + DUT_POWER_INFO_LEN;
        public const int ENC_TYPE_INFO_LEN = 52;

        public const int MEM_CHECK_INFO_OFFSET = ENC_TYPE_INFO_OFFSET + ENC_TYPE_INFO_LEN;
        public const int MEM_CHECK_INFO_LEN = 52;

        public const int LIMIT_INFO_OFFSET = MEM_CHECK_INFO_OFFSET + MEM_CHECK_INFO_LEN;
        public const int LIMIT_INFO_LEN = 9;

        public const int WATCH_DOG_INFO_OFFSET = LIMIT_INFO_OFFSET + LIMIT_INFO_LEN;
        public const int WATCH_DOG_INFO_LEN = 4;

        public const int ALARM_INFO_OFFSET = WATCH_DOG_INFO_OFFSET + WATCH_DOG_INFO_LEN;
        public const int ALARM_INFO_LEN = 4;

        public const int CHIP_INFO_OFFSET = ALARM_INFO_OFFSET + ALARM_INFO_LEN;
        public const int CHIP_INFO_LEN = 8;

        public const int LANG_INFO_OFFSET = CHIP_INFO_OFFSET + CHIP_INFO_LEN;
        public const int LANG_INFO_LEN = 8;

        public const int RETRY_INFO_OFFSET = LANG_INFO_OFFSET + LANG_INFO_LEN;
        public const int RETRY_INFO_LEN = 3;

        public const int BT_INFO_OFFSET = RETRY_INFO_OFFSET + RETRY_INFO_LEN;
        public const int BT_INFO_LEN = 16;

        /// <summary>
        /// The checksum always occupies the last four bytes of the 1006-byte image, at 1002 to
        /// 1005.
        /// </summary>
        public const int SUM_DATA_INFO_OFFSET = BT_INFO_OFFSET + BT_INFO_LEN;
        public const int SUM_INFO_LEN = 4;


        /// <summary>
        /// Holds a copy of the last image built by ToArr or ToTestArr. It stays null until one of
        /// them runs, and ShowInfoGet reads only this field.
        /// </summary>
        public byte[] arrCfgData;
        /// <summary>
        /// Image size in bytes. Both constructors set it to 1006, and ToArr and ToTestArr size
        /// their buffers from it while writing the checksum at the fixed SUM_DATA_INFO_OFFSET, so
        /// it has to stay at 1006 for the layout to line up.
        /// </summary>
        public int len = 1;
        /// <summary>
        /// The 4-byte value written first in the image, stored little-endian.
        /// </summary>
        public UInt32 Pattern;
        public EfuseDataInfo efuse_data;          //inofOffset 4~180
        public DutFwInfo dut_fw;                  //info 181~228
        public AppFwInfo app_fw;                  //info 229~516
        public NvdsDataInfo nvds_data;            //info 517~584
        public FlashDataInfo flash_data;          //info 585~716
        public EraseInfo erase_data;              //info 717~768
        public MacAddrInfo mac_data;              //info 769~792
        public BleTestInfo test_data;             //info 793~808
        public RollingInfo roll_data;            //info 809~820
        public VolInfo vol_data;                 //info 821~832
        public StartType start_data;             //info 833~838
        public OutputIo out_put_data;    //info 839~842
        public DutPower dut_power_data;          //info 843~845
        public EncType enc_type_data;            //info 846~897
        public MemCheck mem_check_data;            //info 898~949
        public LimitInfo limit_data;             //info 950~958
        public WatchDogInfo watch_dog_data;             //info 959~962
        public AlarmInfo alarm_data;             //info 963~966
        public ChipTypeInfo chip_data;                  //info 967~974
        public LanguageInfo lang_data;                  //info 975~982
        public RetryInfo retry_data;             //info 983~985
        public BtFwCfg bt_data;           //info 986~1001

        /// <summary>
        /// Set by ToArr and ToTestArr from the packed bytes, or by the byte-array constructor from
        /// the image's last four bytes. It keeps its old value until one of these runs.
        /// </summary>
        public int CheckSum;                     //info 1002~1005

        
       


        /// <summary>
        /// Creates every section object, so ToArr, ToString and GetDetailInfo can dereference each
        /// section without hitting null. The section contents come from each type's own
        /// constructor.
        /// </summary>
        public OffLineData()
        {
            len = 1006;
            CheckSum = 0;
            // Default pattern. When an image is parsed, the pattern is taken from the input bytes
            // instead.
            Pattern = 0x44474F4F;
            efuse_data = new EfuseDataInfo();            //inofOffset 4~180
            // The description section is built with an empty string and 0, the same way the
            // byte-array constructor builds it before overwriting its array.
            dut_fw = new DutFwInfo("", 0);               //info 181~228
            app_fw = new AppFwInfo();                    //info 229~516
            nvds_data = new NvdsDataInfo();              //info 517~584
            flash_data = new FlashDataInfo();           //info 585~716
            erase_data = new EraseInfo();              //info 717~768
            mac_data = new MacAddrInfo();                //info 769~792
            test_data = new BleTestInfo();               //info 793~808
            roll_data = new RollingInfo();                  //info 809~820
            vol_data = new VolInfo();                    //info 821~832
            start_data = new StartType();                //info 833~838
            out_put_data = new OutputIo();               //info 839~842
            dut_power_data = new DutPower();             //info 843~845
            enc_type_data = new EncType();               //info 846~897
            mem_check_data = new MemCheck();               //info 898~949
            limit_data = new LimitInfo();                //info 950~958
            watch_dog_data = new WatchDogInfo();               //info 959~962
            alarm_data = new AlarmInfo();                //info 963~966
            chip_data = new ChipTypeInfo();                     //info 967~974
            lang_data = new LanguageInfo();                     //info 975~982
            retry_data = new RetryInfo();                   //info 983~985
            bt_data = new BtFwCfg();              //info 986~1001

        }

        /// <summary>
        /// to generate offline config bin file
        /// </summary>
        /// <returns></returns>
        public Byte[] ToArr()
        {
            // Builds a fresh buffer on every call. The result is returned and also copied into a
            // separate arrCfgData array, so later edits to the returned array do not reach
            // arrCfgData.
            arrCfgData = new byte[len];
            byte[] tempArr = new byte[len];
            int ofssetIndex = 0;
            for (int i = 0; i < tempArr.Length; i++)
            {
                tempArr[i] = 0;
            }

            ofssetIndex = 0;
            ofssetIndex = 0;
            // Writes the pattern little-endian: lowest byte at index 0, highest at index 3.
            tempArr[ofssetIndex++] = (byte)(Pattern);
            tempArr[ofssetIndex++] = (byte)(Pattern >> 8);
            tempArr[ofssetIndex++] = (byte)(Pattern >> 16);
            tempArr[ofssetIndex++] = (byte)(Pattern >> 24);

            // Each section below is copied to its fixed offset. A section whose object or byte
            // array is null is skipped, so its slot stays all zero.
            ofssetIndex = 4;
            if (efuse_data != null)
            {
                if (efuse_data.arrEfuse != null)
                {
                    // CopyTo writes the whole source array. Each section array is therefore
                    // expected to be no longer than its *_LEN. A longer one spills into the
                    // following slot, or throws ArgumentException if it would run past the end of
                    // the buffer. Sections are copied in ascending offset order.
                    efuse_data.arrEfuse.CopyTo(tempArr, ofssetIndex);
                }
            }

            // From here on, each block repeats the same null-checked copy for the next section in
            // layout order.
            ofssetIndex = (int)OffLineData.DUT_DATA_INFO_OFFSET;
            if (dut_fw != null)
            {
                if (dut_fw.arrDutData != null)
                {
                    dut_fw.arrDutData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.APP_FW_INFO_OFFSET;
            if (app_fw != null)
            {
                if (app_fw.arrAppData != null)
                {
                    app_fw.arrAppData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.NVDS_INFO_OFFSET;
            if (nvds_data != null)
            {
                if (nvds_data.arrNvdsData != null)
                {
                    nvds_data.arrNvdsData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.FLASH_DATA_INFO_OFFSET;
            if (flash_data != null)
            {
                if (flash_data.arrFlashData != null)
                {
                    flash_data.arrFlashData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.ERASE_DATA_INFO_OFFSET;
            if (erase_data != null)
            {
                if (erase_data.ArrEraseData != null)
                {
                    erase_data.ArrEraseData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.MAC_DATA_INFO_OFFSET;
            if (mac_data != null)
            {
                if (mac_data.arrMacData != null)
                {
                    mac_data.arrMacData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.TEST_DATA_INFO_OFFSET;
            if (test_data != null)
            {
                if (test_data.arrTestData != null)
                {
                    test_data.arrTestData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.ROLLING_DATA_INFO_OFFSET;
            if (roll_data != null)
            {
                if (roll_data.arrRollingData != null)
                {
                    roll_data.arrRollingData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.VOL_DATA_INFO_OFFSET;
            if (vol_data != null)
            {
                if (vol_data.arrVolData != null)
                {
                    vol_data.arrVolData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.START_TYPE_INFO_OFFSET;
            if (start_data != null)
            {
                if (start_data.arrStartData != null)
                {
                    start_data.arrStartData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.OUT_TYPE_INFO_OFFSET;
            if (out_put_data != null)
            {
                if (out_put_data.arrOutData != null)
                {
                    out_put_data.arrOutData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.DUT_POWER_INFO_OFFSET;
            if (dut_power_data != null)
            {
                if (dut_power_data.arrDutPower != null)
                {
                    dut_power_data.arrDutPower.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.ENC_TYPE_INFO_OFFSET;
            if (enc_type_data != null)
            {
                if (enc_type_data.arrEncType != null)
                {
                    enc_type_data.arrEncType.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.MEM_CHECK_INFO_OFFSET;
            if (mem_check_data != null)
            {
                if (mem_check_data.arrMemCheck != null)
                {
                    mem_check_data.arrMemCheck.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.LIMIT_INFO_OFFSET;
            if (limit_data != null)
            {
                if (limit_data.arrLimitData != null)
                {
                    limit_data.arrLimitData.CopyTo(tempArr, ofssetIndex);
                }
            }
            ofssetIndex = (int)OffLineData.WATCH_DOG_INFO_OFFSET;
            if (watch_dog_data != null)
            {
                if (watch_dog_data.arrWdtData != null)
                {
                    watch_dog_data.arrWdtData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.ALARM_INFO_OFFSET;
            if (alarm_data != null)
            {
                if (alarm_data.arrAlarmData != null)
                {
                    alarm_data.arrAlarmData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.CHIP_INFO_OFFSET;
            if (chip_data != null)
            {
                if (chip_data.arrChipData != null)
                {
                    chip_data.arrChipData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.LANG_INFO_OFFSET;
            if (lang_data != null)
            {
                if (lang_data.arrLangData != null)
                {
                    lang_data.arrLangData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.RETRY_INFO_OFFSET;
            if (retry_data != null)
            {
                if (retry_data.arrRetryData != null)
                {
                    retry_data.arrRetryData.CopyTo(tempArr, ofssetIndex);
                }
            }

            ofssetIndex = (int)OffLineData.BT_INFO_OFFSET;
            if (bt_data != null)
            {
                if (bt_data.arrBtData != null)
                {
                    // This is the last section, ending at 1001 just before the checksum field, so
                    // the checksum step below sees every section already in place.
                    bt_data.arrBtData.CopyTo(tempArr, ofssetIndex);
                }
            }

            // GetChecksum gets the buffer with 0 and len - 4, which is 1002, the checksum field's
            // own offset. Its result is computed before the checksum bytes are written, while they
            // are still zero.
            CheckSum = ArrPro.GetChecksum(tempArr, 0, tempArr.Length - 4);
            ofssetIndex = (int)(SUM_DATA_INFO_OFFSET);
            // The checksum is stored little-endian. Each (byte) cast keeps only the low 8 bits, so
            // a negative int still yields its two's-complement bytes.
            tempArr[ofssetIndex++] = (byte)(CheckSum);
            tempArr[ofssetIndex++] = (byte)(CheckSum >> 8);
            tempArr[ofssetIndex++] = (byte)(CheckSum >> 16);
            tempArr[ofssetIndex++] = (byte)(CheckSum >> 24);

            // Refreshes the cached image that ShowInfoGet reads.
            tempArr.CopyTo(arrCfgData, 0);

            return tempArr;
        }

        /// <summary>
        /// Produces an image holding only the pattern and a checksum, with every section slot left
        /// zero. It overwrites arrCfgData and CheckSum just as ToArr does, so a later ShowInfoGet
        /// or ToString shows this image's checksum.
        /// </summary>
        public Byte[] ToTestArr()
        {
            arrCfgData = new byte[len];
            byte[] tempArr = new byte[len];
            int ofssetIndex = 0;
            for (int i = 0; i < tempArr.Length; i++)
            {
                tempArr[i] = 0;
            }

            ofssetIndex = 0;
            ofssetIndex = 0;
            tempArr[ofssetIndex++] = (byte)(Pattern);
            tempArr[ofssetIndex++] = (byte)(Pattern >> 8);
            tempArr[ofssetIndex++] = (byte)(Pattern >> 16);
            tempArr[ofssetIndex++] = (byte)(Pattern >> 24);

            // The checksum is computed over the pattern followed by zeros, using the same call and
            // byte order as ToArr.
            CheckSum = ArrPro.GetChecksum(tempArr, 0, tempArr.Length - 4);
            ofssetIndex = (int)(SUM_DATA_INFO_OFFSET);
            tempArr[ofssetIndex++] = (byte)(CheckSum);
            tempArr[ofssetIndex++] = (byte)(CheckSum >> 8);
            tempArr[ofssetIndex++] = (byte)(CheckSum >> 16);
            tempArr[ofssetIndex++] = (byte)(CheckSum >> 24);

            tempArr.CopyTo(arrCfgData, 0);

            return tempArr;
        }

        /// <summary>
        /// to show data in HEX format
        /// </summary>
        /// <returns></returns>
        public string ShowInfoGet()
        {
            // Returns a fixed message when neither ToArr nor ToTestArr has run yet.
            if (arrCfgData == null)
            {
                return "arrCfgData ==Null ! \r\n\r\n";
            }
            var strGet = "";
            var strInfo = "";
            strGet = "Total config data:     \r\n";
            int i = 0;
            int jindex = 0;
            int kindex = 0;
            int offset = 0;
            int index1 = 0;
            int index2 = 0;
            byte byteGet = 0;
            string arrInfo = "";
            // Prints full 16-byte rows first. For a 1006-byte image that is 1006 / 16 = 62 rows
            // covering bytes 0 to 991. The remaining 14 bytes go to the final row built after the
            // loop.
            for (i = 0; i < (((int)(arrCfgData.Length)) / 16); i++)
            {
                byteGet = 0;
                arrInfo = "";
                // The printed address is the byte offset plus a fixed base of 0x1001000. For row 0
                // the label reads 0x01001000 - 0x0100100F: "X2" gives the seven hex digits and
                // PadLeft widens them to eight.
                index1 = 0x10 * i + 0x1001000;
                index2 = 0xF + index1;
                strInfo = "0x" + index1.ToString("X2").PadLeft(8, '0') + " - 0x" + index2.ToString("X2").PadLeft(8, '0');
                strInfo = strInfo + "  ";
                for (jindex = 0; jindex < 0x10; jindex++)
                {
                    // offset stays 0 throughout, so this reads byte 16 * i + jindex of the cached
                    // image.
                    byteGet = arrCfgData[0x10 * i + jindex + offset];
                    arrInfo = arrInfo + byteGet.ToString("X2").PadLeft(2, '0') + " ";
                }
                strInfo = strInfo + arrInfo + "\r\n";
                strGet = strGet + strInfo;
            }

            // i now equals the number of full rows, so this label starts right after them. For
            // 1006 bytes it reads 0x010013E0 - 0x010013EF, showing the full 16-byte span even
            // though only 14 bytes follow.
            index1 = (int)(0x10 * i + 0x1001000);
            index2 = 0xF + index1;
            strInfo = "0x" + index1.ToString("X2").PadLeft(8, '0') + " - 0x" + index2.ToString("X2").PadLeft(8, '0');
            strInfo = strInfo + "  ";
            arrInfo = "";

            // This is the number of leftover bytes, for example 1006 % 16 = 14. When the length is
            // a multiple of 16 it is 0, and the final line carries only the address range.
            var byteLast = ((int)(arrCfgData.Length)) % 16;
            kindex = 0x10 * i;
            for (int z = 0; z < byteLast; z++)
            {
                // kindex starts at 16 * i, the first byte not printed by the full-row loop.
                byteGet = arrCfgData[kindex++];
                arrInfo = arrInfo + byteGet.ToString("X2").PadLeft(2, '0') + " ";
            }

            strInfo = strInfo + arrInfo + "\r\n";
            strGet = strGet + strInfo;
            strGet = strGet + "\r\n";
            strGet = strGet + "\r\n";

            return strGet;
        }

        /// <summary>
        /// to show data in HEX format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var strTitle = "/************  OffLine Config  ************/\r\n";
            var strInfo = "";
            // The byte counts in the labels here and below are literal text, not values read from
            // the *_LEN constants.
            strInfo = "Pattern(4 Bytes):           " + Pattern.ToString("X2").PadLeft(8, '0') + "\r\n";

            var strGet = strTitle + strInfo;

            // The efuse section is formatted by its own ToString, while the others are hex-dumped
            // through StringPro.GetArrayLog.
            strInfo = efuse_data.ToString() + "\r\n";

            var strGet1 = strGet + strInfo;
            // Every section field is dereferenced, so this method needs them all non-null. The
            // default constructor ensures that, but the byte-array constructor leaves them null
            // when it returns early on short or null input.
            strInfo = "DutCfg(48 Bytes):           \r\n" + StringPro.GetArrayLog(dut_fw.arrDutData) + "\r\n";
            var strGet2 = strGet1 + strInfo;

            strInfo = "UserAppCfg(288 Bytes):      \r\n" + StringPro.GetArrayLog(app_fw.arrAppData) + "\r\n";

            var strGet3 = strGet2 + strInfo;

            strInfo = "NvdsCfg(68 Bytes):          \r\n" + StringPro.GetArrayLog(nvds_data.arrNvdsData) + "\r\n";

            var strGet4 = strGet3 + strInfo;

            strInfo = "FlashData(132 Bytes):       \r\n" + StringPro.GetArrayLog(flash_data.arrFlashData, 0x8)  + "\r\n";

            var strGet5 = strGet4 + strInfo;

            strInfo = "EraseData(52 Bytes):        \r\n" + StringPro.GetArrayLog(erase_data.ArrEraseData, 8) + "\r\n";

            var strGet6 = strGet5 + strInfo;

            strInfo = "MacData(24 Bytes):          \r\n" + StringPro.GetArrayLog(mac_data.arrMacData) + "\r\n";

            var strGet7 = strGet6 + strInfo;

            strInfo = "TestData(16 Bytes):          \r\n" + StringPro.GetArrayLog(test_data.arrTestData) + "\r\n";

            var strGet8 = strGet7 + strInfo;

            strInfo = "RollingData(12 Bytes):       \r\n" + StringPro.GetArrayLog(roll_data.arrRollingData) + "\r\n";

            var strGet9 = strGet8 + strInfo;

            strInfo = "VolData(12 Bytes):           \r\n" + StringPro.GetArrayLog(vol_data.arrVolData) + "\r\n";

            var strGet10 = strGet9 + strInfo;

            strInfo = "StartData(6 Bytes):         \r\n" + StringPro.GetArrayLog(start_data.arrStartData) + "\r\n";

            var strGet11 = strGet10 + strInfo;


            strInfo = "OutData(4 Bytes):         \r\n" + StringPro.GetArrayLog(out_put_data.arrOutData) + "\r\n";

            var strGet12 = strGet11 + strInfo;


            strInfo = "DutPowerData(3 Bytes):      \r\n" + StringPro.GetArrayLog(dut_power_data.arrDutPower) + "\r\n";

            var strGet13 = strGet12 + strInfo;


            strInfo = "EncData(52 Bytes):      \r\n" + StringPro.GetArrayLog(enc_type_data.arrEncType) + "\r\n";

            var strGet14 = strGet13 + strInfo;



            strInfo = "MemData(52 Bytes):      \r\n" + StringPro.GetArrayLog(mem_check_data.arrMemCheck) + "\r\n";

            var strGet15 = strGet14 + strInfo;


            strInfo = "LimitData(9 Bytes):      \r\n" + StringPro.GetArrayLog(limit_data.arrLimitData) + "\r\n";

            var strGet16 = strGet15 + strInfo;



            strInfo = "WdtData(4 Bytes):      \r\n" + StringPro.GetArrayLog(watch_dog_data.arrWdtData) + "\r\n";

            var strGet17 = strGet16 + strInfo;

            strInfo = "AlarmData(4 Bytes):      \r\n" + StringPro.GetArrayLog(alarm_data.arrAlarmData) + "\r\n";

            var strGet18 = strGet17 + strInfo;

            strInfo = "ChipData(4 Bytes):      \r\n" + StringPro.GetArrayLog(chip_data.arrChipData) + "\r\n";

            var strGet19 = strGet18 + strInfo;


            strInfo = "LangData(4 Bytes):      \r\n" + StringPro.GetArrayLog(lang_data.arrLangData) + "\r\n";

            var strGet20 = strGet19 + strInfo;
            // This prints the CheckSum field as it stands, either from the last ToArr or ToTestArr
            // call or as read from a parsed image. It is not recomputed here.
            strInfo = "CheckSum(4 Bytes):      " + CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";

            var strGet21 = strGet20 + strInfo;
            strInfo = "/************   End   ************/\r\n\r\n";

            var strGet22 = strGet21 + strInfo;

            return strGet22;

        }

        /// <summary>
        /// to show data in HEX format
        /// </summary>
        /// <returns></returns>
        public string GetDetailInfo()
        {
            // Same section order as ToString, but each section except the pattern and the checksum
            // is dumped through GetArrayLog, with extra layout arguments for several of them.
            var strTitle = "/************  OffLine Config Data  ************/\r\n";
            var strInfo = "";
            strInfo = "Pattern(4 Bytes):           " + Pattern.ToString("X2").PadLeft(8, '0') + "\r\n";

            var strGet = strTitle + strInfo;

            // Unlike ToString, the efuse section here is shown as a raw hex dump of its byte
            // array.
            strInfo = "EfuseCfg(177 Bytes):        \r\n" + StringPro.GetArrayLog(efuse_data.arrEfuse,0x10) + "\r\n";

            var strGet1 = strGet + strInfo;
            strInfo = "DutCfg(48 Bytes):           \r\n" + StringPro.GetArrayLog(dut_fw.arrDutData, 0x8, 40) + "\r\n";
            var strGet2 = strGet1 + strInfo;

            strInfo = "UserAppCfg(288 Bytes):      \r\n" + StringPro.GetArrayLog(app_fw.arrAppData, 0x38) + "\r\n";

            var strGet3 = strGet2 + strInfo;

            strInfo = "NvdsCfg(68 Bytes):          \r\n" + StringPro.GetArrayLog(nvds_data.arrNvdsData, 0xC) + "\r\n";

            var strGet4 = strGet3 + strInfo;

            strInfo = "FlashData(132 Bytes):       \r\n" + StringPro.GetArrayLog(flash_data.arrFlashData, 0x14,5,4,6) + "\r\n";

            var strGet5 = strGet4 + strInfo;

            strInfo = "EraseData(52 Bytes):        \r\n" + StringPro.GetArrayLog(erase_data.ArrEraseData, 8) + "\r\n";

            var strGet6 = strGet5 + strInfo;

            strInfo = "MacData(24 Bytes):          \r\n" + StringPro.GetArrayLog(mac_data.arrMacData,6,2,4,3) + "\r\n";

            var strGet7 = strGet6 + strInfo;

            strInfo = "TestData(16 Bytes):          \r\n" + StringPro.GetArrayLog(test_data.arrTestData, 0x8) + "\r\n";

            var strGet8 = strGet7 + strInfo;

            strInfo = "RollingData(12 Bytes):       \r\n" + StringPro.GetArrayLog(roll_data.arrRollingData,4) + "\r\n";

            var strGet9 = strGet8 + strInfo;

            strInfo = "VolData(12 Bytes):           \r\n" + StringPro.GetArrayLog(vol_data.arrVolData,2,3,1,6) + "\r\n";

            var strGet10 = strGet9 + strInfo;

            strInfo = "StartData(6 Bytes):         \r\n" + StringPro.GetArrayLog(start_data.arrStartData) + "\r\n";

            var strGet11 = strGet10 + strInfo;

            strInfo = "OutData(4 Bytes):         \r\n" + StringPro.GetArrayLog(out_put_data.arrOutData) + "\r\n";

            var strGet12 = strGet11 + strInfo;

            strInfo = "DutPowerData(3 Bytes):      \r\n" + StringPro.GetArrayLog(dut_power_data.arrDutPower) + "\r\n";

            var strGet13 = strGet12 + strInfo;

            strInfo = "EncData(52 Bytes):      \r\n" + StringPro.GetArrayLog(enc_type_data.arrEncType,4,2,40,1) + "\r\n";

            var strGet14 = strGet13 + strInfo;

            strInfo = "MemData(52 Bytes):      \r\n" + StringPro.GetArrayLog(mem_check_data.arrMemCheck,4,2,40,1) + "\r\n";

            var strGet15 = strGet14 + strInfo;

            strInfo = "LimitData(9 Bytes):      \r\n" + StringPro.GetArrayLog(limit_data.arrLimitData) + "\r\n";

            var strGet16 = strGet15 + strInfo;

            strInfo = "WdtData(4 Bytes):      \r\n" + StringPro.GetArrayLog(watch_dog_data.arrWdtData) + "\r\n";

            var strGet17 = strGet16 + strInfo;

            strInfo = "AlarmData(4 Bytes):      \r\n" + StringPro.GetArrayLog(alarm_data.arrAlarmData) + "\r\n";

            var strGet18 = strGet17 + strInfo;

            strInfo = "ChipData(8 Bytes):      \r\n" + StringPro.GetArrayLog(chip_data.arrChipData) + "\r\n";

            var strGet19 = strGet18 + strInfo;

            strInfo = "LangData(8 Bytes):      \r\n" + StringPro.GetArrayLog(lang_data.arrLangData) + "\r\n";

            var strGet20 = strGet19 + strInfo;

            strInfo = "RetryData(3 Bytes):      \r\n" + StringPro.GetArrayLog(retry_data.arrRetryData) + "\r\n";

            var strGet21 = strGet20 + strInfo;

            // The printed checksum is the stored field, with the same sourcing as in ToString.
            strInfo = "CheckSum(4 Bytes):      " + CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";

            var strGet22 = strGet21 + strInfo;

            strInfo = "/************   End   ************/\r\n\r\n";

            var strGet23 = strGet22 + strInfo;

            return strGet23;

        }

        /// <summary>
        /// Parses a 1006-byte image by copying each slot into a newly created section object. Bytes
        /// past index 1005 are ignored.
        /// </summary>
        public OffLineData(byte[] pData)
        {

            len = 1006;

            // On null or short input the constructor returns with len set to 1006 and every
            // section field still null. CheckSum and Pattern keep their default 0.
            if (pData == null)                { return; }
            // A minimum of 1006 bytes is required, because the slices below read up to offset
            // 1005.
            if (pData.Length < len)           { return; }

            CheckSum = 0;
            Pattern = 0x00;

            byte[] temArr = new byte[4];
            byte[] tem = new byte[4];

            Array.Copy(pData, 0, temArr, 0, 4);
            // Rebuilds the pattern little-endian. For example, bytes 01 02 03 04 give 0x04030201.
            // Whatever the input holds is kept as is, and nothing here compares it with the
            // default pattern.
            Pattern = ((UInt32)temArr[0] | ((UInt32)temArr[1]) << 8 | ((UInt32)temArr[2]) << 16 | ((UInt32)temArr[3]) << 24);

            // The efuse section is handed the whole input and the start offset 4, and does its own
            // slicing.
            efuse_data = new EfuseDataInfo(pData, 4);
            dut_fw = new DutFwInfo("", 0);
            // This is the only section whose array is allocated here. The remaining sections
            // receive their copies into arrays created by their own constructors.
            dut_fw.arrDutData = new byte[DUT_DATA_INFO_LEN];
            Array.Copy(pData, DUT_DATA_INFO_OFFSET, dut_fw.arrDutData, 0, DUT_DATA_INFO_LEN);
            app_fw = new AppFwInfo();
            // Array.Copy writes into the array already held by the new section object, so that
            // array must be at least APP_FW_INFO_LEN long.
            Array.Copy(pData, APP_FW_INFO_OFFSET, app_fw.arrAppData, 0, APP_FW_INFO_LEN);
            nvds_data = new NvdsDataInfo();
            Array.Copy(pData, NVDS_INFO_OFFSET, nvds_data.arrNvdsData, 0, NVDS_INFO_LEN);

            flash_data = new FlashDataInfo();
            Array.Copy(pData, FLASH_DATA_INFO_OFFSET, flash_data.arrFlashData, 0, FLASH_DATA_INFO_LEN);

            erase_data = new EraseInfo();
            // From here, several copies use literal lengths (52, 16, 12, 6, 4, 3, 9, 8) that match
            // the corresponding *_LEN constants at this layout.
            Array.Copy(pData, ERASE_DATA_INFO_OFFSET, erase_data.ArrEraseData, 0, 52);

            mac_data = new MacAddrInfo();
            Array.Copy(pData, MAC_DATA_INFO_OFFSET, mac_data.arrMacData, 0, MAC_INFO_LEN);

            test_data = new BleTestInfo();
            Array.Copy(pData, TEST_DATA_INFO_OFFSET, test_data.arrTestData, 0, 16);

            roll_data = new RollingInfo();
            Array.Copy(pData, ROLLING_DATA_INFO_OFFSET, roll_data.arrRollingData, 0, 12);

            vol_data = new VolInfo();
            Array.Copy(pData, VOL_DATA_INFO_OFFSET, vol_data.arrVolData, 0, 12);

            start_data = new StartType();
            Array.Copy(pData, START_TYPE_INFO_OFFSET, start_data.arrStartData, 0, 6);

            out_put_data = new OutputIo();
            Array.Copy(pData, OUT_TYPE_INFO_OFFSET, out_put_data.arrOutData, 0, 4);

            dut_power_data = new DutPower();
            Array.Copy(pData, DUT_POWER_INFO_OFFSET, dut_power_data.arrDutPower, 0, 3);

            enc_type_data = new EncType();
            Array.Copy(pData, ENC_TYPE_INFO_OFFSET, enc_type_data.arrEncType, 0, 52);

            mem_check_data = new MemCheck();
            Array.Copy(pData, MEM_CHECK_INFO_OFFSET, mem_check_data.arrMemCheck, 0, 52);

            limit_data = new LimitInfo();
            Array.Copy(pData, LIMIT_INFO_OFFSET, limit_data.arrLimitData, 0, 9);

            watch_dog_data = new WatchDogInfo();
            Array.Copy(pData, WATCH_DOG_INFO_OFFSET, watch_dog_data.arrWdtData, 0, 4);

            alarm_data = new AlarmInfo();
            Array.Copy(pData, ALARM_INFO_OFFSET, alarm_data.arrAlarmData, 0, 4);

            chip_data = new ChipTypeInfo();
            Array.Copy(pData, CHIP_INFO_OFFSET, chip_data.arrChipData, 0, 8);

            lang_data = new LanguageInfo();
            Array.Copy(pData, LANG_INFO_OFFSET, lang_data.arrLangData, 0, 8);

            retry_data = new RetryInfo();
            Array.Copy(pData, RETRY_INFO_OFFSET, retry_data.arrRetryData, 0, 3);

            bt_data = new BtFwCfg();
            Array.Copy(pData, BT_INFO_OFFSET, bt_data.arrBtData, 0, BT_INFO_LEN);

            // The stored checksum is loaded as it is, without being recomputed. ToString and
            // GetDetailInfo show the file's value until ToArr replaces it.
            Array.Copy(pData, SUM_DATA_INFO_OFFSET, tem, 0, 4);
            // Assembled little-endian, then cast to int. A value with the top bit set turns
            // negative; for example, bytes 00 00 00 80 give -2147483648.
            CheckSum = (int)(tem[0] | ((UInt32)tem[1]) << 8 | ((UInt32)tem[2]) << 16 | ((UInt32)tem[3]) << 24);

           

        }
    }
}
