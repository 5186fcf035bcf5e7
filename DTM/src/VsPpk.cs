/*
 * Builds Bluetooth HCI command packets for Direct Test Mode and stores the user's serial-port and
 * test settings. Most Build methods in cPPK return a new byte array laid out as 0x01, the Const
 * opcode low byte first, a count of parameter bytes, then the parameters, so callers pass only
 * channel, length, pattern and PHY values. UserSetPPK holds those same values plus port settings,
 * with XML attribute mappings on the port properties.
 */
using System;
using System.IO.Ports;
using System.Xml;
using System.Management;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using MeltaTec;
namespace DTM
{
    public class cPPK
    {
        public byte[] BuildDTMReset()
        {
            byte[] data = new byte[10];

            return data;
        }
        /// <summary>
        /// Sends the test-end opcode with a parameter count of zero, giving 01 1F 20 00.
        /// </summary>
        public byte[] BuildTestEnd()
        {
            //DTM发送帧构建
            UInt16 dtm_opcode = (UInt16)Const.DTM_END_OPCODE;
            byte[] data = { 0x01, (byte)dtm_opcode, (byte)(dtm_opcode >> 8), 0x00 };
            return data;
        }
        /// <summary>
        /// The fourth byte, 0x03, counts the parameter bytes that follow; len and payload default
        /// to 0, so BuildTrans(5) alone gives the seven bytes in the example below.
        /// </summary>
        public byte[] BuildTrans(byte freq, byte len = 0, byte payload = 0)
        {
            //DTM发送帧构建
            UInt16 dtm_opcode = (UInt16)Const.DTM_TRANS_OPCODE;
            // Channel, payload length and payload pattern: for example, freq 5 gives 01 1E 20 03
            // 05 00 00.
            byte[] data = { 0x01, (byte)dtm_opcode, (byte)(dtm_opcode >> 8), 0x03, freq, len, payload };
            return data;
        }
        public void HandleTrans( byte[] freq)
        {
        }
        /// <summary>
        /// Four parameters follow the count byte 0x04, and phy defaults to 1; freq 2 with the other
        /// defaults gives 01 34 20 04 02 00 00 01.
        /// </summary>
        public byte[] BuildEnhancedTrans(byte freq, byte len = 0, byte payload = 0, byte phy = 1)
        {
            //DTM发送帧构建
            UInt16 dtm_opcode = (UInt16)Const.DTM_ENTRANS_OPCODE;
            byte[] data = { 0x01, (byte)dtm_opcode, (byte)(dtm_opcode >> 8), 0x04, freq, len, payload, phy };
            return data;
        }
        public void HandleEnhancedTrans(byte[] freq)
        {
        }
        /// <summary>
        /// The receive test takes only the channel, so the count byte is 0x01: freq 10 gives 01 1D
        /// 20 01 0A.
        /// </summary>
        public byte[] BuildRev(byte freq)
        {
            //DTM发送帧构建
            UInt16 dtm_opcode = (UInt16)Const.DTM_REV_OPCODE;
            byte[] data = {0x01,(byte)dtm_opcode,(byte)(dtm_opcode >> 8),0x01, freq};
            return data;
        }
        public void HandleRev(byte[] freq)
        {
        }
        /// <summary>
        /// There are no defaults here, so callers must pass PHY and modulation index; freq 0, phy
        /// 1, mod_idx 0 gives 01 33 20 03 00 01 00.
        /// </summary>
        public byte[] BuildEnhancedRev(byte freq, byte phy, byte mod_idx)
        {
            //DTM增强接收帧构建
            UInt16 dtm_opcode = (UInt16)Const.DTM_ENREV_OPCODE;
            byte[] data = { 0x01, (byte)dtm_opcode, (byte)(dtm_opcode >> 8), 0x03, (byte)freq, phy, mod_idx };
            return data;
        }
        public void HandleEnhancedRev(byte[] freq)
        {
        }
        public void HandleTestEnd(byte[] data)
        {
        }
        public void HandleStatusEvent()
        {
        }
        public void HandleReportEvent()
        {
        }
        public void SendHciCmd(byte header, UInt16 opcode, byte[] para)
        {
        }


    }
    /// <summary>
    /// The constructor fills every default except strParaValidSeria. With XmlSerializer, the port
    /// properties become the named attributes, and public fields such as the channel values and
    /// lists become elements.
    /// </summary>
    public class UserSetPPK
    {
        public UserSetPPK()
        {
            strPortName = "COM5";                        //串口名
            strBaudRate = "115200";                               //波特率
            strDataBits = "8";                                    //数据位
            strParity = "无";                                   //校验
            strStopBits = "1";                                    //停止位
            rev_freq = 0;                               //接收channel
            mod_idx = 0;
            // rev_phy and trans_phy start at 1, the same as BuildEnhancedTrans's phy default.
            rev_phy = 1;
            trans_freq = 0;
            trans_len = 0;
            trans_payload = 0;
            trans_phy = 1;
            DisplayFont = 20;//控件自带的12为最小
            revList = new List<string>();        //常规DTM接收数据存储
            sendList = new List<string>();       //增强DTM发送数
        }
        /// <summary>
        /// Not set in the constructor, so it stays null until assigned, and XmlSerializer leaves a
        /// null attribute out.
        /// </summary>
        [XmlAttribute("ParaValidSeria")]
        public string strParaValidSeria
        {
            get;
            set;
        }
        [XmlAttribute("SeriaPortName")]
        public string strPortName                        //串口名
        {
            get;
            set;
        }
        [XmlAttribute("SeriaBaudRate")]
        public string strBaudRate                               //波特率
        {
            get;
            set;
        }
        [XmlAttribute("SeriaDataBits")]
        public string strDataBits                                    //数据位
        {
            get;
            set;
        }
        [XmlAttribute("SeriaStopBits")]
        public string strStopBits                                    //停止位
        {
            get;
            set;
        }
        [XmlAttribute("SeriaParity")]
        public string strParity                                   //校验
        {
            get;
            set;
        }
        //ppk view
        public byte rev_freq;                               //接收channel
        public byte rev_phy;
        public byte mod_idx;
        public byte trans_freq;
        public byte trans_len;
        public byte trans_payload;
        public byte trans_phy;
        public byte DisplayFont;//界面显示字体
        /// <summary>
        /// Starts at 0, which is Const.CUR_TEST_NULL; the other CUR_TEST_* states run 1 to 5.
        /// </summary>
        public byte CurTest = 0;
        public List<string> revList;        //常规DTM接收数据存储
        public List<string> sendList;       //增强DTM发送数
    }//用于存储用户配置信息	
}
