/*
 * Builds byte frames for a device command protocol and returns each as a byte array for the caller
 * to send. Every frame has the same layout: the two bytes 0x44 0x47, a 16-bit little-endian
 * command, a 16-bit little-endian payload length, the payload, and a 16-bit little-endian
 * checksum. The checksum comes from GetChecksum as the plain byte sum over the command, length and
 * payload fields, so a frame is always its payload length plus 8 bytes. Builders cover device info
 * and reset, RAM, flash dump and image programming, system config, NVDS tags, eFuse and two RF
 * commands; commands 0x27, 0x28 and 0x29 each serve several builders that differ in a leading
 * sub-operation byte. Addresses and offsets are parsed as hex text and counts as decimal, and the
 * reset builder taking a string and ProgramFlashFrameBuild read the public sysConfig and binInfo
 * fields, which callers must fill first.
 */
using System;
using MeltaTec;

using System.IO.Ports;
using System.Windows.Forms;

namespace DTM
{
    /// <summary>
    /// Apart from the three public fields at the end, the class keeps no state between calls. Each
    /// builder allocates a new array of payload plus 8 bytes and fills it front to back with a
    /// running index. The checksum is always written last, because it sums the bytes already in
    /// place.
    /// </summary>
    public class DfuC0
    {
        //升级帧组包
        //获取DFU信息
        public byte[] GetInfoFrameBuild()
        {
            // With a zero-length payload the frame is just the header and checksum, 8 bytes: 44 47
            // 01 00 00 00 01 00, since the only nonzero byte in the summed range is the command's
            // 01.
            ushort len = 0;

            // infoFrame only holds the command, length and checksum values that the byte writes
            // below read back; its payload buffer plays no part in this frame.
            DfuFrameInfo infoFrame = new DfuFrameInfo(len);
            infoFrame.cmd_type = 0x01;
            infoFrame.data_len = len;
            infoFrame.check_sum = 0;

            byte[] infoTX = new byte[len + 8];

            uint index = 0;
            infoTX[index++] = 0x44;                               //DG
            infoTX[index++] = 0x47;
            // Command 0x01 fits in the low byte, so the high command byte is 0.
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0x00FF));   //cmd type
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0xFF00) >> 8);
            infoTX[index++] = (byte)((infoFrame.data_len & 0x00FF));   //len
            infoTX[index++] = (byte)((infoFrame.data_len & 0xFF00) >> 8);

            // The sum starts at index 2 to skip 0x44 0x47 and covers len + 4 bytes: the command
            // and length fields plus the payload, which is empty here.
            infoFrame.check_sum = (ushort)this.GetChecksum(infoTX, 2, (int)(len + 4));
            // Bits above 15 of the sum are dropped; a sum of 0x10203 would be sent as 03 02.
            infoTX[index++] = (byte)((infoFrame.check_sum & 0x00FF));//2byte checksum
            infoTX[index++] = (byte)((infoFrame.check_sum & 0xFF00) >> 8);

            return infoTX;
        }

        /// <summary>
        /// Command 2 with no payload, giving the fixed frame 44 47 02 00 00 00 02 00.
        /// </summary>
        public byte[] ResetFrameBuild()
        {
            ushort len = 0;
            byte[] tx;
            uint cmd = 2;

            int checksum = 0;

            len = 0;

            tx = new byte[len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(len & 0x00ff);
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            checksum = this.GetChecksum(tx, 2, (int)(len + 4));
            tx[byte_index++] = (byte)((checksum & 0x00FF));//2byte checksum
            tx[byte_index++] = (byte)((checksum & 0xFF00) >> 8);

            return tx;
        }

        /// <summary>
        /// Command 2 with a caller-supplied payload copied byte for byte. Only a 24-byte array is
        /// accepted, so the length field always matches what follows.
        /// </summary>
        public byte[] ResetFrameBuild(byte[] boot_info)
        {
            ushort len = 0;
            int i = 0;
            byte[] tx;
            uint cmd = 2;
            int checksum = 0;

            len = 24;

            // Any other length returns null instead of a frame; a null array throws on Length
            // before this check can return.
            if (boot_info.Length != len)
            {
                return null;
            }

            tx = new byte[len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(len & 0x00ff);
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            for (i = 0; i < len; i++)
            {
                tx[byte_index++] = boot_info[i];
            }

            checksum = this.GetChecksum(tx, 2, (int)(len + 4));
            tx[byte_index++] = (byte)(checksum & 0x00ff);//2byte checksum
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// The decimal selector picks the command 2 payload. 10 sends none, values below 10 copy
        /// the boot info of that entry in sysConfig.ListImageInfo, and values above 10 copy
        /// binInfo.arrBootInfo, so binInfo must be set before such a call.
        /// </summary>
        public byte[] ResetFrameBuild(string strResetType)
        {
            ushort len = 0;
            byte[] tx;
            uint cmd = 2;
            int checksum = 0;

            // Non-numeric text makes Convert.ToInt32 throw a FormatException before any frame is
            // built.
            int resetType = Convert.ToInt32(strResetType);

            if (resetType == 10)
            {
                len = 0;
            }
            else
            {
                // Every selector other than 10 reserves 24 payload bytes, so the boot info array
                // copied below must hold exactly 24 bytes to fill them.
                len = 24;
            }


            tx = new byte[len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(len & 0x00ff);
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            
            //CustomerStorage
            if(resetType < 10)
            {
                // When sysConfig is null or has too few entries, a message box is shown but the
                // method still returns a frame, with its 24 payload bytes left at zero rather than
                // returning null.
                if (sysConfig != null)
                {
                    // The Count check keeps the index inside the list; with 3 entries, selectors 0
                    // to 2 copy boot info and 3 to 9 fall through to the message.
                    if(sysConfig.ListImageInfo.Count > resetType)
                    {
                        for (int i = 0; i < sysConfig.ListImageInfo[resetType].arrBootInfo.Length; i++)
                        {
                            tx[byte_index++] = sysConfig.ListImageInfo[resetType].arrBootInfo[i];
                        }
                    }
                    else
                    {
                        MessageBox.Show("No bootinfo，please read sysconfig first !");
                    }
                   
                }
                else
                {
                    MessageBox.Show("No bootinfo，please read sysconfig first !");
                }
            }
            //current bin
            else if(resetType != 10)
            {
                for (int i = 0; i < binInfo.arrBootInfo.Length; i++)
                {
                    tx[byte_index++] = binInfo.arrBootInfo[i];
                }
            }

            // The checksum covers the 24 payload bytes as well, or only the 4 command and length
            // bytes when the selector is 10.
            checksum = this.GetChecksum(tx, 2, (int)(len + 4));
            tx[byte_index++] = (byte)((checksum & 0x00FF));//2byte checksum
            tx[byte_index++] = (byte)((checksum & 0xFF00) >> 8);

            return tx;
        }

        //读写内存
        public byte[] WriteRamFrameBuild(string strAddr, string strData, string strLen)
        {
            // The data text is space-separated hex, the address hex and the count decimal. For
            // example, "20000000", "AA BB CC" and "2" give address 0x20000000 and send only AA BB.
            byte[] hex = StringPro.HexStringToByte(strData, " ");
            int addr = Convert.ToInt32(strAddr, 16);
            int len = Convert.ToInt32(strLen);

            // Asking for more bytes than were parsed returns null; asking for fewer is allowed and
            // leaves the trailing bytes out.
            if (len > hex.Length)
            {
                return null;
            }

            // For len 2, tmp_len is 8 and the frame is 16 bytes.
            int cmd = 0x11;

            // The payload is the address, the count and the first len data bytes.
            int tmp_len = len + 6;

            int checksum = 0;
            byte[] tx = new byte[tmp_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(tmp_len & 0x00ff);
            tx[byte_index++] = (byte)((tmp_len & 0xff00) >> 8);
            // The address goes out little-endian. Masking with the uint constants widens the value
            // to long, so an address of 0x80000000 or above, which parses to a negative int, still
            // gives the right top byte.
            tx[byte_index++] = (byte)(addr & 0x000000ff);
            tx[byte_index++] = (byte)((addr & 0x0000ff00) >> 8);
            tx[byte_index++] = (byte)((addr & 0x00ff0000) >> 16);
            tx[byte_index++] = (byte)((addr & 0xff000000) >> 24);


            // Only the low 16 bits of the count are sent.
            tx[byte_index++] = (byte)((len & 0x00ff));
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            for (int i = 0; i < len; i++)
            {
                tx[byte_index++] = hex[i];
                
            }

            checksum = this.GetChecksum(tx, 2, (int)(tmp_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// Command 0x12 with a fixed 6-byte payload of address and count and no data, so the frame
        /// is always 14 bytes.
        /// </summary>
        public byte[] ReadRamFrameBuild(string strAddr, string strLen)
        {
            int addr = Convert.ToInt32(strAddr, 16);
            int len = Convert.ToInt32(strLen);

            int cmd = 0x12;
            int tmp_len = 6;
            int checksum = 0;

            byte[] tx = new byte[tmp_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(tmp_len & 0x00ff);
            tx[byte_index++] = (byte)((tmp_len & 0xff00) >> 8);


            // The address and count layout matches the write frame, without the data bytes.
            tx[byte_index++] = (byte)(addr & 0x000000ff);
            tx[byte_index++] = (byte)((addr & 0x0000ff00) >> 8);
            tx[byte_index++] = (byte)((addr & 0x00ff0000) >> 16);
            tx[byte_index++] = (byte)((addr & 0xff000000) >> 24);


            tx[byte_index++] = (byte)((len & 0x00ff));
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);
            
            checksum = this.GetChecksum(tx, 2, (int)(tmp_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        //读写FLASH

        public byte[] DumpFlashFrameBuild(string strAddr, string strLen)
        {
            // strLen is still parsed and must be valid decimal text, even though its value is
            // replaced below.
            int addr = Convert.ToInt32(strAddr, 16);
            int len = Convert.ToInt32(strLen);

            // The count field always carries 1024, sent as 00 04, whatever strLen holds.
            len = 1024;
            // Command 0x21 uses the same 6-byte address-and-count payload as the RAM read.
            int cmd = 0x21;
            int tmp_len = 6;
            int checksum = 0;

            byte[] tx = new byte[tmp_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(tmp_len & 0x00ff);
            tx[byte_index++] = (byte)((tmp_len & 0xff00) >> 8);

            tx[byte_index++] = (byte)(addr & 0x000000ff);
            tx[byte_index++] = (byte)((addr & 0x0000ff00) >> 8);
            tx[byte_index++] = (byte)((addr & 0x00ff0000) >> 16);
            tx[byte_index++] = (byte)((addr & 0xff000000) >> 24);


            tx[byte_index++] = (byte)((len & 0x00ff));
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            checksum = this.GetChecksum(tx, 2, (int)(tmp_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// The value named frame_data_len fills the command slot, so this frame goes out as command
        /// 35 (0x23). Its 40-byte payload is copied from the image header near the end of binArray,
        /// and the frame is 48 bytes.
        /// </summary>
        public byte[] ProgramStartFrameBuild(byte[] binArray, bool bEncrypted)
        {
            byte[] tx_array = null;
            int byte_index = 0;
            int frame_data_len = 35;
            int upgrd_head_len = 40;
            int checksum = 0;
            int head_offset = 0;

            if(bEncrypted)
            {
                // The header starts BLE_IMG_INFO_LEN bytes before the end of the image. For an
                // encrypted image the start moves a further BLE_ENC_INFO_LEN bytes toward the
                // front.
                head_offset = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
            }
            else
            {
                head_offset = binArray.Length - Const.BLE_IMG_INFO_LEN;
            }

            // 40 payload bytes plus 8 framing bytes give 48.
            tx_array = new byte[upgrd_head_len + 8];

            tx_array[byte_index++] = 0x44;
            tx_array[byte_index++] = 0x47;
            tx_array[byte_index++] = (byte)((frame_data_len & 0x00ff));
            tx_array[byte_index++] = (byte)((frame_data_len & 0xff00) >> 8);

            tx_array[byte_index++] = (byte)((upgrd_head_len & 0x00ff));
            tx_array[byte_index++] = (byte)((upgrd_head_len & 0xff00) >> 8);

            //bin head
            for (int i = 0; i < upgrd_head_len; i++)
            {
                // The 40 bytes read from head_offset onward must lie inside binArray.
                tx_array[byte_index++] = binArray[head_offset + i];
            }

            checksum = this.GetChecksum(tx_array, 2, upgrd_head_len + 4);
            tx_array[byte_index++] = (byte)(checksum & 0x00ff);//2byte checksum
            tx_array[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx_array;
        }

        /// <summary>
        /// Command 36 (0x24) carries one chunk of the image: a 0x01 byte, the 32-bit target
        /// address, a 16-bit count and len bytes of binArray starting at offset. The payload is
        /// therefore len + 7 bytes.
        /// </summary>
        public byte[] ProgramFlashFrameBuild(byte[] binArray, uint offset, int len)
        {
            byte[] tx_array = null;
            int byte_index = 0;
            int frame_data_len = 36;
            // For len 256 the payload is 263 bytes and the frame 271.
            int flash_data_len = len + 7;

            int checksum = 0;

            uint load_addr = 0;
            tx_array = new byte[flash_data_len + 8];

            tx_array[byte_index++] = 0x44;
            tx_array[byte_index++] = 0x47;
            tx_array[byte_index++] = (byte)((frame_data_len & 0x00ff));
            tx_array[byte_index++] = (byte)((frame_data_len & 0xff00) >> 8);

            tx_array[byte_index++] = (byte)((flash_data_len & 0x00ff));
            tx_array[byte_index++] = (byte)((flash_data_len & 0xff00) >> 8);


            tx_array[byte_index++] = 0x01;

            // The target is the image load address from binInfo plus the chunk offset. A load
            // address of 0x1000 with offset 0x200 gives 0x1200, sent as 00 12 00 00. binInfo is
            // used without a null check, so it must be set before this call.
            load_addr = binInfo.bootInfo.u32LoadAddr + offset;
            tx_array[byte_index++] = (byte)(load_addr & 0x000000ff);
            tx_array[byte_index++] = (byte)((load_addr & 0x0000ff00) >> 8);
            tx_array[byte_index++] = (byte)((load_addr & 0x00ff0000) >> 16);
            tx_array[byte_index++] = (byte)((load_addr & 0xff000000) >> 24);

            tx_array[byte_index++] = (byte)((len & 0x00ff));
            tx_array[byte_index++] = (byte)((len & 0xff00) >> 8);

            for (int i = 0; i < len; i++)
            {
                // offset and len index binArray directly, so offset + len must not pass its end.
                tx_array[byte_index++] = binArray[offset + i];
            }



            checksum = this.GetChecksum(tx_array, 2, flash_data_len + 4);
            tx_array[byte_index++] = (byte)(checksum & 0x00ff);//2byte checksum
            tx_array[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx_array;
        }

        /// <summary>
        /// Command 37 (0x25) has a 5-byte payload: the resetType byte, then the 32-bit byte sum of
        /// the whole image. The array is sized 13, which is that payload plus 8.
        /// </summary>
        public byte[] ProgramEndFrameBuild(byte[] binArray, byte resetType)
        {
            byte[] tx_array = null;
            int byte_index = 0;
            int frame_data_len = 37;
            int flash_data_len = 5;

            int checksum = 0;


            tx_array = new byte[13];

            tx_array[byte_index++] = 0x44;
            tx_array[byte_index++] = 0x47;
            tx_array[byte_index++] = (byte)((frame_data_len & 0x00ff));
            tx_array[byte_index++] = (byte)((frame_data_len & 0xff00) >> 8);

            tx_array[byte_index++] = (byte)((flash_data_len & 0x00ff));
            tx_array[byte_index++] = (byte)((flash_data_len & 0xff00) >> 8);

            tx_array[byte_index++] = resetType;

            // The image sum stays a full int rather than being cut to 16 bits; an image of bytes
            // 01 02 03 gives 06 00 00 00.
            checksum = this.GetChecksum(binArray, 0, binArray.Length);

            tx_array[byte_index++] = (byte)((checksum & 0x000000ff));//4byte checksum
            tx_array[byte_index++] = (byte)((checksum & 0x0000ff00) >> 8);
            tx_array[byte_index++] = (byte)((checksum & 0x00ff0000) >> 16);
            tx_array[byte_index++] = (byte)((checksum & 0xff000000) >> 24);

            // The frame checksum then covers command, length, resetType and the four image-sum
            // bytes, 9 bytes in all.
            checksum = this.GetChecksum(tx_array, 2, flash_data_len + 4);
            tx_array[byte_index++] = (byte)((checksum & 0x00ff));//2byte checksum
            tx_array[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx_array;
        }

        /// <summary>
        /// Flash write request under command 0x26: the 6-byte address and count header, then the
        /// first len data bytes.
        /// </summary>
        public byte[] FlashUpdateFrame(string strAddr, string strData, string strLen)
        {
            byte[] hex = StringPro.HexStringToByte(strData, " ");
            int addr = Convert.ToInt32(strAddr, 16);
            // Convert.ToUInt16 throws an OverflowException for counts outside 0 to 65535, so a
            // negative count never reaches the payload.
            ushort len = Convert.ToUInt16(strLen);

            if (len > hex.Length)
            {
                return null;
            }

            ushort frame_len = (ushort)(len + 6);

            // The payload is first built in infoFrame.arrayData and then copied behind the six
            // header bytes. The copy loop runs data_len times, so arrayData must hold at least
            // frame_len bytes.
            DfuFrameInfo infoFrame = new DfuFrameInfo(frame_len);
            infoFrame.data_len = frame_len;
            infoFrame.cmd_type = 0x26;

            int byte_index = 0;
            infoFrame.arrayData[byte_index++] = (byte)(addr & 0x000000ff);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0x0000ff00) >> 8);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0x00ff0000) >> 16);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0xff000000) >> 24);

            // The count goes into the payload as well as into the frame length field, which is 6
            // larger.
            infoFrame.arrayData[byte_index++] = (byte)((len & 0x00ff));
            infoFrame.arrayData[byte_index++] = (byte)((len & 0xff00) >> 8);
            for (int i = 0; i < len; i++)
            {
                infoFrame.arrayData[byte_index++] = hex[i];
            }

            byte[] infoTX = new byte[frame_len + 8];

            int checksum = 0;
            uint index = 0;
            infoTX[index++] = 0x44;                               //DG
            infoTX[index++] = 0x47;
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0x00FF));   //cmd type
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0xFF00) >> 8);
            infoTX[index++] = (byte)((infoFrame.data_len & 0x00FF));   //len
            infoTX[index++] = (byte)((infoFrame.data_len & 0xFF00) >> 8);

            for (int i = 0; i < infoFrame.data_len; i++)
            {
                infoTX[index++] = infoFrame.arrayData[i];
            }

            // For len 4, frame_len is 10, the frame is 18 bytes and the checksum covers 14 of
            // them.
            checksum = this.GetChecksum(infoTX, 2, frame_len + 4);
            infoTX[index++] = (byte)((checksum & 0x00FF));//2byte checksum
            infoTX[index++] = (byte)((checksum & 0xFF00) >> 8);

            return infoTX;
        }

        /// <summary>
        /// Command 0x27 with sub-operation 0x00, then the address and count, giving a 7-byte
        /// payload and a 15-byte frame. The update and delete builders share this command with 0x01
        /// instead.
        /// </summary>
        public byte[] SysConfigReadFrameBuild(string strAddr, string strLen)
        {
            int addr = Convert.ToInt32(strAddr, 16);
            int len = Convert.ToInt32(strLen);

            int cmd = 0x27;
            int tmp_len = 7;
            int checksum = 0;

            byte[] tx = new byte[tmp_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(tmp_len & 0x00ff);
            tx[byte_index++] = (byte)((tmp_len & 0xff00) >> 8);

            // Sub-operation 0x00 marks this 0x27 frame as a read.
            tx[byte_index++] = 0x00;

            tx[byte_index++] = (byte)(addr & 0x000000ff);
            tx[byte_index++] = (byte)((addr & 0x0000ff00) >> 8);
            tx[byte_index++] = (byte)((addr & 0x00ff0000) >> 16);
            tx[byte_index++] = (byte)((addr & 0xff000000) >> 24);


            tx[byte_index++] = (byte)((len & 0x00ff));
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            checksum = this.GetChecksum(tx, 2, (int)(tmp_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// Command 0x27 with sub-operation 0x01, then the address, the count and the first wr_len
        /// bytes of the parsed hex data, so the payload is wr_len + 7 bytes.
        /// </summary>
        public byte[] SysConfigUpdateFrameBuild(string strAddr, string strData, string strLen)
        {

            int addr = Convert.ToInt32(strAddr, 16);

            int wr_len = Convert.ToInt32(strLen);

            byte[] hex = StringPro.HexStringToByte(strData, " ");

            // A count larger than the parsed data returns null.
            if (wr_len > hex.Length)
            {
                return null;
            }

            ushort frame_len = (ushort)(wr_len + 7);

            DfuFrameInfo infoFrame = new DfuFrameInfo(frame_len);
            infoFrame.cmd_type = 0x27;
            infoFrame.data_len = frame_len;
            infoFrame.check_sum = 0;

            int byte_index = 0;

            // Sub-operation 0x01 marks the frame as a write, the same value used by
            // SysConfigDeleteFrameBuild.
            infoFrame.arrayData[byte_index++] = 0x01;

            infoFrame.arrayData[byte_index++] = (byte)(addr & 0x000000ff);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0x0000ff00) >> 8);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0x00ff0000) >> 16);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0xff000000) >> 24);

            infoFrame.arrayData[byte_index++] = (byte)((wr_len & 0x00ff));
            infoFrame.arrayData[byte_index++] = (byte)((wr_len & 0xff00) >> 8);

            for (int i = 0; i < wr_len; i++)
            {
                infoFrame.arrayData[byte_index++] = hex[i];
            }

            byte[] infoTX = new byte[frame_len + 8];

            int checksum = 0;
            uint index = 0;
            infoTX[index++] = 0x44;                               //DG
            infoTX[index++] = 0x47;
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0x00FF));   //cmd type
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0xFF00) >> 8);
            infoTX[index++] = (byte)((infoFrame.data_len & 0x00FF));   //len
            infoTX[index++] = (byte)((infoFrame.data_len & 0xFF00) >> 8);

            for (int i = 0; i < infoFrame.data_len; i++)
            {
                infoTX[index++] = infoFrame.arrayData[i];
            }

            checksum = this.GetChecksum(infoTX, 2, frame_len + 4);
            infoTX[index++] = (byte)((checksum & 0x00FF));//2byte checksum
            infoTX[index++] = (byte)((checksum & 0xFF00) >> 8);

            return infoTX;
        }

        /// <summary>
        /// Clears one config slot by sending a sub-operation 0x01 write that fills the slot's 40
        /// bytes with 0xFF.
        /// </summary>
        public byte[] SysConfigDeleteFrameBuild(string strIdx)
        {
            int idx = Convert.ToInt32(strIdx);
            //sys config ,max 10
            if (idx > 9)
            {
                return null;
            }

            // Slots are 40 bytes apart, starting at 0x01000040. Index 2 gives 0x01000040 + 80 =
            // 0x01000090, and slot 9 ends just before 0x010001D0.
            int addr = 0x01000040 + idx * 40;
            int wr_len = 40;

            // 40 data bytes plus 7 header bytes make a 47-byte payload and a 55-byte frame.
            ushort frame_len = (ushort)(wr_len + 7);

            DfuFrameInfo infoFrame = new DfuFrameInfo(frame_len);
            infoFrame.cmd_type = 0x27;
            infoFrame.data_len = frame_len;
            infoFrame.check_sum = 0;

            int byte_index = 0;

            infoFrame.arrayData[byte_index++] = 0x01;

            infoFrame.arrayData[byte_index++] = (byte)(addr & 0x000000ff);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0x0000ff00) >> 8);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0x00ff0000) >> 16);
            infoFrame.arrayData[byte_index++] = (byte)((addr & 0xff000000) >> 24);

            infoFrame.arrayData[byte_index++] = (byte)((wr_len & 0x00ff));
            infoFrame.arrayData[byte_index++] = (byte)((wr_len & 0xff00) >> 8);

            for (int i = 0; i < wr_len; i++)
            {
                infoFrame.arrayData[byte_index++] = 0xff;
            }

            byte[] infoTX = new byte[frame_len + 8];

            int checksum = 0;
            uint index = 0;
            infoTX[index++] = 0x44;                               //DG
            infoTX[index++] = 0x47;
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0x00FF));   //cmd type
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0xFF00) >> 8);
            infoTX[index++] = (byte)((infoFrame.data_len & 0x00FF));   //len
            infoTX[index++] = (byte)((infoFrame.data_len & 0xFF00) >> 8);

            for (int i = 0; i < infoFrame.data_len; i++)
            {
                infoTX[index++] = infoFrame.arrayData[i];
            }

            checksum = this.GetChecksum(infoTX, 2, frame_len + 4);
            infoTX[index++] = (byte)((checksum & 0x00FF));//2byte checksum
            infoTX[index++] = (byte)((checksum & 0xFF00) >> 8);

            return infoTX;
        }
  
        /// <summary>
        /// Command 0x28 with sub-operation 0x00 writes a tag: two tag-ID bytes, a 16-bit count and
        /// the data, so the payload is wr_len + 5 bytes.
        /// </summary>
        public byte[] NVDSWriteFrameBuild(string strTagID, string strLen, string strData)
        {
            byte[] hex = StringPro.HexStringToByte(strData, " ");
            // The tag ID text must parse to at least two bytes, or the indexing below throws.
            byte[] tagID = StringPro.HexStringToByte(strTagID, " ");
            int wr_len = Convert.ToInt32(strLen);


            if (wr_len > hex.Length)
            {
                return null;
            }

            int cmd = 0x28;
            int frame_len = wr_len + 5;

            int checksum = 0;
            byte[] tx = new byte[frame_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(frame_len & 0x00ff);
            tx[byte_index++] = (byte)((frame_len & 0xff00) >> 8);

            tx[byte_index++] = 0x00;

            // The two parsed bytes go out swapped, so the text "12 34" is sent as 34 12, the
            // little-endian form of 0x1234.
            tx[byte_index++] = tagID[1];
            tx[byte_index++] = tagID[0];

            tx[byte_index++] = (byte)((wr_len & 0x00ff));
            tx[byte_index++] = (byte)((wr_len & 0xff00) >> 8);

            for (int i = 0; i < wr_len; i++)
            {
                tx[byte_index++] = hex[i];
            }

            checksum = this.GetChecksum(tx, 2, (int)(frame_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// Sub-operation 0x01 reads a tag. The count field is fixed at 1024 and no data follows, so
        /// the frame is always 13 bytes.
        /// </summary>
        public byte[] NVDSReadFrameBuild(string strTagID )
        {
            byte[] tagID = StringPro.HexStringToByte(strTagID, " ");

            int cmd = 0x28;
            int frame_len = 5;

            int checksum = 0;
            int len = 1024;
            byte[] tx = new byte[frame_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(frame_len & 0x00ff);
            tx[byte_index++] = (byte)((frame_len & 0xff00) >> 8);

            tx[byte_index++] = 0x01;

            tx[byte_index++] = tagID[1];
            tx[byte_index++] = tagID[0];

            tx[byte_index++] = (byte)((len & 0x00ff));
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            checksum = this.GetChecksum(tx, 2, (int)(frame_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;

        }

        /// <summary>
        /// Sub-operation 0x02 carries only the sub-operation byte and the tag ID: a 3-byte payload
        /// in an 11-byte frame.
        /// </summary>
        public byte[] NVDSDelFrameBuild(string strTagID)
        {
            byte[] tagID = StringPro.HexStringToByte(strTagID, " ");

            int cmd = 0x28;
            int frame_len = 3;

            int checksum = 0;
            byte[] tx = new byte[11];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(frame_len & 0x00ff);
            tx[byte_index++] = (byte)((frame_len & 0xff00) >> 8);

            tx[byte_index++] = 0x02;

            tx[byte_index++] = tagID[1];
            tx[byte_index++] = tagID[0];

            checksum = this.GetChecksum(tx, 2, (int)(frame_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// Sub-operation 0x03 sends a hex start address and a decimal page size, a 7-byte payload
        /// in a 15-byte frame. Only the low 16 bits of the page size fit its field.
        /// </summary>
        public byte[] NVDSSetFrameBuild(string strStartAddr, string strPageSize)
        {
            byte[] tx = new byte[15];

            int startAddr = Convert.ToInt32(strStartAddr, 16);
            int pageSize = Convert.ToInt32(strPageSize);

            // 0x028 is the same value as the 0x28 used by the other tag builders.
            int cmd = 0x028;
            int frame_len = 7;

            int checksum = 0;


            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(frame_len & 0x00ff);
            tx[byte_index++] = (byte)((frame_len & 0xff00) >> 8);

            tx[byte_index++] = 0x03;

            tx[byte_index++] = (byte)(startAddr & 0x000000ff);
            tx[byte_index++] = (byte)((startAddr & 0x0000ff00) >> 8);
            tx[byte_index++] = (byte)((startAddr & 0x00ff0000) >> 16);
            tx[byte_index++] = (byte)((startAddr & 0xff000000) >> 24);

            tx[byte_index++] = (byte)((pageSize & 0x00ff));
            tx[byte_index++] = (byte)((pageSize & 0xff00) >> 8);

            checksum = this.GetChecksum(tx, 2, (int)(frame_len + 4));

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }
        

        //EFUSE
        public byte[] EfuseWriteFrameBuild(string strOffset, string strData, string strlen)
        {
            // Command 0x29 with sub-operation 0x00 writes eFuse data at a hex offset. The offset
            // field is 2 bytes, so only its low 16 bits are sent.
            int offset = Convert.ToInt32(strOffset, 16);
            int wr_len = Convert.ToInt32(strlen);

            byte[] hex = StringPro.HexStringToByte(strData, " ");

            // A count larger than the parsed data returns null.
            if (wr_len > hex.Length)
            {
                return null;
            }

            // Offsets off a 4-byte boundary return null; "10" (0x10) passes and "12" (0x12, which
            // is 18) does not.
            if(offset%4 != 0)
            {
                return null;
            }

            int cmd = 0x29;
            // The payload is the sub-operation, offset, count and data: wr_len + 5 bytes.
            int frame_len = wr_len + 5;

            int checksum = 0;
            byte[] tx = new byte[frame_len + 8];
            int i = 0;
            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(frame_len & 0x00ff);
            tx[byte_index++] = (byte)((frame_len & 0xff00) >> 8);

            tx[byte_index++] = 0x00;

            tx[byte_index++] = (byte)(offset & 0x00ff);
            tx[byte_index++] = (byte)((offset & 0xff00) >> 8);

            tx[byte_index++] = (byte)((wr_len & 0x00ff));
            tx[byte_index++] = (byte)((wr_len & 0xff00) >> 8);

            for (i = 0; i < wr_len; i++)
            {
                tx[byte_index++] = hex[i];
            }

            checksum = this.GetChecksum(tx, 2, frame_len + 4);

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// Builds the same eFuse write frame from a numeric offset and a byte array. Unlike the
        /// string overload, it does not check the offset for 4-byte alignment.
        /// </summary>
        public byte[] EfuseWriteFrameBuild(int offset, byte[] arrData, int len)
        {
            // A null array, or a count larger than the array, returns null rather than a frame.
            if (arrData == null)
            {
                return null;
            }

            if (len > arrData.Length)
            {
                return null;
            }

            // For len 8, frame_len is 13 and the frame 21 bytes.
            ushort frame_len = (ushort)(len + 5);

            DfuFrameInfo infoFrame = new DfuFrameInfo(frame_len);
            infoFrame.cmd_type = 0x29;
            infoFrame.data_len = frame_len;
            infoFrame.check_sum = 0;

            int byte_index = 0;

            infoFrame.arrayData[byte_index++] = 0x00;

            infoFrame.arrayData[byte_index++] = (byte)(offset  & 0x000000ff);
            infoFrame.arrayData[byte_index++] = (byte)((offset & 0x0000ff00) >> 8);

            infoFrame.arrayData[byte_index++] = (byte)((len & 0x00ff));
            infoFrame.arrayData[byte_index++] = (byte)((len & 0xff00) >> 8);

            for (int i = 0; i < len; i++)
            {
                infoFrame.arrayData[byte_index++] = arrData[i];
            }

            byte[] infoTX = new byte[frame_len + 8];

            int checksum = 0;
            uint index = 0;
            infoTX[index++] = 0x44;                               //DG
            infoTX[index++] = 0x47;
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0x00FF));   //cmd type
            infoTX[index++] = (byte)((infoFrame.cmd_type & 0xFF00) >> 8);
            infoTX[index++] = (byte)((infoFrame.data_len & 0x00FF));   //len
            infoTX[index++] = (byte)((infoFrame.data_len & 0xFF00) >> 8);

            for (int i = 0; i < infoFrame.data_len; i++)
            {
                infoTX[index++] = infoFrame.arrayData[i];
            }

            checksum = this.GetChecksum(infoTX, 2, frame_len + 4);
            infoTX[index++] = (byte)((checksum & 0x00FF));//2byte checksum
            infoTX[index++] = (byte)((checksum & 0xFF00) >> 8);

            return infoTX;
        }

        /// <summary>
        /// Sub-operation 0x01 asks for len bytes at the hex offset, a 5-byte payload in a 13-byte
        /// frame.
        /// </summary>
        public byte[] EfuseReadFrameBuild(string strOffset, string strlen)
        {
            int offset = Convert.ToInt32(strOffset, 16);
            int len = Convert.ToInt32(strlen);

            int cmd = 0x29;
            int frame_len = 5;
            int checksum = 0;

            byte[] tx = new byte[frame_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(frame_len & 0x00ff);
            tx[byte_index++] = (byte)((frame_len & 0xff00) >> 8);

            tx[byte_index++] = 0x01;

            tx[byte_index++] = (byte)(offset & 0x00ff);
            tx[byte_index++] = (byte)((offset & 0xff00) >> 8);

            tx[byte_index++] = (byte)((len & 0x00ff));
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            checksum = this.GetChecksum(tx, 2, frame_len + 4);

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }
        
        /// <summary>
        /// Same layout as EfuseReadFrameBuild, with sub-operation 0x02 in place of 0x01.
        /// </summary>
        public byte[] EfuseReadORFrameBuild(string strOffset, string strlen)
        {
            int offset = Convert.ToInt32(strOffset, 16);
            int len = Convert.ToInt32(strlen);

            int cmd = 0x29;
            int frame_len = 5;
            int checksum = 0;

            byte[] tx = new byte[frame_len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(frame_len & 0x00ff);
            tx[byte_index++] = (byte)((frame_len & 0xff00) >> 8);

            tx[byte_index++] = 0x02;

            tx[byte_index++] = (byte)(offset & 0x00ff);
            tx[byte_index++] = (byte)((offset & 0xff00) >> 8);

            tx[byte_index++] = (byte)((len & 0x00ff));
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            checksum = this.GetChecksum(tx, 2, frame_len + 4);

            tx[byte_index++] = (byte)(checksum & 0x00ff);
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        //RF
        public byte[] RssiFrameBuild()
        {
            // Command Const.PLT_RSSI with a fixed 6-byte payload; nothing depends on input, so
            // every call returns the same 14 bytes.
            ushort len = 0;
            byte[] tx;
            uint cmd = (uint)Const.PLT_RSSI;

            int checksum = 0;

            len = 6;

            tx = new byte[len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(len & 0x00ff);
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            // The payload bytes are constant and start with the same 0x44 0x47 pair as the frame
            // header.
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = 0x12;
            tx[byte_index++] = 0x34;
            tx[byte_index++] = 0x56;
            tx[byte_index++] = 0x78;

            checksum = this.GetChecksum(tx, 2, len + 4);
            tx[byte_index++] = (byte)(checksum & 0x00ff);//2byte checksum
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }

        /// <summary>
        /// Command PLT_CRYS_CALI sends a 2-byte payload. The first byte is picked from the two
        /// flags, and the second is always 0x0a.
        /// </summary>
        public byte[] CrystalCaliFrameBuild( bool bSampleAll, bool bSample10Hz)
        {
            ushort len = 0;
            byte[] tx;
            uint cmd = (uint)Const.PLT_CRYS_CALI;

            int checksum = 0;

            // The 2-byte payload makes a 10-byte frame.
            len = 2;

            tx = new byte[len + 8];

            uint byte_index = 0;
            tx[byte_index++] = 0x44;
            tx[byte_index++] = 0x47;
            tx[byte_index++] = (byte)(cmd & 0x00ff);
            tx[byte_index++] = (byte)((cmd & 0xff00) >> 8);
            tx[byte_index++] = (byte)(len & 0x00ff);
            tx[byte_index++] = (byte)((len & 0xff00) >> 8);

            // The flag pair picks the first payload byte: both true gives 0x8a, bSampleAll alone
            // gives 0xa8, bSample10Hz alone gives 0x0A, and neither gives 0x28.
            if(bSampleAll)
            {
                if(bSample10Hz)
                {
                    tx[byte_index++] = 0x8a;
                }
                else
                {
                    tx[byte_index++] = 0xa8;
                }
            }
            else
            {
                if(bSample10Hz)
                {
                    tx[byte_index++] = 0x0A;
                }
                else
                {
                    tx[byte_index++] = 0x28;
                }
            }
            tx[byte_index++] = 0x0a;

            checksum = this.GetChecksum(tx, 2, len + 4);
            tx[byte_index++] = (byte)(checksum & 0x00ff);//2byte checksum
            tx[byte_index++] = (byte)((checksum & 0xff00) >> 8);

            return tx;
        }
        //计算校验和
        public int GetChecksum(byte[] bytesToCalc, int offset, int len)
        {
            // Returns the plain sum of len bytes starting at offset as an int, without truncation.
            // Callers keep the low 16 bits for frame checksums and all 32 bits for the image sum
            // in ProgramEndFrameBuild. A len of 0 returns 0, and offset + len must stay within the
            // array. All-0xFF input exceeds the int range only from 8,421,505 bytes on.
            int checksum = 0;
            for (int i = 0; i < len; i++)
            {
                checksum += (int)bytesToCalc[offset + i];
            }

            return checksum;
        }

        /// <summary>
        /// Read only by ResetFrameBuild(string) for selectors below 10; while it is null, that
        /// method shows a message and leaves the boot info bytes at zero.
        /// </summary>
        public cSysConfig sysConfig;
        public byte[] bootInfo;
        /// <summary>
        /// Supplies the boot info for reset selectors above 10 and the load address in
        /// ProgramFlashFrameBuild; neither use checks for null, so it must be set first.
        /// </summary>
        public cImageInfo binInfo;
    }
}
