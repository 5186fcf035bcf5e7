/*
 * Splits a 512-byte eFuse image into its regions and decodes them. EfuseInfo copies the image into
 * a user region, a backup trim/ctrl/key set and a main trim/ctrl/key set. It hands the main copies
 * to EfuseKeySection, EfuseCtrlSection and EfuseTrimSection, and derives a few control words and a
 * trim checksum itself. EfuseConfig unpacks a 32-bit configuration word into bit fields, and
 * EfuseKeyInfo parses a 172-byte block laid out as a ctrl section from its CRC onward followed by
 * a key section. All multi-byte values are read little-endian.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace MeltaTec
{
    /// <summary>
    /// Every section array is allocated at its fixed size even when the input is rejected, so the
    /// arrays are never null. The three section objects are created only for a 512-byte input.
    /// </summary>
    public class EfuseInfo
    {
        /// <summary>
        /// Full copy of the input image; the checksum loops in the constructor index into it by
        /// absolute offset rather than through the section arrays.
        /// </summary>
        public byte[] arrEfuse;

        /// <summary>
        /// Main copies sit at the top of the image: trim at 272-331, ctrl at 332-383 and key at
        /// 384-511.
        /// </summary>
        public byte[] arrKeySectionMain;
        public byte[] arrCtrlSectionMain;
        public byte[] arrTrimSectionMain;

        /// <summary>
        /// Backup copies sit below the main ones: trim at 32-91, ctrl at 92-143 and key at 144-271.
        /// They are stored as raw bytes and not decoded further.
        /// </summary>
        public byte[] arrKeySectionBack;
        public byte[] arrCtrlSectionBack;
        public byte[] arrTrimSectionBack;

        /// <summary>
        /// First 32 bytes of the image, offsets 0-31.
        /// </summary>
        public byte[] arrUserRegion;

        //Ctrl信息
        public Int16 EncEnable;
        /// <summary>
        /// EncEnable comes from main ctrl bytes 6-7, SWDDisable from bytes 4-5 and Configuration
        /// from bytes 0-3. All three are decoded here because ctrl_section does not fill its own
        /// copies of these values.
        /// </summary>
        public Int16 SWDDisable;
        public Int32 Configuration;

        /// <summary>
        /// After construction, pattern_sum holds the stored word at image bytes 300-303. calc_sum
        /// holds the value rebuilt from the trim bytes in the same layout, so the two words are
        /// equal only when both the stored pattern and the stored sum match.
        /// </summary>
        public uint pattern_sum;
        public uint calc_sum;

      
        /// <summary>
        /// Decoded views of the main key, ctrl and trim copies. They are null when the input length
        /// was not 512, so ToString needs a successfully parsed image.
        /// </summary>
        public EfuseKeySection key_section;
        public EfuseCtrlSection ctrl_section;
        public EfuseTrimSection trim_section;

        
        /// <summary>
        /// A null input throws at the length check. Any length other than 512 leaves every array
        /// zero and the section objects null, without raising an error.
        /// </summary>
        public EfuseInfo(byte[] efuseArr)
        {
            arrEfuse = new byte[512];                 //Efuse值

            arrKeySectionMain = new byte[128];
            arrCtrlSectionMain = new byte[52];
            arrTrimSectionMain = new byte[60];

            arrKeySectionBack = new byte[128];
            arrCtrlSectionBack = new byte[52];
            arrTrimSectionBack = new byte[60];

            arrUserRegion = new byte[32];

            // index walks the input once, lowest address first, and the loops below follow the
            // image order. Reordering them would shift every region.
            int index = 0;
            int i;

            if (512 == efuseArr.Length)
            {
                efuseArr.CopyTo(arrEfuse, 0);
                for (i = 0; i < arrUserRegion.Length; i++)
                {
                    arrUserRegion[i] = efuseArr[index++];
                }

                for (i = 0; i < arrTrimSectionBack.Length; i++)
                {
                    arrTrimSectionBack[i] = efuseArr[index++];
                }

                for (i = 0; i < arrCtrlSectionBack.Length; i++)
                {
                    arrCtrlSectionBack[i] = efuseArr[index++];
                }

                for (i = 0; i < arrKeySectionBack.Length; i++)
                {
                    arrKeySectionBack[i] = efuseArr[index++];
                }

                for (i = 0; i < arrTrimSectionMain.Length; i++)
                {
                    arrTrimSectionMain[i] = efuseArr[index++];
                }

                for (i = 0; i < arrCtrlSectionMain.Length; i++)
                {
                    arrCtrlSectionMain[i] = efuseArr[index++];
                }

                for (i = 0; i < arrKeySectionMain.Length; i++)
                {
                    arrKeySectionMain[i] = efuseArr[index++];
                }

                // Only the main copies are decoded into section objects.
                key_section = new EfuseKeySection(arrKeySectionMain);
                ctrl_section = new EfuseCtrlSection(arrCtrlSectionMain);
                trim_section = new EfuseTrimSection(arrTrimSectionMain);

                // These are little-endian 16-bit reads, so bytes 6-7 of 0x01,0x00 give EncEnable
                // 1. A high byte of 0x80 or more wraps the Int16 negative: 0x00,0x80 gives -32768.
                EncEnable = (Int16)(arrCtrlSectionMain[6] + arrCtrlSectionMain[7] * 256);
                SWDDisable = (Int16)(arrCtrlSectionMain[4] + arrCtrlSectionMain[5] * 256);
                // Configuration is assembled little-endian from bytes 0-3. A top byte of 0x80 or
                // more makes the Int32 negative.
                Configuration = arrCtrlSectionMain[0] | arrCtrlSectionMain[1] << 8 | arrCtrlSectionMain[2] << 16
                                | arrCtrlSectionMain[3] << 24;

                // This constant ends up only in the low half of calc_sum, because pattern_sum
                // itself is overwritten with the stored word at the end.
                pattern_sum = 0x4744;

                calc_sum = 0;
                UInt16 pattern_calc_sum = 0;
                Int16 regVal = 0;
                // Sums 9 little-endian 16-bit words at image bytes 274-291, which are main trim
                // offsets 2-19 (package_type through hp_gain_offset_2m).
                for (i = 0; i < 9; i++)
                {                 

                    regVal = (Int16)(arrEfuse[274 + 2 * i] + (arrEfuse[274 + 2 * i + 1] * 256));

                    // The UInt16 accumulator wraps modulo 65536, so 0xFFFF plus 0x0002 leaves
                    // 0x0001. Casting the Int16 back to UInt16 keeps its bit pattern, so the
                    // signed step does not change the sum.
                    pattern_calc_sum += (UInt16)(regVal);
                }

                // Adds 6 more words at bytes 304-315, which are main trim offsets 32-43
                // (signal_rssi_call through power_dcdc_vout). Trim offsets 0-1, 20-31 (address,
                // crystal offset, stored pattern and sum) and 44-59 (UID) are not summed.
                for (i = 0; i < 6; i++)
                {
                    regVal = (Int16)(arrEfuse[304 + 2 * i] + (arrEfuse[304 + 2 * i + 1] * 256));

                    pattern_calc_sum += (UInt16)(regVal);
                }

                // The low 16 bits hold the constant and the high 16 bits hold the sum. For
                // example, a sum of 0x0123 gives calc_sum 0x01234744.
                calc_sum = pattern_sum | ((uint)pattern_calc_sum) << 16;

                // Image bytes 300-301 (main trim_pattern) land in the low half and bytes 302-303
                // (trim_sum) in the high half, matching the layout of calc_sum.
                pattern_sum = (uint)efuseArr[300] | ((uint)efuseArr[301]) << 8 | ((uint)efuseArr[302]) << 16 | ((uint)efuseArr[303]) << 24;          
            }
        }

        /// <summary>
        /// Prints the four main keys and the two ctrl hashes, each passed through
        /// StringPro.GetArrayLog. It reads through the section objects, so it throws for an
        /// instance built from an array whose length was not 512.
        /// </summary>
        public override string ToString()
        {
            string headInfo = "/************************   Efuse Info   **********************/\r\n";
            string info = "";
            info = "Data Key:    " + StringPro.GetArrayLog(key_section.data_key);
            headInfo += info;
            info = "HMAC Key:    " + StringPro.GetArrayLog(key_section.hmac_key);
            headInfo += info;
            info = "FW   Key:    " + StringPro.GetArrayLog(key_section.fw_key);
            headInfo += info;
            info = "ECC  Key:    " + StringPro.GetArrayLog(key_section.ecc_key);
            headInfo += info;
            info = "Root Hash:   " + StringPro.GetArrayLog(ctrl_section.root_public_key_has);
            headInfo += info;
            info = "FW   Hash:   " + StringPro.GetArrayLog(ctrl_section.fw_public_key_hash);
            headInfo += info;
            info = "/************************      End      **********************/\r\n\r\n";

            headInfo += info;

            return headInfo;

        }
    }

    //key区
    public class EfuseKeySection
    {
        public byte[] data_key;    //Data搬移秘钥
        public byte[] hmac_key;    //Hmac秘钥
        public byte[] fw_key;      //Firmware加解密秘钥
        public byte[] ecc_key;     //Ecc打包的非对称秘钥

        /// <summary>
        /// Slices the 128 bytes into four 32-byte keys in the reverse of field order: ecc_key 0-31,
        /// fw_key 32-63, hmac_key 64-95 and data_key 96-127. Any other length leaves all four keys
        /// zero.
        /// </summary>
        public EfuseKeySection(byte[] arrKeySection)
        {
            data_key = new byte[32];
            hmac_key = new byte[32];
            fw_key = new byte[32];
            ecc_key = new byte[32];

            int index = 0;
            int i;
            if (128 == arrKeySection.Length)
            {
                for (i = 0; i < ecc_key.Length; i++)
                {
                    ecc_key[i] = arrKeySection[index++];
                }

                for (i = 0; i < fw_key.Length; i++)
                {
                    fw_key[i] = arrKeySection[index++];
                }

                for (i = 0; i < hmac_key.Length; i++)
                {
                    hmac_key[i] = arrKeySection[index++];
                }

                for (i = 0; i < data_key.Length; i++)
                {
                    data_key[i] = arrKeySection[index++];
                }
            }
        }
    }

    //Ctrl区域
    public class EfuseCtrlSection
    {
        public byte[] root_public_key_has;      //公钥hash值
        public byte[] fw_public_key_hash;       //固件公钥hash值

        public byte[] product_id;
        public byte[] chip_id;
        public byte[] crc32;

        public byte[] EncEnable;
        public byte[] SwdDisable;
        public byte[] configuration;

        /// <summary>
        /// The fields lie in reverse of their order here: configuration 0-3, SWD disable 4-5,
        /// encryption enable 6-7, CRC 8-11, chip id 12-17, product id 18-19, firmware public key
        /// hash 20-35 and root public key hash 36-51. Reads configuration and both hashes, with
        /// no length check, so an input shorter than 52 bytes throws. The other arrays stay zero.
        /// </summary>
        public EfuseCtrlSection(byte[] arrCtrlSection)
        {
            root_public_key_has = new byte[16];
            fw_public_key_hash = new byte[16];

            product_id = new byte[2];
            chip_id = new byte[6];
            crc32 = new byte[4];

            EncEnable = new byte[2];
            SwdDisable = new byte[2];
            configuration = new byte[4];
            int index = 0;
            int i;
           
            index = 0;
            for (i = 0; i < configuration.Length; i++)
            {
                configuration[i] = arrCtrlSection[index++];
            }

            // The root hash loop below relies on index carrying on from where this loop stops, so
            // it is not reset in between.
            index = 20;
            for (i = 0; i < fw_public_key_hash.Length; i++)
            {
                fw_public_key_hash[i] = arrCtrlSection[index++];
            }

            for (i = 0; i < root_public_key_has.Length; i++)
            {
                root_public_key_has[i] = arrCtrlSection[index++];
            }
        }
    }

    //Trim区域
    public class EfuseTrimSection
    {
        private byte[] arr_chip_uid;

        //电源调整
        private byte power_dcdc_vout;
        private byte power_dig_ldo_16m;
        private byte power_dig_ldo_64m;
        private byte power_io_ldo_1p8;

        //温度ADC参考寄存器
        private ushort adc_offset_int_0p8;
        private ushort adc_slop_int_0p8;
        private ushort adc_temp;

        //TRIM检测
        private byte signal_tx_power;
        private byte signal_rssi_call;
        private ushort trim_sum;
        private ushort trim_pattern;

        //供出厂频偏调整使用，低频率Hz为单位
        private ushort xo_offset;
        private byte[] arr_bt_addr;

        //PHY内部补偿电源误差
        private byte hp_gain_offset_2m;

        private byte io_vol_3p3;

        //VBAT外部供电检测slop,offset
        private ushort slope_ext_1p0;
        private ushort offset_ext_1p0;

        //VBAT内部电源检测slop,offset
        private ushort slope_int_1p2;
        private ushort offset_int_1p2;

        //VDDIO内部电压检测slop,offset
        private ushort slope_int_1p6;
        private ushort offset_int_1p6;

        private byte[] arr_rsvd;

        //封装类型
        private byte package_type;   
        private byte io_ldo_sel;

        //出厂测试版本信息
        private byte ate_ver;

        /// <summary>
        /// Any length other than 60 leaves the numeric fields at 0 and arr_rsvd, arr_bt_addr and
        /// arr_chip_uid null.
        /// </summary>
        public EfuseTrimSection(byte[] arrTrimSection)  
        {    
            if (60 == arrTrimSection.Length)
            {
                int index = 0;
                int i = 0, j = 0;

                // Fields are read front to back in the reverse of their declaration order: ate_ver
                // at 0, io_ldo_sel at 1, package_type at 2 and three reserved bytes at 3-5.
                ate_ver = (byte)arrTrimSection[index++];
                io_ldo_sel = (byte)arrTrimSection[index++];
                package_type = (byte)arrTrimSection[index++];

                arr_rsvd = new byte[3];
                for (i = 0; i < arr_rsvd.Length; i++)
                {
                    arr_rsvd[i] = (byte)arrTrimSection[index++];
                }

                // The six slope/offset words fill offsets 6-17 little-endian, so bytes 0x10,0x02
                // at offsets 6-7 give offset_int_1p6 0x0210. Each two-byte read must be followed
                // by index += 2 to keep the later offsets right.
                offset_int_1p6 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                slope_int_1p6 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                offset_int_1p2 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                slope_int_1p2 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                offset_ext_1p0 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                slope_ext_1p0 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                // These single bytes sit at 18 and 19, and the 6-byte address follows at 20-25.
                io_vol_3p3 = (byte)arrTrimSection[index++];
                hp_gain_offset_2m = (byte)arrTrimSection[index++];

                arr_bt_addr = new byte[6];

                for (j = 0; j < arr_bt_addr.Length; j++)
                {
                    arr_bt_addr[j] = (byte)arrTrimSection[index++];
                }

                // xo_offset sits at offsets 26-27, which are image bytes 298-299 for the main
                // copy. It lies outside the range EfuseInfo sums.
                xo_offset = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                // trim_pattern (28-29) and trim_sum (30-31) are the same bytes that EfuseInfo
                // reads as the low and high halves of pattern_sum.
                trim_pattern = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                trim_sum = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                // Offsets 32-43 hold these two bytes, the three ADC words and the four power
                // bytes; this is the second range EfuseInfo sums.
                signal_rssi_call = (byte)arrTrimSection[index++];
                signal_tx_power = (byte)arrTrimSection[index++];

                adc_temp = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                adc_slop_int_0p8 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;

                adc_offset_int_0p8 = (ushort)(arrTrimSection[index] | arrTrimSection[index + 1] << 8);
                index += 2;


                power_io_ldo_1p8 = (byte)arrTrimSection[index++];
                power_dig_ldo_64m = (byte)arrTrimSection[index++];
                power_dig_ldo_16m = (byte)arrTrimSection[index++];
                power_dcdc_vout = (byte)arrTrimSection[index++];

                // The 16-byte UID fills offsets 44-59 and ends exactly at 60, so the layout uses
                // the whole section.
                arr_chip_uid = new byte[16];
                for (i = 0; i < arr_chip_uid.Length; i++)
                {
                    arr_chip_uid[i] = (byte)arrTrimSection[index++];
                }      
            }
        }
    }

    //配置
    public class EfuseConfig
    {
        //configuration的值
        public byte upgrade_disable;        //softdevice升级使能控制
        public byte boot_clk;               //内核工作时钟
        public byte dpad_wait_disable;      //dpad内部电源打压检测使能控制
        public byte rx_sample_delay;        //rxdata采样延迟控制
        public byte flash_power_up_delay;   //FLASH上电延迟控制

        public byte spi_mode;               //flash接口模式
        public byte clk_fls_ctrl;           //PLL锁定时间控制
        public byte xip_cmd_mode;           //100或110模式的时候，xip模式控制
        public byte xqspi_dpad_type;        //xqspi输出data、cs、ck的模式选择
        public byte xqspi_catch_hclk_en;    //xqspi中的scahe读写控制fsm工作时钟控制

        
        public byte cache_clk96_en;         //flash clock控制加速功能
        public byte apb_clk_en;             //apb总线及与其相关的外设时钟开关控制
        public byte cache_fsm_mem_clk_en;   //storge flash 工作中时钟控制，主要用于待机控制
        public byte ram_size_ctrl;          //ram掉电控制

        public uint config;
        /// <summary>
        /// Splits the word lowest bit first: bit 0, bits 1-3, bit 4, bits 5-6, bits 7-10, 11-12,
        /// 13-16, 17-24 (8 bits), single bits 25-29 and bits 30-31. All 32 bits are covered with no
        /// overlap. For example, 0x803 gives upgrade_disable 1, boot_clk 1 and spi_mode 1, with
        /// every other field 0.
        /// </summary>
        public EfuseConfig(uint cfg)
        {
            // The raw word is kept so ToString can print it in hex and binary next to the fields.
            config = cfg;

            upgrade_disable = (byte)(cfg & 0x1);
            boot_clk = (byte)((cfg >> 1) & 0x7);
            dpad_wait_disable = (byte)((cfg >> 4) & 0x1);
            rx_sample_delay = (byte)((cfg >> 5) & 0x3);
            flash_power_up_delay = (byte)((cfg >> 7) & 0xF);

            spi_mode = (byte)((cfg >> 11) & 0x3);
            clk_fls_ctrl = (byte)((cfg >> 13) & 0xF);
            xip_cmd_mode = (byte)((cfg >> 17) & 0xFF);
            xqspi_dpad_type = (byte)((cfg >> 25) & 0x1);
            xqspi_catch_hclk_en = (byte)((cfg >> 26) & 0x1);           
            cache_clk96_en = (byte)((cfg >> 27) & 0x1);
            apb_clk_en = (byte)((cfg >> 28) & 0x1);

            cache_fsm_mem_clk_en = (byte)((cfg >> 29) & 0x1);
            ram_size_ctrl = (byte)((cfg >> 30) & 0x3);
        }

        public override string ToString()
        {
            string strCfg = "";
            string strMac = "";
            // "X2" only sets a minimum of two digits, so PadLeft is what widens the value to
            // eight. 0x803 prints as 00000803, and in binary as twenty zeros followed by
            // 100000000011.
            strMac = string.Format("Configuration(4B) 0x{0},  binary:{1}", 
                                    config.ToString("X2").PadLeft(8, '0'), Convert.ToString(config, 2).PadLeft(32, '0'));

            strCfg += strMac + "\r\n";

            // Each field then prints as at least two hex digits on its own line.
            strMac = "                           upgrade_disable    :" + upgrade_disable.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           boot_clk    :" + boot_clk.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           dpad_wait_disable    :" + dpad_wait_disable.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           rx_sample_delay    :" + rx_sample_delay.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           flash_power_up_delay    :" + flash_power_up_delay.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           spi_mode    :" + spi_mode.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           clk_fls_ctrl    :" + clk_fls_ctrl.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           xip_cmd_mode    :" + xip_cmd_mode.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           xqspi_dpad_type    :" + xqspi_dpad_type.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           xqspi_catch_hclk_en    :" + xqspi_catch_hclk_en.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           cache_clk96_en    :" + cache_clk96_en.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           apb_clk_en    :" + apb_clk_en.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           cache_fsm_mem_clk_en    :" + cache_fsm_mem_clk_en.ToString("X2");
            strCfg += strMac + "\r\n";
            strMac = "                           ram_size_ctrl    :" + ram_size_ctrl.ToString("X2");
            strCfg += strMac + "\r\n";
            return strCfg;
        }
    }

    //Efuse key info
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
        /// Gives zeroed arrays at the same sizes the byte-array constructor uses.
        /// </summary>
        public EfuseKeyInfo()
        {
            Config = new byte[4];
            SwdDisable = new byte[2];
            EncEnable = new byte[2];
            Crc32 = new byte[4];

            ChipID = new byte[6];
            ProductID = new byte[2];

            SignKeyHash = new byte[16];        //公钥hash值
            RootHashUnused = new byte[16];      //该参数已经不使用，公钥hash和公钥一起打包在Flash中

            EccKey = new byte[32];
            FwKey = new byte[32];
            HmacKey = new byte[32];
            DataKey = new byte[32];
        }

        //返回显示的文本
        public override string ToString()
        {
            // Uses the same header, footer and labels as EfuseInfo.ToString: RootHashUnused prints
            // as Root Hash and SignKeyHash as FW Hash.
            string headInfo = "/************************   Efuse Info   **********************/\r\n";
            string info = "";
            info = "Data Key:    " + StringPro.GetArrayLog(DataKey);
            headInfo += info;
            info = "HMAC Key:    " + StringPro.GetArrayLog(HmacKey);
            headInfo += info;
            info = "FW   Key:    " + StringPro.GetArrayLog(FwKey);
            headInfo += info;
            info = "ECC  Key:    " + StringPro.GetArrayLog(EccKey);
            headInfo += info;
            info = "Root Hash:   " + StringPro.GetArrayLog(RootHashUnused);
            headInfo += info;
            info = "FW   Hash:   " + StringPro.GetArrayLog(SignKeyHash);
            headInfo += info;
            info = "/************************      End      **********************/\r\n\r\n";

            headInfo += info;

            return headInfo;
        }

        /// <summary>
        /// Parses Crc32 0-3, ChipID 4-9, ProductID 10-11, SignKeyHash 12-27, RootHashUnused 28-43,
        /// EccKey 44-75, FwKey 76-107, HmacKey 108-139 and DataKey 140-171. This is a ctrl section
        /// from byte 8 to its end followed by a key section in EfuseKeySection's order.
        /// </summary>
        public EfuseKeyInfo(byte[] arrKeyInfo)
        {
            // Config, SwdDisable and EncEnable are never read from the input and stay zero. Any
            // length other than 172 leaves every array zero, and a null input throws at the length
            // check.
            Config = new byte[4];
            SwdDisable = new byte[2];
            EncEnable = new byte[2];
            Crc32 = new byte[4];

            ChipID = new byte[6];
            ProductID = new byte[2];
            SignKeyHash = new byte[16];
            RootHashUnused = new byte[16];            //公钥hash值

            EccKey = new byte[32];
            FwKey = new byte[32];
            HmacKey = new byte[32];
            DataKey = new byte[32];

            //总长度172
            if(172 == arrKeyInfo.Length)
            {
                int index = 0;
                int i;

                // The loop order is the byte order of the block, so reordering the loops would
                // change which bytes land in each field.
                for (i = 0; i < Crc32.Length; i++)
                {
                    Crc32[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < ChipID.Length; i++)
                {
                    ChipID[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < ProductID.Length; i++)
                {
                    ProductID[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < SignKeyHash.Length; i++)
                {
                    SignKeyHash[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < RootHashUnused.Length; i++)
                {
                    RootHashUnused[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < EccKey.Length; i++)
                {
                    EccKey[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < FwKey.Length; i++)
                {
                    FwKey[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < HmacKey.Length; i++)
                {
                    HmacKey[i] = arrKeyInfo[index++];
                }

                for (i = 0; i < DataKey.Length; i++)
                {
                    DataKey[i] = arrKeyInfo[index++];
                }
            }

        }
    }
}
