/*
 * Holds fixed-size byte images of device settings. Each class keeps typed fields plus a byte
 * array, and its constructor (or UpdateCheckSum for RollingInfo) fills that array in little-endian
 * field order. ToString passes the array to StringPro.GetArrayLog for a text dump. The static
 * Offset/Length pairs place four blocks back to back: RollingInfo at 809 for 12 bytes, VolInfo at
 * 821 for 12, StartType at 833 for 6 and OutputIo at 839 for 4. WatchDogInfo sits at 959 and
 * RetryInfo at 983. SysConfig works the other way: it parses ten 40-byte ImageInfo records out of
 * a supplied buffer and formats them for display.
 */
namespace MeltaTec
{
    /// <summary>
    /// 4Bytes
    /// </summary>
    public class OutputIo
    {
        /// <summary>
        /// With a length of 4 this block spans 839 to 842. It starts right where StartType ends
        /// (833 + 6).
        /// </summary>
        public static ushort Offset = 839;
        public static ushort Length = 4;

        public byte out_io_type;
        public byte out_io_idx;
        public byte out_io_status;
        public byte outEnable;
        /// <summary>
        /// Filled once by the constructors in the order type, index, status, enable. Assigning the
        /// fields later does not change this array, and ToString prints the array, not the fields.
        /// </summary>
        public byte[] arrOutData;
        public OutputIo()
        {
            out_io_type = 0;
            out_io_idx = 0;
            out_io_status = 0;
            outEnable = 0;
            arrOutData = new byte[4];
            int idx = 0;
            arrOutData[idx++] = out_io_type;
            arrOutData[idx++] = out_io_idx;
            arrOutData[idx++] = out_io_status;
            arrOutData[idx++] = outEnable;
        }
        public OutputIo(byte ioType, byte ioIdx, byte ioStatus,byte ioEnable)
        {
            out_io_type = ioType;
            out_io_idx = ioIdx;
            out_io_status = ioStatus;
            outEnable = ioEnable;
            arrOutData = new byte[4];
            int idx = 0;
            arrOutData[idx++] = out_io_type;
            arrOutData[idx++] = out_io_idx;
            arrOutData[idx++] = out_io_status;
            arrOutData[idx++] = outEnable;
        }


        public override string ToString()
        {
            // The second argument to GetArrayLog is 1 here, 2 for VolInfo and WatchDogInfo, and
            // omitted for RollingInfo, so the dumps of different blocks are formatted differently.
            return ("OutPutInfo(4 Bytes):   \r\n" + StringPro.GetArrayLog(arrOutData,1));
        }
    }
    /// <summary>
    /// 12Bytes
    /// </summary>
    public class RollingInfo
    {
        /// <summary>
        /// 809 + 12 = 821, which is VolInfo.Offset, so the rolling block is followed directly by
        /// the voltage block.
        /// </summary>
        public static ushort Offset = 809;
        public static ushort Length = 12;

        /// <summary>
        /// Stays all zero after construction because only UpdateCheckSum writes it. Call that
        /// method before ToString or before using the bytes.
        /// </summary>
        public byte[] arrRollingData;
        public uint burn_addr;
        public uint init_value;
        public byte step_value;
        public byte RollingEnable;
        public ushort Reserved;
        public bool load_flag;

        public RollingInfo()
        {
            load_flag = false;
            RollingEnable = 0;
            step_value = 0;
            init_value = 0;
            burn_addr = 0;
            arrRollingData = new byte[12];
        }

        /// <summary>
        /// Packs the fields into the 12-byte image; no sum is computed. Each uint goes out low byte
        /// first, so burn_addr 0x12345678 becomes bytes 78 56 34 12 at positions 0 to 3, and
        /// init_value fills 4 to 7.
        /// </summary>
        public void UpdateCheckSum(byte enable)
        {
            int idx = 0;
            arrRollingData[idx++] = (byte)(burn_addr);
            arrRollingData[idx++] = (byte)(burn_addr >> 8);
            arrRollingData[idx++] = (byte)(burn_addr >> 16);
            arrRollingData[idx++] = (byte)(burn_addr >> 24);
            arrRollingData[idx++] = (byte)(init_value);
            arrRollingData[idx++] = (byte)(init_value >> 8);
            arrRollingData[idx++] = (byte)(init_value >> 16);
            arrRollingData[idx++] = (byte)(init_value >> 24);
            arrRollingData[idx++] = step_value;
            // The enable byte comes from the argument, not from RollingEnable, so the field and
            // the image can disagree.
            arrRollingData[idx++] = enable;
            // Bytes 10 and 11 are always written as zero, whatever Reserved holds.
            arrRollingData[idx++] = 0;
            arrRollingData[idx++] = 0;
        }

        public override string ToString()
        {
            return ("RollingConfig(12 Bytes):   \r\n" + StringPro.GetArrayLog(arrRollingData));
        }
    }

    /// <summary>
    /// 48Bytes
    /// </summary>
    public class ProductName
    {
        /// <summary>
        /// The full converted name, which may be longer than 48 bytes. It is null after the
        /// parameterless constructor.
        /// </summary>
        public byte[] arr_product_name;
        public string strName;
        public bool IsHex = false;

        public uint pattern;

        /// <summary>
        /// Always 48 bytes long. When the name is shorter, the trailing bytes stay zero.
        /// </summary>
        public byte[] arr_product_name_info;
        public ProductName()
        {
            strName = "";
            IsHex = false;
            arr_product_name_info = new byte[48];
        }
        public ProductName(string str_name, bool bHex)
        {
            int j = 0;

            arr_product_name_info = new byte[48];
            strName = str_name;
            IsHex = bHex;

            // bHex chooses between parsing str_name as space-separated hex bytes and converting it
            // as text.
            if(bHex)
            {
                arr_product_name = StringPro.HexStringToByte(str_name, " ");
            }
            else
            {
                arr_product_name = StringPro.StringToByte(str_name);
            }
           
            // If conversion yields null, arr_product_name_info stays all zero.
            if (null != arr_product_name)
            {
                // Names longer than 48 bytes are truncated. A 50-byte name copies bytes 0 to 47
                // and drops the last two, while a 5-byte name leaves bytes 5 to 47 at zero.
                if ((arr_product_name.Length) <= 48)
                {
                    for (int i = 0; i < arr_product_name.Length; i++)
                    {
                        arr_product_name_info[j] = arr_product_name[i];
                        j++;
                    }
                }
                else
                {
                    for (int i = 0; i < 48; i++)
                    {
                        arr_product_name_info[j] = arr_product_name[i];
                        j++;
                    }
                }
            }
        }

        public override string ToString()
        {
            return StringPro.GetArrayLog(arr_product_name_info);
        }
    }

    /// <summary>
    /// 400Bytes
    /// </summary>
    public class SysConfig
    {
        /// <summary>
        /// Start address and byte length of the configuration area. The parsing constructor sets
        /// them from the chip type.
        /// </summary>
        public int addr;
        public int len;

        /// <summary>
        /// Gets exactly ten entries from the parsing constructor for a supported type. It is empty
        /// after the parameterless constructor or for an unsupported type.
        /// </summary>
        public System.Collections.Generic.List<ImageInfo> ListImageInfo;
        /// <summary>
        /// Created empty; nothing in this class adds to it.
        /// </summary>
        public System.Collections.Generic.List<BootSetting> ListBootSetting;

        public byte type;
        /// <summary>
        /// Leaves type at 0 while using the type-0 address, and leaves both lists empty.
        /// </summary>
        public SysConfig()
        {
            addr = 0x1000040;
            len = 400;

            ListImageInfo = new System.Collections.Generic.List<ImageInfo>();
            ListBootSetting = new System.Collections.Generic.List<BootSetting>();
        }

        /// <summary>
        /// Precondition: arrayConfigData must hold at least idx + 400 bytes, or an
        /// IndexOutOfRangeException is thrown partway through the parse.
        /// </summary>
        public SysConfig(byte[] arrayConfigData, int idx, byte chipType)
        {
            type = chipType;

            ListImageInfo = new System.Collections.Generic.List<ImageInfo>();
            ListBootSetting =  new System.Collections.Generic.List<BootSetting>();
            // Type 0 maps to 0x1000040, and types 1, 2, 3, 5 and 6 map to 0x200040. Any other
            // type, including 4, leaves addr and len at 0.
            switch (type)
            {
                case 0:
                    {
                        addr = 0x1000040;
                        len = 400;
                        break;
                    }
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                    {
                        addr = 0x200040;
                        len = 400;
                        break;
                    }
                default:
                    break;
            }

            // Parsing runs for the same set of types as above. For any other type ListImageInfo
            // stays empty.
            switch (type)
            { 
                case 0:
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                    {                                         
                        for (int i = 0; i < 10; i++)
                        {
                            ImageInfo imageInfoTemp = new ImageInfo();
                            for (int j = 0; j < 40; j++)
                            {
                                // Record i starts at idx + i * 40, so record 3 reads source bytes
                                // idx + 120 to idx + 159.
                                imageInfoTemp.arrImageInfo[j] = arrayConfigData[idx + i * 40 + j];
                            }
                            // This is the record's device address, not its position in the buffer.
                            // For type 1 and i = 3 it is 0x200040 + 120 = 0x2000B8.
                            imageInfoTemp.u32ImageInfoAddr = (uint)(addr + 40 * i);
                            imageInfoTemp.u32ImageInfoLen = 40;
                            // Bytes 0 to 1 hold the pattern and bytes 2 to 3 the version, both low
                            // byte first.
                            imageInfoTemp.u16Pattern = (ushort)((imageInfoTemp.arrImageInfo[0]) |
                                (imageInfoTemp.arrImageInfo[1] << 8));
                            imageInfoTemp.u16Version = (ushort)((imageInfoTemp.arrImageInfo[2]) |
                                (imageInfoTemp.arrImageInfo[3] << 8));

                            // Bytes 4 to 27 hold six little-endian uint32 values in this order:
                            // app size, checksum, load address, run address, SPI access mode and
                            // boot config.
                            imageInfoTemp.bootInfo.u32AppSize = ((uint)imageInfoTemp.arrImageInfo[4]) |
                                ((uint)imageInfoTemp.arrImageInfo[5] << 8) |
                                ((uint)imageInfoTemp.arrImageInfo[6] << 16) |
                                ((uint)imageInfoTemp.arrImageInfo[7] << 24);
                            imageInfoTemp.bootInfo.u32CheckSum = ((uint)imageInfoTemp.arrImageInfo[8]) |
                                ((uint)imageInfoTemp.arrImageInfo[9] << 8) |
                                ((uint)imageInfoTemp.arrImageInfo[10] << 16) |
                                ((uint)imageInfoTemp.arrImageInfo[11] << 24);
                            imageInfoTemp.bootInfo.u32LoadAddr = ((uint)imageInfoTemp.arrImageInfo[12]) |
                                ((uint)imageInfoTemp.arrImageInfo[13] << 8) |
                                ((uint)imageInfoTemp.arrImageInfo[14] << 16) |
                                ((uint)imageInfoTemp.arrImageInfo[15] << 24);
                            imageInfoTemp.bootInfo.u32RunAddr = ((uint)imageInfoTemp.arrImageInfo[16]) |
                                ((uint)imageInfoTemp.arrImageInfo[17] << 8) |
                                ((uint)imageInfoTemp.arrImageInfo[18] << 16) |
                                ((uint)imageInfoTemp.arrImageInfo[19] << 24);
                            imageInfoTemp.bootInfo.u32SpiAccessMode = ((uint)imageInfoTemp.arrImageInfo[20]) |
                                ((uint)imageInfoTemp.arrImageInfo[21] << 8) |
                                ((uint)imageInfoTemp.arrImageInfo[22] << 16) |
                                ((uint)imageInfoTemp.arrImageInfo[23] << 24);
                            imageInfoTemp.bootInfo.u32BootConfig = ((uint)imageInfoTemp.arrImageInfo[24]) |
                                ((uint)imageInfoTemp.arrImageInfo[25] << 8) |
                                ((uint)imageInfoTemp.arrImageInfo[26] << 16) |
                                ((uint)imageInfoTemp.arrImageInfo[27] << 24);
                            // Bytes 28 to 39 are the comment. Zero bytes become 32 (a space), so
                            // the decoded text shows padding instead of NUL characters.
                            for (int k = 0; k < 12; k++)
                            {
                                if (imageInfoTemp.arrImageInfo[28 + k] == 0)
                                {
                                    imageInfoTemp.arrComments[k] = 32;
                                }
                                else
                                {
                                    imageInfoTemp.arrComments[k] = imageInfoTemp.arrImageInfo[28 + k];
                                }
                            }
                            // Keeps the raw bytes 4 to 27 next to the parsed values.
                            for (int k = 0; k < 24; k++)
                            {
                                imageInfoTemp.arrBootInfo[k] = imageInfoTemp.arrImageInfo[4 + k];
                            }
                            ListImageInfo.Add(imageInfoTemp);
                        }                        
                        break;
                    }
                default:
                    break;
            }
        }

        public override string ToString()
        {
            string str = "/********************** System Config ************************/\r\n";
            string s = "";
            
            // "X2" prints at least two hex digits and PadLeft widens the result to eight: 0x200040
            // becomes "200040" and then "00200040". Longer values are not cut.
            s = ("Config start addr:     " + addr.ToString("X2").PadLeft(8, '0') + "\r\n");
            str += s;
            s = ("Config len(D):         " + len.ToString() + "\r\n\r\n");
            str += s;

            int iIdx = 0;
            switch (type)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                    {
                        foreach (var info in ListImageInfo)
                        {
                            // Only records whose pattern equals 0x4744 are dumped in full; every
                            // other record is listed as invalid.
                            if (info.u16Pattern == 0x4744)
                            {
                                // No line break follows the index, so the start address is printed
                                // on the same line.
                                str += "ImageInfo:  " + iIdx.ToString() ;
                                s = ("          Start Addr:" + info.u32ImageInfoAddr.ToString("X2").PadLeft(8, '0') + "\r\n");
                                str += s;
                                s = ("Pattern:               " + info.u16Pattern.ToString("X2") + "\r\n");
                                str += s;
                                s = ("Version:               " + info.u16Version.ToString("X2") + "\r\n");
                                str += s;
                                s = ("App Size(D):           " + info.bootInfo.u32AppSize.ToString() + "\r\n");
                                str += s;
                                s = ("Check Sum:             " + info.bootInfo.u32CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n");
                                str += s;
                                s = ("Load Addr:             " + info.bootInfo.u32LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n");
                                str += s;
                                s = ("Run Addr:              " + info.bootInfo.u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n");
                                str += s;
                                s = ("SPI Access Mode:       " + info.bootInfo.u32SpiAccessMode.ToString("X2") + "\r\n");
                                str += s;
                                s = ("Boot Config:           " + info.bootInfo.u32BootConfig.ToString("X2") + "\r\n");
                                str += s;
                                // Needs the gb2312 code page to be available to
                                // Encoding.GetEncoding, or this call throws.
                                s = System.Text.Encoding.GetEncoding("gb2312").GetString(info.arrComments);
                                s = "Comments:              " + s + "\r\n";
                                str += s;
                                str += "\r\n";
                            }
                            else
                            {
                                str += ("ImageInfo: " + iIdx.ToString());
                                str += "        Invalid !\r\n";
                            }
                            iIdx++;
                        }
                      break;
                    }
                default:
                    break;
            }
            str += "/**********************      End      **********************/";
            str += "\r\n";
            str += "\r\n";
            return str;
        }
    }

    /// <summary>
    /// 6Bytes
    /// </summary>
    public class StartType
    {
        /// <summary>
        /// 833 + 6 = 839, which is OutputIo.Offset.
        /// </summary>
        public static ushort Offset = 833;
        public static ushort Length = 6;

        public byte[] arrStartData;
        public byte StartIoType;
        public byte StartIoPin;
        public byte StartIoStatus;
        public byte StartTestType;
        public ushort IoRecheckTime;

        /// <summary>
        /// Byte layout is type, pin, status, test type, then the recheck time low byte first. A
        /// reCheckTime of 1000 (0x03E8) is stored as E8 03.
        /// </summary>
        public StartType(byte ioType, byte ioPin, byte ioStatus, byte testType, ushort reCheckTime)
        {
            arrStartData = new byte[6];
            int idx = 0;
            StartIoType = ioType;
            StartIoPin = ioPin;
            StartIoStatus = ioStatus;
            StartTestType = testType;
            IoRecheckTime = reCheckTime;
            arrStartData[idx++] = StartIoType;
            arrStartData[idx++] = StartIoPin;
            arrStartData[idx++] = StartIoStatus;
            arrStartData[idx++] = StartTestType;
            arrStartData[idx++] = (byte)(IoRecheckTime);
            arrStartData[idx++] = (byte)(IoRecheckTime >> 8);
        }

        /// <summary>
        /// Defaults to pin 2 and a recheck time of 1000, so the image reads 00 02 00 00 E8 03.
        /// </summary>
        public StartType()
        {
            arrStartData = new byte[6];
            int idx = 0;
            StartIoType = 0;
            StartIoPin = 2;
            StartIoStatus = 0;
            StartTestType = 0;
            IoRecheckTime = 1000;
            arrStartData[idx++] = StartIoType;
            arrStartData[idx++] = StartIoPin;
            arrStartData[idx++] = StartIoStatus;
            arrStartData[idx++] = StartTestType;
            arrStartData[idx++] = (byte)(IoRecheckTime);
            arrStartData[idx++] = (byte)(IoRecheckTime >> 8);
        }

        public override string ToString()
        {
            return ("StartInfo(6 Bytes):   \r\n" + StringPro.GetArrayLog(arrStartData,1));
        }
    }

    /// <summary>
    /// Has no byte image or offset and only carries values. A new instance is not loaded, has an
    /// all-ones ROM version and has the fixed control pattern below.
    /// </summary>
    public class TestControlInfo
    {
        public bool LoadFlag;

        public uint RomVersion;

        public byte EndIndication;
        public byte CycleType;

        public uint CtrlPattern;
        public TestControlInfo()
        {
            LoadFlag = false;
            RomVersion = 0xffffffff;
            EndIndication = 0;
            CycleType = 0;
            CtrlPattern = 0x474F4F44;
        }
    }

    /// <summary>
    /// 12Bytes
    /// </summary>
    public class VolInfo
    {
        /// <summary>
        /// 821 + 12 = 833, which is StartType.Offset.
        /// </summary>
        public static ushort Offset = 821;
        public static ushort Length = 12;

        public byte[] arrVolData;
        public ushort PwmVol = 0;
        public ushort UartVol = 0;
        public ushort FlashVol = 0;
        public byte IoLdoVal = 0;
        public byte ForceIoLdo = 0;
        public uint Reserved = 0;
        /// <summary>
        /// Sets all three voltages to 3300 but never writes arrVolData, so ToString on a default
        /// instance prints twelve zero bytes.
        /// </summary>
        public VolInfo()
        {
            arrVolData = new byte[12];
            FlashVol = 3300;
            UartVol = 3300;
            PwmVol = 3300;
            IoLdoVal = 0;
            ForceIoLdo = 0;
            Reserved = 0;
        }

        /// <summary>
        /// 配置电压信息
        /// </summary>
        /// <param name="ExFlash"></param>
        /// <param name="Uart"></param>
        /// <param name="Pwm"></param>
        /// <param name="ioLdoVal"></param>
        /// <param name="forceIoLdo"></param>
        public VolInfo(ushort ExFlash, ushort Uart, ushort Pwm, byte ioLdoVal, byte forceIoLdo)
        {
            arrVolData = new byte[12];
            int idx = 0;
            FlashVol = ExFlash;
            UartVol = Uart;
            PwmVol = Pwm;
            IoLdoVal = ioLdoVal;
            ForceIoLdo = forceIoLdo;
            Reserved = 0;
            arrVolData[idx++] = (byte)(PwmVol & 0X00ff);
            arrVolData[idx++] = (byte)((PwmVol >> 8) & 0X00ff);
            arrVolData[idx++] = (byte)(UartVol & 0X00ff);
            arrVolData[idx++] = (byte)((UartVol >> 8) & 0X00ff);
            arrVolData[idx++] = (byte)(FlashVol & 0X00ff);
            arrVolData[idx++] = (byte)((FlashVol >> 8) & 0X00ff);
            arrVolData[idx++] = ioLdoVal;
            arrVolData[idx++] = forceIoLdo;
            // Reserved was just set to 0, so bytes 8 to 11 are always zero.
            arrVolData[idx++] = (byte)(Reserved & 0X000000ff);
            arrVolData[idx++] = (byte)((Reserved >> 8) & 0X000000ff);
            arrVolData[idx++] = (byte)((Reserved >> 16) & 0X000000ff);
            arrVolData[idx++] = (byte)((Reserved >> 24) & 0X000000ff);
        }

        public override string ToString()
        {
            return ("VolInfo(12 Bytes):   \r\n" + StringPro.GetArrayLog(arrVolData,2)); 
        }
    }

    public class WatchDogInfo
    {
        /// <summary>
        /// Four bytes at 959, apart from the 809 to 842 run of blocks.
        /// </summary>
        public static ushort Offset = 959;
        public static ushort Length = 4;

        public byte[] arrWdtData;
        public ushort watch_dog_cycle;
        public byte watch_dog_init_status;
        public byte watch_dog_enable;

        public WatchDogInfo()
        {
            watch_dog_cycle = 0;
            watch_dog_init_status = 0;
            watch_dog_enable = 0;
            arrWdtData = new byte[4];
            for (int i = 0; i < arrWdtData.Length; i++)
            {
                arrWdtData[i] = 0;
            }
            
        }

        /// <summary>
        /// Layout is the cycle low byte first in bytes 0 to 1, then the initial status, then the
        /// enable flag. A cycle of 500 (0x01F4) is stored as F4 01.
        /// </summary>
        public WatchDogInfo(ushort cycle, byte initStatus, byte enable)
        {
            watch_dog_cycle = cycle;
            watch_dog_init_status = initStatus;
            watch_dog_enable = enable;
            arrWdtData = new byte[4];
            for (int i = 0; i < arrWdtData.Length; i++)
            {
                arrWdtData[i] = 0;
            }
            uint idx = 0;
            arrWdtData[idx++] = (byte)(watch_dog_cycle);
            arrWdtData[idx++] = (byte)(watch_dog_cycle >> 8);
            arrWdtData[idx++] = (byte)watch_dog_init_status;
            arrWdtData[idx++] = (byte)watch_dog_enable;
        }

        public override string ToString()
        {
            return ("WatchDogInfo（4 Bytes）: \r\n" + StringPro.GetArrayLog(arrWdtData,2));
        }
    }

    /// <summary>
    /// 3 Bytes
    /// </summary>
    public class RetryInfo
    {
        /// <summary>
        /// Three bytes at 983.
        /// </summary>
        public static ushort Offset = 983;
        public static ushort Length = 3;

        public byte[] arrRetryData;
        public byte retryEnable;
        public byte retryMaxCnt;
        public byte restartCnt;

        /// <summary>
        /// Image order is enable, maximum retry count, restart count.
        /// </summary>
        public RetryInfo(byte RetryEnable, byte RetryMaxCnt, byte RestartCnt)
        {
            arrRetryData = new byte[3];
            int idx = 0;
            retryEnable = RetryEnable;
            retryMaxCnt = RetryMaxCnt;
            restartCnt = RestartCnt;
            arrRetryData[idx++] = retryEnable;
            arrRetryData[idx++] = retryMaxCnt;
            arrRetryData[idx++] = restartCnt;
        }
        public RetryInfo()
        {
            arrRetryData = new byte[3];
            int idx = 0;
            retryEnable = 0;
            retryMaxCnt = 0;
            restartCnt = 0;
            arrRetryData[idx++] = retryEnable;
            arrRetryData[idx++] = retryMaxCnt;
            arrRetryData[idx++] = restartCnt;
        }

        public override string ToString()
        {
            return ("RetryInfo:   \r\n" + StringPro.GetArrayLog(arrRetryData, 1));
        }
    }

    /// <summary>
    /// SPI Pin
    /// </summary>
    public class SpiPin
    {
        public byte PinMux;
        public byte IoType;
        public byte PinIdx;

        /// <summary>
        /// Maps the arguments in the order type, pin, mux, which differs from the field declaration
        /// order; there is no byte image.
        /// </summary>
        public SpiPin(byte io_type, byte io_pin, byte io_mux)
        {
            IoType = io_type;
            PinIdx = io_pin;
            PinMux = io_mux;
        }
    }
}
