/*
 * Builds the byte frames a host sends to a device to update firmware, read and write RAM, flash,
 * efuse, OTP and configuration areas, and run test commands; it does no I/O itself, and each
 * builder returns a newly allocated array or null. Every frame has the same layout: the two bytes
 * 0x44 0x47, a 16-bit command, a 16-bit payload length, the payload, then a 16-bit checksum, with
 * numeric fields little-endian, so the array is always payload length plus 8 bytes. Each builder
 * writes the header and payload first and calls GetChecksum last, over the four header bytes after
 * the sync pair plus the payload, keeping the low 16 bits. Many builders stage the payload in a
 * DfuFrameInfo's arrayData and then copy it into the frame. Builders for system and boot areas
 * read addresses and lengths from chipInfo when they are called, ProgramStartFrameBuild replaces
 * fwInfo on each call, and builders that parse user text return null for some bad lengths while
 * letting Convert exceptions reach the caller.
 */
using System;    // import System functions

namespace MeltaTec
{
    /// <summary>
    /// Holds the chip and firmware descriptors that some builders read or write; apart from those
    /// fields, every method depends only on its arguments, so the same arguments and the same
    /// chipInfo give byte-identical frames.
    /// </summary>
    public class BleDfu
    {
        /// <summary>
        /// Supplies SysInfoAddr, SysInfoLen, BootInfoAddr and BootInfoLen to the system and boot
        /// area builders; those builders read it on every call, so a caller that changes or
        /// replaces this object changes the addresses and lengths in the next frame it builds.
        /// </summary>
        public ChipInfo chipInfo;
        /// <summary>
        /// Replaced by each call to either ProgramStartFrameBuild overload with a FirmWareInfo
        /// built from that call's image, so after the call it describes the most recently prepared
        /// image, including when the call returned null for an unknown type.
        /// </summary>
        public FirmWareInfo fwInfo;
        public SysConfig sysConfig;

        public bool bCopyMode;
        public uint CopyAddr;

        /// <summary>
        /// Creates chipInfo with the argument 0, so the area builders have an object to read even
        /// before a caller supplies real chip details; fwInfo stays null until a program start
        /// frame is built.
        /// </summary>
        public BleDfu()
        {
            chipInfo = new ChipInfo(0);
        }

        #region Isp
        /// <summary>
        /// Builds the command 0 frame whose payload is six fixed bytes. The frame is 14 bytes: sync
        /// pair, command 00 00, length 06 00, the six bytes and a two-byte checksum.
        /// </summary>
        public byte[] IspCheckFrameBuild()
        {
            ushort payLoadLen = 6;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);

            // Two sync bytes, the payload, and six more for command, length and checksum give 2 +
            // 6 + 6 = 14, the same total as payload length plus 8 used by the other builders.
            byte[] ispFrame = new byte[2 + payLoadLen + 6];         // payload

            dfu.cmd_type = 0;
            dfu.check_sum = 0;
            dfu.data_len = payLoadLen;
            dfu.arrayData[0] = 71;   //g
            dfu.arrayData[1] = 82;   //r
            dfu.arrayData[2] = 53;   //5
            dfu.arrayData[3] = 53;   //5
            dfu.arrayData[4] = 49;   //1
            dfu.arrayData[5] = 120;  //x
            uint index = 0;
            ispFrame[index++] = 0x44; //D
            ispFrame[index++] = 0x47; //G
            // Command 0 is written as 00 00; the shift and mask pattern keeps the byte order the
            // same as in every other builder, low byte first.
            ispFrame[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            ispFrame[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            ispFrame[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            ispFrame[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (ushort i = 0; i < payLoadLen; i++)
            {
                ispFrame[index++] = dfu.arrayData[i];  //payload
            }
            // Summing starts at index 2 so the sync bytes are excluded and covers 4 + 6 = 10
            // bytes: 0 + 0 + 6 + 0 for command and length plus 71 + 82 + 53 + 53 + 49 + 120 = 428
            // for the payload, giving 434 = 0x01B2, written as B2 01.
            dfu.check_sum = (ushort)GetChecksum(ispFrame, 2, payLoadLen + 4);
            ispFrame[index++] = (byte)(dfu.check_sum & 0xFF);
            ispFrame[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return ispFrame;
        }
        #endregion

        #region Dfu
        /// <summary>
        /// Builds the command 1 frame with an empty payload, so only the header and checksum are
        /// sent.
        /// </summary>
        public byte[] GetInfoFrameBuild()
        {
            ushort payLoadLen = 0;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 1;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            // With no payload the frame is exactly 8 bytes: 44 47 01 00 00 00 01 00.
            byte[] dfuFrame = new byte[payLoadLen + 8];

            uint index = 0;
            dfuFrame[index++] = 0x44; //D
            dfuFrame[index++] = 0x47; //G
            dfuFrame[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB

            dfuFrame[index++] = (byte)(payLoadLen & 0xFF);  //dfu.data_len
            dfuFrame[index++] = (byte)((payLoadLen >> 8) & 0xFF);
            // The checksum covers only the command and length bytes here, so it equals the command
            // value 1.
            dfu.check_sum = (ushort)GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index++] = (byte)(dfu.check_sum & 0xFF);
            dfuFrame[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return dfuFrame;
        }
        /// <summary>
        /// Builds the command 2 frame with no payload; it is the fixed 8-byte sequence 44 47 02 00
        /// 00 00 02 00 because the checksum is just the command value.
        /// </summary>
        public byte[] ResetFrameBuild()
        {
            byte[] arrayTx = null;
            int cmd_type = 2;//byte
            int uStr_Len = 0;
            int checksum = 0;

            uStr_Len = 0;
            arrayTx = new byte[uStr_Len + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB                   

            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 2 frame that carries the caller's bytes as its payload, so the same
        /// command can be sent with or without data. A null array throws NullReferenceException
        /// when its length is read.
        /// </summary>
        public byte[] ResetFrameBuild(byte[] arrBootInfo)
        {
            byte[] arrayTx = null;
            int cmd_type = 2;//byte
            // Only the low 16 bits of the length reach the length field, so the array must stay at
            // most 65535 bytes for the header to describe the payload correctly.
            int uStr_Len = arrBootInfo.Length;                                     // length of arrBootInfo
            int checksum = 0;

            arrayTx = new byte[uStr_Len + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB     

            // The caller's bytes are copied unchanged directly after the six header bytes,
            // starting at index 6.
            for (int i = 0; i < arrBootInfo.Length; i++)
            {
                arrayTx[index++] = arrBootInfo[i];
            }

            // Summed after the copy so the checksum covers the payload; computing it earlier would
            // only cover the header.
            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x11 frame that writes bytes to a device address, taking all three
        /// values as text. strAddr is parsed as hexadecimal and strLen as decimal; text Convert
        /// rejects raises its exception here. Returns null when the requested length exceeds the
        /// bytes parsed from strData.
        /// </summary>
        public byte[] WriteRamFrameBuild(string strAddr, string strData, string strLen)
        {
            byte[] arrayData = StringPro.HexStringToByte(strData, " ");
            int addr = Convert.ToInt32(strAddr, 16);
            int wrtLen = Convert.ToInt32(strLen);

            // A shorter wrtLen than the parsed data is allowed and only the first wrtLen bytes are
            // sent; a longer one would read past the parsed array, so it yields null instead.
            if (wrtLen > arrayData.Length)
            {
                return null;
            }
            // Payload is six bytes of address and length followed by the data, so for two data
            // bytes the length field is 8.
            ushort payLoadLen = (ushort)(wrtLen + 6);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x11;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;
            uint index = 0;
            //payload
            dfu.arrayData[index++] = (byte)(addr & 0xFF);
            // Address 0x20000000 is written as 00 00 00 20, low byte first.
            dfu.arrayData[index++] = (byte)(addr >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 16 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 24 & 0xFF);
            // The write length occupies two bytes, so only its low 16 bits are sent.
            dfu.arrayData[index++] = (byte)(wrtLen & 0xFF);
            dfu.arrayData[index++] = (byte)(wrtLen >> 8 & 0xFF);

            for (int i = 0; i < wrtLen; i++)
            {
                dfu.arrayData[index++] = arrayData[i];
            }

            // For the two-byte example the frame is 16 bytes: 44 47 11 00 08 00 00 00 00 20 02 00
            // followed by the two data bytes and the checksum.
            byte[] dfuFrame = new byte[payLoadLen + 8];

            uint index2 = 0;
            dfuFrame[index2++] = 0x44; //D
            dfuFrame[index2++] = 0x47; //G
            dfuFrame[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            dfuFrame[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                dfuFrame[index2++] = dfu.arrayData[i];
            }

            // With data AA BB the sum is 0x11 + 0x08 for the header plus 0x20 + 0x02 + 0xAA + 0xBB
            // for the payload, 416 = 0x01A0, written as A0 01.
            dfu.check_sum = (ushort)GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index2++] = (byte)(dfu.check_sum & 0xFF);
            dfuFrame[index2++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return dfuFrame;
        }
        /// <summary>
        /// Builds a command 0x11 frame from a slice of a binary image, using the same payload
        /// layout as WriteRamFrameBuild but writing straight into the frame without staging. Reads
        /// binArray[offset] through binArray[offset + len - 1]; a slice past the end throws
        /// IndexOutOfRangeException.
        /// </summary>
        public byte[] ProgramRamFrameBuild(byte[] binArray, uint addr, uint offset, int len)
        {
            byte[] arrayTx = null;
            int index = 0;
            int cmd_type = 0x11;
            // Six bytes of address and length precede the data, so a 256-byte slice gives a length
            // field of 262 = 0x0106, written 06 01.
            int payLoadLen = len + 6;
            int checksum = 0;

            // len + 14 is the payload (len + 6) plus the 8 bytes of sync, command, length and
            // checksum.
            arrayTx = new byte[len + 14];
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47;    //G
            //cmd
            arrayTx[index++] = (byte)(cmd_type & 0xFF);           //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF);    //MSB             

            //data len
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);


            //start addr
            arrayTx[index++] = (byte)((addr >> 0) & 0xFF);
            arrayTx[index++] = (byte)((addr >> 8) & 0xFF);
            arrayTx[index++] = (byte)((addr >> 16) & 0xFF);
            arrayTx[index++] = (byte)((addr >> 24) & 0xFF);
            // The slice length is written as two bytes, so len must stay at most 65535 for the
            // field to match the data that follows.
            arrayTx[index++] = (byte)((len >> 0) & 0xFF);
            arrayTx[index++] = (byte)((len >> 8) & 0xFF);

            // offset selects where in the image the slice starts, while addr alone gives the
            // device address; the two are not combined here.
            for (int i = 0; i < len; i++)
            {
                arrayTx[index++] = binArray[offset + i];
            }

            // The checksum spans command, length, the six address and length bytes and the data,
            // ending just before the two checksum bytes.
            checksum = GetChecksum(arrayTx, 2, payLoadLen + 4);
            arrayTx[index++] = (byte)((checksum >> 0) & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x12 frame asking the device for readLen bytes from an address; the
        /// payload is six bytes, a four-byte address then a two-byte length, with no data.
        /// </summary>
        public byte[] ReadRamFrameBuild(string strAddr, string strLen)
        {
            int addr = Convert.ToInt32(strAddr, 16);
            int readLen = Convert.ToInt32(strLen);

            ushort payLoadLen = 6;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x12;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint index = 0;
            dfu.arrayData[index++] = (byte)(addr & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 16 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 24 & 0xFF);
            // The read length is sent as 16 bits, so values above 65535 wrap to their low 16 bits.
            dfu.arrayData[index++] = (byte)(readLen & 0xFF);
            dfu.arrayData[index++] = (byte)(readLen >> 8 & 0xFF);
            byte[] dfuFrame = new byte[payLoadLen + 8];

            uint index2 = 0;
            dfuFrame[index2++] = 0x44; //D
            dfuFrame[index2++] = 0x47; //G
            dfuFrame[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index2++] = (byte)(payLoadLen & 0xFF);  //LSB
            dfuFrame[index2++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                dfuFrame[index2++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index2++] = (byte)(dfu.check_sum & 0xFF);
            dfuFrame[index2++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return dfuFrame;
        }

        /// <summary>
        /// Builds a command 0x21 frame that requests a flash range: the payload is the flashType
        /// byte, a four-byte start address and a two-byte length, seven bytes in all.
        /// </summary>
        public byte[] DumpFlashFrameBuild(string strAddr, string strLen, byte flashType)
        {
            ushort payLoadLen = 0x7;
            int startAddr = Convert.ToInt32(strAddr, 16);
            int addrLen = Convert.ToInt32(strLen);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x21;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            ushort i = 0;
            // flashType leads the payload, so address and length start one byte later than in the
            // RAM frames.
            dfu.arrayData[i++] = flashType;
            dfu.arrayData[i++] = (byte)(startAddr & 0xFF);
            dfu.arrayData[i++] = (byte)(startAddr >> 8 & 0xFF);
            dfu.arrayData[i++] = (byte)(startAddr >> 16 & 0xFF);
            dfu.arrayData[i++] = (byte)(startAddr >> 24 & 0xFF);
            dfu.arrayData[i++] = (byte)(addrLen & 0xFF);
            dfu.arrayData[i++] = (byte)(addrLen >> 8 & 0xFF);
            byte[] dfuFrame = new byte[payLoadLen + 8];

            uint index = 0;
            dfuFrame[index++] = 0x44; //D
            dfuFrame[index++] = 0x47; //G
            dfuFrame[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index++] = (byte)(dfu.data_len & 0xFF);  //LSB
            dfuFrame[index++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                dfuFrame[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index++] = (byte)(dfu.check_sum & 0xFF);
            dfuFrame[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return dfuFrame;
        }
        /// <summary>
        /// Builds a command 0x22 frame naming one page to erase: the flashType byte followed by the
        /// page number as two bytes.
        /// </summary>
        public byte[] EraseFlashFrameBuild(string strPage, byte flashType)
        {
            // Convert.ToUInt16 throws OverflowException for a page above 65535 or below zero, so
            // such input never reaches the frame.
            ushort erasePage = Convert.ToUInt16(strPage);
            ushort payLoadLen = 0x3;
            int checksum = 0;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x22;
            dfu.check_sum = 0;
            dfu.data_len = payLoadLen;
            int iIndex = 0;
            dfu.arrayData[iIndex++] = flashType;
            dfu.arrayData[iIndex++] = (byte)(erasePage & 0xFF);
            dfu.arrayData[iIndex++] = (byte)(erasePage >> 8 & 0xFF);
            byte[] dfuFrame = new byte[payLoadLen + 8];

            uint index = 0;
            dfuFrame[index++] = 0x44; //D
            dfuFrame[index++] = 0x47; //G
            dfuFrame[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index++] = (byte)(dfu.data_len & 0xFF);  //LSB
            dfuFrame[index++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                dfuFrame[index++] = dfu.arrayData[i];
            }

            checksum = GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index++] = (byte)(checksum & 0xFF);
            dfuFrame[index++] = (byte)((checksum >> 8) & 0xFF);

            return dfuFrame;
        }
        /// <summary>
        /// Builds the command 0x23 frame that opens a programming session from a firmware image,
        /// copying the image's trailing information block into the payload and then overwriting
        /// four of its bytes with runAddr. The image type decides where the block starts; an image
        /// of unknown type yields null.
        /// </summary>
        public byte[] ProgramStartFrameBuild(byte[] binArray, uint runAddr)
        {
            byte[] arrayData = null;
            ushort payLoadLen = (ushort)chipInfo.ProFlashStartLen;
            int checksum = 0;

            // Sets the shared fwInfo field before the type check, so it reflects this image even
            // when the method returns null.
            fwInfo = new FirmWareInfo(binArray);
            int binCfgAddr = 0;
            // Each recognised type sets both the start of the block within the image and the
            // payload length; the block is measured from the end of the image, so an image shorter
            // than the block makes the start negative and the copy below throws.
            switch (fwInfo.firmware_type)
            {
                case Const.FW_TYPE_ENC:      //ota
                    // For an encrypted image the block starts 48 + 856 bytes before the end of
                    // the image, the same offset the single-argument overload writes out.
                    binCfgAddr = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN; //ota
                    // 41 bytes: one leading zero byte plus 40 bytes copied from the image.
                    payLoadLen = Const.BLE_DFU_PROGRAM_START_LEN;
                    break;
                case Const.FW_TYPE_UNENC:      // dfu
                    binCfgAddr = binArray.Length - Const.BLE_IMG_INFO_LEN;
                    payLoadLen = Const.BLE_DFU_PROGRAM_START_LEN;
                    break;
                // Unknown and any other type both end the build with null, so callers must check
                // the result before sending it.
                case Const.FW_TYPE_UNKNOWN:      //test
                    return null;
                default:
                    return null;
            }

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x23;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;
            int index = 0;
            // Payload byte 0 is always 0 in this builder, and the image block fills payload bytes
            // 1 onward.
            dfu.arrayData[index++] = 0x00;

            // Copies payLoadLen - 1 bytes because the leading zero byte already used one payload
            // position.
            for (int i = 0; i < payLoadLen - 1; i++)
            {
                dfu.arrayData[index++] = binArray[binCfgAddr + i];
            }

            int index2 = 0;
            arrayData = new byte[payLoadLen + 8];
            arrayData[index2++] = 0x44; //D
            arrayData[index2++] = 0x47; //G
            arrayData[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayData[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayData[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayData[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < payLoadLen; i++)
            {
                arrayData[index2++] = dfu.arrayData[i];
            }
            // Frame bytes 19 to 22 are payload bytes 13 to 16, which hold image bytes binCfgAddr +
            // 12 to binCfgAddr + 15; they are replaced with runAddr low byte first, so the payload
            // must be at least 17 bytes for the patch to stay inside it.
            arrayData[19] = (byte)(runAddr & 0xFF);
            arrayData[20] = (byte)((runAddr >> 8) & 0xFF);
            arrayData[21] = (byte)(runAddr >> 16 & 0xFF);
            arrayData[22] = (byte)(runAddr >> 24 & 0xFF);

            // The checksum is taken after the runAddr patch so it covers the patched bytes;
            // computing it before the patch would leave a checksum that does not match the frame
            // sent.
            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);
            arrayData[index2++] = (byte)(checksum & 0xFF);
            arrayData[index2++] = (byte)((checksum >> 8) & 0xFF);

            return arrayData;
        }
        /// <summary>
        /// Builds the same command 0x23 frame as the overload above but sends the image's
        /// information block exactly as stored, without replacing any bytes.
        /// </summary>
        public byte[] ProgramStartFrameBuild(byte[] binArray)
        {
            byte[] arrayData = null;
            ushort payLoadLen = (ushort)chipInfo.ProFlashStartLen;
            int checksum = 0;

            // Replaces the shared fwInfo field with this image's details, as the other overload
            // does.
            fwInfo = new FirmWareInfo(binArray);
            int binCfgAddr = 0;
            switch (fwInfo.firmware_type)
            {
                case Const.FW_TYPE_ENC:      //ota
                    binCfgAddr = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN; //ota
                    payLoadLen = Const.BLE_DFU_PROGRAM_START_LEN;
                    break;
                case Const.FW_TYPE_UNENC:      // dfu
                    binCfgAddr = binArray.Length - Const.BLE_IMG_INFO_LEN;
                    payLoadLen = Const.BLE_DFU_PROGRAM_START_LEN;
                    break;
                case Const.FW_TYPE_UNKNOWN:      //test
                    return null;
                default:
                    return null;
            }

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x23;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;
            int index = 0;
            dfu.arrayData[index++] = 0x00;

            for (int i = 0; i < payLoadLen - 1; i++)
            {
                dfu.arrayData[index++] = binArray[binCfgAddr + i];
            }

            int index2 = 0;
            arrayData = new byte[payLoadLen + 8];
            arrayData[index2++] = 0x44; //D
            arrayData[index2++] = 0x47; //G
            arrayData[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayData[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayData[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayData[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < payLoadLen; i++)
            {
                arrayData[index2++] = dfu.arrayData[i];
            }

            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);
            arrayData[index2++] = (byte)(checksum & 0xFF);
            arrayData[index2++] = (byte)((checksum >> 8) & 0xFF);

            return arrayData;
        }
        /// <summary>
        /// Builds a command 0x23 frame with a fixed nine-byte payload: a flash selector, a
        /// four-byte target address and the image's total length as four bytes. It copies no image
        /// data, unlike the ProgramStartFrameBuild overloads that share this command.
        /// </summary>
        public byte[] ProgramDataStartBuild(byte[] binArray, bool bExFlash, uint addr)
        {
            byte[] arrayData = null;
            ushort payLoadLen = 9;
            int checksum = 0;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.check_sum = 0;
            dfu.data_len = payLoadLen;
            dfu.cmd_type = 0x23;
            int index = 0;
            // Selector 0x01 is sent when bExFlash is true and 0x00 otherwise.
            if (bExFlash)
            {
                dfu.arrayData[index++] = 0x01;
            }
            else
            {
                dfu.arrayData[index++] = 0x00;
            }
            dfu.arrayData[index++] = ((byte)((addr >> 0) & 0xFF));
            dfu.arrayData[index++] = ((byte)((addr >> 8) & 0xFF));
            dfu.arrayData[index++] = ((byte)((addr >> 16) & 0xFF));
            dfu.arrayData[index++] = ((byte)((addr >> 24) & 0xFF));

            // The whole image length is sent as 32 bits, so images over 65535 bytes fit; for
            // example an external flash image of 4096 bytes at 0x01000000 gives payload 01 00 00
            // 00 01 00 10 00 00.
            int l = binArray.Length;
            dfu.arrayData[index++] = ((byte)((l >> 0) & 0xFF));
            dfu.arrayData[index++] = ((byte)((l >> 8) & 0xFF));
            dfu.arrayData[index++] = ((byte)((l >> 16) & 0xFF));
            dfu.arrayData[index++] = ((byte)((l >> 24) & 0xFF));

            arrayData = new byte[payLoadLen + 8];
            int index2 = 0;
            arrayData[index2++] = 0x44; //D
            arrayData[index2++] = 0x47; //G
            arrayData[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayData[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayData[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayData[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < payLoadLen; i++)
            {
                arrayData[index2++] = dfu.arrayData[i];
            }

            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);
            arrayData[index2++] = (byte)(checksum & 0xFF);
            arrayData[index2++] = (byte)((checksum >> 8) & 0xFF);

            return arrayData;
        }
        /// <summary>
        /// Builds a command 0x24 frame carrying one slice of an image for flash programming, with
        /// the device address computed from the load address plus the slice's offset within the
        /// image.
        /// </summary>
        public byte[] ProgramFlashFrameBuild(byte[] binArray, uint loadAddr, uint offset, int len)
        {
            byte[] arrayData = null;
            int index = 0;
            int cmd_type = 0x24;
            // Seven bytes precede the data: a selector byte, a four-byte address and a two-byte
            // length.
            int payLoadLen = len + 7;
            int checksum = 0;
            uint writeFlashAddr = 0;

            // len + 15 is the payload (len + 7) plus 8 framing bytes.
            arrayData = new byte[len + 15];
            arrayData[index++] = 0x44; //D
            arrayData[index++] = 0x47; //G
            //cmd
            arrayData[index++] = (byte)(cmd_type & 0xFF);            //LSB
            arrayData[index++] = (byte)((cmd_type >> 8) & 0xFF);    //MSB
            arrayData[index++] = (byte)((payLoadLen) & 0xFF);  //LSB
            arrayData[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            // The selector is fixed at 0x01 in this builder; ProgramDataFrameBuild chooses between
            // 0x01 and 0x11.
            arrayData[index++] = 0x01;
            // Using the same offset for the address and for the image index keeps image byte
            // offset at device address loadAddr + offset: loadAddr 0x01002000 with offset 1024
            // writes to 0x01002400.
            writeFlashAddr = (loadAddr + offset);
            arrayData[index++] = (byte)((writeFlashAddr >> 0) & 0xFF);
            arrayData[index++] = (byte)((writeFlashAddr >> 8) & 0xFF);
            arrayData[index++] = (byte)((writeFlashAddr >> 16) & 0xFF);
            arrayData[index++] = (byte)((writeFlashAddr >> 24) & 0xFF);
            // With len 1024 the length bytes are 00 04 and the payload length field above is 1031,
            // written 07 04.
            arrayData[index++] = (byte)((len >> 0) & 0xFF);
            arrayData[index++] = (byte)((len >> 8) & 0xFF);
            // The slice must lie inside binArray, otherwise IndexOutOfRangeException is thrown.
            for (int i = 0; i < len; i++)
            {
                arrayData[index++] = binArray[offset + i];
            }

            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);
            arrayData[index++] = (byte)((checksum >> 0) & 0xFF);
            arrayData[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayData;
        }
        /// <summary>
        /// Builds a command 0x24 data frame like ProgramFlashFrameBuild but lets the caller choose
        /// the flash: selector 0x11 for external, 0x01 otherwise, with the target address flashAddr
        /// + offset.
        /// </summary>
        public byte[] ProgramDataFrameBuild(byte[] binArray, uint offset, int len, bool bExFlash, uint flashAddr)
        {
            byte[] arrayData = null;
            int index = 0;
            int cmd_type = 0x24;
            int payLoadLen = len + 7;
            int checksum = 0;
            uint writeFlashAddr = 0;

            arrayData = new byte[len + 15];
            arrayData[index++] = 0x44; //D
            arrayData[index++] = 0x47; //G
            //cmd
            arrayData[index++] = (byte)(cmd_type & 0xFF);           //LSB
            arrayData[index++] = (byte)((cmd_type >> 8) & 0xFF);    //MSB
            arrayData[index++] = (byte)((payLoadLen) & 0xFF);  //LSB
            arrayData[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            if (bExFlash)
            {
                arrayData[index++] = 0x11;
            }
            else
            {
                arrayData[index++] = 0x01;
            }
            // The same offset indexes the image and offsets the flash address, so consecutive
            // slices land in consecutive device locations.
            writeFlashAddr = (flashAddr + offset);
            arrayData[index++] = (byte)((writeFlashAddr >> 0) & 0xFF);
            arrayData[index++] = (byte)((writeFlashAddr >> 8) & 0xFF);
            arrayData[index++] = (byte)((writeFlashAddr >> 16) & 0xFF);
            arrayData[index++] = (byte)((writeFlashAddr >> 24) & 0xFF);
            arrayData[index++] = (byte)((len >> 0) & 0xFF);
            arrayData[index++] = (byte)((len >> 8) & 0xFF);
            int tempSum = 0;
            // Copies len bytes from the image starting at offset; a slice past the end of binArray
            // throws.
            for (int i = 0; i < len; i++)
            {
                arrayData[index++] = binArray[offset + i];
                tempSum += binArray[offset + i];
            }

            // The frame checksum covers the selector, address, length and data just written.
            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);
            arrayData[index++] = (byte)((checksum >> 0) & 0xFF);
            arrayData[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayData;
        }
        /// <summary>
        /// Builds the command 0x25 frame that ends programming: a reset type byte and a 32-bit sum
        /// of every byte of the whole image. The image sum lets the device compare the total
        /// against the data frames that sliced the same binArray.
        /// </summary>
        public byte[] ProgramEndFrameBuild(byte[] binArray, byte resetType)
        {
            byte[] arrayData = null;
            int index = 0;
            int cmd_type = 0x25;
            int payLoadLen = 5;
            int checksum = 0;
            arrayData = new byte[payLoadLen + 8];
            arrayData[index++] = 0x44; //D
            arrayData[index++] = 0x47; //G

            //cmd
            arrayData[index++] = (byte)(cmd_type & 0xFF);           //LSB
            arrayData[index++] = (byte)((cmd_type >> 8) & 0xFF);    //MSB
            arrayData[index++] = (byte)((payLoadLen) & 0xFF);  //LSB
            arrayData[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            //reset type
            arrayData[index++] = resetType;
            // Sums the entire image and keeps all four bytes, unlike the frame checksum; an image
            // 01 02 03 gives 6, written 06 00 00 00.
            checksum = GetChecksum(binArray, 0, binArray.Length);

            arrayData[index++] = (byte)((checksum >> 0) & 0xFF);
            arrayData[index++] = (byte)((checksum >> 8) & 0xFF);
            arrayData[index++] = (byte)((checksum >> 16) & 0xFF);
            arrayData[index++] = (byte)((checksum >> 24) & 0xFF);

            // Reuses the variable for the frame checksum only after the image sum has been
            // written, since the frame checksum must cover those four bytes. With reset type 1 and
            // the image 01 02 03 the sum is 0x25 + 5 + 1 + 6 = 49, and the frame is 44 47 25 00 05
            // 00 01 06 00 00 00 31 00.
            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);

            arrayData[index++] = (byte)((checksum >> 0) & 0xFF);
            arrayData[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayData;
        }
        #endregion

        #region flash config
        /// <summary>
        /// Builds a command 0x26 frame that writes bytes into a flash area: payload is flashType, a
        /// four-byte hexadecimal address, a two-byte decimal length and the data. Returns null for
        /// an empty data, address or length string, or when the length exceeds the parsed data.
        /// </summary>
        public byte[] UpdateFlashFrameBuild(string strAddr, string strLen, string strData, byte flashType)
        {
            // Each empty-string check runs before the matching Convert call, so an empty field
            // gives null rather than an exception from Convert.
            if (strData == "")
            {
                return null;
            }
            byte[] arrayData = StringPro.HexStringToByte(strData, " ");
            if (strAddr == "")
            {
                return null;
            }
            int addr = Convert.ToInt32(strAddr, 16);

            if (strLen == "")
            {
                return null;
            }
            // Convert.ToUInt16 rejects lengths above 65535 with OverflowException, so the length
            // field can hold every value that passes.
            ushort UpdateLen = Convert.ToUInt16(strLen);

            if (UpdateLen > arrayData.Length)
            {
                return null;
            }
            // Seven header bytes precede the data, so a 16-byte update gives a payload length of
            // 23.
            ushort payLoadLen = (ushort)(UpdateLen + 7);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.data_len = payLoadLen;
            dfu.cmd_type = 0x26;
            int index = 0;
            dfu.arrayData[index++] = (flashType);
            dfu.arrayData[index++] = (byte)(addr & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 16 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 24 & 0xFF);
            dfu.arrayData[index++] = (byte)(UpdateLen & 0xFF);
            dfu.arrayData[index++] = (byte)(UpdateLen >> 8 & 0xFF);

            for (int i = 0; i < UpdateLen; i++)
            {
                dfu.arrayData[index++] = arrayData[i];
            }

            byte[] dfuFrame = new byte[payLoadLen + 8];
            int arrLen = arrayData.Length;
            int checkSum = 0;
            uint index2 = 0;
            dfuFrame[index2++] = 0x44; //D
            dfuFrame[index2++] = 0x47; //G
            dfuFrame[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            dfuFrame[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < payLoadLen; i++)
            {
                dfuFrame[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index2++] = (byte)(checkSum & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((checkSum >> 8) & 0xFF); //MSB

            return dfuFrame;
        }
        /// <summary>
        /// Builds a command 0x27 read request for any address and length. In every 0x27 frame built
        /// here, payload byte 0 is 0 when no data follows and 1 when data follows; a four-byte
        /// address and a two-byte length come next.
        /// </summary>
        public byte[] SysConfigReadFrameBuild(uint SysInfoAddr, uint SysInfoLen)
        {
            ushort payLoadLen = 0x7;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = 0;
            dfu.arrayData[index++] = (byte)((SysInfoAddr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((SysInfoAddr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((SysInfoAddr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((SysInfoAddr >> 24) & 0xFF);
            // Only the low 16 bits of SysInfoLen are sent, so lengths above 65535 wrap.
            dfu.arrayData[index++] = (byte)((SysInfoLen >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((SysInfoLen >> 8) & 0xFF);
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 read request that starts at chipInfo.BootInfoAddr and spans
        /// chipInfo.SysInfoLen + 0x40 bytes, so both values are taken from chipInfo at call time.
        /// </summary>
        public byte[] SysAllFrameBuild()
        {
            ushort payLoadLen = 0x7;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = 0;
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 24) & 0xFF);
            // The added 0x40 is applied before splitting into bytes; a SysInfoLen of 0x400 gives
            // 0x440, written 40 04.
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoLen + 0x40) & 0xFF);
            dfu.arrayData[index++] = (byte)(((chipInfo.SysInfoLen + 0x40) >> 8) & 0xFF);
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 read request for the area at chipInfo.SysInfoAddr with length
        /// chipInfo.SysInfoLen, the same layout as the overload that takes these values as
        /// arguments.
        /// </summary>
        public byte[] SysConfigReadFrameBuild()
        {
            ushort payLoadLen = 0x7;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = 0;
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 24) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoLen >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoLen >> 8) & 0xFF);
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 write frame that fills 400 bytes starting at chipInfo.SysInfoAddr
        /// with 0xFF.
        /// </summary>
        public byte[] ImgInfoEraseFrameBuild()
        {
            // 0x197 is 407: seven bytes of operation, address and length plus the 0x190 (400)
            // bytes of fill.
            ushort payLoadLen = 0x197;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = 1;
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 24) & 0xFF);
            // Length 0x0190 written low byte first as 0x90 then 0x01; it must equal the fill count
            // of the loop below.
            dfu.arrayData[index++] = 0x90;
            dfu.arrayData[index++] = 0x01;

            // Fills with 0xFF rather than 0x00; the count must match the length field and the
            // payload size above.
            for (int i = 0; i < 0x190; i++)
            {
                dfu.arrayData[index++] = 0xFF;
            }
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 write frame that fills chipInfo.BootInfoLen bytes at
        /// chipInfo.BootInfoAddr with 0xFF; payload size, length field and fill count all come from
        /// the same BootInfoLen.
        /// </summary>
        public byte[] BootInfoEraseFrameBuild()
        {
            // The seven extra bytes are the operation byte, address and length; the cast to ushort
            // keeps only the low 16 bits of the sum.
            ushort payLoadLen = (ushort)(chipInfo.BootInfoLen + 7);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = 1;
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 24) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoLen >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoLen >> 8) & 0xFF);

            // Writes exactly BootInfoLen bytes of 0xFF after the seven-byte header, filling the
            // staged payload to its declared length.
            for (int i = 0; i < chipInfo.BootInfoLen; i++)
            {
                dfu.arrayData[index++] = 0xFF;
            }
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 read request for chipInfo.BootInfoLen bytes at
        /// chipInfo.BootInfoAddr, using operation byte 0 and no data.
        /// </summary>
        public byte[] BootInfoReadFrameBuild()
        {
            ushort payLoadLen = 0x7;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;
            int index = 0;
            dfu.arrayData[index++] = 0;
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoAddr >> 24) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoLen >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoLen >> 8) & 0xFF);
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 write frame from text: a hexadecimal address, space-separated
        /// hexadecimal data and a decimal length. Returns null when the length exceeds the parsed
        /// data; extra data bytes beyond the length are not sent.
        /// </summary>
        public byte[] SysConfigUpdateFrameBuild(string strAddr, string strData, string strLen)
        {
            int addr = Convert.ToInt32(strAddr, 16);

            int UpdateLen = Convert.ToInt32(strLen);
            byte[] arrayData = StringPro.HexStringToByte(strData, " ");
            // The length check guards the copy loop from reading past the parsed array.
            if (UpdateLen > arrayData.Length)
            {
                return null;
            }
            ushort payLoadLen = (ushort)(UpdateLen + 7);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            // Operation byte 1 marks this as a write carrying data, matching the erase frames that
            // also send data.
            dfu.arrayData[index++] = (1);
            dfu.arrayData[index++] = (byte)(addr & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 16 & 0xFF);
            dfu.arrayData[index++] = (byte)(addr >> 24 & 0xFF);
            dfu.arrayData[index++] = (byte)(UpdateLen & 0xFF);
            dfu.arrayData[index++] = (byte)(UpdateLen >> 8 & 0xFF);

            for (int i = 0; i < UpdateLen; i++)
            {
                dfu.arrayData[index++] = arrayData[i];
            }

            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds the same command 0x27 write frame from binary arguments; unlike the text
        /// overload, the data length must equal Len exactly or null is returned. A null arrData
        /// throws NullReferenceException at the length check.
        /// </summary>
        public byte[] SysConfigUpdateFrameBuild(uint Addr, byte[] arrData, uint Len)
        {
            if (arrData.Length != Len)
            {
                return null;
            }
            // Len + 7 is cast to ushort, so the payload length keeps only its low 16 bits.
            ushort payLoadLen = (ushort)(Len + 7);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = (1);
            dfu.arrayData[index++] = (byte)(Addr & 0xFF);
            dfu.arrayData[index++] = (byte)(Addr >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(Addr >> 16 & 0xFF);
            dfu.arrayData[index++] = (byte)(Addr >> 24 & 0xFF);
            dfu.arrayData[index++] = (byte)(Len & 0xFF);
            dfu.arrayData[index++] = (byte)(Len >> 8 & 0xFF);

            for (int i = 0; i < Len; i++)
            {
                dfu.arrayData[index++] = arrData[i];
            }

            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 frame that overwrites one slot with 0xFF, where slot Idx starts at
        /// chipInfo.SysInfoAddr + Idx * chipInfo.BootInfoLen and is BootInfoLen bytes long.
        /// </summary>
        public byte[] SysConfigDeleteFrameBuild(string strIdx)
        {
            int Idx = Convert.ToInt32(strIdx);
            // Indices above 9 give null, so the largest accepted slot is 9; the check does not
            // bound indices from below.
            if (Idx > 9)
            {
                return null;
            }

            // Slots are spaced by BootInfoLen: with a BootInfoLen of 0x20, index 3 lands at
            // SysInfoAddr + 0x60.
            uint addr = (uint)(chipInfo.SysInfoAddr + Idx * chipInfo.BootInfoLen);
            ushort payLoadLen = (ushort)(chipInfo.BootInfoLen + 7);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = 1;
            dfu.arrayData[index++] = (byte)((addr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((addr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((addr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((addr >> 24) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoLen >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.BootInfoLen >> 8) & 0xFF);

            // Fill count, length field and payload size all use BootInfoLen, so the slot is filled
            // end to end.
            for (int i = 0; i < chipInfo.BootInfoLen; i++)
            {
                dfu.arrayData[index++] = 0xFF;
            }
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x27 frame that overwrites the whole area at chipInfo.SysInfoAddr,
        /// SysInfoLen bytes, with 0xFF.
        /// </summary>
        public byte[] SysConfigDeleteFrameBuild()
        {
            ushort payLoadLen = (ushort)(chipInfo.SysInfoLen + 7);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x27;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            dfu.arrayData[index++] = 1;
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 8) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 16) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoAddr >> 24) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoLen >> 0) & 0xFF);
            dfu.arrayData[index++] = (byte)((chipInfo.SysInfoLen >> 8) & 0xFF);

            for (int i = 0; i < chipInfo.SysInfoLen; i++)
            {
                dfu.arrayData[index++] = 0xFF;
            }
            int checkSum = 0;
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index2 = 0;
            arrayTx[index2++] = 0x44; //D
            arrayTx[index2++] = 0x47; //G
            arrayTx[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index2++] = (byte)(checkSum & 0xFF);
            arrayTx[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x28 frame that writes a tagged record: operation 0, two tag bytes, a
        /// two-byte length and the data. Returns null for an empty length or a length larger than
        /// the parsed data.
        /// </summary>
        public byte[] NVDSWriteFrameBuild(string strTagID, string strLen, string strData)
        {
            byte[] arrayData = StringPro.HexStringToByte(strData, " ");
            // The tag text must parse to at least two bytes, since indexes 0 and 1 are read below;
            // fewer throws IndexOutOfRangeException.
            byte[] HexTagID = StringPro.HexStringToByte(strTagID, " ");
            if (strLen == "")
            {
                return null;
            }
            int wrtLen = Convert.ToInt32(strLen);
            if (wrtLen > arrayData.Length)
            {
                return null;
            }

            int cmd_type = 0x28;
            // Five bytes precede the data here, operation, two tag bytes and two length bytes,
            // with no address.
            int longFrameLen = (wrtLen + 5);
            int checksum = 0;

            byte[] arrayTx = new byte[longFrameLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(longFrameLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((longFrameLen >> 8) & 0xFF);    //MSB

            //TAGID
            arrayTx[index++] = 0X00;
            // The second parsed tag byte is sent first; a tag that parses to 01 02 goes out as 02
            // 01.
            arrayTx[index++] = (byte)(HexTagID[1]);
            arrayTx[index++] = (byte)(HexTagID[0]);

            //data
            arrayTx[index++] = (byte)(wrtLen & 0xFF);
            arrayTx[index++] = (byte)(wrtLen >> 8 & 0xFF);

            // Sends the first wrtLen parsed data bytes; any beyond that are dropped.
            for (int i = 0; i < wrtLen; i++)
            {
                arrayTx[index++] = arrayData[i];
            }

            checksum = GetChecksum(arrayTx, 2, longFrameLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x28 frame that reads a tagged record: operation 1, the two tag bytes
        /// in the same swapped order as the write frame, and a fixed read length.
        /// </summary>
        public byte[] NVDSReadFrameBuild(string strTagID)
        {
            byte[] HexTagID = StringPro.HexStringToByte(strTagID, " ");
            int cmd_type = 0x28;
            int longFrameLen = 0x5;
            // The read length is fixed at 1024, sent as 00 04, whatever the record's size.
            int readLen = 1024;
            int checksum = 0;

            byte[] arrayTx = new byte[longFrameLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(longFrameLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((longFrameLen >> 8) & 0xFF);    //MSB

            //TAGID
            arrayTx[index++] = 0X01;
            arrayTx[index++] = (byte)(HexTagID[1]);
            arrayTx[index++] = (byte)(HexTagID[0]);

            //data
            arrayTx[index++] = (byte)(readLen & 0xFF);
            arrayTx[index++] = (byte)(readLen >> 8 & 0xFF);

            checksum = GetChecksum(arrayTx, 2, longFrameLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x28 frame that deletes a tagged record: operation 2 and the two tag
        /// bytes, a three-byte payload in an 11-byte frame.
        /// </summary>
        public byte[] NVDSDelFrameBuild(string strTagID)
        {
            byte[] HexTagID = StringPro.HexStringToByte(strTagID, " ");
            byte[] arrayTx = new byte[11];                                      //3+4+2+2

            int cmd_type = 0x28;
            int longFrameLen = 0x3;                                             // -- FLASH_OP_TAGSZ_SIZE
            int checksum = 0;

            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(longFrameLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((longFrameLen >> 8) & 0xFF);    //MSB

            arrayTx[index++] = 0X02;                                            //FLASH_OP_CMD_DEL
            arrayTx[index++] = (byte)(HexTagID[1]);
            arrayTx[index++] = (byte)(HexTagID[0]);

            checksum = GetChecksum(arrayTx, 2, longFrameLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x28 frame with operation 3, a four-byte start address parsed as
        /// hexadecimal and a two-byte page size parsed as decimal.
        /// </summary>
        public byte[] NVDSSetFrameBuild(string strStartAddr, string strPageSize)
        {
            byte[] arrayTx = new byte[15];                                      //4+2+1+2+4+2

            int startAddr = Convert.ToInt32(strStartAddr, 16);
            int pageSize = Convert.ToInt32(strPageSize);

            int cmd_type = 0x28;
            int longFrameLen = 7;                                             //sizeof(uint32_t) + sizeof(uint16_t) + FLASH_OP_TYPE_SIZE
            int checksum = 0;

            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(longFrameLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((longFrameLen >> 8) & 0xFF);    //MSB

            arrayTx[index++] = 0X03;                                        //FLASH_OP_CMD_SETADDR
            // An address of 8000 in hexadecimal becomes 00 80 00 00, and a page size of 4096
            // becomes 00 10 below.
            arrayTx[index++] = (byte)(startAddr & 0xFF); //LSB                
            arrayTx[index++] = (byte)((startAddr >> 8) & 0xFF); //MSB                
            arrayTx[index++] = (byte)((startAddr >> 16) & 0xFF); //MSB                
            arrayTx[index++] = (byte)((startAddr >> 24) & 0xFF); //MSB                

            arrayTx[index++] = (byte)(pageSize & 0xFF);
            arrayTx[index++] = (byte)((pageSize >> 8) & 0xFF);

            checksum = GetChecksum(arrayTx, 2, longFrameLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x29 write frame for efuse: operation 0, a two-byte offset parsed as
        /// hexadecimal, a two-byte length and the data. Returns null when the length exceeds the
        /// parsed data.
        /// </summary>
        public byte[] EfuseWriteFrameBuild(string strOffset, string strData, string strlen)
        {
            byte[] arrayData = StringPro.HexStringToByte(strData, " ");
            int off = Convert.ToInt32(strOffset, 16);
            int wrtLen = Convert.ToInt32(strlen);
            if (wrtLen > arrayData.Length)
            {
                return null;
            }

            // Five bytes precede the data because the offset is only two bytes wide, unlike the
            // four-byte addresses elsewhere.
            ushort payLoadLen = (ushort)(wrtLen + 5);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x29;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint index = 0;
            // Operation 0 writes; EfuseReadFrameBuild sends 1 in the same position.
            dfu.arrayData[index++] = 0;
            dfu.arrayData[index++] = (byte)(off & 0xFF);
            dfu.arrayData[index++] = (byte)(off >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(wrtLen & 0xFF);
            dfu.arrayData[index++] = (byte)(wrtLen >> 8 & 0xFF);

            for (int i = 0; i < wrtLen; i++)
            {
                dfu.arrayData[index++] = arrayData[i];
            }

            byte[] dfuFrame = new byte[payLoadLen + 8];

            int checkSum = 0;
            uint index2 = 0;
            dfuFrame[index2++] = 0x44; //D
            dfuFrame[index2++] = 0x47; //G
            dfuFrame[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            dfuFrame[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < payLoadLen; i++)
            {
                dfuFrame[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index2++] = (byte)(checkSum & 0xFF);
            dfuFrame[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return dfuFrame;
        }
        /// <summary>
        /// Builds the same command 0x29 write frame from binary arguments, returning null for null
        /// data or a length larger than the data.
        /// </summary>
        public byte[] EfuseWriteFrameBuild(int offset, byte[] arrData, int len)
        {
            if (arrData == null)
            {
                return null;
            }

            if (len > arrData.Length)
            {
                return null;
            }
            ushort payLoadLen = (ushort)(len + 5);
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x29;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint index = 0;
            dfu.arrayData[index++] = 0;
            // Only the low 16 bits of offset are sent.
            dfu.arrayData[index++] = (byte)(offset & 0xFF);
            dfu.arrayData[index++] = (byte)(offset >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(len & 0xFF);
            dfu.arrayData[index++] = (byte)(len >> 8 & 0xFF);

            for (int i = 0; i < len; i++)
            {
                dfu.arrayData[index++] = arrData[i];
            }

            byte[] dfuFrame = new byte[payLoadLen + 8];

            int checkSum = 0;
            uint index2 = 0;
            dfuFrame[index2++] = 0x44; //D
            dfuFrame[index2++] = 0x47; //G
            dfuFrame[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            dfuFrame[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < payLoadLen; i++)
            {
                dfuFrame[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index2++] = (byte)(checkSum & 0xFF);
            dfuFrame[index2++] = (byte)((checkSum >> 8) & 0xFF);

            return dfuFrame;
        }

        /// <summary>
        /// Builds a command 0x29 read frame: operation 1, a two-byte hexadecimal offset and a
        /// two-byte decimal length, five payload bytes and no data.
        /// </summary>
        public byte[] EfuseReadFrameBuild(string strOffset, string strlen)
        {
            int off = Convert.ToInt32(strOffset, 16);
            int rdLen = Convert.ToInt32(strlen);
            ushort payLoadLen = 0x5;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x29;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint index = 0;
            dfu.arrayData[index++] = 0x01;
            dfu.arrayData[index++] = (byte)(off & 0xFF);
            dfu.arrayData[index++] = (byte)(off >> 8 & 0xFF);
            dfu.arrayData[index++] = (byte)(rdLen & 0xFF);
            dfu.arrayData[index++] = (byte)(rdLen >> 8 & 0xFF);
            byte[] dfuFrame = new byte[payLoadLen + 8];
            int checkSum = 0;
            uint index2 = 0;
            dfuFrame[index2++] = 0x44; //D
            dfuFrame[index2++] = 0x47; //G
            dfuFrame[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            dfuFrame[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (int i = 0; i < payLoadLen; i++)
            {
                dfuFrame[index2++] = dfu.arrayData[i];
            }

            checkSum = GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index2++] = (byte)(checkSum & 0xFF); //LSB
            dfuFrame[index2++] = (byte)((checkSum >> 8) & 0xFF); //MSB

            return dfuFrame;
        }
        #endregion

        #region for dut
        /// <summary>
        /// Builds a command 0x2A frame that passes a pin configuration to the device as 20 single
        /// bytes, taken from dfucfg in a fixed order.
        /// </summary>
        public byte[] SpiSetFrameBuild(UserSetDfu dfucfg)
        {
            int cmd_type = 0x2A;
            int payLoadLen = 20;
            int checksum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB

            // The flash type byte comes first, followed by six groups of three bytes, type, pin
            // and mux, for cs, clk, mosi, miso, io2 and io3.
            arrayTx[index++] = dfucfg.ex_flash_tye;

            arrayTx[index++] = dfucfg.cs_io_type;
            arrayTx[index++] = dfucfg.cs_io_pin;
            arrayTx[index++] = dfucfg.cs_io_mux;

            arrayTx[index++] = dfucfg.clk_io_type;
            arrayTx[index++] = dfucfg.clk_io_pin;
            arrayTx[index++] = dfucfg.clk_io_mux;

            arrayTx[index++] = dfucfg.mosi_io_type;
            arrayTx[index++] = dfucfg.mosi_io_pin;
            arrayTx[index++] = dfucfg.mosi_io_mux;

            arrayTx[index++] = dfucfg.miso_io_type;
            arrayTx[index++] = dfucfg.miso_io_pin;
            arrayTx[index++] = dfucfg.miso_io_mux;

            arrayTx[index++] = dfucfg.io2_io_type;
            arrayTx[index++] = dfucfg.io2_io_pin;
            arrayTx[index++] = dfucfg.io2_io_mux;

            arrayTx[index++] = dfucfg.io3_io_type;
            arrayTx[index++] = dfucfg.io3_io_pin;
            arrayTx[index++] = dfucfg.io3_io_mux;

            // The trailing qspi_id byte brings the count to 1 + 18 + 1 = 20, which must match
            // payLoadLen for the checksum and length to line up.
            arrayTx[index++] = dfucfg.qspi_id;

            checksum = GetChecksum(arrayTx, 2, payLoadLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x2b frame with one payload byte, flashType, giving a 9-byte frame.
        /// </summary>
        public byte[] GetFlashIDFrameBuild(byte flashType)
        {
            byte[] arrayData = new byte[9];
            int cmd_type = 0x2b;
            int payLoadLen = 1;
            int checksum = 0;
            uint index = 0;

            arrayData[index++] = 0x44; //D
            arrayData[index++] = 0x47; //G
            arrayData[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayData[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayData[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayData[index++] = (byte)((payLoadLen >> 8) & 0xFF); //MSB
            arrayData[index++] = flashType;
            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);
            arrayData[index++] = (byte)(checksum & 0xFF); //LSB
            arrayData[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayData;
        }

        /// <summary>
        /// Builds a command 0x2c frame with operation 1 and a four-byte register address, five
        /// payload bytes.
        /// </summary>
        public byte[] RegReadFrameBuild(uint addr)
        {
            ushort payLoadLen = 0x5;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x2c;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint i = 0;
            dfu.arrayData[i++] = 0x01;
            dfu.arrayData[i++] = (byte)(addr & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 8 & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 16 & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 24 & 0xFF);
            byte[] dfuFrame = new byte[payLoadLen + 8];

            uint index = 0;
            dfuFrame[index++] = 0x44; //D
            dfuFrame[index++] = 0x47; //G
            dfuFrame[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            dfuFrame[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                dfuFrame[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index++] = (byte)(dfu.check_sum & 0xFF);
            dfuFrame[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return dfuFrame;
        }
        /// <summary>
        /// Builds a command 0x2c frame with operation 0, a four-byte register address and a
        /// four-byte value; the operation byte is what separates it from RegReadFrameBuild.
        /// </summary>
        public byte[] RegWriteFrameBuild(uint addr, uint val)
        {
            ushort payLoadLen = 0x9;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x2c;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint i = 0;
            dfu.arrayData[i++] = 0x00;
            dfu.arrayData[i++] = (byte)(addr & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 8 & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 16 & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 24 & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 0) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 8) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 16) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 24) & 0xFF);
            byte[] dfuFrame = new byte[payLoadLen + 8];

            uint index = 0;
            dfuFrame[index++] = 0x44; //D
            dfuFrame[index++] = 0x47; //G
            dfuFrame[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            dfuFrame[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                dfuFrame[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(dfuFrame, 2, payLoadLen + 4);
            dfuFrame[index++] = (byte)(dfu.check_sum & 0xFF);
            dfuFrame[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return dfuFrame;


        }

        /// <summary>
        /// Builds a command 0x2d frame with destination, source and length as four bytes each.
        /// Addresses are parsed as hexadecimal; the length is parsed as decimal in units of 1024
        /// bytes.
        /// </summary>
        public byte[] FlashCopyFrameBuild(string strDest, string strSrc, string strLen)
        {
            uint dest = Convert.ToUInt32(strDest, 16);
            uint src = Convert.ToUInt32(strSrc, 16);
            // The two addresses are parsed before this check, so invalid address text throws even
            // when the length is empty.
            if (strLen == "")
            {
                return null;
            }
            uint length = Convert.ToUInt32(strLen);
            // A length of 64 becomes 65536 bytes, sent as 00 00 01 00.
            length *= 1024;

            ushort payLoadLen = 0xc;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x2d;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint i = 0;
            dfu.arrayData[i++] = (byte)((dest >> 0) & 0xFF);
            dfu.arrayData[i++] = (byte)((dest >> 8) & 0xFF);
            dfu.arrayData[i++] = (byte)((dest >> 16) & 0xFF);
            dfu.arrayData[i++] = (byte)((dest >> 24) & 0xFF);

            dfu.arrayData[i++] = (byte)((src >> 0) & 0xFF);
            dfu.arrayData[i++] = (byte)((src >> 8) & 0xFF);
            dfu.arrayData[i++] = (byte)((src >> 16) & 0xFF);
            dfu.arrayData[i++] = (byte)((src >> 24) & 0xFF);

            dfu.arrayData[i++] = (byte)((length >> 0) & 0xFF);
            dfu.arrayData[i++] = (byte)((length >> 8) & 0xFF);
            dfu.arrayData[i++] = (byte)((length >> 16) & 0xFF);
            dfu.arrayData[i++] = (byte)((length >> 24) & 0xFF);

            byte[] dfuFrame = new byte[payLoadLen + 8];
            uint index = 0;
            dfuFrame[index++] = 0x44; //D
            dfuFrame[index++] = 0x47; //G
            dfuFrame[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            dfuFrame[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            dfuFrame[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            dfuFrame[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                dfuFrame[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(dfuFrame, 2, payLoadLen + 4);                          //len
            dfuFrame[index++] = (byte)(dfu.check_sum & 0xFF);
            dfuFrame[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return dfuFrame;
        }
        #endregion //#for dut

        #region Adv coding
        /// <summary>
        /// Builds the command 0x2E frame with an empty payload, the fixed 8 bytes 44 47 2E 00 00 00
        /// 2E 00.
        /// </summary>
        public byte[] DevResumeFrameBuild()
        {
            ushort payLoadLen = 0;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x2E;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB          

            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;

        }

        /// <summary>
        /// Builds a command 0x2f frame whose payload is one four-byte address; 0x01002000 is sent
        /// as 00 20 00 01.
        /// </summary>
        public byte[] Jump(uint addr)
        {
            ushort payLoadLen = 4;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x2f;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint i = 0;
            dfu.arrayData[i++] = (byte)(addr & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 8 & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 16 & 0xFF);
            dfu.arrayData[i++] = (byte)(addr >> 24 & 0xFF);
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }

        /// <summary>
        /// Builds a command 0x31 write frame: operation 0, a four-byte hexadecimal address, a
        /// two-byte decimal length and the data. Returns null for an empty length or a length
        /// larger than the parsed data.
        /// </summary>
        public byte[] OtpWriteFrameBuild(string strAddr, string strLen, string strData)
        {
            byte[] arrayData = StringPro.HexStringToByte(strData, " ");
            uint addr = Convert.ToUInt32(strAddr, 16);
            if (strLen == "")
            {
                return null;
            }
            int wrtLen = Convert.ToInt32(strLen);

            if (wrtLen > arrayData.Length)
            {
                return null;
            }
            int cmd_type = 0x31;
            // Seven bytes precede the data: operation, four address bytes and two length bytes.
            int longFrameLen = (wrtLen + 7);
            int checksum = 0;

            byte[] arrayTx = new byte[longFrameLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(longFrameLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((longFrameLen >> 8) & 0xFF);    //MSB

            //addr
            arrayTx[index++] = 0X00;
            arrayTx[index++] = (byte)addr;
            arrayTx[index++] = (byte)(addr >> 8);
            arrayTx[index++] = (byte)(addr >> 16);
            arrayTx[index++] = (byte)(addr >> 24);

            //data
            arrayTx[index++] = (byte)(wrtLen & 0xFF);
            arrayTx[index++] = (byte)(wrtLen >> 8 & 0xFF);

            for (int i = 0; i < wrtLen; i++)
            {
                arrayTx[index++] = arrayData[i];
            }

            checksum = GetChecksum(arrayTx, 2, longFrameLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }

        /// <summary>
        /// Builds a command 0x31 read frame with operation 1, the address and otpLen as two bytes;
        /// the length comes in as an int, not as text.
        /// </summary>
        public byte[] OtpReadFrameBuild(string strAddr, int otpLen)
        {
            uint addr = Convert.ToUInt32(strAddr, 16);
            int cmd_type = 0x31;
            int longFrameLen = 0x7;
            int readLen = otpLen;
            int checksum = 0;

            byte[] arrayTx = new byte[longFrameLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(longFrameLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((longFrameLen >> 8) & 0xFF);    //MSB

            //addr
            arrayTx[index++] = 0X01;
            arrayTx[index++] = (byte)addr;
            arrayTx[index++] = (byte)(addr >> 8);
            arrayTx[index++] = (byte)(addr >> 16);
            arrayTx[index++] = (byte)(addr >> 24);

            //data
            arrayTx[index++] = (byte)(readLen & 0xFF);
            arrayTx[index++] = (byte)(readLen >> 8 & 0xFF);

            checksum = GetChecksum(arrayTx, 2, longFrameLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }

        /// <summary>
        /// Builds a command 0x31 frame with operation 2, a four-byte address and a two-byte length,
        /// returning null when the length text is empty.
        /// </summary>
        public byte[] OtpDeleteFrameBuild(string strAddr, string strLen)
        {
            uint addr = Convert.ToUInt32(strAddr, 16);

            int cmd_type = 0x31;
            int longFrameLen = 0x07;
            // The address was already parsed above, so invalid address text throws before this
            // check is reached.
            if (strLen == "")
            {
                return null;
            }
            int delLen = Convert.ToInt32(strLen);
            int checksum = 0;

            byte[] arrayTx = new byte[longFrameLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(longFrameLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((longFrameLen >> 8) & 0xFF);    //MSB

            arrayTx[index++] = 0X02;                            //delete
            arrayTx[index++] = (byte)addr;
            arrayTx[index++] = (byte)(addr >> 8);
            arrayTx[index++] = (byte)(addr >> 16);
            arrayTx[index++] = (byte)(addr >> 24);
            arrayTx[index++] = (byte)(delLen & 0xFF);
            arrayTx[index++] = (byte)((delLen >> 8) & 0xFF);

            checksum = GetChecksum(arrayTx, 2, longFrameLen + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF);
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF);

            return arrayTx;
        }
        #endregion

        #region lhadc
        /// <summary>
        /// Builds a command 0x201 frame with a fixed six-byte payload 44 47 12 34 56 78.
        /// </summary>
        public byte[] RssiFrameBuild()
        {
            byte[] arrayTx = null;
            int cmd_type = 0x201;
            int uStr_Len = 6;
            int checksum = 0;

            arrayTx = new byte[uStr_Len + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB                   
            arrayTx[index++] = 0x44;
            arrayTx[index++] = 0x47;
            arrayTx[index++] = 0x12;
            arrayTx[index++] = 0x34;
            arrayTx[index++] = 0x56;
            arrayTx[index++] = 0x78;

            // The sum is 0x01 + 0x02 + 6 for the header plus 68 + 71 + 18 + 52 + 86 + 120 = 415,
            // giving 424 = 0x01A8, written A8 01.
            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x201 frame with the fixed payload 01 02 03 04 05 06.
        /// </summary>
        public byte[] RssiFrameBuild(RssiInfo info)
        {
            byte[] arrayTx = null;
            int cmd_type = 0x201;
            int uStr_Len = 6;
            int checksum = 0;

            arrayTx = new byte[uStr_Len + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB                   
            arrayTx[index++] = 0x01;
            arrayTx[index++] = 0x02;
            arrayTx[index++] = 0x03;
            arrayTx[index++] = 0x04;
            arrayTx[index++] = 0x05;
            arrayTx[index++] = 0x06;

            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }


        #region crystal cali byte
        /// <summary>
        /// Builds a command 0x202 frame with two payload bytes: a mode byte picked from the two
        /// flags, then 0x0a.
        /// </summary>
        public byte[] CrystalCaliFrameBuild(bool bSampleAll, bool bSample10Hz)
        {
            byte[] arrayTx = null;
            int cmd_type = 0x202;
            int uStr_Len = 2;
            int checksum = 0;
            uint index = 0;
            arrayTx = new byte[uStr_Len + 8];

            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB         

            // The four flag combinations map to four mode bytes: both true 0x8a, only bSampleAll
            // 0xa8, only bSample10Hz 0x0a, neither 0x28.
            if (bSampleAll)
            {
                if (bSample10Hz)
                {
                    arrayTx[index++] = 0x8a;
                }
                else
                {
                    arrayTx[index++] = 0xa8;
                }
            }
            else
            {
                if (bSample10Hz)
                {
                    arrayTx[index++] = 0x0a;
                }
                else
                {
                    arrayTx[index++] = 0x28;
                }
            }
            // The second byte is always 0x0a in this overload; the four-argument overload puts
            // 0x00 here instead.
            arrayTx[index++] = 0x0a;

            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x202 frame with four payload bytes: the same flag-chosen mode byte,
        /// then 0x00, io_type and io_pin.
        /// </summary>
        public byte[] CrystalCaliFrameBuild(bool bSampleAll, bool bSample10Hz, byte io_type, byte io_pin)
        {
            byte[] arrayTx = null;
            int cmd_type = 0x202;
            int uStr_Len = 4;
            int checksum = 0;
            uint index = 0;
            arrayTx = new byte[uStr_Len + 8];

            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB         

            if (bSampleAll)
            {
                if (bSample10Hz)
                {
                    arrayTx[index++] = 0x8a;
                }
                else
                {
                    arrayTx[index++] = 0xa8;
                }
            }
            else
            {
                if (bSample10Hz)
                {
                    arrayTx[index++] = 0x0a;
                }
                else
                {
                    arrayTx[index++] = 0x28;
                }
            }
            // The byte after the mode is 0x00 here; the pin pair follows it.
            arrayTx[index++] = 0x00;
            arrayTx[index++] = io_type;
            arrayTx[index++] = io_pin;

            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }
        #endregion

        /// <summary>
        /// Builds a command 0x203 frame carrying the single byte cmd, a 9-byte frame.
        /// </summary>
        public byte[] ResetDutFrameBuild(byte cmd)
        {
            byte[] arrayTx = null;
            int cmd_type = 0x203;
            int uStr_Len = 1;
            int checksum = 0;

            arrayTx = new byte[uStr_Len + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB                   
            arrayTx[index++] = cmd;

            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x03 frame whose payload is the given rate as four bytes, low byte
        /// first.
        /// </summary>
        public byte[] SetBaudrateTestFrameBuild(int baudRate)
        {
            ushort payLoadLen = 4;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x03;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            uint i = 0;
            dfu.arrayData[i++] = (byte)(baudRate & 0xFF);
            dfu.arrayData[i++] = (byte)((baudRate >> 8) & 0xFF);
            dfu.arrayData[i++] = (byte)((baudRate >> 16) & 0xFF);
            dfu.arrayData[i++] = (byte)((baudRate >> 24) & 0xFF);
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds the command 0x03 frame for 2000000, which is 0x001E8480 and goes out as 80 84 1E
        /// 00.
        /// </summary>
        public byte[] SetBaudrate2MTestFrameBuild()
        {
            ushort payLoadLen = 4;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x03;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;
            uint val = 2000000;
            uint i = 0;
            dfu.arrayData[i++] = (byte)((val >> 0) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 8) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 16) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 24) & 0xFF);
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }

        /// <summary>
        /// Builds the command 0x03 frame for 921600, which is 0x000E1000 and goes out as 00 10 0E
        /// 00.
        /// </summary>
        public byte[] SetBaudrateTestFrameBuild()
        {
            ushort payLoadLen = 4;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x03;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;
            uint val = 921600;
            uint i = 0;
            dfu.arrayData[i++] = (byte)((val >> 0) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 8) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 16) & 0xFF);
            dfu.arrayData[i++] = (byte)((val >> 24) & 0xFF);
            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB
            for (i = 0; i < dfu.data_len; i++)
            {
                arrayTx[index++] = dfu.arrayData[i];
            }

            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                          //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }

        /// <summary>
        /// Builds the command 0x204 frame with an empty payload; its checksum is 0x04 + 0x02 = 6.
        /// </summary>
        public byte[] SramTestFrameBuild()
        {
            byte[] arrayTx = null;
            int cmd_type = 0x204;
            int uStr_Len = 0;
            int checksum = 0;
            arrayTx = new byte[uStr_Len + 8];

            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB                   
            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }

        /// <summary>
        /// Builds a command 0x205 frame with four payload bytes: ctrl, cycle as two bytes, then
        /// levl.
        /// </summary>
        public byte[] WdtCtrlFrameBuild(byte ctrl, ushort cycle, byte levl)
        {
            byte[] arrayTx = null;
            int cmd_type = 0x205;
            int uStr_Len = 4;
            int checksum = 0;

            arrayTx = new byte[uStr_Len + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB          
            arrayTx[index] = ctrl;
            index++;
            // cycle is split low byte first, so 1000 (0x03E8) is sent as E8 03.
            arrayTx[index] = (byte)(cycle & 0xFF);
            index++;
            arrayTx[index] = (byte)((cycle >> 8) & 0xFF);
            index++;
            arrayTx[index] = levl;
            index++;
            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }

        /// <summary>
        /// Builds a command 0x206 frame with three payload bytes, io_type, io_pin and io_val, in
        /// that order.
        /// </summary>
        public byte[] IoCtrlFrameBuild(byte io_type, byte io_pin, byte io_val)
        {
            byte[] arrayTx = null;
            int cmd_type = 0x206;
            int uStr_Len = 3;
            int checksum = 0;
            arrayTx = new byte[uStr_Len + 8];

            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(uStr_Len & 0xFF);  //LSB
            arrayTx[index++] = (byte)((uStr_Len >> 8) & 0xFF);    //MSB          
            arrayTx[index++] = io_type;
            arrayTx[index++] = io_pin;
            arrayTx[index++] = io_val;
            checksum = GetChecksum(arrayTx, 2, uStr_Len + 4);
            arrayTx[index++] = (byte)(checksum & 0xFF); //LSB
            arrayTx[index++] = (byte)((checksum >> 8) & 0xFF); //MSB

            return arrayTx;
        }

        /// <summary>
        /// Builds a command 0x207 frame carrying the caller's bytes unchanged as the payload. A
        /// null array throws NullReferenceException when its length is read.
        /// </summary>
        public byte[] DataTransFrameBuild(byte[] binArray)
        {
            byte[] arrayData = null;
            // The length is cast to ushort, so a 70000-byte array would give a length of 4464 and
            // only that many bytes would be copied; arrays must stay at most 65535 bytes to be
            // sent whole.
            ushort payLoadLen = (ushort)binArray.Length;
            int checksum = 0;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x207;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            int index = 0;
            int i = 0;
            // Copies every data byte into the payload.
            for (i = 0; i < payLoadLen; i++)
            {
                dfu.arrayData[index++] = binArray[i];
            }

            int index2 = 0;
            arrayData = new byte[payLoadLen + 8];
            arrayData[index2++] = 0x44; //D
            arrayData[index2++] = 0x47; //G
            arrayData[index2++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayData[index2++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayData[index2++] = (byte)(dfu.data_len & 0xFF);  //LSB
            arrayData[index2++] = (byte)((dfu.data_len >> 8) & 0xFF);    //MSB
            for (i = 0; i < payLoadLen; i++)
            {
                arrayData[index2++] = dfu.arrayData[i];
            }

            checksum = GetChecksum(arrayData, 2, payLoadLen + 4);                          //len
            arrayData[index2++] = (byte)(checksum & 0xFF);
            arrayData[index2++] = (byte)((checksum >> 8) & 0xFF);

            return arrayData;
        }
        /// <summary>
        /// Builds a command 0x207 frame with a single payload byte, whose checksum is 0x07 + 0x02 +
        /// 1 + ctrlData.
        /// </summary>
        public byte[] DataTransFrameBuild(byte ctrlData)
        {
            ushort payLoadLen = 1;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x207;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB  
            arrayTx[index++] = ctrlData;
            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                  //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }

        /// <summary>
        /// Builds a command 0x207 frame with four payload bytes, ctrlData, subCmd and two zero
        /// bytes; it shares the command with DataTransFrameBuild and differs only in payload length
        /// and content.
        /// </summary>
        public byte[] UnLockFlashFrameBuild(byte ctrlData, byte subCmd)
        {
            ushort payLoadLen = 4;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x207;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB  
            arrayTx[index++] = ctrlData;
            arrayTx[index++] = subCmd;
            arrayTx[index++] = 0x00;
            arrayTx[index++] = 0x00;
            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                  //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }
        #endregion

        #region Bootrom update firmware
        /// <summary>
        /// Builds a command 0x208 frame whose payload is the baud rate as four bytes; 115200 is
        /// sent as 00 C2 01 00.
        /// </summary>
        public byte[] GuCheckDevFrameBuild(uint baudrate)
        {
            ushort payLoadLen = 4;
            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x208;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB  
            arrayTx[index++] = (byte)((baudrate >> 0) & 0xFF);
            arrayTx[index++] = (byte)((baudrate >> 8) & 0xFF);
            arrayTx[index++] = (byte)((baudrate >> 16) & 0xFF);
            arrayTx[index++] = (byte)((baudrate >> 24) & 0xFF);
            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                  //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x501 frame whose payload is the sub-command byte followed by all of
        /// arrData. A null arrData throws NullReferenceException.
        /// </summary>
        public byte[] BtFwUpdateFrameBuild(byte sCmd, byte[] arrData)
        {
            ushort payLoadLen = (ushort)(arrData.Length + 1);

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x501;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB  
            arrayTx[index++] = sCmd;
            // Copies arrData right after sCmd at index 7, and the index is advanced by its length
            // so the checksum lands directly after the data.
            arrData.CopyTo(arrayTx, index);
            index += (uint)arrData.Length;
            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                  //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x502 frame with an option byte fixed at 0 and a four-byte address.
        /// </summary>
        public byte[] BtDumpFrameBuild(uint addr)
        {
            ushort payLoadLen = 5;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x502;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB  
            arrayTx[index++] = 0; //Options
            arrayTx[index++] = (byte)((addr >> 0) & 0xFF);
            arrayTx[index++] = (byte)((addr >> 8) & 0xFF);
            arrayTx[index++] = (byte)((addr >> 16) & 0xFF);
            arrayTx[index++] = (byte)((addr >> 24) & 0xFF);
            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                  //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x504 frame with sCmd in the option position and a four-byte baud rate.
        /// </summary>
        public byte[] BtTransFrameBuild(byte sCmd, uint Baudrate)
        {
            ushort payLoadLen = 5;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x504;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB  
            arrayTx[index++] = sCmd; //Options
            arrayTx[index++] = (byte)((Baudrate >> 0) & 0xFF);
            arrayTx[index++] = (byte)((Baudrate >> 8) & 0xFF);
            arrayTx[index++] = (byte)((Baudrate >> 16) & 0xFF);
            arrayTx[index++] = (byte)((Baudrate >> 24) & 0xFF);
            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                  //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }
        /// <summary>
        /// Builds a command 0x503 frame whose five payload bytes are all zero, so the frame is
        /// always 44 47 03 05 05 00 00 00 00 00 00 0D 00; the checksum is 0x03 + 0x05 + 5 = 13.
        /// </summary>
        public byte[] BtTestFrameBuild()
        {
            byte option = 0;
            uint unknow_bt = 0;
            ushort payLoadLen = 5;

            DfuFrameInfo dfu = new DfuFrameInfo(payLoadLen);
            dfu.cmd_type = 0x503;
            dfu.data_len = payLoadLen;
            dfu.check_sum = 0;

            byte[] arrayTx = new byte[payLoadLen + 8];
            uint index = 0;
            arrayTx[index++] = 0x44; //D
            arrayTx[index++] = 0x47; //G
            arrayTx[index++] = (byte)(dfu.cmd_type & 0xFF); //LSB
            arrayTx[index++] = (byte)((dfu.cmd_type >> 8) & 0xFF); //MSB
            arrayTx[index++] = (byte)(payLoadLen & 0xFF);  //LSB
            arrayTx[index++] = (byte)((payLoadLen >> 8) & 0xFF);    //MSB  
            arrayTx[index++] = option; //option
            arrayTx[index++] = (byte)((unknow_bt >> 0) & 0xFF);
            arrayTx[index++] = (byte)((unknow_bt >> 8) & 0xFF);
            arrayTx[index++] = (byte)((unknow_bt >> 16) & 0xFF);
            arrayTx[index++] = (byte)((unknow_bt >> 24) & 0xFF);
            dfu.check_sum = (ushort)GetChecksum(arrayTx, 2, payLoadLen + 4);                  //len
            arrayTx[index++] = (byte)(dfu.check_sum & 0xFF);
            arrayTx[index++] = (byte)((dfu.check_sum >> 8) & 0xFF);

            return arrayTx;
        }
        #endregion

        /// <summary>
        /// Adds len bytes starting at offset as unsigned values into an int and returns the raw
        /// total; frame builders keep its low 16 bits, and ProgramEndFrameBuild keeps all 32 for
        /// its image sum. len 0 returns 0, and a range past the end of the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int GetChecksum(byte[] bytesToCalc, int offset, int len)
        {
            int sum = 0;
            for (int i = 0; i < len; i++)
            {
                // Each byte adds at most 255, so the int total stays below int.MaxValue for up to
                // about 8.4 million bytes.
                sum += bytesToCalc[offset + i];
            }

            return sum;
        }
    }
}
