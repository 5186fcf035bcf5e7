/*
 * Holds the settings and parameter objects for a serial-port radio test, and turns them into
 * command byte packets. UserSetDTM and cDtmPara keep their serial-port strings as XML attributes
 * for XmlSerializer; their other public fields are written as child elements. cDtmPara owns one
 * cTransPara and one cRevPara, and each of those owns its own cAntennaPara. cDtmPro reads these
 * objects, or single values, and returns a new byte array for each call. Each array it fills has a
 * 4-byte header whose last byte counts the bytes that follow.
 */
using System;
using System.Xml.Serialization;

namespace DTM
{
    /// <summary>
    /// User test settings saved by XmlSerializer. The six serial strings carry XmlAttribute and
    /// become attributes. The byte fields and the two lists have no attribute, so they are written
    /// as child elements.
    /// </summary>
    public class UserSetDTM
    {
        public byte rev_freqA;
        public byte rev_phyA;
        public byte mod_idxA;
        public byte trans_freqA;
        public byte trans_lenA;
        public byte trans_payloadA;
        public byte trans_phyA;

        public byte DisplayFont;
        public byte CurTest;

        /// <summary>
        /// Both lists are created empty by the constructor, so a new instance can be added to
        /// without a null check.
        /// </summary>
        public System.Collections.Generic.List<string> revList;
        public System.Collections.Generic.List<string> sendList;

        [XmlAttribute("ParaValidSeriaA")]
        public string strParaValidSeriaA { get; set; }

        [XmlAttribute("SeriaPortNameA")]
        public string strPortNameA { get; set; }

        [XmlAttribute("SeriaBaudRateA")]
        public string strBaudRateA { get; set; }

        [XmlAttribute("SeriaDataBitsA")]
        public string strDataBitsA { get; set; }

        [XmlAttribute("SeriaStopBitsA")]
        public string strStopBitsA { get; set; }

        [XmlAttribute("SeriaParityA")]
        public string strParityA { get; set; }

        /// <summary>
        /// XmlSerializer also calls this parameterless constructor before it applies saved values.
        /// These defaults therefore remain for any attribute or element missing from the loaded
        /// XML.
        /// </summary>
        public UserSetDTM()
        {
            //串口设置 默认值 115200
            strPortNameA = "COM5";
            strBaudRateA = "115200";
            strDataBitsA = "8";
            strParityA = "无";
            strStopBitsA = "1";

            //测试参数设置 默认值
            rev_freqA = 0;
            mod_idxA = 0;
            // Both PHY bytes start at 1 while the other test bytes start at 0. By the value list
            // on cTransPara.trans_phy, 1 is the 1M PHY.
            rev_phyA = 1;
            trans_freqA = 0;
            trans_lenA = 0;
            trans_payloadA = 0;
            trans_phyA = 1;

            DisplayFont = 5;//窗口字体 +，初始字体为10

            revList = new System.Collections.Generic.List<string>();
            sendList = new System.Collections.Generic.List<string>();
        }
    }

    /// <summary>
    /// The constructor writes zero to all seven fields, which are the values they would hold
    /// without it.
    /// </summary>
    public class UserSetFlash
    {
        public byte FlashPin;
        public byte FlashMux;
        public byte FlashSpiGroup;
        public byte FlashType;
        public UInt32 FlashAddr;
        public UInt32 FlashLen;
        public UInt16 FlashID;

        public UserSetFlash()
        {
            FlashPin = 0;
            FlashMux = 0;
            FlashSpiGroup = 0;
            FlashType = 0;
            FlashAddr = 0;
            FlashLen = 0;
            FlashID = 0;
        }
    }

    /*发送参数结构体*/
    public class cTransPara
    {
        public byte chip_type;              //芯片类型
        public byte protocol_type;          //协议类型 BLE/NFC
        public byte trans_freq;             //发送频率 channel:0-39 frequency:2402~2480
        public byte trans_len;              //发送数据长度 00-FF
        public byte trans_payload;          //数据包类型 0-PRBS9、1-11110000;2-10101010;3-PRBS15;4-11111111;5-00000000;6-00001111;7-01010101
        public byte tx_power;               //发射功率 0dBm
        public byte trans_phy;              //发送物理层 1:1m 2:2m 3:Coded s=8 4:Coded s=2
        public byte cte_type;               //发送数据CTE类型
        public byte cte_len;                //发送数据CTE长度

        public cAntennaPara antenna_para;   //天线阵列参数

        /// <summary>
        /// Only chip type, protocol, frequency, length and payload are set here. tx_power,
        /// trans_phy, cte_type and cte_len keep the byte default of 0. chip_type starts at 0xFF,
        /// while cDtmPara.chip_type starts at 0x00.
        /// </summary>
        public cTransPara()
        {
            //初始化
            chip_type = 0xFF;
            protocol_type = 0x00;

            trans_freq = 0x00;
            trans_len = 0x00;
            trans_payload = 0x00;

            // A new cTransPara and a new cRevPara each create their own cAntennaPara, so they do
            // not start out sharing antenna settings.
            antenna_para = new cAntennaPara();
        }
    }

    /*接收参数结构体*/
    public class cRevPara
    {
        public byte chip_type;          //芯片类型
        public byte protocol_type;      //协议类型 BLE/NFC
        public byte rev_freq;           //接收频率 00-27
        public byte rev_phy;            //接收物理层 0x01:1M 0x02:2M 0x03:编码s=8 0x04:编码s=2
        public byte mod_idx;            //调制指数
        public byte cte_type_ex;        //期望收到的ce_type 类型
        public byte cte_len_ex;         //期望收到的cte_length
        public byte slot_duration;      //时隙 0:1us 1:2us

        public cAntennaPara antenna_para;   //天线阵列参数

        public cRevPara()
        {
            //初始化
            chip_type = 0xFF;
            protocol_type = 0x00;

            rev_freq = 0x00;
            rev_phy = 0x00;
            mod_idx = 0x00;
            cte_type_ex = 0x00;
            cte_len_ex = 0x00;
            slot_duration = 0x00;

            antenna_para = new cAntennaPara();
        }
    }

    /*增强协议接收参数结构体*/
    public class cEnhRevPara
    {
        public byte chip_type;              //芯片类型
        public byte protocol_type;          //协议类型 BLE/NFC
        public byte rev_freq;               //接收频率 00-27
        public byte rev_phy;                //接收物理层 0x01:1M 0x02:2M 0x03:编码s=8 0x04:编码s=2
        public byte mod_idx;                //调制指数

        /// <summary>
        /// Carries the same first five fields as cRevPara but has no CTE, slot or antenna fields.
        /// </summary>
        public cEnhRevPara()
        {
            //初始化
            chip_type = 0xFF;
            protocol_type = 0x00;

            rev_freq = 0x00;
            rev_phy = 0x00;
            mod_idx = 0x00;
        }
    }

    /// <summary>
    /// Top-level parameter set. It holds serial settings as XML attributes, plus the transmit and
    /// receive objects, firmware path, display options and crystal values read by cDtmPro.
    /// </summary>
    public class cDtmPara
    {

        [XmlAttribute("ParaValidSeria")]
        public string strParaValidSeria
        {
            get;
            set;
        }//串口参数是否可以更改

        [XmlAttribute("SeriaPortName")]
        public string strPortName
        {
            get;
            set;
        }//串口号

        [XmlAttribute("SeriaBaudRate")]
        public string strBaudRate
        {
            get;
            set;
        }//波特率

        [XmlAttribute("SeriaDataBits")]
        public string strDataBits
        {
            get;
            set;
        }//数据位

        [XmlAttribute("SeriaStopBits")]
        public string strStopBits
        {
            get;
            set;
        }//停止位

        [XmlAttribute("SeriaParity")]
        public string strParity
        {
            get;
            set;
        }//校验方式

        /// <summary>
        /// XmlSerializer runs this constructor on load too. Unlike UserSetDTM, DisplayFont here
        /// starts at 10, and CurTest is left at 0.
        /// </summary>
        public cDtmPara()
        {
            //串口设置 默认值 115200
            strPortName = "COM5";
            strBaudRate = "115200";
            strDataBits = "8";
            strParity = "无";
            strStopBits = "1";

            transPara = new cTransPara();   //发送参数结构体
            revPara = new cRevPara();       //接收参数结构体

            chip_type = 0x00;               //芯片类型
            protocol_type = Const.PROTOCOL_TYPE_V1;           //协议类型 BLE/NFC

            strFirmWarePath = "";

            SingleChal = 0x00;

            DisplayFont = 10;		//窗口字体显示大小

            revList = new System.Collections.Generic.List<string>();
            sendList = new System.Collections.Generic.List<string>();
            single_wave_power = 0x00;
            xo_offset = 0x00;
            xo_efuse = 0x00;
            bCheckCalibration = false;
        }


        public byte chip_type;
        public byte protocol_type;
        public cTransPara transPara;
        public cRevPara revPara;

        public string strFirmWarePath;
        public byte DisplayFont;
        public byte CurTest;
        public byte SingleChal;

        public System.Collections.Generic.List<string> revList;
        public System.Collections.Generic.List<string> sendList;

        public byte single_wave_power;
        /// <summary>
        /// 16-bit crystal values. BuildSetRegXO and BuildSetEfuseXO send them low byte first, so
        /// 0x0123 goes out as 0x23 and then 0x01.
        /// </summary>
        public ushort xo_offset;
        public ushort xo_efuse;
        public bool bCheckCalibration;
    }

    /// <summary>
    /// Has no state. Every method allocates and returns a new array, so callers may keep or change
    /// the result. In each array a builder fills, byte 0 is 0x01, bytes 1 and 2 select the command,
    /// and byte 3 equals the number of bytes after the 4-byte header.
    /// </summary>
    public class cDtmPro
    {
        //040C    
        public byte[] BuildTrans(cTransPara para)
        {
            // 7 bytes in total: the header with count 3, then frequency, length and payload type.
            // The PHY, power and CTE fields of para are not sent.
            byte[] SENT = new byte[4 + 3];
            int i = 0;

            SENT[i++] = 0x01;
            SENT[i++] = 0x1E;
            SENT[i++] = 0x20;
            SENT[i++] = 0x03;

            SENT[i++] = para.trans_freq;
            SENT[i++] = para.trans_len;
            SENT[i++] = para.trans_payload;

            return SENT;
        }

        //042B    增强发送
        public byte[] BuildTransBali(cTransPara para, cAntennaPara antenna_para)
        {
            // The size is 12 plus the pattern length: 4 header bytes, 7 fixed fields, the antenna
            // IDs and one trailing power byte. With sw_pattern_len 2 the array is 14 bytes and
            // byte 3 is 10. The pattern comes from the antenna_para argument, not from
            // para.antenna_para.
            byte[] SENT = new byte[8 + 4 + antenna_para.sw_pattern_len];
            int i = 0;

            SENT[i++] = 0x01;
            SENT[i++] = 0x7B;
            SENT[i++] = 0x20;
            SENT[i++] = (byte)(8 + antenna_para.sw_pattern_len);

            SENT[i++] = para.trans_freq;
            SENT[i++] = para.trans_len;
            SENT[i++] = para.trans_payload;
            SENT[i++] = para.trans_phy;
            SENT[i++] = para.cte_len;
            SENT[i++] = para.cte_type;
            SENT[i++] = antenna_para.sw_pattern_len;

            // arr_antenna_id must hold at least sw_pattern_len entries, or this loop throws
            // IndexOutOfRangeException.
            for (int n = 0; n < antenna_para.sw_pattern_len; n++)
            {
                SENT[i++] = antenna_para.arr_antenna_id[n];
            }

            // The power byte follows the antenna IDs, so its position shifts with the pattern
            // length.
            SENT[i++] = para.tx_power;

            return SENT;
        }

        //0F FCC0
        public byte[] BuildTxPower(byte tx_power)
        {
            // Uses the same 10-byte vendor form as BuildSingleWave and the XO builders. Bytes 1 to
            // 7 are fixed except byte 6, which picks the operation (0x02 here), and bytes 8 and 9
            // carry the arguments.
            byte[] SENT = new byte[2 + 4 + 4];

            SENT[0] = 0x01;     //UART_CMD_PT_CMD
            SENT[1] = 0x31;     //DTM_CMD_VENDOR
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x02;
            SENT[7] = 0x00;
            SENT[8] = tx_power;
            SENT[9] = 0x00;

            return SENT;
        }

        //0D FCD0
        public byte[] BuildEnhancedTrans(cTransPara para)
        {
            // Like BuildTrans but with a different byte 1 and the PHY appended, which makes the
            // count 4.
            byte[] SENT = new byte[4 + 4];

            SENT[0] = 0x01; //UART_CMD_PT_CMD
            SENT[1] = 0x34; //DTM_CMD_VENDOR
            SENT[2] = 0x20;
            SENT[3] = 0x04;
            SENT[4] = para.trans_freq;
            SENT[5] = para.trans_len;
            SENT[6] = para.trans_payload;
            SENT[7] = para.trans_phy;

            return SENT;
        }

        //0F FCC2
        public byte[] BuildRevBali(cRevPara para, cAntennaPara antenna_para)
        {
            // The size is 11 plus the pattern length. There is no trailing power byte, so the
            // count is 7 plus the pattern length: a pattern of 3 gives 14 bytes and count 10.
            byte[] SENT = new byte[7 + 4 + antenna_para.sw_pattern_len];
            int i = 0;

            SENT[i++] = 0x01;
            SENT[i++] = 0x4F;
            SENT[i++] = 0x20;
            SENT[i++] = (byte)(7 + antenna_para.sw_pattern_len);

            SENT[i++] = para.rev_freq;
            SENT[i++] = para.rev_phy;
            SENT[i++] = para.mod_idx;
            SENT[i++] = para.cte_len_ex;
            SENT[i++] = para.cte_type_ex;
            SENT[i++] = para.slot_duration;
            SENT[i++] = antenna_para.sw_pattern_len;

            for (int n = 0; n < antenna_para.sw_pattern_len; n++)
            {
                SENT[i++] = antenna_para.arr_antenna_id[n];
            }

            return SENT;
        }

        //0E 041D
        public byte[] BuildRev(cRevPara para)
        {
            // Sends only the frequency. BuildEnhRev is the builder that also sends rev_phy and
            // mod_idx.
            byte[] SENT = new byte[4 + 1];

            SENT[0] = 0x01;     //CMD_RX_TEST_V2
            SENT[1] = 0x1D;
            SENT[2] = 0x20;
            SENT[3] = 0x01;
            SENT[4] = para.rev_freq;

            return SENT;
        }

        //0F FCD2
        public byte[] BuildEnhRev(cRevPara para)
        {
            byte[] SENT = new byte[4 + 3];

            SENT[0] = 0x01;     //CMD_ENHRX_TEST_V2
            SENT[1] = 0x33;     //0x33:51
            SENT[2] = 0x20;
            SENT[3] = 0x03;
            SENT[4] = para.rev_freq;
            SENT[5] = para.rev_phy;
            SENT[6] = para.mod_idx;

            return SENT;
        }

        //FCC0
        public byte[] BuildSingleWave(byte ch)
        {
            // Operation 0x01 with the channel in byte 8 and 0 in byte 9. This is the same array
            // the two-argument overload builds when power is 0.
            byte[] SENT = new byte[2 + 4 + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x31;
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x01;
            SENT[7] = 0x00;
            SENT[8] = ch;
            SENT[9] = 0x00;

            return SENT;
        }

        //FCC0
        public byte[] BuildSingleWave(byte ch, byte power)
        {
            byte[] SENT = new byte[2 + 4 + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x31;
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x01;
            SENT[7] = 0x00;
            SENT[8] = ch;
            SENT[9] = power;

            return SENT;
        }

        //FCC0
        public byte[] BuildSingleWaveBali(byte ch, byte power)
        {
            // Adds an eleventh byte of 0x00 and raises the count in byte 3 from 6 to 7. Otherwise
            // it matches BuildSingleWave(ch, power).
            byte[] SENT = new byte[2 + 4 + 4 + 1];

            SENT[0] = 0x01;
            SENT[1] = 0x31;
            SENT[2] = 0xFC;
            SENT[3] = 0x07;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x01;
            SENT[7] = 0x00;
            SENT[8] = ch;
            SENT[9] = power;
            SENT[10] = 0x00;

            return SENT;
        }

        //0A 041F
        public byte[] BuildTestEnd()
        {
            // Header only, with count 0, so no parameter bytes follow.
            byte[] SENT = new byte[4];

            SENT[0] = 0x01; //CMD_TEST_END
            SENT[1] = 0x1F;
            SENT[2] = 0x20;
            SENT[3] = 0x00;

            return SENT;
        }

        //0F FCC0
        public byte[] BuildSetRegXO(cDtmPara para)
        {
            // Operation 0x03. For example, xo_offset 0x01F4 puts 0xF4 in byte 8 and 0x01 in byte
            // 9.
            byte[] SENT = new byte[2 + 4 + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x31;
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x03;
            SENT[7] = 0x00;
            SENT[8] = (byte)(para.xo_offset & 0x00FF);
            SENT[9] = (byte)((para.xo_offset >> 8) & 0x00FF);

            return SENT;
        }

        //0F FCC0
        public byte[] BuildGetRegXO()
        {
            // Query form: operation 0x04 with 0xFF in both argument bytes instead of a value.
            // BuildGetEfuseXO has the same shape with operation 0x06.
            byte[] SENT = new byte[2 + 4 + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x31;
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x04;
            SENT[7] = 0x00;
            SENT[8] = 0xFF;
            SENT[9] = 0xFF;

            return SENT;
        }

        //0F FCC0
        public byte[] BuildSetEfuseXO(cDtmPara para)
        {
            // Operation 0x05, carrying xo_efuse in bytes 8 and 9 low byte first, the same way
            // BuildSetRegXO carries xo_offset.
            byte[] SENT = new byte[2 + 4 + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x31;
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x05;
            SENT[7] = 0x00;
            SENT[8] = (byte)(para.xo_efuse & 0x00FF);
            SENT[9] = (byte)((para.xo_efuse >> 8) & 0x00FF);

            return SENT;
        }

        //FC 0A
        public byte[] BuildWriteReg(uint addr, uint val)
        {
            // 14 bytes: the header with count 10, the address low byte first, two fixed bytes 0x20
            // and 0x04, then the value low byte first. Address 0x40001000 is sent as 00 10 00 40.
            byte[] SENT = new byte[0x0A + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x02;
            SENT[2] = 0xFC;
            SENT[3] = 0x0A;
            SENT[4] = (byte)(addr & 0x000000FF);
            SENT[5] = (byte)((addr >> 8) & 0x000000FF);
            SENT[6] = (byte)((addr >> 16) & 0x000000FF);
            SENT[7] = (byte)((addr >> 24) & 0x000000FF);

            SENT[8] = 0x20;
            SENT[9] = 0x04;
            SENT[10] = (byte)(val & 0x000000FF);
            SENT[11] = (byte)((val >> 8) & 0x000000FF);
            SENT[12] = (byte)((val >> 16) & 0x000000FF);
            SENT[13] = (byte)((val >> 24) & 0x000000FF);

            return SENT;
        }

        //FC 06
        public byte[] BuildReadReg(uint addr)
        {
            // Same layout as BuildWriteReg without the four value bytes, so the count is 6 and the
            // array is 10 bytes.
            byte[] SENT = new byte[0x06 + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x01;
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = (byte)(addr & 0x000000FF);
            SENT[5] = (byte)((addr >> 8) & 0x000000FF);
            SENT[6] = (byte)((addr >> 16) & 0x000000FF);
            SENT[7] = (byte)((addr >> 24) & 0x000000FF);

            SENT[8] = 0x20;
            SENT[9] = 0x04;

            return SENT;
        }

        //0F FCC0
        public byte[] BuildGetEfuseXO()
        {
            byte[] SENT = new byte[2 + 4 + 4];

            SENT[0] = 0x01;
            SENT[1] = 0x31;
            SENT[2] = 0xFC;
            SENT[3] = 0x06;
            SENT[4] = 0xFF;
            SENT[5] = 0xFF;
            SENT[6] = 0x06;
            SENT[7] = 0x00;
            SENT[8] = 0xFF;
            SENT[9] = 0xFF;

            return SENT;
        }

        //FC 06 FC 01 XX ID
        public byte[] BuildSetUpV4(cDtmPara para)
        {
            byte[] SENT = new byte[2 + 1 + 4];

            return SENT;
        }

        //FC 06 FC 00
        public byte[] BuildTransV4(cDtmPara para)
        {
            byte[] SENT = new byte[2 + 1 + 4];

            return SENT;
        }

        //FC 05 FC 02
        public byte[] BuildRevV4(cDtmPara para)
        {
            byte[] SENT = new byte[4 + 1];

            return SENT;
        }

        //FC 06 FC 01 XX FF
        public byte[] BuildTestEndV4(cDtmPara para)
        {
            byte[] SENT = new byte[2 + 1 + 4];

            return SENT;
        }
    }
}
