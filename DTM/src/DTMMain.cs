/*
 * Builds the byte frames a host tool sends to a device for firmware download and for flash, RAM,
 * eFuse and configuration access. It also holds data classes for parsed version info, a UART log
 * packet and the log-field settings. The frames built here share one layout: ASCII 'D' 'G', a
 * little-endian 16-bit command, a little-endian 16-bit payload length, the payload, then the low
 * 16 bits of a byte sum over command, length and payload. cUpdate assembles download frames
 * itself, while Dfu forwards most calls to Global.dfu_c4 or Global.dfu_c0 by the configured
 * protocol. For reset and program-start frames, Dfu first copies its sysConfig or binInfo into the
 * chosen builder. DebugCheck appends exception details to a per-day log file beside the
 * executable.
 */
using EventAggregator;
using MeltaTec;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Timer = System.Timers.Timer;

namespace DTM
{
    /// <summary>
    /// Decodes a version record from a raw reply buffer; the constructor reads bytes 1 through 8
    /// and skips byte 0, so the array needs at least nine bytes or indexing throws.
    /// </summary>
    public class cSysInfo
    {
        public byte StackMajor;

        public byte StackMinor;

        public ushort StackBuild;

        public uint StackSVN;

        public cSysInfo(byte[] arySysData)
        {
            // Byte 1 is the major and byte 2 the minor number, copied as they are with no range
            // check.
            StackMajor = arySysData[1];
            StackMinor = arySysData[2];
            // Multi-byte fields are little-endian: byte 3 = 0x34 and byte 4 = 0x12 give StackBuild
            // 0x1234.
            StackBuild = (ushort)(arySysData[3] | (arySysData[4] << 8));
            // Each byte is widened to uint and shifted into place, lowest byte first, so bytes
            // 0x78 0x56 0x34 0x12 yield 0x12345678.
            StackSVN = arySysData[5] | ((uint)arySysData[6] << 8) | ((uint)arySysData[7] << 16) | ((uint)arySysData[8] << 24);
        }
    }

    /// <summary>
    /// One UART log packet: a header word, a type byte, an info word, a payload length, a working
    /// buffer, a one-byte sum and a text field for the decoded message.
    /// </summary>
    public class cUartLogProtocol
    {
        //协议头
        public ushort Header;
        //type
        public byte Type;
        //info
        public ushort Info;

        /// <summary>
        /// GetCheckSum sums DataLen + 5 bytes of DataArr, so this value also bounds how much of the
        /// buffer the sum covers.
        /// </summary>
        public byte DataLen;

        /// <summary>
        /// Sized 0x105 (261) so that the widest sum span, 255 + 5 = 260 bytes, always fits inside
        /// the buffer.
        /// </summary>
        public byte[] DataArr;

        public byte CheckSum;

        public string msg;

        /// <summary>
        /// Every field starts at zero, empty or the fixed header value, so a fresh instance can be
        /// filled field by field before GetCheckSum is called.
        /// </summary>
        public cUartLogProtocol()
        {
            this.Header = 0xC7D8;
            this.Type = 0x00;
            this.Info = 0x0000;
            this.DataLen = 0x00;
            this.DataArr = new byte[0x105];
            this.CheckSum = 0x00;
            this.msg = "";
        }

        /// <summary>
        /// Sums DataArr[0] through DataArr[DataLen + 4] into an int and keeps only the low byte:
        /// DataLen 2 with bytes 0x10, 0x20 … 0x70 sums to 0x1C0 and stores 0xC0.
        /// </summary>
        public void GetCheckSum()
        {
            int sum = 0;
            for (int i = 0; i < (this.DataLen + 5); i++)
            {
                sum = sum + this.DataArr[i];
            }
            this.CheckSum = (byte)sum;
        }

    }

    #region 自动模式 串口Log Set
    /// <summary>
    /// One entry of the log-type table: an integer value paired with a string key.
    /// </summary>
    public class logTypeItem
    {
        public int value;
        public string key;

        public logTypeItem()
        {
            this.value = 0;
            this.key = "";
        }
    }
    /// <summary>
    /// Holds the log-type entries; the list is created empty, not null, so callers can add at once.
    /// </summary>
    public class logType
    {
        public List<logTypeItem> listLogTypeItem;

        public logType()
        {
            this.listLogTypeItem = new List<logTypeItem> { };
        }
    }
    /// <summary>
    /// One integer value with its string key inside a LogInfo group.
    /// </summary>
    public class LogInfoItem
    {
        public int value;
        public string key;

        public LogInfoItem()
        {
            this.value = 0;
            this.key = "";
        }
    }
    /// <summary>
    /// A named group of LogInfoItem pairs; name starts empty and the list empty.
    /// </summary>
    public class LogInfo
    {
        public string name;
        public List<LogInfoItem> listLogInfoItem;

        public LogInfo()
        {
            this.name = "";
            this.listLogInfoItem = new List<LogInfoItem> { };
        }
    }
    /// <summary>
    /// One value/key pair listed under a Filed.
    /// </summary>
    public class FiledItem
    {
        public int value;
        public string key;

        public FiledItem()
        {
            this.value = 0;
            this.key = "";
        }
    }
    /// <summary>
    /// Describes one field: description text, a type string, a byte length and its value/key pairs;
    /// len starts at 0 until set.
    /// </summary>
    public class Filed
    {
        public string description;
        public string type;
        public byte len;
        public List<FiledItem> listFiledItem;

        public Filed()
        {
            this.description = "";
            this.type = "";
            this.listFiledItem = new List<FiledItem> { };
            this.len = 0;
        }
    }
    /// <summary>
    /// Ties a loginfo string and a logtype string to an ordered list of Filed entries.
    /// </summary>
    public class Para
    {
        public string loginfo;
        public string logtype;
        public List<Filed> listFiled;

        public Para()
        {
            this.loginfo = "";
            this.logtype = "";
            this.listFiled = new List<Filed> { };
        }
    }
    /// <summary>
    /// Automatic-mode settings: the log-type table, the LogInfo groups and the Para entries, all
    /// created empty.
    /// </summary>
    public class cAuto
    {
        public logType logtype;
        public List<LogInfo> listLogInfo;
        public List<Para> listPara;

        public cAuto()
        {
            this.logtype = new logType();
            this.listLogInfo = new List<LogInfo> { };
            this.listPara = new List<Para> { };
        }
    }
    #endregion
    #region 手动模式 串口Log Set
    /// <summary>
    /// Manual-mode settings carry only Para entries, with no type table or info groups.
    /// </summary>
    public class cManual
    {
        public List<Para> listPara;

        public cManual()
        {
            this.listPara = new List<Para> { };
        }
    }
    #endregion

    /// <summary>
    /// Top-level UART log settings; it holds only the automatic-mode block, so cManual is not
    /// reached through this type.
    /// </summary>
    public class cUartLogSet
    {
        public cAuto auto;

        public cUartLogSet()
        {
            this.auto = new cAuto();
        }
    }
    /// <summary>
    /// Builds download frames itself, without the protocol selection Dfu applies; each builder
    /// writes marker, command, length and payload, then closes with a 16-bit sum taken from
    /// GetChecksum.
    /// </summary>
    public class cUpdate
    {
        #region Common
        /// <summary>
        /// Returns the plain int sum of len bytes from offset with no truncation; frame builders
        /// keep the low 16 bits and ProgramEndFrameBuild stores all 32. Reading past the array end
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int GetChecksum(byte[] bytesToCalc, int offset, int len)
        {
            int Checksum = 0;
            for (int i = 0; i < len; i++)
            {
                Checksum += bytesToCalc[offset + i];
            }
            return Checksum;
        }
        #endregion
        /// <summary>
        /// Frame with command 0x0000 and a fixed six-byte ASCII payload, 14 bytes in all.
        /// </summary>
        public byte[] IspCheckFrameBuild()
        {
            // totalLen is both the data_len field and the payload size; the frame adds eight bytes
            // around it: two marker, two command, two length and two sum.
            ushort totalLen = 6;
            DfuFrameInfo ispCheckFrame = new DfuFrameInfo(totalLen);
            byte[] frameData = new byte[totalLen + 8];
            ispCheckFrame.cmd_type = 0x00;
            ispCheckFrame.check_sum = 0x00;
            ispCheckFrame.data_len = totalLen;
            ispCheckFrame.arrayData[0] = (byte)'G';
            ispCheckFrame.arrayData[1] = (byte)'R';
            ispCheckFrame.arrayData[2] = (byte)'5';
            ispCheckFrame.arrayData[3] = (byte)'5';
            ispCheckFrame.arrayData[4] = (byte)'1';
            ispCheckFrame.arrayData[5] = (byte)'x';
            UInt32 frameDataPos = 0;
            frameData[frameDataPos++] = (byte)'D';
            frameData[frameDataPos++] = (byte)'G';
            frameData[frameDataPos++] = (byte)(ispCheckFrame.cmd_type & 0xff);
            frameData[frameDataPos++] = (byte)((ispCheckFrame.cmd_type >> 8) & 0xff);
            frameData[frameDataPos++] = (byte)(totalLen & 0xff);
            frameData[frameDataPos++] = (byte)((totalLen >> 8) & 0xff);
            for (ushort i = 0; i < totalLen; i++)
            {
                frameData[frameDataPos++] = (byte)(ispCheckFrame.arrayData[i]);
            }
            // The sum starts at index 2, leaving out the 'D' 'G' marker, and spans command, length
            // and payload (6 + 4 = 10 bytes): 0 + 0 + 6 + 0 + 428 = 434 = 0x01B2, written as 0xB2
            // then 0x01.
            ispCheckFrame.check_sum = (ushort)(this.GetChecksum(frameData, 2, totalLen + 4));
            frameData[frameDataPos++] = (byte)(ispCheckFrame.check_sum & 0xff);
            frameData[frameDataPos++] = (byte)((ispCheckFrame.check_sum >> 8) & 0xff);
            return frameData;
        }
        #region Common Dfu
        /// <summary>
        /// Command 0x23 with a 41-byte payload, a zero byte followed by 40 bytes copied from the
        /// image-info block at the end of binArray, giving a 49-byte frame.
        /// </summary>
        public byte[] ProgramStartFrameBuild(byte[] binArray, bool bEncrypted)
        {
            byte[] frameData = null;
            ushort totalLen = 0x29;
            int checkSum = 0;
            int appAddr = 0;
            // In an encrypted image the info block sits before the trailing encryption block, so
            // the start index moves back by BLE_ENC_INFO_LEN as well; binArray must hold 40 bytes
            // from appAddr or the copy throws.
            if (bEncrypted)
            {
                appAddr = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
            }
            else
            {
                appAddr = binArray.Length - Const.BLE_IMG_INFO_LEN;
            }
            DfuFrameInfo pdfuStart = new DfuFrameInfo(totalLen);
            pdfuStart.cmd_type = 0x23;
            pdfuStart.data_len = totalLen;
            pdfuStart.check_sum = 0x00;
            int i = 0;
            pdfuStart.arrayData[i++] = 0x00;
            // The loop copies totalLen - 1 = 40 bytes because the first payload slot already holds
            // the zero byte.
            for (int j = 0; j < (totalLen - 1); j++)
            {
                pdfuStart.arrayData[i++] = binArray[appAddr + j];
            }
            int wr = 0;
            frameData = new byte[totalLen + 8];
            frameData[wr++] = (byte)('D');
            frameData[wr++] = (byte)('G');
            frameData[wr++] = (byte)(pdfuStart.cmd_type & 0xff);
            frameData[wr++] = (byte)((pdfuStart.cmd_type >> 8) & 0xff);
            frameData[wr++] = (byte)(pdfuStart.data_len & 0xff);
            frameData[wr++] = (byte)((pdfuStart.data_len >> 8) & 0xff);
            for (int j = 0; j < totalLen; j++)
            {
                frameData[wr++] = pdfuStart.arrayData[j];
            }
            // Only the low 16 bits of the sum are sent; a sum of 0x1A2B3 goes out as 0xB3 then
            // 0xA2.
            checkSum = this.GetChecksum(frameData, 2, totalLen + 4);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }

        /// <summary>
        /// Announces a data segment with command 0x23 and a nine-byte payload: a flash selector,
        /// the target address and binArray.Length, both 32-bit little-endian; the frame is 17
        /// bytes.
        /// </summary>
        public byte[] ProgramDataStartBuild(byte[] binArray, bool bExFlash, UInt32 addr)
        {
            byte[] frameData = null;
            UInt16 totalLen = 9;
            int checkSum = 0;
            DfuFrameInfo pdfuStart = new DfuFrameInfo(totalLen);
            pdfuStart.check_sum = 0x00;
            pdfuStart.data_len = totalLen;
            pdfuStart.cmd_type = 0x23; //cmd_id
            int i = 0;
            // The selector is 0x01 when external flash is asked for and 0x00 otherwise; it is the
            // first payload byte.
            if (bExFlash)
            {
                pdfuStart.arrayData[i++] = 0x01;
            }
            else
            {
                pdfuStart.arrayData[i++] = 0x00;
            }
            //////////程序段在flash的地址
            pdfuStart.arrayData[i++] = (byte)(addr & 0xff);
            pdfuStart.arrayData[i++] = (byte)((addr >> 8) & 0xff);
            pdfuStart.arrayData[i++] = (byte)((addr >> 16) & 0xff);
            pdfuStart.arrayData[i++] = (byte)((addr >> 24) & 0xff);

            // The segment length is the whole array, so callers pass exactly the bytes to be
            // written; 0x1000 bytes encode as 00 10 00 00.
            int Len = binArray.Length;
            pdfuStart.arrayData[i++] = (byte)(Len & 0xff);
            pdfuStart.arrayData[i++] = (byte)((Len >> 8) & 0xff);
            pdfuStart.arrayData[i++] = (byte)((Len >> 16) & 0xff);
            pdfuStart.arrayData[i++] = (byte)((Len >> 24) & 0xff);

            int wr = 0;
            frameData = new byte[totalLen + 8];
            frameData[wr++] = (byte)('D');
            frameData[wr++] = (byte)('G');
            frameData[wr++] = (byte)(pdfuStart.cmd_type & 0xff);
            frameData[wr++] = (byte)((pdfuStart.cmd_type >> 8) & 0xff);
            frameData[wr++] = (byte)(pdfuStart.data_len & 0xff);
            frameData[wr++] = (byte)((pdfuStart.data_len >> 8) & 0xff);
            for (i = 0; i < totalLen; i++)
            {
                frameData[wr++] = pdfuStart.arrayData[i];
            }
            checkSum = this.GetChecksum(frameData, 2, totalLen + 4);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }
        /// <summary>
        /// Same as ProgramStartFrameBuild without the leading zero byte: the payload is the 40 info
        /// bytes alone (0x28), and the frame is 48 bytes.
        /// </summary>
        public byte[] ProgramStartFrameBuildEx(byte[] binArray, bool bEncrypted)
        {
            byte[] frameData = null;
            ushort totalLen = 0x28;
            int checkSum = 0;
            int appAddr = 0;
            if (bEncrypted)
            {
                appAddr = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
            }
            else
            {
                appAddr = binArray.Length - Const.BLE_IMG_INFO_LEN;
            }
            DfuFrameInfo pdfuStart = new DfuFrameInfo(totalLen);
            pdfuStart.cmd_type = 0x23;
            pdfuStart.data_len = totalLen;
            pdfuStart.check_sum = 0x00;
            int i = 0;
            for (int j = 0; j < totalLen; j++)
            {
                pdfuStart.arrayData[i++] = binArray[appAddr + j];
            }
            int wr = 0;
            frameData = new byte[totalLen + 8];
            frameData[wr++] = (byte)('D');
            frameData[wr++] = (byte)('G');
            frameData[wr++] = (byte)(pdfuStart.cmd_type & 0xff);
            frameData[wr++] = (byte)((pdfuStart.cmd_type >> 8) & 0xff);
            frameData[wr++] = (byte)(pdfuStart.data_len & 0xff);
            frameData[wr++] = (byte)((pdfuStart.data_len >> 8) & 0xff);
            for (int j = 0; j < totalLen; j++)
            {
                frameData[wr++] = pdfuStart.arrayData[j];
            }
            checkSum = this.GetChecksum(frameData, 2, totalLen + 4);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }
        #endregion
        /// <summary>
        /// Writes len image bytes starting at binArray[offset] to loadaddr + offset under command
        /// BLE_DFU_PROGRAM_FLASH. The payload is a 0x01 write code, the 32-bit address, a 16-bit
        /// count and the data, so its length is len + 7 and the frame len + 15.
        /// </summary>
        public byte[] ProgramFlashFrameBuild(byte[] binArray, UInt32 offset, int len, UInt32 loadaddr)
        {
            byte[] frameData = null;
            int frameDataPos = 0;
            UInt16 type = Const.BLE_DFU_PROGRAM_FLASH;
            // Example: len 1024 gives length 1031 (0x0407) and a 1039-byte frame; length must fit
            // 16 bits, so len can be at most 65528.
            int length = len + 7;
            int checkSum = 0;
            UInt32 address = 0;
            frameData = new byte[len + 15];
            frameData[frameDataPos++] = (byte)'D';
            frameData[frameDataPos++] = (byte)'G';
            frameData[frameDataPos++] = (byte)(type & 0xff);
            frameData[frameDataPos++] = (byte)((type >> 8) & 0xff);
            frameData[frameDataPos++] = (byte)(length & 0xff);
            frameData[frameDataPos++] = (byte)((length >> 8) & 0xff);
            frameData[frameDataPos++] = 0x01;  //write flash

            // offset serves both as the index into binArray and as the distance from loadaddr:
            // loadaddr 0x01002000 with offset 0x400 writes address 0x01002400.
            address = (loadaddr + offset);
            frameData[frameDataPos++] = (byte)(address & 0xff);
            frameData[frameDataPos++] = (byte)((address >> 8) & 0xff);
            frameData[frameDataPos++] = (byte)((address >> 16) & 0xff);
            frameData[frameDataPos++] = (byte)((address >> 24) & 0xff);


            // The count field is 16 bits, so one frame carries at most 65535 data bytes.
            frameData[frameDataPos++] = (byte)(len & 0xff);
            frameData[frameDataPos++] = (byte)((len >> 8) & 0xff);
            for (int i = 0; i < len; i++)
            {
                frameData[frameDataPos++] = binArray[offset + i];
            }
            // The sum covers length + 4 bytes from index 2: the command, the length field and the
            // whole payload, but not the marker or the sum itself.
            checkSum = GetChecksum(frameData, 2, length + 4);
            frameData[frameDataPos++] = (byte)(checkSum & 0xff);
            frameData[frameDataPos++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }
        #region Common
        /// <summary>
        /// Same layout as ProgramFlashFrameBuild, except the first payload byte picks the target,
        /// 0x11 for external flash and 0x01 for internal, and the address is flashAddr + offset.
        /// </summary>
        public byte[] ProgramDataFrameBuild(byte[] binArray, UInt32 offset, int len, bool bExFlash, UInt32 flashAddr)
        {
            byte[] frameData = null;
            int frameDataPos = 0;
            UInt16 type = Const.BLE_DFU_PROGRAM_FLASH;
            int length = len + 7;
            int checkSum = 0;
            UInt32 address = 0;
            frameData = new byte[len + 15];
            frameData[frameDataPos++] = (byte)'D';
            frameData[frameDataPos++] = (byte)'G';
            frameData[frameDataPos++] = (byte)(type & 0xff);
            frameData[frameDataPos++] = (byte)((type >> 8) & 0xff);
            frameData[frameDataPos++] = (byte)(length & 0xff);
            frameData[frameDataPos++] = (byte)((length >> 8) & 0xff);
            if (bExFlash)
            {
                frameData[frameDataPos++] = 0x11;  //write ext flash
            }
            else
            {
                frameData[frameDataPos++] = 0x01;  //write int flash            
            }
            address = (flashAddr + offset);
            frameData[frameDataPos++] = (byte)(address & 0xff);
            frameData[frameDataPos++] = (byte)((address >> 8) & 0xff);
            frameData[frameDataPos++] = (byte)((address >> 16) & 0xff);
            frameData[frameDataPos++] = (byte)((address >> 24) & 0xff);


            frameData[frameDataPos++] = (byte)(len & 0xff);
            frameData[frameDataPos++] = (byte)((len >> 8) & 0xff);
            for (int i = 0; i < len; i++)
            {
                frameData[frameDataPos++] = binArray[offset + i];
            }
            checkSum = GetChecksum(frameData, 2, length + 4);
            frameData[frameDataPos++] = (byte)(checkSum & 0xff);
            frameData[frameDataPos++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }
        #endregion
        /// <summary>
        /// Command 0x24 form with no write-code byte: the payload is the 32-bit address, a 16-bit
        /// count and the data, len + 6 bytes, giving a len + 14 byte frame; len 256 yields data_len
        /// 262.
        /// </summary>
        public byte[] ProgramFlashFrameBuildEx(byte[] binArray, UInt32 offset, int len, UInt32 loadaddr)
        {
            byte[] frameData = null;

            ushort DataLen = (ushort)(len + 6); //cmd_type+offset+rlen+data[len]
            int wr = 0;
            UInt32 flashAddr = 0;
            DfuFrameInfo WriteFlashFrame = new DfuFrameInfo(DataLen);

            WriteFlashFrame.check_sum = 0x00;
            WriteFlashFrame.cmd_type = 0x24;  //cmd_id
            WriteFlashFrame.data_len = DataLen;
            int i = 0;
            flashAddr = (loadaddr + offset);
            //////////程序段在flash的地址
            WriteFlashFrame.arrayData[i++] = (byte)(flashAddr & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((flashAddr >> 8) & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((flashAddr >> 16) & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((flashAddr >> 24) & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)(len & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((len >> 8) & 0xff);
            for (int j = 0; j < len; j++)
            {
                WriteFlashFrame.arrayData[i++] = binArray[offset + j];
            }

            frameData = new byte[DataLen + 8];
            int checkSum = 0;
            wr = 0;
            frameData[wr++] = (byte)('D');
            frameData[wr++] = (byte)('G');
            frameData[wr++] = (byte)(WriteFlashFrame.cmd_type & 0xff);
            frameData[wr++] = (byte)((WriteFlashFrame.cmd_type >> 8) & 0xff);
            frameData[wr++] = (byte)(WriteFlashFrame.data_len & 0xff);
            frameData[wr++] = (byte)((WriteFlashFrame.data_len >> 8) & 0xff);
            for (i = 0; i < DataLen; i++)
            {
                frameData[wr++] = WriteFlashFrame.arrayData[i];
            }
            checkSum = this.GetChecksum(frameData, 2, DataLen + 4);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }
        #region Common
        /// <summary>
        /// Closes a download with command BLE_DFU_PROGRAM_END and a five-byte payload, the reset
        /// type and a 32-bit sum of the entire binArray, 13 bytes in all.
        /// </summary>
        public byte[] ProgramEndFrameBuild(byte[] binArray, byte resetType)
        {
            byte[] frameData = null;
            int wr = 0;
            UInt16 cmd_type = Const.BLE_DFU_PROGRAM_END;
            UInt16 data_len = 5;
            int checkSum = 0;
            frameData = new byte[13];
            frameData[wr++] = (byte)('D');
            frameData[wr++] = (byte)('G');
            frameData[wr++] = (byte)(cmd_type & 0xff);
            frameData[wr++] = (byte)((cmd_type >> 8) & 0xff);
            frameData[wr++] = (byte)(data_len & 0xff);
            frameData[wr++] = (byte)((data_len >> 8) & 0xff);
            frameData[wr++] = resetType;
            // The image sum keeps all 32 bits: bytes 0x01 and 0xFF sum to 0x100 and are sent as 00
            // 01 00 00.
            checkSum = this.GetChecksum(binArray, 0, binArray.Length);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            frameData[wr++] = (byte)((checkSum >> 16) & 0xff);
            frameData[wr++] = (byte)((checkSum >> 24) & 0xff);

            // The frame sum is taken after the image sum is written, because it covers those four
            // bytes as well as the reset type, command and length.
            checkSum = this.GetChecksum(frameData, 2, data_len + 4);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }

        #endregion
    }

    /// <summary>
    /// Debug routing settings written as XML attributes of the same names; each byte starts at 0.
    /// </summary>
    public class DbgPara
    {
        [XmlAttribute("DataStreamFlag")]
        public byte DataStreamFlag { get; set; }
        [XmlAttribute("SeriaDataDest")]
        public byte SeriaDataDest { get; set; }
        [XmlAttribute("HidDataDest")]
        public byte HidDataDest { get; set; }
        public DbgPara()
        {
            DataStreamFlag = 0;
            HidDataDest = 0;
            SeriaDataDest = 0;
        }

    }
    public class DebugCheck
    {
        /// <summary>
        /// Appends one record per call to DebugLog\yyyy_MM_dd.log under the application folder,
        /// creating the folder and that day's file when absent, so all errors from one date collect
        /// in a single file.
        /// </summary>
        public static void WriteErrLog(string title, Exception error)
        {
            string date = DateTime.Now.ToString("yyyyMMddhhmmss");
            // Application.StartupPath is the folder of the running executable, so the log folder
            // moves with the installation.
            string logfolder = Application.StartupPath + "\\DebugLog";
            if (!Directory.Exists(logfolder))
            {
                Directory.CreateDirectory(logfolder);
            }
            string logfile = string.Format("{0}\\{1}.log", logfolder, DateTime.Now.ToString("yyyy_MM_dd"));
            if (!File.Exists(logfile))
            {
                // Close releases the handle returned by File.Create at once, so the AppendText
                // call below can open the file.
                File.Create(logfile).Close();
            }
            StringBuilder szLog = new StringBuilder();
            szLog.Append("------------------------------------------------------\r\n");
            szLog.Append("Date:       " + DateTime.Now.ToString() + "\r\n");
            szLog.Append("Log_Positon:" + title + "\r\n");
            // error must not be null, since Message and StackTrace are read directly; an exception
            // that was never thrown has a null StackTrace and that line ends empty.
            szLog.Append("Log_Info:   " + error.Message + "\r\n");
            szLog.Append("Log_Info:   " + error.StackTrace + "\r\n");
            szLog.Append("------------------------------------------------------\r\n");
            // The using block disposes the writer even if Write throws, so the file handle is
            // released either way.
            using (StreamWriter sw = File.AppendText(logfile))
            {
                sw.Write(szLog);
                sw.Flush();
                sw.Close();
            }
        }
    }

    /// <summary>
    /// Front end for frame building. Most methods route to Global.dfu_c4 or Global.dfu_c0 by
    /// Global.usersets.dfucfg.protocol, which is read on every call, so a protocol change applies
    /// to the next frame. Some methods use dfu_c4 regardless, and some return null when c4 is not
    /// selected. ProgramStartFrameBuildEx, ProgramFlashFrameBuildEx, FlashUpdateFrame and
    /// UpdateFlashFrameBuild assemble their frames here.
    /// </summary>
    public class Dfu
    {
        //sysconfig
        public cSysConfig sysConfig;
        //soc
        public byte[] bootInfo;

        /// <summary>
        /// Image description pushed into the chosen builder by ProgramStartFrameBuild and read
        /// directly by ProgramFlashFrameBuildEx, so it must be set before either is called.
        /// </summary>
        public cImageInfo binInfo;
        #region Common_dfu
        /// <summary>
        /// Uses dfu_c4 whatever protocol is configured.
        /// </summary>
        public byte[] IspCheckFrameBuild()
        {
            return Global.dfu_c4.IspCheckFrameBuild();
        }
        public byte[] GetInfoFrameBuild()
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.GetInfoFrameBuild();
            }
            else
            {
                return Global.dfu_c0.GetInfoFrameBuild();
            }
        }

        public byte[] ResetFrameBuild(string strResetType)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                // The chosen builder receives this object's sysConfig just before building, so
                // sysConfig must be assigned first; the assignment stays on the shared global
                // builder after the call.
                Global.dfu_c4.sysConfig = sysConfig;
                return Global.dfu_c4.ResetFrameBuild(strResetType);
            }
            else
            {
                Global.dfu_c0.sysConfig = sysConfig;
                return Global.dfu_c0.ResetFrameBuild(strResetType);
            }
        }
        public byte[] WriteRamFrameBuild(string strAddr, string strData, string strLen)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.WriteRamFrameBuild(strAddr, strData, strLen);
            }
            else
            {
                return Global.dfu_c0.WriteRamFrameBuild(strAddr, strData, strLen);
            }
        }
        /// <summary>
        /// RAM program frames come from dfu_c4 only; there is no c0 branch.
        /// </summary>
        public byte[] ProgramRamFrameBuild(byte[] binArray, UInt32 offset, int len)
        {
            return Global.dfu_c4.ProgramRamFrameBuild(binArray, offset, len);
        }
        public byte[] ReadRamFrameBuild(string strAddr, string strLen)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.ReadRamFrameBuild(strAddr, strLen);
            }
            else
            {
                return Global.dfu_c0.ReadRamFrameBuild(strAddr, strLen);
            }

        }
        public byte[] DumpFlashFrameBuild(string strAddr, string strLen, byte flashType)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.DumpFlashFrameBuild(strAddr, strLen, flashType);
            }
            else
            {
                // The c0 builder takes no flash type, so flashType is dropped on this path.
                return Global.dfu_c0.DumpFlashFrameBuild(strAddr, strLen);
            }
        }
        /// <summary>
        /// Erase frames come from dfu_c4 whatever protocol is set.
        /// </summary>
        public byte[] EraseFlashFrameBuild(string strPage, byte eraseType)
        {
            return Global.dfu_c4.EraseFlashFrameBuild(strPage, eraseType);
        }
        public byte[] ProgramStartFrameBuild(byte[] binArray, bool bEncrypted)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                // binInfo is copied into the global builder before the call, so later calls on
                // that builder also see this image.
                Global.dfu_c4.binInfo = binInfo;
                return Global.dfu_c4.ProgramStartFrameBuild(binArray, bEncrypted);
            }
            else
            {
                Global.dfu_c0.binInfo = binInfo;
                return Global.dfu_c0.ProgramStartFrameBuild(binArray, bEncrypted);
            }
        }
        public byte[] ProgramDataStartBuild(byte[] binArray, bool bExFlash, UInt32 addr)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.ProgramDataStartBuild(binArray, bExFlash, addr);
            }
            else//c0 application is unused, so c0 don't progress this function.
            {
                // Without the c4 protocol no frame is built and callers get null, so they must
                // check before sending.
                return null;
            }
        }
        /// <summary>
        /// Follows the layout of cUpdate.ProgramStartFrameBuildEx, with 40 info bytes, command 0x23
        /// and a 48-byte frame, but takes its sum from this.GetChecksum, which dispatches by
        /// protocol.
        /// </summary>
        public byte[] ProgramStartFrameBuildEx(byte[] binArray, bool bEncrypted)
        {
            byte[] frameData = null;
            ushort totalLen = 0x28;
            int checkSum = 0;
            int appAddr = 0;
            if (bEncrypted)
            {
                appAddr = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
            }
            else
            {
                appAddr = binArray.Length - Const.BLE_IMG_INFO_LEN;
            }
            DfuFrameInfo pdfuStart = new DfuFrameInfo(totalLen);
            pdfuStart.cmd_type = 0x23;
            pdfuStart.data_len = totalLen;
            pdfuStart.check_sum = 0x00;
            int i = 0;
            for (int j = 0; j < totalLen; j++)
            {
                pdfuStart.arrayData[i++] = binArray[appAddr + j];
            }
            int wr = 0;
            frameData = new byte[totalLen + 8];
            frameData[wr++] = (byte)('D');
            frameData[wr++] = (byte)('G');
            frameData[wr++] = (byte)(pdfuStart.cmd_type & 0xff);
            frameData[wr++] = (byte)((pdfuStart.cmd_type >> 8) & 0xff);
            frameData[wr++] = (byte)(pdfuStart.data_len & 0xff);
            frameData[wr++] = (byte)((pdfuStart.data_len >> 8) & 0xff);
            for (int j = 0; j < totalLen; j++)
            {
                frameData[wr++] = pdfuStart.arrayData[j];
            }
            checkSum = this.GetChecksum(frameData, 2, totalLen + 4);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }
        public byte[] ProgramFlashFrameBuild(byte[] binArray, UInt32 offset, int len)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.ProgramFlashFrameBuild(binArray, offset, len);
            }
            else
            {
                return Global.dfu_c0.ProgramFlashFrameBuild(binArray, offset, len);
            }
        }
        public byte[] ProgramDataFrameBuild(byte[] binArray, UInt32 offset, int len, bool bExFlash, UInt32 flashAddr)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.ProgramDataFrameBuild(binArray, offset, len, bExFlash, flashAddr);
            }
            else //c0
            {
                return null;
            }
        }
        /// <summary>
        /// Builds the command 0x24 write frame here, taking the base address from
        /// binInfo.bootInfo.u32LoadAddr rather than from a parameter; binInfo must be set or this
        /// throws NullReferenceException.
        /// </summary>
        public byte[] ProgramFlashFrameBuildEx(byte[] binArray, UInt32 offset, int len)
        {
            byte[] frameData = null;

            ushort DataLen = (ushort)(len + 6); //cmd_type+offset+rlen+data[len]
            int wr = 0;
            UInt32 flashAddr = 0;
            DfuFrameInfo WriteFlashFrame = new DfuFrameInfo(DataLen);

            WriteFlashFrame.check_sum = 0x00;
            WriteFlashFrame.cmd_type = 0x24;  //cmd_id
            WriteFlashFrame.data_len = DataLen;
            int i = 0;
            // Example: u32LoadAddr 0x01002000 and offset 0x200 give address 0x01002200, written as
            // bytes 00 22 00 01.
            flashAddr = (binInfo.bootInfo.u32LoadAddr + offset);
            //////////程序段在flash的地址
            WriteFlashFrame.arrayData[i++] = (byte)(flashAddr & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((flashAddr >> 8) & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((flashAddr >> 16) & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((flashAddr >> 24) & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)(len & 0xff);
            WriteFlashFrame.arrayData[i++] = (byte)((len >> 8) & 0xff);
            for (int j = 0; j < len; j++)
            {
                WriteFlashFrame.arrayData[i++] = binArray[offset + j];
            }

            frameData = new byte[DataLen + 8];
            int checkSum = 0;
            wr = 0;
            frameData[wr++] = (byte)('D');
            frameData[wr++] = (byte)('G');
            frameData[wr++] = (byte)(WriteFlashFrame.cmd_type & 0xff);
            frameData[wr++] = (byte)((WriteFlashFrame.cmd_type >> 8) & 0xff);
            frameData[wr++] = (byte)(WriteFlashFrame.data_len & 0xff);
            frameData[wr++] = (byte)((WriteFlashFrame.data_len >> 8) & 0xff);
            for (i = 0; i < DataLen; i++)
            {
                frameData[wr++] = WriteFlashFrame.arrayData[i];
            }
            checkSum = this.GetChecksum(frameData, 2, DataLen + 4);
            frameData[wr++] = (byte)(checkSum & 0xff);
            frameData[wr++] = (byte)((checkSum >> 8) & 0xff);
            return frameData;
        }
        public byte[] ProgramEndFrameBuild(byte[] binArray, byte resetType)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.ProgramEndFrameBuild(binArray, resetType);
            }
            else//c0
            {
                return Global.dfu_c0.ProgramEndFrameBuild(binArray, resetType);
            }
        }

        /// <summary>
        /// Sends the parsed hex bytes as the whole command 0x26 payload, so the frame is byte count
        /// + 8 long; strAddr must still be valid hex or Convert.ToInt32 throws FormatException.
        /// </summary>
        public byte[] FlashUpdateFrame(string strAddr, string strData)
        {
            byte[] fDataArr = StringPro.HexStringToByte(strData, " ");
            int Flash_Addr = Convert.ToInt32(strAddr, 16);
            ushort fLen = (ushort)fDataArr.Length;
            DfuFrameInfo fUpdateFrame = new DfuFrameInfo(fLen);

            fUpdateFrame.check_sum = 0x00;
            fUpdateFrame.cmd_type = 0x26;
            fUpdateFrame.data_len = fLen;
            int CheckSum = 0;
            byte[] frameData = new byte[fLen + 8];
            uint frameDataPos = 0;
            frameData[frameDataPos++] = (byte)'D';
            frameData[frameDataPos++] = (byte)'G';
            frameData[frameDataPos++] = (byte)(fUpdateFrame.cmd_type & 0xff);
            frameData[frameDataPos++] = (byte)((fUpdateFrame.cmd_type >> 8) & 0xff);
            frameData[frameDataPos++] = (byte)(fUpdateFrame.data_len & 0xff);
            frameData[frameDataPos++] = (byte)((fUpdateFrame.data_len >> 8) & 0xff);
            for (int j = 0; j < fDataArr.Length; j++)
            {
                frameData[frameDataPos++] = fDataArr[j];
            }
            CheckSum = this.GetChecksum(frameData, 2, fLen + 4);
            frameData[frameDataPos++] = (byte)(CheckSum & 0xff);
            frameData[frameDataPos++] = (byte)((CheckSum >> 8) & 0xff);
            return frameData;
        }
        /// <summary>
        /// Command 0x26 with payload flashType, 32-bit address, 16-bit count and the first rLen
        /// data bytes; strAddr is read as hex but strLen as decimal.
        /// </summary>
        public byte[] UpdateFlashFrameBuild(string strAddr, string strLen, string strData, byte flashType)
        {
            byte[] fDataArr = StringPro.HexStringToByte(strData, " ");
            int Flash_Addr = Convert.ToInt32(strAddr, 16);
            ushort rLen = Convert.ToUInt16(strLen);
            // A count larger than the supplied data returns null, and a smaller one sends only the
            // first rLen bytes: strLen "4" with five hex bytes gives data_len 11 and a 19-byte
            // frame.
            if (rLen > fDataArr.Length)
            {
                return null;
            }
            ushort fLen = (ushort)(rLen + 7);
            DfuFrameInfo fUpdateFrame = new DfuFrameInfo(fLen);

            fUpdateFrame.data_len = fLen;
            fUpdateFrame.cmd_type = 0x26;

            int j = 0;
            fUpdateFrame.arrayData[j++] = flashType;
            fUpdateFrame.arrayData[j++] = (byte)(Flash_Addr & 0xff);
            fUpdateFrame.arrayData[j++] = (byte)((Flash_Addr >> 8) & 0xff);
            fUpdateFrame.arrayData[j++] = (byte)((Flash_Addr >> 16) & 0xff);
            fUpdateFrame.arrayData[j++] = (byte)((Flash_Addr >> 24) & 0xff);

            fUpdateFrame.arrayData[j++] = (byte)(rLen & 0xff);
            fUpdateFrame.arrayData[j++] = (byte)((rLen >> 8) & 0xff);
            for (int i = 0; i < rLen; i++)
            {
                fUpdateFrame.arrayData[j++] = fDataArr[i];
            }

            int CheckSum = 0;
            byte[] frameData = new byte[fLen + 8];
            int k = fDataArr.Length;
            int frameDataPos = 0;
            uint position = 0;
            frameData[position++] = (byte)'D';
            frameData[position++] = (byte)'G';
            frameData[position++] = (byte)(fUpdateFrame.cmd_type & 0xff);
            frameData[position++] = (byte)((fUpdateFrame.cmd_type >> 8) & 0xff);
            frameData[position++] = (byte)(fUpdateFrame.data_len & 0xff);
            frameData[position++] = (byte)((fUpdateFrame.data_len >> 8) & 0xff);
            for (int i = 0; i < fLen; i++)
            {
                frameData[position++] = fUpdateFrame.arrayData[i];
            }
            // The checksum is kept in frameDataPos, which here holds the sum rather than a
            // position, and its low 16 bits close the frame.
            frameDataPos = GetChecksum(frameData, 2, fLen + 4);
            frameData[position++] = (byte)(frameDataPos & 0xff);
            frameData[position++] = (byte)((frameDataPos >> 8) & 0xff);
            return frameData;
        }
        /// <summary>
        /// The system-config and NVDS builders below pass their string arguments unchanged to
        /// whichever builder the protocol selects.
        /// </summary>
        public byte[] SysConfigReadFrameBuild(string strAddr, string strLen)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.SysConfigReadFrameBuild(strAddr, strLen);
            }
            else
            {
                return Global.dfu_c0.SysConfigReadFrameBuild(strAddr, strLen);
            }
        }
        public byte[] SysConfigUpdateFrameBuild(string strAddr, string strData, string strLen)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.SysConfigUpdateFrameBuild(strAddr, strData, strLen);
            }
            else
            {
                return Global.dfu_c0.SysConfigUpdateFrameBuild(strAddr, strData, strLen);
            }
        }
        public byte[] SysConfigDeleteFrameBuild(string strIdx)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.SysConfigDeleteFrameBuild(strIdx);
            }
            else
            {
                return Global.dfu_c0.SysConfigDeleteFrameBuild(strIdx);
            }
        }
        public byte[] NVDSWriteFrameBuild(string strTagID, string strLen, string strData)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.NVDSWriteFrameBuild(strTagID, strLen, strData);
            }
            else
            {
                return Global.dfu_c0.NVDSWriteFrameBuild(strTagID, strLen, strData);
            }
        }
        public byte[] NVDSReadFrameBuild(string strTagID)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.NVDSReadFrameBuild(strTagID);
            }
            else
            {
                return Global.dfu_c0.NVDSReadFrameBuild(strTagID);
            }
        }
        public byte[] NVDSDelFrameBuild(string strTagID)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.NVDSDelFrameBuild(strTagID);
            }
            else
            {
                return Global.dfu_c0.NVDSDelFrameBuild(strTagID);
            }
        }
        public byte[] NVDSSetFrameBuild(string strStartAddr, string strPageSize)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.NVDSSetFrameBuild(strStartAddr, strPageSize);
            }
            else
            {
                return Global.dfu_c0.NVDSSetFrameBuild(strStartAddr, strPageSize);
            }
        }
        public byte[] EfuseWriteFrameBuild(string strOffset, string strData, string strlen)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.EfuseWriteFrameBuild(strOffset, strData, strlen);
            }
            else
            {
                return Global.dfu_c0.EfuseWriteFrameBuild(strOffset, strData, strlen);
            }
        }
        /// <summary>
        /// Overload for raw bytes and a numeric offset, dispatched the same way as the string form.
        /// </summary>
        public byte[] EfuseWriteFrameBuild(int offset, byte[] arrData, int len)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.EfuseWriteFrameBuild(offset, arrData, len);
            }
            else
            {
                return Global.dfu_c0.EfuseWriteFrameBuild(offset, arrData, len);
            }
        }
        public byte[] EfuseReadFrameBuild(string strOffset, string strlen)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.EfuseReadFrameBuild(strOffset, strlen);
            }
            else
            {
                return Global.dfu_c0.EfuseReadFrameBuild(strOffset, strlen);
            }
        }
        /// <summary>
        /// Only the c0 builder makes this frame; with c4 selected the result is null.
        /// </summary>
        public byte[] EfuseReadORFrameBuild(string strOffset, string strlen)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return null;
            }
            else
            {
                return Global.dfu_c0.EfuseReadORFrameBuild(strOffset, strlen);
            }

        }
        /// <summary>
        /// Flash pin configuration exists only for c4; any other protocol gets null.
        /// </summary>
        public byte[] FlashCfgFrameBuild(byte mux, byte pin, byte group)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.FlashCfgFrameBuild(mux, pin, group);
            }
            return null;
        }
        /// <summary>
        /// Flash ID, register read and write, resume, the four-argument crystal calibration and DUT
        /// reset below always go to dfu_c4.
        /// </summary>
        public byte[] GetFlashIDFrameBuild(byte flashType)
        {
            return Global.dfu_c4.GetFlashIDFrameBuild(flashType);
        }

        public byte[] RegReadFrameBuild(UInt32 addr)
        {
            return Global.dfu_c4.RegReadFrameBuild(addr);
        }
        public byte[] RegWriteFrameBuild(UInt32 addr, UInt32 val)
        {
            return Global.dfu_c4.RegWriteFrameBuild(addr, val);
        }
        public byte[] DevResumeFrameBuild()
        {
            return Global.dfu_c4.DevResumeFrameBuild();
        }
        public byte[] RssiFrameBuild()
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.RssiFrameBuild();
            }
            else
            {
                return Global.dfu_c0.RssiFrameBuild();
            }
        }
        public byte[] CrystalCaliFrameBuild(bool bSampleAll, bool bSample10Hz)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.CrystalCaliFrameBuild(bSampleAll, bSample10Hz);
            }
            else
            {
                return Global.dfu_c0.CrystalCaliFrameBuild(bSampleAll, bSample10Hz);
            }
        }
        public byte[] CrystalCaliFrameBuild(bool bSampleAll, bool bSample10Hz, byte io_type, byte io_pin)
        {
            return Global.dfu_c4.CrystalCaliFrameBuild(bSampleAll, bSample10Hz, io_type, io_pin);
        }
        public byte[] ResetDutFrameBuild(byte cmd)
        {
            return Global.dfu_c4.ResetDutFrameBuild(cmd);
        }
        /// <summary>
        /// Dispatches the sum by protocol, so the frames assembled in this class use the selected
        /// builder's checksum routine.
        /// </summary>
        public int GetChecksum(byte[] bytesToCalc, int offset, int len)
        {
            if (Global.usersets.dfucfg.protocol == (int)Protocol.c4)
            {
                return Global.dfu_c4.GetChecksum(bytesToCalc, offset, len);
            }
            else
            {
                return Global.dfu_c0.GetChecksum(bytesToCalc, offset, len);
            }
        }
        #endregion
    }
}
