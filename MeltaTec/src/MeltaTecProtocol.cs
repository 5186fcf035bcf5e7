/*
 * Holds serial-port and test settings for Bluetooth direct test mode and builds the HCI command
 * frames sent for them. DtmPara carries the channel, length, payload, PHY, CTE, power and crystal
 * values. DtmPro reads DtmPara, plus an AntennaPara for the switching-pattern commands, and
 * returns a new byte array on each call. Every frame starts with the UART command indicator 0x01,
 * then a two-byte opcode sent low byte first, then a parameter length byte that equals the number
 * of bytes after it. DTMUserSet is a smaller settings holder with the same serial defaults, and
 * DbReg pairs a dB value with a register value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace MeltaTec
{
    //DTM串口配置
    public class DTMUserSet
    {
 
        /// <summary>
        /// The XmlAttribute names make XmlSerializer store these strings as attributes. The
        /// unmarked public byte fields and lists below would be written as child elements.
        /// </summary>
        [XmlAttribute("ParaValidSeria")]
        public string strParaValidSeria { get; set; }

        [XmlAttribute("SeriaPortName")]
        public string strPortName { get; set; }

        [XmlAttribute("SeriaBaudRate")]
        public string strBaudRate { get; set; }

        [XmlAttribute("SeriaDataBits")]
        public string strDataBits { get; set; }

        [XmlAttribute("SeriaStopBits")]
        public string strStopBits { get; set; }

        [XmlAttribute("SeriaParity")]
        public string strParity { get; set; }

        public byte rev_freq;       //接收信道
        public byte rev_phy;

        public byte mod_idx;        //调制指数
        public byte trans_freq;     //发送信道
        public byte trans_len;      //长度
        public byte trans_payload;  //Payload
        public byte trans_phy;
        public byte DisplayFont;
        public byte CurTest;

        public List<string> revList;
        public List<string> sendList;

        /// <summary>
        /// Defaults are COM5 at 115200 baud, 8 data bits and 1 stop bit, with parity held as
        /// display text. Both PHY fields start at 0x01 and DisplayFont at 5. strParaValidSeria is
        /// not set, so it stays null.
        /// </summary>
        public DTMUserSet()
        {
            strPortName = "COM5";
            strBaudRate = "115200";
            strDataBits = "8";
            strParity = "无";
            strStopBits = "1";

            rev_freq = 0;
            mod_idx = 0;
            rev_phy = 0x01;

            trans_freq = 0;
            trans_len = 0;
            trans_payload = 0;
            trans_phy = 0x01;
            DisplayFont = 5;

            revList = new List<string>();
            sendList = new List<string>();
        }
    }

    //数据寄存器定义类
    public class DbReg
    {
        /// <summary>
        /// Plain pair with no checks; dbVal is signed, so it holds -128 to 127.
        /// </summary>
        public sbyte dbVal;
        public uint regVal;
        public DbReg(sbyte dbv, uint regv)
        {
            dbVal = dbv;
            regVal = regv;
        }
    }    

    //发送参数
    public class AntennaPara
    {
        /// <summary>
        /// sw_pattern_len says how many leading entries of arr_antenna_id the Bali builders copy
        /// and adds that many bytes to each frame. It must stay at 16 or below, or the copy loops
        /// run past the array.
        /// </summary>
        public byte sw_pattern_len;       
        public byte[] arr_antenna_id;
        public bool b_valid;

        public AntennaPara()
        {
            sw_pattern_len = 0;            
            arr_antenna_id = new byte[16];

            b_valid = false;
        }

    }

    //DTM配置
    public class DtmPara
    {
        [XmlAttribute("ParaValidSeria")]
        public string strParaValidSeria { get; set; }

        [XmlAttribute("SeriaPortName")]
        public string strPortName { get; set; }

        [XmlAttribute("SeriaBaudRate")]
        public string strBaudRate { get; set; }

        [XmlAttribute("SeriaDataBits")]
        public string strDataBits { get; set; }

        [XmlAttribute("SeriaStopBits")]
        public string strStopBits { get; set; }

        [XmlAttribute("SeriaParity")]
        public string strParity { get; set; }


        public byte rev_freq;       //接收信道
        public byte rev_phy;

        public byte mod_idx;        //调制指数

        /// <summary>
        /// The _ex CTE fields and slot_duration go into the receive frame, while cte_type and
        /// cte_len below go into the transmit frame.
        /// </summary>
        public byte cte_type_ex;    //CTE Type att_direction
        public byte cte_len_ex;     //CTE Length
        public byte slot_duration;  //切换时间交换slot长度
       
        public byte trans_freq;     //发送信道
        public byte trans_len;      //长度
        public byte trans_payload;  //Payload传输数据类型
        public byte trans_phy;

        public byte cte_type;        //CTE Type
        public byte cte_len;        //CTE Length

        public byte tx_power;

        public byte DisplayFont;
        public byte CurTest;

        public byte SingleChal;    

        public List<string> revList;
        public List<string> sendList;


        public string strFirmWarePath;

        public byte chip_type;
   

        /// <summary>
        /// tx_antenna_ids_arr and rx_antenna_ids_arr are left null by the constructor; the builders
        /// take antenna ids from AntennaPara instead.
        /// </summary>
        public byte[] tx_antenna_ids_arr;
        public byte tx_pattern_len;

        public byte[] rx_antenna_ids_arr;
        public byte rx_pattern_len;

        public byte single_wave_power;

        /// <summary>
        /// xo_offset and xo_efuse are sent low byte first, by BuildSetRegXO and BuildSetEfuseXO
        /// respectively.
        /// </summary>
        public ushort xo_offset;

        public ushort xo_efuse;
        

        /// <summary>
        /// Uses the same serial defaults as DTMUserSet but starts DisplayFont at 10. Both PHY
        /// fields start at 0x01, and every other test value at 0.
        /// </summary>
        public DtmPara()
        {
            strPortName = "COM5";
            strBaudRate = "115200";
            strDataBits = "8";
            strParity = "无";
            strStopBits = "1";

            rev_freq = 0;
            mod_idx = 0;
            rev_phy = 0x01;

            trans_freq = 0;
            trans_len = 0;
            trans_payload = 0;
            trans_phy = 0x01;

            chip_type = 0;
            strFirmWarePath = "";

            tx_power = 0;

            SingleChal = 0;

            DisplayFont = 10;

            rx_pattern_len = 0;
            tx_pattern_len = 0;

            revList = new List<string>();
            sendList = new List<string>();
            cte_type = 0;
            cte_len = 0;
            cte_type_ex = 0;
            cte_len_ex = 0;
            slot_duration = 0;

            single_wave_power = 0;

            xo_offset = 0;
            xo_efuse = 0;
        }
    }
    
    //DTM协议封装
    public class DtmPro
    {   
        //发送测试命令
        public byte[] BuildTrans(DtmPara para)
        {
            // Builds the HCI LE Transmitter Test frame, opcode 0x201E sent as 1E 20. It has 4
            // header bytes plus 3 parameters (channel, length, payload), hence the length byte
            // 0x03. trans_phy and tx_power are not sent.
            byte[] dtmCommond = new byte[7];
            int index = 0;
   
            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x1E;
            dtmCommond[index++] = 0x20;

            dtmCommond[index++] = 0x03;
            dtmCommond[index++] = para.trans_freq;
            dtmCommond[index++] = para.trans_len;
            dtmCommond[index++] = para.trans_payload;

            return dtmCommond;
        }

        //发送测试命令
        public byte[] BuildTransBali(DtmPara para, AntennaPara antenna_para)
        {
            // The size is 4 header bytes, 8 fixed parameters and one byte per antenna id, so
            // sw_pattern_len 2 gives a 14-byte array with length byte 10. The fixed parameters are
            // channel, data length, payload, PHY, CTE length, CTE type, pattern length and the
            // trailing tx_power.
            byte[] dtmCommond = new byte[12 + antenna_para.sw_pattern_len];
            int index = 0;
            int i;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x7B;
            dtmCommond[index++] = 0x20;

            // The (byte) cast keeps only the low 8 bits; with pattern lengths up to 16 the value
            // stays at 24 or below.
            dtmCommond[index++] = (byte)(8 + antenna_para.sw_pattern_len);
            dtmCommond[index++] = para.trans_freq;
            dtmCommond[index++] = para.trans_len;
            dtmCommond[index++] = para.trans_payload;

            dtmCommond[index++] = para.trans_phy;

            dtmCommond[index++] = para.cte_len;
            dtmCommond[index++] = para.cte_type;

            dtmCommond[index++] = antenna_para.sw_pattern_len;

            for (i = 0; i < antenna_para.sw_pattern_len; i++)
            {
                dtmCommond[index++] = antenna_para.arr_antenna_id[i];
            }

            // tx_power follows the variable-length antenna ids, so it has to be written last
            // rather than with the other fixed fields.
            dtmCommond[index++] = para.tx_power;

            return dtmCommond;
        }

        //发送测试命令(增强型)
        public byte[] BuildEnhancedTrans(DtmPara para)
        {
            // The enhanced transmit frame, opcode 0x2034, adds the PHY as a fourth parameter, so
            // the length byte is 4 and the frame is 8 bytes.
            byte[] dtmCommond = new byte[8];
            int index = 0;
            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x34;
            dtmCommond[index++] = 0x20;


            dtmCommond[index++] = 0x04;
            dtmCommond[index++] = para.trans_freq;
            dtmCommond[index++] = para.trans_len;
            dtmCommond[index++] = para.trans_payload;

            dtmCommond[index++] = para.trans_phy;

            return dtmCommond;
        }

        //接收测试命令
        public byte[] BuildRev(DtmPara para)
        {
            // The receive test takes only the channel, so the length byte is 1 and the frame is 5
            // bytes.
            byte[] dtmCommond = new byte[5];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x1D;
            dtmCommond[index++] = 0x20;


            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = para.rev_freq;
            
            return dtmCommond;
        }

        //接收测试命令（增强型）
        public byte[] BuildEnhRev(DtmPara para)
        {
            // The enhanced receive frame, opcode 0x2033, has three parameters: channel, PHY and
            // modulation index.
            byte[] dtmCommond = new byte[7];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x33;
            dtmCommond[index++] = 0x20;
            dtmCommond[index++] = 0x03;
            dtmCommond[index++] = para.rev_freq;
            dtmCommond[index++] = para.rev_phy;
            dtmCommond[index++] = para.mod_idx;
            return dtmCommond;
        }

        //接收测试命令
        public byte[] BuildRevBali(DtmPara para, AntennaPara antenna_para)
        {
            // The size is 4 header bytes, 7 fixed parameters and the antenna ids, so 4 ids give a
            // 15-byte frame with length byte 11. Unlike the transmit variant, no power byte
            // follows the ids.
            byte[] dtmCommond = new byte[11 + antenna_para.sw_pattern_len];
            int index = 0;
            int i;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x4F;
            dtmCommond[index++] = 0x20;

            dtmCommond[index++] = (byte)(7 + antenna_para.sw_pattern_len);
            dtmCommond[index++] = para.rev_freq;
            dtmCommond[index++] = para.rev_phy;
            dtmCommond[index++] = para.mod_idx;

            dtmCommond[index++] = para.cte_len_ex;
            dtmCommond[index++] = para.cte_type_ex;

            dtmCommond[index++] = para.slot_duration;

            dtmCommond[index++] = antenna_para.sw_pattern_len;

            for (i = 0; i < antenna_para.sw_pattern_len; i++)
            {
                dtmCommond[index++] = antenna_para.arr_antenna_id[i];
            }
         
            return dtmCommond;
        }

        //结束测试命令
        public byte[] BuildTestEnd()
        {
            // Test end has no parameters, so the length byte is 0 and every call returns the same
            // four bytes.
            byte[] dtmCommond = new byte[4];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x1F;
            dtmCommond[index++] = 0x20;
            dtmCommond[index++] = 0x00;
            
            return dtmCommond;
        }

   
        //设置发射功率指令
        //功率范围0x09~0x18
        public byte[] BuildTxPower(Byte tx_power)
        {
            // Each vendor frame has the same 10-byte shape. It carries opcode 0xFC31 sent as 31 FC
            // and length 6, then two 0xFF bytes, a sub-command byte and 0x00, and finally two
            // value bytes. This method uses sub-command 2, BuildSingleWave uses 1, and the XO
            // builders use 3 to 6.
            byte[] dtmCommond = new byte[10];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x31;
            dtmCommond[index++] = 0xFC;
            dtmCommond[index++] = 0x06;

            dtmCommond[index++] = 0xff;
            dtmCommond[index++] = 0xff;

            dtmCommond[index++] = 0x02;
            dtmCommond[index++] = 0x00;

            // Only the low value byte carries the power; the high byte is fixed at 0.
            dtmCommond[index++] = tx_power;
            dtmCommond[index++] = 0x00;
            
            return dtmCommond;
        }

        public byte[] BuildSetRegXO(DtmPara para)
        {
            byte[] dtmCommond = new byte[10];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x31;
            dtmCommond[index++] = 0xFC;
            dtmCommond[index++] = 0x06;         //数据长度

            dtmCommond[index++] = 0xff;             //索引高字节
            dtmCommond[index++] = 0xff;             //索引低字节

            dtmCommond[index++] = 0x03;     //sub cmd
            dtmCommond[index++] = 0x00;

            // xo_offset is split low byte first, so 0x1234 gives 0x34 then 0x12. Shift binds
            // tighter than &, so the high byte is (xo_offset >> 8) & 0xff.
            dtmCommond[index++] = (byte)(para.xo_offset & 0xff);              //低8位
            dtmCommond[index++] = (byte)(para.xo_offset >> 8 & 0xff);         //高8位

            return dtmCommond;
        }

        /// <summary>
        /// The get variants fill the value slot with 0xFF 0xFF rather than data.
        /// </summary>
        public byte[] BuildGetRegXO()
        {
            byte[] dtmCommond = new byte[10];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x31;
            dtmCommond[index++] = 0xFC;
            dtmCommond[index++] = 0x06;         //数据长度

            dtmCommond[index++] = 0xff;             //索引高字节
            dtmCommond[index++] = 0xff;             //索引低字节

            dtmCommond[index++] = 0x04;               //sub cmd
            dtmCommond[index++] = 0x00;

            dtmCommond[index++] = 0xff;             //索引高字节
            dtmCommond[index++] = 0xff;             //索引低字节

            return dtmCommond;
        }

        public byte[] BuildSetEfuseXO(DtmPara para)
        {
            byte[] dtmCommond = new byte[10];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x31;
            dtmCommond[index++] = 0xFC;
            dtmCommond[index++] = 0x06;         //数据长度

            dtmCommond[index++] = 0xff;             //索引高字节
            dtmCommond[index++] = 0xff;             //索引低字节

            dtmCommond[index++] = 0x05;               //sub cmd
            dtmCommond[index++] = 0x00;

            // Uses the same split as BuildSetRegXO, but takes xo_efuse under sub-command 5.
            dtmCommond[index++] = (byte)(para.xo_efuse & 0xff);   
            dtmCommond[index++] = (byte)(para.xo_efuse >> 8 & 0xff);         //高8位

            return dtmCommond;
        }

        public byte[] BuildGetEfuseXO()
        {
            // Matches BuildGetRegXO except for sub-command 6.
            byte[] dtmCommond = new byte[10];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x31;
            dtmCommond[index++] = 0xFC;
            dtmCommond[index++] = 0x06;         //数据长度

            dtmCommond[index++] = 0xff;             //索引高字节
            dtmCommond[index++] = 0xff;             //索引低字节

            dtmCommond[index++] = 0x06;     //sub cmd
            dtmCommond[index++] = 0x00;

            dtmCommond[index++] = 0xff;             //索引高字节
            dtmCommond[index++] = 0xff;             //索引低字节

            return dtmCommond;
        }

        //设置发射单音指令
        public byte[] BuildSingleWave(byte ch)
        {
            // The channel byte goes in the low value slot with 0 above it and is sent unchanged,
            // with no range check.
            byte[] dtmCommond = new byte[10];
            int index = 0;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x31;
            dtmCommond[index++] = 0xFC;
            dtmCommond[index++] = 0x06;

            dtmCommond[index++] = 0xff;
            dtmCommond[index++] = 0xff;

            dtmCommond[index++] = 0x01;
            dtmCommond[index++] = 0x00;

            dtmCommond[index++] = ch;
            dtmCommond[index++] = 0x00;

            return dtmCommond;
        }
    }

    
}
