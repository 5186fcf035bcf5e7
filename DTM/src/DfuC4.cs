/*
 * Builds the byte frames for a device boot and update command protocol; each method only assembles
 * and returns the array, and one reset builder may also show a message box. Every frame has the
 * same layout: ASCII 'D' and 'G', a 16-bit little-endian command, a 16-bit little-endian payload
 * length, the payload, and a 16-bit little-endian checksum. GetChecksum produces that checksum by
 * summing the command, length and payload bytes. Inputs come either as user-entered strings (hex
 * addresses, decimal counts, hex data for StringPro.HexStringToByte) or as raw values and arrays.
 * The fields sysConfig and binInfo must be assigned before the frames that read image boot info or
 * a load address are built.
 */
using System;
using MeltaTec;
using System.Windows.Forms;

namespace DTM
{
    /// <summary>
    /// Builders are independent and keep no state between calls, apart from the public fields. Each
    /// returns a fresh array sized payload length plus 8: six header bytes plus two checksum bytes.
    /// Some builders stage the payload in a DfuFrameInfo first and others write it straight into
    /// the output array, but the bytes on the wire follow the same layout. A builder that returns
    /// null has rejected its input before building anything.
    /// </summary>
    public class DfuC4
    {
        //提供读取芯片flash数据功能；
        public cSysConfig sysConfig = null;
        public byte[] bootInfo = null;
        /// <summary>
        /// Source of the load address for ProgramRamFrameBuild, ProgramFlashFrameBuild and
        /// ProgramFlashFrameBuildEx, and of the boot info copied by ResetFrameBuild(string) for
        /// indexes above 10; it must be assigned before those calls.
        /// </summary>
        public cImageInfo binInfo = null;
        /// <summary>
        /// Command 0 carries a fixed 6-byte payload taken as-is from the literals below. The frame
        /// is therefore always 14 bytes, and its checksum is the same on every call.
        /// </summary>
        public byte[] IspCheckFrameBuild() //校验进入ISP模式的数据帧的创建
        {
            // The payload length fixes the array size: 6 payload bytes plus 8 bytes of header and
            // checksum gives 14.
            ushort len = 6;
            DfuFrameInfo info = new DfuFrameInfo(len);
            byte[] framearray = new byte[len + 8];

            info.cmd_type = 0;
            info.check_sum = 0;
            info.data_len = len;
            info.arrayData[0] = 0x47;
            info.arrayData[1] = 0x52;
            info.arrayData[2] = 0x35;
            info.arrayData[3] = 0x35;
            info.arrayData[4] = 0x31;
            info.arrayData[5] = 0x78;
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            for (ushort k = 0; k < len; k++)
            {
                framearray[i++] = info.arrayData[k];
            }
            // The sum starts at index 2, which skips 'D' and 'G', and spans len + 4 bytes: the
            // command, the length and the payload. Only the low 16 bits are stored in the last two
            // bytes.
            info.check_sum = (ushort)GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(info.check_sum & 0xff);
            framearray[i++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 1 with an empty payload, so the frame is the 8-byte minimum.
        /// </summary>
        public byte[] GetInfoFrameBuild()
        {
            ushort len = 0;
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 1;
            info.data_len = len;
            info.check_sum = 0;
            byte[] framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            // With a zero length, only the command and length bytes are summed: 01 + 00 + 00 + 00
            // = 1. The full frame is 44 47 01 00 00 00 01 00.
            info.check_sum = (ushort)GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(info.check_sum & 0xff);
            framearray[i++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Command 2 with a 24-byte payload copied from imageInfo.arrBootInfo. A null imageInfo
        /// returns null before any array is built.
        /// </summary>
        public byte[] ResetFrameBuild(cImageInfo imageInfo)
        {
            
            if (imageInfo == null)
            {
                return null;
            }
            ushort len = 0;
            // The declared length is fixed at 24, so arrBootInfo is expected to hold exactly 24
            // bytes. A shorter array leaves zero bytes in the payload, and a longer one runs past
            // the 32-byte frame.
            len = 24;
            DfuFrameInfo info = new DfuFrameInfo(len);
            byte[] framearray = new byte[len + 8];
            info.cmd_type = 2;
            info.check_sum = 0;
            info.data_len = len;
            framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            if (imageInfo != null)
            {
                // Boot info bytes go in order, starting at index 6, directly after the length
                // field.
                for (int k = 0; k < imageInfo.arrBootInfo.Length; k++)
                {
                    framearray[i++] = imageInfo.arrBootInfo[k];
                }
            }
            info.check_sum = (ushort)GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(info.check_sum & 0xff);
            framearray[i++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 2 with no payload, giving an 8-byte frame.
        /// </summary>
        public byte[] ResetFrameBuild()
        {

            ushort len = 0;
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 2;
            info.data_len = len;
            info.check_sum = 0;
            byte[] framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            // The checksum is 02 + 00 + 00 + 00 = 2, so the frame ends 02 00.
            info.check_sum = (ushort)GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(info.check_sum & 0xff);
            framearray[i++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Uses plain ints instead of DfuFrameInfo, but with command 2 and length 0 it yields the
        /// same 8 bytes as the parameterless ResetFrameBuild.
        /// </summary>
        public byte[] ResetRamFrameBuild()
        {
            byte[] framearray;
            int cmd = 0x02;
            int len = 0;
            int check_sum = 0;
            framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);

            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Command 2, with the payload chosen by a decimal index string. Index 10 sends an empty
        /// payload. An index below 10 sends the boot info of that entry in sysConfig.ListImageInfo,
        /// and an index above 10 sends binInfo's boot info.
        /// </summary>
        public byte[] ResetFrameBuild(string strResetType)
        {
            byte[] framearray;
            int cmd = 0x02;
            int len = 0;
            int check_sum = 0;
            // Convert.ToInt32 on the string throws for text that is not a decimal integer, so no
            // frame is built in that case.
            int sel_idx = Convert.ToInt32(strResetType);
            // Only index 10 gets a zero length; every other index, including negative ones,
            // declares 24 payload bytes.
            if (sel_idx == 10)
            {
                len = 0;
            }
            else
            {
                len = 24;
            }
            framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            // Below 10, the entry must exist in sysConfig.ListImageInfo. Its arrBootInfo is
            // expected to be 24 bytes long so that it fills the declared payload exactly.
            if (sel_idx < 10 )
            {
                if (sysConfig != null)
                {
                    if (sysConfig.ListImageInfo.Count > sel_idx)
                    {
                        for (int k = 0; k < sysConfig.ListImageInfo[sel_idx].arrBootInfo.Length; k++)
                        {
                            framearray[i++] = sysConfig.ListImageInfo[sel_idx].arrBootInfo[k];
                        }
                    }
                    else
                    {
                        // After the message, the frame is still returned with 24 zero payload
                        // bytes. For example, index "3" when only two entries are loaded gives a
                        // checksum of 02 + 18 = 26 (0x1A), so the frame ends 1A 00.
                        MessageBox.Show("please read sysconfig first !");
                    }
                }
                else
                {
                    MessageBox.Show("please read sysconfig first !");
                }
            }
            else if(sel_idx != 10)
            {
                // For indexes above 10, binInfo supplies the payload, so binInfo must already be
                // set.
                for (int k = 0; k < binInfo.arrBootInfo.Length; k++)
                {
                    framearray[i++] = binInfo.arrBootInfo[k];
                }
            }
            // The same checksum call serves both lengths: len + 4 is 4 bytes for index 10 and 28
            // bytes otherwise.
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x11 writes bytes to memory. The address is parsed as hex and the count as
        /// decimal. The payload is a 4-byte little-endian address, a 2-byte count, and then that
        /// many data bytes.
        /// </summary>
        public byte[] WriteRamFrameBuild(string strAddr, string strData, string strLen)
        {
            byte[] tmpDataArray = StringPro.HexStringToByte(strData, " ");
            // The address is parsed in base 16, so "20000000" means 0x20000000. Negative results
            // from high addresses still yield the same four low-order bytes when shifted and
            // masked.
            int addr = Convert.ToInt32(strAddr, 16);
            int data_len = Convert.ToInt32(strLen);

            // Returns null when the declared count is larger than the bytes parsed. Only the first
            // strLen bytes are sent; any extra bytes are ignored.
            if (data_len > tmpDataArray.Length)
            {
               return null;
            }
            // Six bytes of address and count precede the data. For example, strLen "2" gives len 8
            // and a 16-byte frame; if the data parses to AA BB CC, the payload is addr, 02 00, AA
            // BB.
            ushort len = (ushort)(data_len + 6);
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x0011;
            info.data_len = len;
            info.check_sum = 0;
            uint offset = 0;
            // The address goes low byte first across four bytes, followed by the count's low and
            // high bytes.
            info.arrayData[offset++] = (byte)(addr & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 8) & 0xff);
            info.arrayData[offset++] = (byte)((addr >> 16) & 0xff);
            info.arrayData[offset++] = (byte)((addr >> 24) & 0xff);
            info.arrayData[offset++] = (byte)(data_len & 0xff);
            info.arrayData[offset++] = (byte)((data_len >> 8) & 0xff);
            for (int i = 0; i < data_len; i++)
            {
                info.arrayData[offset++] = tmpDataArray[i];
            }
            byte[] framearray = new byte[len + 8];
            uint k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(info.data_len & 0xff);
            framearray[k++] = (byte)((info.data_len >> 8) & 0xff);
            // The staged payload is copied behind the header; the loop bound comes from
            // info.data_len, which equals len.
            for (int i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            info.check_sum = (ushort)GetChecksum(framearray, 2, len + 4);
            framearray[k++] = (byte)(info.check_sum & 0xff);
            framearray[k++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Fixed 18-byte frame with the command from Const.BLE_DFU_RAM_WRITE. It uses the
        /// WriteRamFrameBuild payload layout with a 4-byte count and the 32-bit value as the data.
        /// </summary>
        public byte[] WriteRegisterFrameBuild(uint addr, uint Data)
        {
            // 6 header bytes + 4 address bytes + 2 count bytes + 4 value bytes + 2 checksum bytes
            // = 18.
            byte[] framearray = new byte[18];
            int cmd = Const.BLE_DFU_RAM_WRITE;
            int len = 10;
            int data_len = 4;
            int check_sum = 0;
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            framearray[i++] = (byte)(addr & 0xff); ;
            framearray[i++] = (byte)((addr >> 8) & 0xff);
            framearray[i++] = (byte)((addr >> 16) & 0xff);
            framearray[i++] = (byte)((addr >> 24) & 0xff);
            framearray[i++] = (byte)(data_len & 0xff);
            framearray[i++] = (byte)((data_len >> 8) & 0xff);
            framearray[i++] = (byte)(Data & 0xff); ;
            framearray[i++] = (byte)((Data >> 8) & 0xff);
            framearray[i++] = (byte)((Data >> 16) & 0xff);
            framearray[i++] = (byte)((Data >> 24) & 0xff);
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Builds one memory-write chunk from binArray: len bytes starting at offset, addressed at
        /// binInfo.bootInfo.u32LoadAddr plus offset. It uses the command from
        /// Const.BLE_DFU_RAM_WRITE.
        /// </summary>
        public byte[] ProgramRamFrameBuild(byte[] binArray, uint offset, int len)
        {
            byte[] arrayData = null;
            int i = 0;
            int cmd = Const.BLE_DFU_RAM_WRITE;
            int write_len = len + 6;
            int check_sum = 0;
            uint encry_addr = 0;
            // 14 bytes of overhead: 6 header bytes, 4 address bytes, 2 count bytes and 2 checksum
            // bytes. For example, len 256 gives write_len 262 (0x0106), so bytes 4 and 5 are 06 01
            // and the array is 270 bytes.
            arrayData = new byte[len + 14];
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(cmd & 0xff);
            arrayData[i++] = (byte)((cmd >> 8) & 0xff);
            arrayData[i++] = (byte)((write_len) & 0xff);
            arrayData[i++] = (byte)(((write_len) >> 8) & 0xff);
            // The target address follows the image's load address, so consecutive chunks with
            // increasing offsets land contiguously. binInfo and its bootInfo must be set before
            // this call.
            encry_addr = (uint)binInfo.bootInfo.u32LoadAddr + offset;
            arrayData[i++] = (byte)(encry_addr & 0xff); ;
            arrayData[i++] = (byte)((encry_addr >> 8) & 0xff);
            arrayData[i++] = (byte)((encry_addr >> 16) & 0xff);
            arrayData[i++] = (byte)((encry_addr >> 24) & 0xff);
            arrayData[i++] = (byte)((len) & 0xff);
            arrayData[i++] = (byte)(((len) >> 8) & 0xff);
            // binArray must hold at least offset + len bytes. The count field carries only the low
            // 16 bits of len.
            for (int k = 0; k < len; k++)
            {
                arrayData[i++] = binArray[offset + k];
            }
            // write_len + 4 covers the command, length, address, count and data, but not 'D', 'G'
            // or the checksum itself.
            check_sum = GetChecksum(arrayData, 2, write_len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }
        /// <summary>
        /// Command 0x12 requests len bytes from a hex address. The 6-byte payload holds a 4-byte
        /// address and a 2-byte count.
        /// </summary>
        public byte[] ReadRamFrameBuild(string strAddr, string strLen)
        {
            int addr = Convert.ToInt32(strAddr, 16);
            int len = Convert.ToInt32(strLen);
            // The payload length stays 6 however many bytes are requested, because the count
            // travels inside the payload.
            ushort data_len = 6;
            DfuFrameInfo info = new DfuFrameInfo(data_len);
            info.cmd_type = 0x12;
            info.data_len = data_len;
            info.check_sum = 0;
            uint offset = 0;
            info.arrayData[offset++] = (byte)(addr & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 8) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 16) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 24) & 0xff); ;
            // Only the low 16 bits of the parsed count are sent, so a request for 70000 bytes goes
            // out as 4464 (70000 - 65536).
            info.arrayData[offset++] = (byte)(len & 0xff);
            info.arrayData[offset++] = (byte)((len >> 8) & 0xff);
            byte[] framearray = new byte[data_len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(data_len & 0xff);
            framearray[i++] = (byte)((data_len >> 8) & 0xff);
            for (int k = 0; k < info.data_len; k++)
            {
                framearray[i++] = info.arrayData[k];
            }
            info.check_sum = (ushort)GetChecksum(framearray, 2, data_len + 4);
            framearray[i++] = (byte)(info.check_sum & 0xff);
            framearray[i++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;

        }

        /// <summary>
        /// Fixed 14-byte read request with the command from Const.BLE_DFU_RAM_READ. The address and
        /// count come as typed values rather than strings, in the same payload layout as
        /// ReadRamFrameBuild.
        /// </summary>
        public byte[] ReadRegisterFrameBuild(uint addr, ushort data_len)
        {
            byte[] framearray = new byte[14];
            int cmd = Const.BLE_DFU_RAM_READ;
            int len = 6;
            int check_sum = 0;
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            framearray[i++] = (byte)(addr & 0xff); ;
            framearray[i++] = (byte)((addr >> 8) & 0xff);
            framearray[i++] = (byte)((addr >> 16) & 0xff);
            framearray[i++] = (byte)((addr >> 24) & 0xff);
            framearray[i++] = (byte)(data_len & 0xff);
            framearray[i++] = (byte)((data_len >> 8) & 0xff);
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x21 reads flash. The 7-byte payload is a flash type selector, a 4-byte hex
        /// address and a 2-byte decimal count.
        /// </summary>
        public byte[] DumpFlashFrameBuild(string strAddr, string strLen,byte flashType)
        {
            ushort len = 7;
            int addr = Convert.ToInt32(strAddr, 16);
            int data_len = Convert.ToInt32(strLen);
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x21;
            info.data_len = len;
            info.check_sum = 0;
            ushort offset = 0;
            // The flashType byte comes first, ahead of the address, unlike the RAM read frames,
            // which start with the address.
            info.arrayData[offset++] = flashType;
            info.arrayData[offset++] = (byte)(addr & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 8) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 16) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 24) & 0xff); ;
            info.arrayData[offset++] = (byte)(data_len & 0xff);
            info.arrayData[offset++] = (byte)((data_len >> 8) & 0xff);
            byte[] framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < info.data_len; k++)
            {
                framearray[i++] = info.arrayData[k];
            }
            info.check_sum = (ushort)GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(info.check_sum & 0xff);
            framearray[i++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }


        /// <summary>
        /// Command 0x22 with a 3-byte payload: flashType followed by a 16-bit page value parsed as
        /// decimal from strPage.
        /// </summary>
        public byte[] EraseFlashFrameBuild(string strPage,byte flashType)
        {
          // Convert.ToUInt16 throws for values outside 0 to 65535, so an out-of-range page never
          // reaches the frame.
          ushort len = System.Convert.ToUInt16(strPage);
            ushort data_len = 3;
            int check_sum = 0;
            DfuFrameInfo info = new DfuFrameInfo(data_len);
            info.cmd_type = 0x22;
            info.check_sum = 0;
            info.data_len = data_len;
            int offset = 0;
            info.arrayData[offset++] = flashType;
            info.arrayData[offset++] = (byte)(len & 0xff); ;
            info.arrayData[offset++] = (byte)((len >> 8) & 0xff); ;
            byte[] framearray = new byte[data_len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < info.data_len; k++)
            {
                framearray[i++] = info.arrayData[k];
            }
            check_sum = GetChecksum(framearray, 2, data_len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Command 0x22 with a 4-byte payload of two 16-bit page numbers in 4096-byte pages: the
        /// start page, then the start page plus the number of pages needed to cover len bytes.
        /// </summary>
        public byte[] EraseFlashFrameBuild(string strAddr,string strLen)
        {
            uint addr = Convert.ToUInt32(strAddr, 16);
            uint len = Convert.ToUInt32(strLen);
            ushort len_start=0;
            ushort len_len=0;
            byte[] framearray =new byte[12];

            // An address that is not a multiple of 4096 returns the 12-byte array untouched, all
            // zeros, including the 'D' and 'G' marker.
            if(addr%4096 != 0)
            {
                return framearray;
            }

            // For example, address "2000" (hex, 8192) gives start page 2.
            len_start = (ushort)(addr / 4096);

            // Partial pages round up. With len 5000, 5000 / 4096 = 1 remainder 904, so 2 pages are
            // counted and the second field becomes 2 + 2 = 4. The checksum is then 0x22 + 4 + 2 +
            // 4 = 44 (0x2C).
            if (len % 4096 != 0)
            {
                len_len = (ushort)(((len / 4096) + 1));
                len_len += len_start;
            }
            else
            {
                len_len = (ushort)((len / 4096));
                len_len += len_start;
            }
            int cmd = 0x22;
            int data_len = 4;
            int check_sum = 0;
            uint i=0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(data_len & 0xff);
            framearray[i++] = (byte)((data_len >> 8) & 0xff);
            framearray[i++] = (byte)(len_start & 0xff);
            framearray[i++] = (byte)((len_start >> 8) & 0xff);
            framearray[i++] = (byte)(len_len & 0xff);
            framearray[i++] = (byte)((len_len >> 8) & 0xff);
            check_sum = GetChecksum(framearray, 2, data_len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Command 0x23 with a 41-byte payload: a leading 0 byte, then the 40 bytes starting at the
        /// image's trailer position in binArray.
        /// </summary>
        public byte[] ProgramStartFrameBuild(byte[] binArray,bool bEncrypted)
        {
            byte[] arrayData = null;
            ushort len = 41;
            int check_sum = 0;
            int end_readidx =0;
            // The trailer position is counted back from the end of the image:
            // Const.BLE_IMG_INFO_LEN bytes, plus Const.BLE_ENC_INFO_LEN more for encrypted images.
            // At least 40 bytes must follow that position.
            if (bEncrypted)
            {
                end_readidx = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
            }
            else
            {
                end_readidx = binArray.Length - Const.BLE_IMG_INFO_LEN;
            }
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x23;
            info.data_len = len;
            info.check_sum = 0;
            int m = 0;
            // The 0 byte sits at payload index 0, so the copied bytes occupy payload indexes 1 to
            // 40.
            info.arrayData[m++] = 0;
            for (int k = 0; k < len - 1; k++)
            {
                info.arrayData[m++] = binArray[end_readidx + k];
            }
            int i = 0;
            arrayData = new byte[len + 8];
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(info.cmd_type & 0xff);
            arrayData[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            arrayData[i++] = (byte)(info.data_len & 0xff);
            arrayData[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < len; k++)
            {
                arrayData[i++] = info.arrayData[k];
            }
            check_sum = GetChecksum(arrayData, 2, len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }

        /// <summary>
        /// Command 0x23 with a 9-byte payload: a target flag, a 4-byte address, and the whole
        /// length of binArray as 4 bytes, all little-endian.
        /// </summary>
        public byte[] ProgramDataStartBuild(byte[] binArray, bool bExFlash,uint addr)
        {
            byte[] arrayData = null;
            ushort len = 9;
            int check_sum = 0;
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.check_sum = 0;
            info.data_len = len;
            info.cmd_type = 0x23;
            int m = 0;

            // The flag is 1 when bExFlash is set and 0 otherwise.
            if(bExFlash)
            {
                info.arrayData[m++] = 1;
            }
            else
            {
                info.arrayData[m++] = 0;
            }
            
            info.arrayData[m++] = (byte)(addr & 0xff);
            info.arrayData[m++] = (byte)((addr >> 8) & 0xff);
            info.arrayData[m++] = (byte)((addr >> 16) & 0xff);
            info.arrayData[m++] = (byte)((addr >> 24) & 0xff);

            // The length field is 32 bits wide here, unlike the 16-bit counts in chunk frames, so
            // an image longer than 65535 bytes is declared in full.
            int len_data = binArray.Length;
            info.arrayData[m++] = (byte)(len_data & 0xff);
            info.arrayData[m++] = (byte)((len_data >> 8) & 0xff);
            info.arrayData[m++] = (byte)((len_data >> 16) & 0xff);
            info.arrayData[m++] = (byte)((len_data >> 24) & 0xff);
            arrayData = new byte[len + 8];
            int i = 0;
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(info.cmd_type & 0xff);
            arrayData[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            arrayData[i++] = (byte)(info.data_len & 0xff);
            arrayData[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < len; k++)
            {
                arrayData[i++] = info.arrayData[k];
            }
            check_sum = GetChecksum(arrayData, 2, len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }

        /// <summary>
        /// Command 0x23 with a 40-byte payload that has no leading 0 byte: all 40 bytes come from
        /// the image's trailer.
        /// </summary>
        public byte[] ProgramStartFrameBuildEx(byte[] binArray, bool bEncrypted)
        {
            byte[] arrayData = null;
            ushort len = 40;
            int check_sum = 0;
            int end_readidx = 0;
            if (bEncrypted)
            {
                end_readidx = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
            }
            else
            {
                end_readidx = binArray.Length - Const.BLE_IMG_INFO_LEN;
            }
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x23;
            info.data_len = len;
            info.check_sum = 0;
            int m = 0;
            // The trailer position is computed the same way as in ProgramStartFrameBuild, but all
            // 40 bytes go to payload indexes 0 to 39.
            for (int k = 0; k < len; k++)
            {
                info.arrayData[m++] = binArray[end_readidx + k];
            }
            int i = 0;
            arrayData = new byte[len + 8];
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(info.cmd_type & 0xff);
            arrayData[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            arrayData[i++] = (byte)(info.data_len & 0xff);
            arrayData[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < len; k++)
            {
                arrayData[i++] = info.arrayData[k];
            }
            check_sum = GetChecksum(arrayData, 2, len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }

        /// <summary>
        /// Command 0x24 writes one flash chunk of len bytes from binArray at offset, addressed at
        /// binInfo.bootInfo.u32LoadAddr plus offset. binInfo must be set.
        /// </summary>
        public byte[] ProgramFlashFrameBuild(byte[] binArray,uint offset, int len)
        {
            byte[] arrayData = null;
            int i = 0;
            int cmd = 0x24;
            // Seven bytes precede the data: a 1-byte flag, 4 address bytes and 2 count bytes. The
            // array adds 8 more for header and checksum, giving len + 15.
            int write_len = len + 7;
            int check_sum = 0;
            uint encry_addr=0;
            arrayData = new byte[len + 15];
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(cmd & 0xff);
            arrayData[i++] = (byte)((cmd >> 8) & 0xff);
            arrayData[i++] = (byte)((write_len) & 0xff);
            arrayData[i++] = (byte)(((write_len) >> 8) & 0xff);
            // A fixed flag of 0x01 comes before the address.
            arrayData[i++] = 0x01;
            encry_addr = (uint)binInfo.bootInfo.u32LoadAddr + offset;
            arrayData[i++] = (byte)(encry_addr & 0xff); ;
            arrayData[i++] = (byte)((encry_addr >> 8) & 0xff) ;
            arrayData[i++] = (byte)((encry_addr >> 16) & 0xff) ;
            arrayData[i++] = (byte)((encry_addr >> 24) & 0xff);
            arrayData[i++] = (byte)((len) & 0xff);
            arrayData[i++] = (byte)(((len) >> 8) & 0xff);
            for (int k = 0; k < len; k++)
            {
                arrayData[i++] = binArray[offset + k];
            }
            check_sum = GetChecksum(arrayData, 2, write_len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }

        /// <summary>
        /// Command 0x24 like ProgramFlashFrameBuild, but the base address comes from flashAddr
        /// instead of binInfo, and the flag byte depends on bExFlash.
        /// </summary>
        public byte[] ProgramDataFrameBuild(byte[] binArray, uint offset, int len,bool bExFlash,uint flashAddr)
        {
            byte[] arrayData = null;
            int i = 0;
            int cmd = 0x24;
            int write_len = len + 7;
            int check_sum = 0;
            uint encry_addr = 0;
            arrayData = new byte[len + 15];
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(cmd & 0xff);
            arrayData[i++] = (byte)((cmd >> 8) & 0xff);
            arrayData[i++] = (byte)((write_len) & 0xff);
            arrayData[i++] = (byte)(((write_len) >> 8) & 0xff);
            // The flag is 0x11 for bExFlash and 0x01 otherwise; the rest of the layout is the same
            // for both.
            if (bExFlash)
            {
                arrayData[i++] = 0x11;
            }
            else
            {
                arrayData[i++] = 0x01;
            }
            
            // For example, flashAddr 0x1000 and offset 0x200 send address 0x1200 as 00 12 00 00.
            encry_addr = (uint)flashAddr + offset;
            arrayData[i++] = (byte)(encry_addr & 0xff); ;
            arrayData[i++] = (byte)((encry_addr >> 8) & 0xff);
            arrayData[i++] = (byte)((encry_addr >> 16) & 0xff);
            arrayData[i++] = (byte)((encry_addr >> 24) & 0xff);
            arrayData[i++] = (byte)((len) & 0xff);
            arrayData[i++] = (byte)(((len) >> 8) & 0xff);
            for (int k = 0; k < len; k++)
            {
                arrayData[i++] = binArray[offset + k];
            }
            check_sum = GetChecksum(arrayData, 2, write_len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }

        /// <summary>
        /// Command 0x24 with no flag byte: a 4-byte address from binInfo's load address plus
        /// offset, a 2-byte count, then len data bytes staged through DfuFrameInfo.
        /// </summary>
        public byte[] ProgramFlashFrameBuildEx(byte[] binArray, uint offset, int len)
        {
            byte[] arrayData = null;
            // The cast keeps only 16 bits, so len must stay at or below 65529 for the declared
            // length to match the data copied.
            ushort write_len = (ushort)(len+6);
            int check_sum = 0;
            uint encry_addr = 0;
            DfuFrameInfo info = new DfuFrameInfo(write_len);
            info.check_sum = 0;
            info.cmd_type = 0x24;
            info.data_len = write_len;
            int m = 0;
            encry_addr = (uint)binInfo.bootInfo.u32LoadAddr + offset;
            info.arrayData[m++] = (byte)(encry_addr & 0xff);
            info.arrayData[m++] = (byte)((encry_addr >> 8) & 0xff);
            info.arrayData[m++] = (byte)((encry_addr >> 16) & 0xff);
            info.arrayData[m++] = (byte)((encry_addr >> 24) & 0xff);
            info.arrayData[m++] = (byte)((len) & 0xff);
            info.arrayData[m++] = (byte)(((len) >> 8) & 0xff);
            for (int k = 0; k < len; k++)
            {
                info.arrayData[m++] = binArray[offset + k];
            }
            arrayData = new byte[write_len + 8];
            int i = 0;
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(info.cmd_type & 0xff);
            arrayData[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            arrayData[i++] = (byte)(info.data_len & 0xff);
            arrayData[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < write_len; k++)
            {
                arrayData[i++] = info.arrayData[k];
            }
            check_sum = GetChecksum(arrayData, 2, write_len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }

        /// <summary>
        /// Command 0x25 with a 5-byte payload: resetType, then a 32-bit sum of every byte in
        /// binArray, so the receiver can check the whole image.
        /// </summary>
        public byte[] ProgramEndFrameBuild(byte[] binArray,byte resetType)
        {
            byte[] arrayData = null;
            int i = 0;
            int cmd = 0x25;
            int len = 5;
            int check_sum = 0;

            arrayData = new byte[len + 8];
            arrayData[i++] = (byte)'D';
            arrayData[i++] = (byte)'G';
            arrayData[i++] = (byte)(cmd & 0xff);
            arrayData[i++] = (byte)((cmd >> 8) & 0xff);
            arrayData[i++] = (byte)((len) & 0xff);
            arrayData[i++] = (byte)(((len) >> 8) & 0xff);
            arrayData[i++] = resetType;
            // This sum covers all of binArray from index 0 and keeps all four bytes. For example,
            // an image of 10 20 30 gives 0x60, sent as 60 00 00 00.
            check_sum = GetChecksum(binArray,0,binArray.Length);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            arrayData[i++] = (byte)((check_sum >> 16) & 0xff);
            arrayData[i++] = (byte)((check_sum >> 24) & 0xff);
            // The reused variable now receives the usual 16-bit frame checksum over the command,
            // length and payload bytes.
            check_sum = GetChecksum(arrayData, 2, len + 4);
            arrayData[i++] = (byte)(check_sum & 0xff);
            arrayData[i++] = (byte)((check_sum >> 8) & 0xff);
            return arrayData;
        }
        /// <summary>
        /// Command 0x26 whose payload is exactly the bytes parsed from strData, with the declared
        /// length equal to their count.
        /// </summary>
        public byte[] FlashUpdateFrame(string strAddr,string strData)
        {
            byte[] tmpDataArray = StringPro.HexStringToByte(strData, " ");
            int addr = Convert.ToInt32(strAddr, 16);
            // The parsed byte count becomes the 16-bit length field, which also sizes the frame.
            ushort len = (ushort)tmpDataArray.Length;
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.check_sum = 0;
            info.cmd_type = 0x0026;
            info.data_len = len;
            int check_sum = 0;
            byte[] framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < tmpDataArray.Length; k++)
            {
                framearray[i++] = tmpDataArray[k];
            }
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x26 with payload: flashType, a 4-byte hex address, a 16-bit decimal count, then
        /// that many data bytes. Returns null when the count exceeds the parsed bytes.
        /// </summary>
        public byte[] UpdateFlashFrameBuild(string strAddr,string strLen, string strData,byte flashType)
        {
            byte[] tmpDataArray = StringPro.HexStringToByte(strData, " ");
            int addr = Convert.ToInt32(strAddr, 16);
            ushort data_len = Convert.ToUInt16(strLen);

            if (data_len > tmpDataArray.Length)
            {
                return null;
            }
            // Seven bytes of flash type, address and count precede the data. For example, count 4
            // gives len 11 and a 19-byte frame.
            ushort len = (ushort)(data_len+7);
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.data_len = len;
            info.cmd_type = 0x26;
            int offset = 0;
            info.arrayData[offset++] = flashType;
            info.arrayData[offset++] = (byte)(addr & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 8) & 0xff);
            info.arrayData[offset++] = (byte)((addr >> 16) & 0xff);
            info.arrayData[offset++] = (byte)((addr >> 24) & 0xff);
            // The count field carries data_len, the number of bytes copied below.
            info.arrayData[offset++] = (byte)(data_len & 0xff);
            info.arrayData[offset++] = (byte)((data_len >> 8) & 0xff);
            for (int k = 0; k < data_len; k++)
            {
                info.arrayData[offset++] = tmpDataArray[k];
            }
            byte[] framearray = new byte[len + 8];
            int ulen = tmpDataArray.Length;
            int check_sum = 0;
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < len; k++)
            {
                framearray[i++] = info.arrayData[k];
            }
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x27 with subcommand 0x00 reads configuration. The payload is the subcommand, a
        /// 4-byte hex address and a 2-byte decimal count, 7 bytes in all.
        /// </summary>
        public byte[] SysConfigReadFrameBuild(string strAddr, string strLen)
        {
            int addr = Convert.ToInt32(strAddr, 16);
            int len = Convert.ToInt32(strLen);
            ushort data_len = 7;
            DfuFrameInfo info = new DfuFrameInfo(data_len);
            info.cmd_type = 0x27;
            info.data_len = data_len;
            info.check_sum = 0;
            int offset = 0;
            // Subcommand 0x00 here, against 0x01 in the update and delete frames, is what
            // separates a read from a write under the shared command 0x27.
            info.arrayData[offset++] = 0x00;
            info.arrayData[offset++] = (byte)(addr & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 8) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 16) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 24) & 0xff); ;
            info.arrayData[offset++] = (byte)(len & 0xff);
            info.arrayData[offset++] = (byte)((len >> 8) & 0xff);
            int check_sum = 0;
            

            byte[] framearray = new byte[data_len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            for (int k = 0; k < info.data_len; k++)
            {
                framearray[i++] = info.arrayData[k];
            }
            check_sum = GetChecksum(framearray, 2, data_len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x27 with subcommand 0x01 writes configuration bytes. The payload is the
        /// subcommand, address, count and the first data_len parsed bytes; it returns null if fewer
        /// bytes were parsed.
        /// </summary>
        public byte[] SysConfigUpdateFrameBuild(string strAddr,string strData,string strLen)
        {
            
            int addr = Convert.ToInt32(strAddr, 16);
            int data_len = Convert.ToInt32(strLen);
            byte[] tmpDataArray = StringPro.HexStringToByte(strData, " ");
           
            if(data_len > tmpDataArray.Length)
            {
                return null;
            }
            ushort len = (ushort)(data_len + 7);
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x27;
            info.data_len = len;
            info.check_sum = 0;
            int offset = 0;
            // The subcommand byte 0x01 comes first, followed by the address, count and data.
            info.arrayData[offset++] = 0x01;
            info.arrayData[offset++] = (byte)(addr & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 8) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 16) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 24) & 0xff); ;
            info.arrayData[offset++] = (byte)(data_len & 0xff);
            info.arrayData[offset++] = (byte)((data_len >> 8) & 0xff);
            int i =0;
            byte[] framearray;
            uint k;
            for (i = 0; i < data_len; i++)
            {
                info.arrayData[offset++] = tmpDataArray[i];
            }
            int check_sum = 0;
             framearray= new byte[len + 8];
             k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(info.data_len & 0xff);
            framearray[k++] = (byte)((info.data_len >> 8) & 0xff);
            for (i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[k++] = (byte)(check_sum & 0xff);
            framearray[k++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Builds a 0x27 write of forty 0xFF bytes over one configuration slot, selected by a
        /// decimal index.
        /// </summary>
        public byte[] SysConfigDeleteFrameBuild(string strIdx)
        {
            int idx = Convert.ToInt32(strIdx);


            // Only indexes above 9 are rejected, so 0 through 9 produce frames.
            if (idx > 9)
            {
                return null;
            }

            // Slots are 40 bytes apart from a fixed base. For example, index 2 gives 0x1000040 +
            // 80 = 0x1000090, sent as 90 00 00 01.
            int addr = (0x1000040 + idx * 40);
            int len = 40;
            ushort data_len = (ushort)(len + 7);
            DfuFrameInfo info = new DfuFrameInfo(data_len);
            info.cmd_type = 0x27;
            info.data_len = data_len;
            info.check_sum = 0;
            int offset = 0;
            info.arrayData[offset++] = 0x01;
            info.arrayData[offset++] = (byte)(addr & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 8) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 16) & 0xff); ;
            info.arrayData[offset++] = (byte)((addr >> 24) & 0xff); ;
            info.arrayData[offset++] = (byte)(len & 0xff);
            info.arrayData[offset++] = (byte)((len >> 8) & 0xff);
            int i = 0;
            byte[] framearray;
            uint k;
            // The data is 40 bytes of 0xFF, so the payload is 47 bytes and the frame is 55.
            for (i = 0; i < len; i++)
            {
                info.arrayData[offset++] = 0xff;
            }
            int check_sum = 0;
            framearray = new byte[data_len + 8];
            k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(info.data_len & 0xff);
            framearray[k++] = (byte)((info.data_len >> 8) & 0xff);
            for (i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            check_sum = GetChecksum(framearray, 2, data_len + 4);
            framearray[k++] = (byte)(check_sum & 0xff);
            framearray[k++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x28 with subcommand 0x00 writes an entry. The payload is the subcommand, a
        /// 2-byte tag, a 2-byte count and data_len data bytes. Returns null when the count exceeds
        /// the parsed data.
        /// </summary>
        public byte[] NVDSWriteFrameBuild(string strTagID,string strLen, string strData)
        {
            byte[] tmpDataArray = StringPro.HexStringToByte(strData, " ");
            byte[] strTagIDArray = StringPro.HexStringToByte(strTagID, " ");
            int data_len = Convert.ToInt32(strLen);

            if (data_len > tmpDataArray.Length)
            {
                return null;
            }
            int cmd = 0x28;
            int len = data_len + 5;
            int check_sum = 0;
            byte[] framearray = new byte[len + 8];
            uint k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(cmd & 0xff);
            framearray[k++] = (byte)((cmd >> 8) & 0xff);
            framearray[k++] = (byte)(len & 0xff);
            framearray[k++] = (byte)((len>> 8) & 0xff);
            // The subcommands under command 0x28 in this class are 0x00 write, 0x01 read, 0x02
            // delete and 0x03 set.
            framearray[k++] = 0x00;
            // The tag must parse to at least two bytes, and they are sent in reverse order. For
            // example, parsed bytes 12 34 go out as 34 12.
            framearray[k++] = strTagIDArray[1];
            framearray[k++] = strTagIDArray[0];
            framearray[k++] = (byte)(data_len & 0xff);
            framearray[k++] = (byte)((data_len >> 8) & 0xff);
            for (int i=0;i< data_len;i++)
            {
                framearray[k++] = tmpDataArray[i];
            }
            
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[k++] = (byte)(check_sum & 0xff);
            framearray[k++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x28 with subcommand 0x01 requests a tag's entry. The count field is fixed at
        /// 1024 (00 04) instead of coming from the caller.
        /// </summary>
        public byte[] NVDSReadFrameBuild(string strTagID)
        {
            byte[] strTagIDArray = StringPro.HexStringToByte(strTagID, " ");
            int cmd = 0x28;
            int len = 0x05;
            // The count travels in the payload, so the declared length stays 5 whatever count is
            // requested.
            int data_len = 1024;
            int check_sum = 0;
            byte[] framearray = new byte[len + 8];
            uint k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(cmd & 0xff);
            framearray[k++] = (byte)((cmd >> 8) & 0xff);
            framearray[k++] = (byte)(len & 0xff);
            framearray[k++] = (byte)((len >> 8) & 0xff);
            framearray[k++] = 0x01;
            framearray[k++] = strTagIDArray[1];
            framearray[k++] = strTagIDArray[0];
            framearray[k++] = (byte)(data_len & 0xff);
            framearray[k++] = (byte)((data_len >> 8) & 0xff);
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[k++] = (byte)(check_sum & 0xff);
            framearray[k++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x28 with subcommand 0x02 removes a tag. The 3-byte payload is the subcommand
        /// and the two tag bytes in reversed order.
        /// </summary>
        public byte[] NVDSDelFrameBuild(string strTagID)
        {
            byte[] strTagIDArray = StringPro.HexStringToByte(strTagID, " ");
            byte[] framearray = new byte[3 + 8];
            int cmd = 0x28;
            int len = 0x03;
            int check_sum = 0;
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            framearray[i++] = 0x02;
            framearray[i++] = strTagIDArray[1];
            framearray[i++] = strTagIDArray[0];
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Command 0x28 with subcommand 0x03. The 7-byte payload is the subcommand, a 4-byte start
        /// address parsed as hex and a 2-byte page size parsed as decimal.
        /// </summary>
        public byte[] NVDSSetFrameBuild(string strStartAddr,string strPageSize)
        {
            byte[] framearray = new byte[7 + 8];
            int startAddr = Convert.ToInt32(strStartAddr, 16);
            int PageSize = Convert.ToInt32(strPageSize);
            int cmd = 0x28;
            int len = 0x07;
            int check_sum = 0;
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            // The subcommand byte sits first in the payload at frame index 6, followed by the
            // address low byte first.
            framearray[i++] = 0x03;
            framearray[i++] = (byte)(startAddr & 0xff); ;
            framearray[i++] = (byte)((startAddr >> 8) & 0xff);
            framearray[i++] = (byte)((startAddr >> 16) & 0xff);
            framearray[i++] = (byte)((startAddr >> 24) & 0xff);
            framearray[i++] = (byte)(PageSize & 0xff);
            framearray[i++] = (byte)((PageSize >> 8) & 0xff);
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Command 0x29 with subcommand 0x00 writes bytes at a hex offset. The payload is the
        /// subcommand, a 16-bit offset, a 16-bit count and the data. Returns null when the count
        /// exceeds the parsed data.
        /// </summary>
        public byte[] EfuseWriteFrameBuild(string strOffset, string strData,string strlen)
        {
            byte[] tmpDataArray = StringPro.HexStringToByte(strData, " ");
            int offset = Convert.ToInt32(strOffset, 16);
            int data_len = Convert.ToInt32(strlen);

            if (data_len > tmpDataArray.Length)
            {
                return null;
            }
            ushort len = (ushort)(data_len + 5);
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x29;
            info.data_len = len;
            info.check_sum = 0;
            uint k = 0;
            // Only the low 16 bits of the offset are sent, so "10005" (hex) goes out as 05 00.
            info.arrayData[k++] = 0x00;
            info.arrayData[k++] = (byte)(offset & 0xff); ;
            info.arrayData[k++] = (byte)((offset >> 8) & 0xff); ;
            info.arrayData[k++] = (byte)(data_len & 0xff);
            info.arrayData[k++] = (byte)((data_len >> 8) & 0xff);
            for (int i = 0; i < data_len; i++)
            {
                info.arrayData[k++] = tmpDataArray[i];
            }
            byte[] framearray = new byte[len + 8];
            int j = 0;
            k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(info.data_len & 0xff);
            framearray[k++] = (byte)((info.data_len >> 8) & 0xff);
            for (int i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            j = GetChecksum(framearray, 2, len + 4);
            framearray[k++] = (byte)(j & 0xff);
            framearray[k++] = (byte)((j >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Same frame as the string overload, built from an int offset and an array. Returns null
        /// for a null array or when len exceeds its length.
        /// </summary>
        public byte[] EfuseWriteFrameBuild(int offset, byte[] arrData,int len)
        {
            // Null is checked first, so the length comparison never reads Length on a null array.
            if (arrData == null)
            {
                return null;
            }

            if (len > arrData.Length)
            {
                return null;
            }
            ushort frame_len = (ushort)(len + 5);
            DfuFrameInfo info = new DfuFrameInfo(frame_len);
            info.cmd_type = 0x29;
            info.data_len = frame_len;
            info.check_sum = 0;
            uint k = 0;
            info.arrayData[k++] = 0x00;
            info.arrayData[k++] = (byte)(offset & 0xff); ;
            info.arrayData[k++] = (byte)((offset >> 8) & 0xff); ;
            info.arrayData[k++] = (byte)(len & 0xff);
            info.arrayData[k++] = (byte)((len >> 8) & 0xff);
            for (int i = 0; i < len; i++)
            {
                info.arrayData[k++] = arrData[i];
            }

            byte[] framearray = new byte[frame_len + 8];
            int j = 0;
            k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(info.data_len & 0xff);
            framearray[k++] = (byte)((info.data_len >> 8) & 0xff);
            for (int i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            j = GetChecksum(framearray, 2, frame_len + 4);
            framearray[k++] = (byte)(j & 0xff);
            framearray[k++] = (byte)((j >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x29 with subcommand 0x01 reads a 16-bit count of bytes at a 16-bit hex offset.
        /// The payload is fixed at 5 bytes.
        /// </summary>
        public byte[] EfuseReadFrameBuild(string strOffset, string strlen)
        {
            int offset = Convert.ToInt32(strOffset, 16);
            int data_len = Convert.ToInt32(strlen);
            ushort len = 5;
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x29;
            info.data_len = len;
            info.check_sum = 0;
            uint k = 0;
            info.arrayData[k++] = 0x01;
            info.arrayData[k++] = (byte)(offset & 0xff); ;
            info.arrayData[k++] = (byte)((offset >> 8) & 0xff);
            info.arrayData[k++] = (byte)(data_len & 0xff);
            info.arrayData[k++] = (byte)((data_len >> 8) & 0xff);
            byte[] framearray = new byte[len + 8];
            int check_sum = 0;
            k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(info.data_len & 0xff);
            framearray[k++] = (byte)((info.data_len >> 8) & 0xff);
            for (int i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[k++] = (byte)(check_sum & 0xff);
            framearray[k++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x2a with 3 payload bytes, sent in the order pin, mux, group, which differs from
        /// the parameter order.
        /// </summary>
        public byte[] FlashCfgFrameBuild(byte mux,byte pin,byte group)
        {
            int cmd = 0x2a;
            int len = 0x03;
            int check_sum = 0;
            byte[] framearray = new byte[3 + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            // Payload order is pin, then mux, then group; code reading the response should not
            // assume the parameter order.
            framearray[i++] = pin;
            framearray[i++] = mux;
            framearray[i++] = group;
            check_sum = GetChecksum(framearray, 2, 3 + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x2b with a single flashType byte, giving a 9-byte frame.
        /// </summary>
        public byte[] GetFlashIDFrameBuild(byte flashType)
        {
            int cmd = 0x2b;
            int len = 0x01;
            int check_sum = 0;
            byte[] framearray = new byte[9];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            framearray[i++] = flashType;
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x2c with subcommand 0x01 reads the register at addr. The payload is 5 bytes:
        /// the subcommand, then the address little-endian.
        /// </summary>
        public byte[] RegReadFrameBuild(uint addr)
        {
            int data_len = 5;
            DfuFrameInfo info = new DfuFrameInfo((ushort)data_len);
            info.cmd_type = 0x2c;
            info.data_len = (ushort)data_len;
            info.check_sum = 0;
            var k = 0;
            info.arrayData[k++] = 0x01;
            info.arrayData[k++] = (byte)(addr & 0xff);
            info.arrayData[k++] = (byte)((addr >> 8) & 0xff);
            info.arrayData[k++] = (byte)((addr >> 16) & 0xff);
            info.arrayData[k++] = (byte)((addr >> 24) & 0xff);

            byte[] framearray = new byte[data_len + 8];
            k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(data_len & 0xff);
            framearray[k++] = (byte)((data_len >> 8) & 0xff);
            for (int i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            info.check_sum = (ushort)GetChecksum(framearray, 2, data_len + 4);
            framearray[k++] = (byte)(info.check_sum & 0xff);
            framearray[k++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x2c with subcommand 0x00 writes val to addr. The payload is 9 bytes: the
        /// subcommand, the 4-byte address, then the 4-byte value, all little-endian.
        /// </summary>
        public byte[] RegWriteFrameBuild(uint addr, uint val)
        {
            int data_len = 9;
            DfuFrameInfo info = new DfuFrameInfo((ushort)data_len);
            info.cmd_type = 0x2c;
            info.data_len = (ushort)data_len;
            info.check_sum = 0;
            uint k = 0;
            info.arrayData[k++] = 0x00;
            info.arrayData[k++] = (byte)(addr & 0xff);
            info.arrayData[k++] = (byte)((addr >> 8) & 0xff);
            info.arrayData[k++] = (byte)((addr >> 16) & 0xff);
            info.arrayData[k++] = (byte)((addr >> 24) & 0xff);
            info.arrayData[k++] = (byte)(val & 0xff);
            info.arrayData[k++] = (byte)((val >> 8) & 0xff);
            info.arrayData[k++] = (byte)((val >> 16) & 0xff);
            info.arrayData[k++] = (byte)((val >> 24) & 0xff);
            byte[] framearray = new byte[data_len + 8];
            k = 0;
            framearray[k++] = (byte)('D');
            framearray[k++] = (byte)('G');
            framearray[k++] = (byte)(info.cmd_type & 0xff);
            framearray[k++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[k++] = (byte)(data_len & 0xff);
            framearray[k++] = (byte)((data_len >> 8) & 0xff);
            for (int i = 0; i < info.data_len; i++)
            {
                framearray[k++] = info.arrayData[i];
            }
            info.check_sum = (ushort)GetChecksum(framearray, 2, data_len + 4);
            framearray[k++] = (byte)(info.check_sum & 0xff);
            framearray[k++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x2e with an empty payload, giving an 8-byte frame with checksum 0x2e.
        /// </summary>
        public byte[] DevResumeFrameBuild()
        {
            ushort len = 0;
            DfuFrameInfo info = new DfuFrameInfo(len);
            info.cmd_type = 0x2e;
            info.data_len = len;
            info.check_sum = 0;
            byte[] framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(info.cmd_type & 0xff);
            framearray[i++] = (byte)((info.cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(info.data_len & 0xff);
            framearray[i++] = (byte)((info.data_len >> 8) & 0xff);
            info.check_sum = (ushort)GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(info.check_sum & 0xff);
            framearray[i++] = (byte)((info.check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x201, the command's high byte is 0x02, with a constant 6-byte payload copied
        /// from the literals below, so every call returns the same 14 bytes.
        /// </summary>
        public byte[] RssiFrameBuild()
        {
            byte[] framearray;
            int cmd = 0x201;
            int len = 6;
            int check_sum = 0;
            

            framearray = new byte[len+ 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            // Payload index 0 and 1 repeat 'D' and 'G'; these are payload data counted in the
            // checksum, not a second header.
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = 0x12;
            framearray[i++] = 0x34;
            framearray[i++] = 0x56;
            framearray[i++] = 0x78;
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Command 0x202 with a 2-byte payload. The first byte is one of four constants picked by
        /// the two flags, and the second is always 0x0a.
        /// </summary>
        public byte[] CrystalCaliFrameBuild(bool bSampleAll, bool bSample10Hz)
        {
            byte[] framearray;
            int cmd = 0x202;
            int len = 2;
            int check_sum = 0;

            framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            // bSampleAll selects between the two constant pairs, and bSample10Hz selects within
            // the pair, so each of the four flag combinations gives a different first byte.
            if (bSampleAll)
            {
                if (bSample10Hz)
                {
                    framearray[i++] = 0x8a;
                }
                else
                {
                    framearray[i++] = 0xa8;
                }
            }
            else
            {
                if (bSample10Hz)
                {
                    framearray[i++] = 0x0a;
                }
                else
                {
                    framearray[i++] = 0x28;
                }
            }

            // The second payload byte is the same for all flag combinations.
            framearray[i++] = 0x0a;
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }


        /// <summary>
        /// Same two leading payload bytes as the two-flag overload, plus io_type and io_pin. The
        /// declared length grows from 2 to 4 and the frame from 10 to 12 bytes.
        /// </summary>
        public byte[] CrystalCaliFrameBuild(bool bSampleAll, bool bSample10Hz, byte io_type, byte io_pin)
        {
            byte[] framearray;
            int cmd = 0x202;
            int len = 4;
            int check_sum = 0;

            framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd & 0xff);
            framearray[i++] = (byte)((cmd >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            if (bSampleAll)
            {
                if (bSample10Hz)
                {
                    framearray[i++] = 0x8a;
                }
                else
                {
                    framearray[i++] = 0xa8;
                }
            }
            else
            {
                if (bSample10Hz)
                {
                    framearray[i++] = 0x0a;
                }
                else
                {
                    framearray[i++] = 0x28;
                }
            }

            framearray[i++] = 0x0a;
            framearray[i++] = io_type;
            framearray[i++] = io_pin;
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }

        /// <summary>
        /// Command 0x203 whose one-byte payload is the caller's cmd value, placed as-is.
        /// </summary>
        public byte[] ResetDutFrameBuild(byte cmd)
        {
            byte[] framearray;
            int cmd_type = 0x203;
            int len = 0x01;
            int check_sum = 0;


            framearray = new byte[len + 8];
            uint i = 0;
            framearray[i++] = (byte)('D');
            framearray[i++] = (byte)('G');
            framearray[i++] = (byte)(cmd_type & 0xff);
            framearray[i++] = (byte)((cmd_type >> 8) & 0xff);
            framearray[i++] = (byte)(len & 0xff);
            framearray[i++] = (byte)((len >> 8) & 0xff);
            framearray[i++] = cmd;
            check_sum = GetChecksum(framearray, 2, len + 4);
            framearray[i++] = (byte)(check_sum & 0xff);
            framearray[i++] = (byte)((check_sum >> 8) & 0xff);
            return framearray;
        }
        /// <summary>
        /// Adds len bytes of bytesToCalc from offset as unsigned values into an int, with no
        /// masking. The callers keep the low 16 bits, or all 32 for the image sum in
        /// ProgramEndFrameBuild. Reading past the array end throws IndexOutOfRangeException.
        /// </summary>
        public int GetChecksum(byte[] bytesToCalc, int offset, int len)
        {
            int checksum = 0;
            // Each byte adds at most 255, so the int sum cannot overflow below about 8.4 million
            // bytes, well above any single frame here.
            for (int i = 0; i < len; i++)
            {
                checksum += bytesToCalc[offset + i];
            }
            return checksum;
        }
    }

}
