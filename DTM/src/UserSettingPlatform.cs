/*
 * Holds the settings for two serial links, A and B, plus a second port pair, and the display,
 * calibration and framing state of a scope view. UserSetPlt and UserSetPltTest are plain settings
 * objects. Their string properties map to XML attribute names through XmlSerializer attributes,
 * and their constructors set defaults that deserialization then overwrites wherever the XML
 * supplies a value. cScope gathers geometry, a zoom table, drawing resources, ADC constants and
 * counters in public fields that callers read and change directly. Its only methods build command
 * frames that all share one layout: two head bytes, a command byte, two zero bytes, a big-endian
 * 16-bit length, a zero-filled payload and two tail bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO.Ports;
using System.Security.AccessControl;

namespace DTM
{
    /// <summary>
    /// One set of settings per link, A and B, in the same shape. Saved XML holds the XmlAttribute
    /// name strings, not the C# property names, so renaming one of those strings stops older files
    /// from filling that property.
    /// </summary>
    public class UserSetPlt
    {
        /// <summary>
        /// The constructor never sets strParaValidSeriaA or strParaValidSeriaB, so both start null.
        /// XmlSerializer writes no attribute for a null string until it is assigned.
        /// </summary>
        [XmlAttribute("ParaValidSeriaA")]
        public string strParaValidSeriaA 
        { 
            get; 
            set; 
        }

        [XmlAttribute("SeriaPortNameA")]
        public string strPortNameA 
        { 
            get; 
            set; 
        }

        [XmlAttribute("SeriaBaudRateA")]
        public string strBaudRateA 
        {
            get;
            set;
        }

        [XmlAttribute("SeriaDataBitsA")]
        public string strDataBitsA 
        {
            get; 
            set; 
        }

        [XmlAttribute("SeriaStopBitsA")]
        public string strStopBitsA 
        {
            get; 
            set; 
        }

        [XmlAttribute("SeriaParityA")]
        public string strParityA 
        { 
            get; 
            set; 
        }
        [XmlAttribute("FirmWarePathA")]
        public string strFirmWarePathA 
        {
            get; 
            set; 
        }
        [XmlAttribute("SeriaParaValidA")]
        public string strParaValidA 
        {
            get; 
            set; 
        }

        [XmlAttribute("ParaValidSeriaB")]
        public string strParaValidSeriaB 
        {
            get; 
            set; 
        }

        [XmlAttribute("SeriaPortNameB")]
        public string strPortNameB 
        {
            get; 
            set; 
        }

        [XmlAttribute("SeriaBaudRateB")]
        public string strBaudRateB 
        {
            get; 
            set; 
        }
        [XmlAttribute("SeriaDataBitsB")]
        public string strDataBitsB 
        {
            get; 
            set; 
        }

        [XmlAttribute("SeriaStopBitsB")]
        public string strStopBitsB 
        { 
            get; 
            set; 
        }

        [XmlAttribute("SeriaParityB")]
        public string strParityB 
        {
            get;
            set;
        }
        [XmlAttribute("FirmWarePathB")]
        public string strFirmWarePathB 
        {
            get; 
            set; 
        }
        [XmlAttribute("SeriaParaValidB")]
        public string strParaValidB 
        {
            get; 
            set; 
        }

        /// <summary>
        /// These byte settings and the two lists carry no XML attributes. XmlSerializer still
        /// writes public fields, as child elements named after the fields. The constructor sets
        /// rev_phy and trans_phy to 1 and the other bytes to 0.
        /// </summary>
        public byte rev_freqA;
        public byte rev_phyA;
        public byte mod_idxA;
        public byte trans_freqA;
        public byte trans_lenA;
        public byte trans_payloadA;
        public byte trans_phyA;

        public byte rev_freqB;
        public byte rev_phyB;
        public byte mod_idxB;
        public byte trans_freqB;
        public byte trans_lenB;
        public byte trans_payloadB;
        public byte trans_phyB;

        public byte DisplayFontA;
        public byte DisplayFontB;
        /// <summary>
        /// The constructor leaves CurTest unset, so it starts at 0.
        /// </summary>
        public byte CurTest;

        public List<string> revList;
        public List<string> sendList;

        /// <summary>
        /// Both links get identical defaults: the same port name, baud rate and line settings,
        /// empty firmware paths, and a validity flag stored as the text "false" rather than as a
        /// bool, so the flag has to be handled as a string.
        /// </summary>
        public UserSetPlt()
        {

            strPortNameA = "COM5";
            strBaudRateA = "115200";

            strDataBitsA = "8";
            // Parity is kept as the literal display text 无, not as an enum value, so whatever
            // reads it must understand that text.
            strParityA = "无";
            strStopBitsA = "1";

            strPortNameB = "COM5";
            strBaudRateB = "115200";

            strDataBitsB = "8";
            strParityB = "无";
            strStopBitsB = "1";


            rev_freqA = 0;
            mod_idxA = 0;
            rev_phyA = 1;
            trans_freqA = 0;
            trans_lenA = 0;
            trans_payloadA = 0;
            trans_phyA = 1;

            rev_freqB = 0;
            mod_idxB = 0;
            rev_phyB = 1;
            trans_freqB = 0;
            trans_lenB = 0;
            trans_payloadB = 0;
            trans_phyB = 1;

            DisplayFontA = 10;
            DisplayFontB = 10;

            // The lists are created empty here, so after construction they are never null unless
            // reassigned.
            revList = new List<string>();
            sendList = new List<string>();

            strFirmWarePathB = "";
            strFirmWarePathA = "";

            strParaValidB = "false";
            strParaValidA = "false";
        }
    }

    /// <summary>
    /// The same settings pattern for a second pair of ports, Gu and Dut, keeping only port name and
    /// baud rate as strings. Both default to the same port name, so the defaults alone don't tell
    /// the two apart.
    /// </summary>
    public class UserSetPltTest
    {
        [XmlAttribute("SeriaPortNameGu")]
        public string strPortNameGu
        {
            get;
            set;
        }

        [XmlAttribute("SeriaBaudRateGu")]
        public string strBaudRateGu
        {
            get;
            set;
        }

        [XmlAttribute("SeriaPortNameDut")]
        public string strPortNameDut
        {
            get;
            set;
        }

        [XmlAttribute("SeriaBaudRateDut")]
        public string strBaudRateDut
        {
            get;
            set;
        }

        public UserSetPltTest()
        {
            strPortNameGu = "COM5";
            strBaudRateGu = "115200";

 
            strPortNameDut = "COM5";
            strBaudRateDut = "115200";

        }
    }


    /// <summary>
    /// Scope view state. The public fields are read and written by callers, and every method here
    /// only builds an outgoing command frame from constants and touches no field.
    /// </summary>
    public class cScope
    {
        public int ScopeWidth;
        public int ScopeHeight;
        public int YLevFirstLine;
        public int YLevSecondLine;
        public int YLevThirdLine;
        public int YLevFourthLine;
        public string YConmentFirstLine;
        public string YConmentSecondLine;
        public string YConmentThirdLine;
        public string YConmentFourthLine;
        public string strCalcInfo;

        public int YBoardL;
        public int YBoardU;

        public int ScopeFullScreenNum;
        public int ScopePointIdxL;
        public int ScopePointIdxR;
        public int ScopePixX = 5;
        public int ScopePixY = 10;
        /// <summary>
        /// These constants are plain pixel counts. ScopePixYuA_30mA also serves as the initial
        /// capacity of ScopeQueue.
        /// </summary>
        public const int ScopePixYuA_30mA = 100;
        public const int ScopePixYuA_15mA = 50;
        public float ScopeYUnit = 50;
        public float[] ScopePixArr;
        public int ScopePixArrLength;

        private float[] MaxCurrentArr;
        private List<ushort> ListRawData;
        /// <summary>
        /// A capacity of 100 only presizes the queue. It does not cap the number of items it can
        /// hold.
        /// </summary>
        public Queue<double> ScopeQueue = new Queue<double>(ScopePixYuA_30mA);

        public int ProcIdx;
        public int RevIdx;
        /// <summary>
        /// xPixCurBefor and xPixCur start at 1.0, which is entry 7 of ScopePixArr.
        /// </summary>
        public float xPixCurBefor = 1.0f;
        public float xPixCur = 1.0f;

        public int DisStartZero;
        public int DisStartIdx;
        public int DisEndIdx;
        public int DisEndZero;
        public int DisEmptyCnt;

        public float SelectInfoT;
        public float SelectInfoAvg;
        public float SelectInfoMin;
        public float SelectInfoMax;

        public bool bStopUpdate;

        public Color ScopeBackColor;
        public Brush ScopeBackBrush;
        public Brush ScopePointBrush;
        public Brush ScopeBackLineBrush;
        public Font  ScopeBackLineFont;
        public Brush ScopeSelectBrush;
        public Font  ScopeInfoFont;
        public Pen   ScopeBackPen;
        public Pen   ScopeCurvePen;
        public float AdcRef; //参考电压(ADC缩小比例*Vref供基准电压) 

        public int   AdcConst;//(13Bit ADC)
        public float AdcVp;
        public bool bAdcVpValid;
        public int AdcSlope;
        public bool bSlope;
        public float SlopeConst;
        public float RLev1;
        public float RLev2;
        public float RLev3;
        public float CaliR1;
        public float CaliR2;
        public float CaliR3;
        public float CaliI1;
        public float CaliI2;
        public float CaliI3;
        public UInt64 ScopeRxCnt;
        public UInt64 ScopeProCnt;
        public float ImaxuA;
        public float IminuA;
        public float VoutmV;
        public int FullCurrent; //uA

        public bool bReduceDis;
        public int ReduceScale;
        public bool bShowRawData;

        /// <summary>
        /// 2147483640 is int.MaxValue minus 7.
        /// </summary>
        public int MAX_REV = 2147483640;
        public float PtoPTime = 1f;

        public cScope()
        {
            ScopeWidth = 0;
            ScopeHeight = 0;
            YLevFirstLine = 0;
            YLevSecondLine = 0;
            YLevThirdLine = 0;
            YLevFourthLine = 0;
            YConmentFirstLine = "";
            YConmentSecondLine = "";
            YConmentThirdLine = "";
            YConmentFourthLine = "";
            strCalcInfo = "";

            YBoardL = 38;
            YBoardU = 38;
            ScopeYUnit = 50;
            ScopeFullScreenNum = 0;

            ListRawData = new List<ushort>();
            ScopeQueue = new Queue<double>(ScopePixYuA_30mA);
            // A table of 19 ascending step values. ScopePixArrLength stores the last valid index,
            // 18, not the count, so an index i is in range while i <= ScopePixArrLength.
            ScopePixArr = new float[] { 0.01f, 0.05f, 0.08f, 0.1f, 0.2f, 0.5f, 0.8f, 1, 2, 5, 8, 10, 12, 14, 18, 20, 25, 40, 50 };
            ScopePixArrLength = ScopePixArr.Length - 1;
            xPixCurBefor = 1.0f;
            xPixCur = 1.0f;

            // The FullCurrent default of 15000 is one of these nine ascending entries.
            MaxCurrentArr = new float[] { 90, 150, 300, 900, 3000, 9000, 15000, 30000, 90000 };
            ProcIdx = 0;
            RevIdx = 0;
            DisStartZero = 0;
            DisStartIdx = 0;
            DisEndIdx = 0;
            DisEndZero = 0;
            DisEmptyCnt = 0;
            // bStopUpdate starts true.
            bStopUpdate = true;

            ScopeBackColor = Color.Gray;
            // Brushes.* are framework-owned shared brushes, so replace these references rather
            // than disposing them. The fonts and pens below are created new for each instance.
            ScopeBackBrush = Brushes.WhiteSmoke;
            ScopeBackLineBrush = Brushes.Gray;
            ScopePointBrush = Brushes.Black;
            ScopeSelectBrush = Brushes.LightGray;
            ScopeBackLineFont = new Font("Vendara", 8);
            ScopeInfoFont = new Font("Vendara", 10, FontStyle.Regular);
            ScopeBackPen = new Pen(Color.Gray, 1.0f);
            // With DashStyle.Custom, dash and gap lengths are multiples of the pen width. At width
            // 1 the pattern {2, 2} draws 2 px on and 2 px off.
            ScopeBackPen.DashStyle = DashStyle.Custom;
            ScopeBackPen.DashPattern = new float[] {2.0f, 2.0f };
            ScopeCurvePen = new Pen(Color.Red, 2.0f);

            // 8191 is 2^13 − 1, the largest code a 13-bit converter can return.
            AdcConst = 8191;
            AdcRef = 1.5f;
            AdcVp = 3.0f;
            bAdcVpValid = false;
            RLev1 = 510;
            RLev2 = 30.9945f;
            RLev3 = 1.7012f;
            CaliR1 = 0;
            CaliR2 = 0;
            CaliR3 = 0;
            CaliI1 = 0;
            CaliI2 = 0;
            CaliI3 = 0;
            ScopeRxCnt = 0;
            ScopeProCnt = 0;
            ImaxuA = 0;
            IminuA = 0;
            FullCurrent = 15000; //uA
            bReduceDis = false;
            ReduceScale = 1;
            bShowRawData = false;
            bSlope = false;
            SlopeConst = 0.0003777f;
        }

        /// <summary>
        /// The frame is 9 + len bytes. The length is written high byte first, unlike the
        /// little-endian fields parsed in cBootInfo. With len 0 the result is 44 47 10 00 00 00 00
        /// 45 48. The payload loop writes zeros into an array that is already zeroed, so every
        /// payload built here is all zeros.
        /// </summary>
        public byte[] StartFrameBuild()
        {
            byte cmd = 0x10;
            Int32 len = 0;

            byte[] Frame = new byte[9 + len];
            uint idx = 0;
            Frame[idx++] = 0x44; //Head
            Frame[idx++] = 0x47; //Head
            Frame[idx++] = cmd;
            Frame[idx++] = 0;
            Frame[idx++] = 0;
            Frame[idx++] = (byte)((len >> 8) & 0xff);
            Frame[idx++] = (byte)(len & 0xff);
            for (Int32 i = 0; i < len; i++)
            {
                Frame[idx++] = 0;
            }
            Frame[idx++] = 0x45; //Tail
            Frame[idx++] = 0x48; //Tail

            return Frame;
        }

        /// <summary>
        /// Same layout as StartFrameBuild, with command 0x11 and no payload, giving 9 bytes.
        /// </summary>
        public byte[] StopFrameBuild()
        {
            byte cmd = 0x11;
            Int32 len = 0;

            
            byte[] Frame = new byte[9 + len];
            uint idx = 0;
            Frame[idx++] = 0x44; //Head
            Frame[idx++] = 0x47; //Head
            Frame[idx++] = cmd;
            Frame[idx++] = 0;
            Frame[idx++] = 0;
            Frame[idx++] = (byte)((len >> 8) & 0xff);
            Frame[idx++] = (byte)(len & 0xff);
            for (Int32 i = 0; i < len; i++)
            {
                Frame[idx++] = 0;
            }
            Frame[idx++] = 0x45; //Tail
            Frame[idx++] = 0x48; //Tail

            return Frame;
        }

        /// <summary>
        /// len 2 gives 11 bytes: 44 47 12 00 00 00 02 00 00 45 48. The payload is zeros, so only
        /// the command byte sets this frame apart from IminFrameBuild and VoutFrameBuild.
        /// </summary>
        public byte[] ImaxFrameBuild()
        {
            byte cmd = 0x12;
            Int32 len = 2;

            byte[] Frame = new byte[9 + len];
            uint idx = 0;
            Frame[idx++] = 0x44; //Head
            Frame[idx++] = 0x47; //Head
            Frame[idx++] = cmd;
            Frame[idx++] = 0;
            Frame[idx++] = 0;
            Frame[idx++] = (byte)((len >> 8) & 0xff);
            Frame[idx++] = (byte)(len & 0xff);
            for (Int32 i = 0; i < len; i++)
            {
                Frame[idx++] = 0;
            }
            Frame[idx++] = 0x45; //Tail
            Frame[idx++] = 0x48; //Tail

            return Frame;
        }

        /// <summary>
        /// Command 0x13 with a 2-byte zero payload, giving 11 bytes.
        /// </summary>
        public byte[] IminFrameBuild()
        {
            byte cmd = 0x13;
            Int32 len = 2;

            byte[] Frame = new byte[9 + len];
            uint idx = 0;
            Frame[idx++] = 0x44; //Head
            Frame[idx++] = 0x47; //Head
            Frame[idx++] = cmd;
            Frame[idx++] = 0;
            Frame[idx++] = 0;
            Frame[idx++] = (byte)((len >> 8) & 0xff);
            Frame[idx++] = (byte)(len & 0xff);
            for (Int32 i = 0; i < len; i++)
            {
                Frame[idx++] = 0;
            }
            Frame[idx++] = 0x45; //Tail
            Frame[idx++] = 0x48; //Tail

            return Frame;
        }

        /// <summary>
        /// Command 0x14 with a 2-byte zero payload, giving 11 bytes.
        /// </summary>
        public byte[] VoutFrameBuild()
        {
            byte cmd = 0x14;
            Int32 len = 2;

            byte[] Frame = new byte[9 + len];
            uint idx = 0;
            Frame[idx++] = 0x44; //Head
            Frame[idx++] = 0x47; //Head
            Frame[idx++] = cmd;
            Frame[idx++] = 0;
            Frame[idx++] = 0;
            Frame[idx++] = (byte)((len >> 8) & 0xff);
            Frame[idx++] = (byte)(len & 0xff);
            for (Int32 i = 0; i < len; i++)
            {
                Frame[idx++] = 0;
            }
            Frame[idx++] = 0x45; //Tail
            Frame[idx++] = 0x48; //Tail

            return Frame;
        }

        /// <summary>
        /// len 12 gives 21 bytes, with length bytes 00 0C followed by twelve zero payload bytes.
        /// </summary>
        public byte[] R123FrameBuild()
        {
            byte cmd = 0x15;
            Int32 len = 12;

            byte[] Frame = new byte[9 + len];
            uint idx = 0;
            Frame[idx++] = 0x44; //Head
            Frame[idx++] = 0x47; //Head
            Frame[idx++] = cmd;
            Frame[idx++] = 0;
            Frame[idx++] = 0;
            Frame[idx++] = (byte)((len >> 8) & 0xff);
            Frame[idx++] = (byte)(len & 0xff);
            for (Int32 i = 0; i < len; i++)
            {
                Frame[idx++] = 0;
            }
            Frame[idx++] = 0x45; //Tail
            Frame[idx++] = 0x48; //Tail

            return Frame;
        }

        /// <summary>
        /// Command 0x16 with no payload, giving 9 bytes.
        /// </summary>
        public byte[] CaliFrameBuild()
        {
            byte cmd = 0x16;
            Int32 len = 0;

            
            byte[] Frame = new byte[9 + len];
            uint idx = 0;
            Frame[idx++] = 0x44; //Head
            Frame[idx++] = 0x47; //Head
            Frame[idx++] = cmd;
            Frame[idx++] = 0;
            Frame[idx++] = 0;
            Frame[idx++] = (byte)((len >> 8) & 0xff);
            Frame[idx++] = (byte)(len & 0xff);
            for (Int32 i = 0; i < len; i++)
            {
                Frame[idx++] = 0;
            }
            Frame[idx++] = 0x45; //Tail
            Frame[idx++] = 0x48; //Tail

            return Frame;
        }
 
    }

}
