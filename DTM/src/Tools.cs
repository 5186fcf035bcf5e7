/*
 * Collects the named values the rest of the program works with: Windows device-change codes,
 * serial-port queue and display flags, Bluetooth HCI opcodes and event bytes for DTM, frame
 * preambles and type bytes for the PPK and PLT links, command bytes, acknowledgement codes and
 * frame offsets for firmware download, message-class and message IDs, and UI form selectors. Const
 * has only const and static fields and no methods, so its values are reached through the type name
 * and no instance or call order is involved. cPath holds one configurable relative path to an XML
 * description file, filled in by its constructor.
 */
using System;
using System.IO.Ports;

namespace DTM
{
    /// <summary>
    /// Every member is const or static, so it is read as Const.NAME without an instance; const
    /// values are copied into each use site at compile time, so code in another assembly keeps the
    /// old number until it is rebuilt. Many constants in different groups share a value, and two
    /// constants with equal values cannot both be case labels in one C# switch.
    /// </summary>
    public class Const
    {
        //消息模块
        public const Int32 WM_DEVICECHANGE = 0x0219;              //设备消息
        /// <summary>
        /// 0x8000 and 0x8004 match the Win32 DBT_DEVICEARRIVAL and DBT_DEVICEREMOVECOMPLETE codes,
        /// which arrive in the wParam of a WM_DEVICECHANGE (0x0219) message, so the message ID is
        /// checked first and one of these codes second.
        /// </summary>
        public const Int32 DEVICE_ARRIVAL = 0x8000;               //设备插入
        public const Int32 DEVICE_REMOVECOMPLETE = 0x8004;        //设备移除
        //uart处理
        public const byte REV = 1;                                    //左边消息队列
        /// <summary>
        /// REV is 1 and SEND is 0. The HEX and ASC flags below use the same 1/0 split, so one byte
        /// per direction is enough to pick between the two formats.
        /// </summary>
        public const byte SEND = 0;                                   //右边消息队列
        /// <summary>
        /// 224 is 0xE0 and 225 is 0xE1, the same values as BLE_PLT_DATATYPE_E0 and
        /// BLE_PLT_DATATYPE_E1, so these event bytes and those data types cannot be told apart by
        /// value alone.
        /// </summary>
        public const byte SYS_DEV_REMOVE = 224;                       //uart设备移除事件通知消息
        public const byte SYS_DEV_ARRIVAL = 225;   //uart设备插入事件通知消息
        public const byte REV_HEX = 1;
        public const byte REV_ASC = 0;
        public const byte SEND_HEX = 1;
        public const byte SEND_ASC = 0;
        public const Int32 MULTI_MAX_SEND_ITEM = 30;        //多帧发送最大发送数
        public const Int32 URT_LOOP_TIMER_MINI = 50;    //大循环处理定时器
        public const Int32 URT_FRM_MAX_LEN = 200;       //接收数据帧最大值
        public const Int32 URT_RN_TIME_OVERLAP = 1500;   //两次调用HandleUartRevData收到HandleUartRevData的时间窗口
        //PPK发送相关
        public const Int32 DTM_TIMER_A = 20000;   //A设备发送定时器
        public const Int32 DTM_TIMER_B = 20000;   //B设备发送定时器
        /// <summary>
        /// CUR_TEST_NULL (0) and CUR_TEST_TRANS through CUR_TEST_END (1 to 5) form one state byte
        /// with six distinct values; UserSetPPK.CurTest starts at 0, which is this idle value.
        /// </summary>
        public const byte CUR_TEST_NULL = 0;          //PPC当前测试结束状态
        //PPK接收帧
        public const Int32 DTM_REVPKG_MINLEN = 7;   //单个完整接收帧的最小长度
        public const byte DTM_HCI_EVENT = 0x04;       //事件指示。值为04 那么表示收到的是HCI_EVT
        /// <summary>
        /// 0x0E is the Bluetooth HCI Command Complete event code; a received event starts with
        /// DTM_HCI_EVENT and then this byte, the order seen at the start of CUR_TEST_TRANS_RES.
        /// </summary>
        public const byte DTM_HCI_EVENT_CODE = 0x0E;
        public const byte CUR_TEST_TRANS = 1;           //正在发送
        /// <summary>
        /// Read as hex pairs, the string is 04 0E 04 05 1E 20: the event indicator and event code
        /// above, then 1E 20, which is DTM_TRANS_OPCODE 0x201E written low byte first, the same
        /// order cPPK.BuildTrans uses.
        /// </summary>
        public const string CUR_TEST_TRANS_RES = "040E04051E20";//发送测试ACK帧
        public const byte CUR_TEST_ENTRANS = 2;           //增强发送
        public const byte CUR_TEST_REV = 3;             //正在接收
        public const byte CUR_TEST_ENREV = 4;             //增强接收
        public const byte CUR_TEST_END = 5;             //测试结束
        //DTM标志
        public const Int32 DTM_DEVA = 0;
        public const Int32 DTM_DEVB = 1;
        //DTM命令
        public const Int16 DTM_TRANS_OPCODE = 0x201E;//发送测试命令
        public const Int16 DTM_ENTRANS_OPCODE = 0x2034;//增强发送测试命令
        public const Int16 DTM_REV_OPCODE = 0x201D;//接收测试命令
        public const Int16 DTM_ENREV_OPCODE = 0x2033;//增强接收测试命令
        public const Int16 DTM_END_OPCODE = 0x201F;//测试结束命令
        public const Int16 DTM_TXPOWER_OPCODE = 0x20FF;// //RF发送功率设置(新增)
        public const Int16 DTM_RES1_OPCODE = 0x0C03;// //休眠
        public const Int16 DTM_RES2_OPCODE = 0x1001;// //启动系统
        public const Int16 DTM_RES3_OPCODE = 0x1009;// //系统复位
        //DTM ACK define
        public const UInt32 DTM_ACK_NULL = 0;           //IDLE
        public const UInt32 DTM_ACK_PRI = 1;            //只设置了A,B显示仍然需要判断
        public const UInt32 DTM_ACK_TEST_END = 2;       //测试结束
        //PPK常量
        public const byte BLE_PPK_PREMBLE_G = 0x47;
        public const byte BLE_PPK_PREMBLE_D = 0x44;
        public const Int32 PPK_TIMER = 20000;           //20s定时器，正常0.5s响应，扩大40倍
        public const Int32 PPK_REVPKG_MINLEN = 9;   //单个完整接收帧的最小长度
        /// <summary>
        /// The PPK command bytes run 0x10 to 0x16 without gaps, one value per command.
        /// </summary>
        public const byte BLE_PPK_START = 0x10;
        public const byte BLE_PPK_STOP = 0x11;
        public const byte BLE_PPK_IMAX = 0x12;
        public const byte BLE_PPK_IMIN = 0x13;
        public const byte BLE_PPK_VOUT = 0x14;
        public const byte BLE_PPK_R123 = 0x15;
        public const byte BLE_PPK_CALI = 0x16;
        /// <summary>
        /// 241 is 0xF1, the same value as BLE_PLT_DATATYPE_SENDSTR and CAR_CID_FWUPDATE.
        /// </summary>
        public const UInt32 PPK_ACK = 241;
        public const Int16 GU_START_CMD = 0x7701;
        //PLT常量
        public const byte BLE_PLT_PREMBLE_G = 0x47;
        public const byte BLE_PLT_PREMBLE_D = 0x44;
        public const Int32 PLT_TIMER = 20000;           //20s定时器，正常0.5s响应，扩大40倍
        /// <summary>
        /// Same minimum frame length of 9 bytes as PPK_REVPKG_MINLEN.
        /// </summary>
        public const Int32 PLT_REVPKG_MINLEN = 9;   //单个完整接收帧的最小长度
        /// <summary>
        /// PLT data types use 0 to 4, 0xE0 to 0xE5 and 0xF0 to 0xF1; the values are all distinct
        /// within this group.
        /// </summary>
        public const byte BLE_PLT_DATATYPE_DATA=0;
        public const byte BLE_PLT_DATATYPE_ADCP = 1;
        public const byte BLE_PLT_DATATYPE_ACK = 2;
        public const byte BLE_PLT_DATATYPE_CALILOAD=3;
        public const byte BLE_PLT_DATATYPE_CALIPro=4;
        public const byte BLE_PLT_DATATYPE_REVSTR=0xF0;
        public const byte BLE_PLT_DATATYPE_SENDSTR=0xF1;
        public const byte BLE_PLT_DATATYPE_E0=0xE0;
        public const byte BLE_PLT_DATATYPE_E1=0xE1;
        public const byte BLE_PLT_DATATYPE_E2=0xE2;
        public const byte BLE_PLT_DATATYPE_E3=0xE3;
        public const byte BLE_PLT_DATATYPE_E4=0xE4;
        public const byte BLE_PLT_DATATYPE_E5=0xE5;
        /// <summary>
        /// The two timeout groups use different units, so compare them only after applying the 20
        /// ms factor: PLT_TIMEOUT_MID 200 × 20 = 4000 ms against PLT_RES_TIMEOUT_MID 2000 ms.
        /// </summary>
        public const UInt32 PLT_TIMEOUT_LOW = 100;                // 100*20ms=2s 通信速率低，响应时间最长
        public const UInt32 PLT_TIMEOUT_MID = 200;                // 200*20ms=4s
        public const UInt32 PLT_TIMEOUT_HIGH = 600;               // 600*20ms=12s 通信速率高，响应时间最短
        public const Int32 PLT_RES_TIMEOUT_LOW = 1000;            // 1s 单次响应时延
        public const Int32 PLT_RES_TIMEOUT_MID = 2000;            // 2s
        public const Int32 PLT_RES_TIMEOUT_HIGH = 3000;           // 3s
        /// <summary>
        /// Idle and busy sit at the two ends of a byte, 0 and 255.
        /// </summary>
        public const byte PLT_RES_TIMER_IDLE = 0;
        public const byte PLT_RES_TIMER_BUSY = 255;
        /// <summary>
        /// No BIN_ value is 0, so a byte that is left at its default of zero matches none of these
        /// four states.
        /// </summary>
        public const byte BIN_UNKOWN = 255;
        public const byte BIN_ENCRYPTED = 1;
        public const byte BIN_UNENCRYPTED = 2;
        public const byte BIN_CHECKSUM_ERR = 3;
        /// <summary>
        /// Two-byte PLT command codes 0x0201 to 0x0203, one per operation.
        /// </summary>
        public const Int16 PLT_RSSI = 0x0201;    // RSSI测试
        public const Int16 PLT_CRYS_CALI = 0x0202;    // crystal负载电容微调
        public const Int16 PLT_RESET_DUT = 0x0203;    // 发送reset命令
        /// <summary>
        /// Three DUT power actions numbered 0 to 2.
        /// </summary>
        public const byte DUT_PWR_DOWN=0;
        public const byte DUT_PWR_UP=1;
        public const byte DUT_RESET=2;
        public const byte XO_SAMPLE_ALL_TRUE=1;
        public const byte XO_SAMPLE_ALL_FALSE=0;
        /// <summary>
        /// The three calibration IO selectors are 0, 1 and 2.
        /// </summary>
        public const byte CALI_IO_LOW = 0;    // crystal负载电容调节io口0
        public const byte CALI_IO_HIGH = 1;    // crystal负载电容调节io口1
        public const byte CALI_IO_AON = 2;    // crystal负载电容调节io口2
        /// <summary>
        /// PLT_DUT 0x4444 has the same value as BLE_DFU_RESET_DATA.
        /// </summary>
        public const Int16 PLT_GU = 0x3333;    // gu板对应的mid
        public const Int16 PLT_DUT = 0x4444;    // dut板对应的mid
        /// <summary>
        /// The GU and DUT bytes appear three times with the same values: PLT_*_ACK, DEV_TYPE_* and
        /// CUR_DEV_A/B are all 0x03 and 0x04, which are also CAR_CID_SYSTEM_REQ and
        /// CAR_CID_SYSTEM_RES, so any of these names can be compared with the same received byte.
        /// </summary>
        public const byte PLT_GU_ACK = 0x03;    // gu应答帧
        public const byte PLT_DUT_ACK = 0x04;    // dut应答帧
        public const byte DEV_TYPE_GU = 0x03;    // gu板
        public const byte DEV_TYPE_DUT = 0x04;    // dut板
        public const byte CUR_DEV_A = 0x03;    // 访问gu板
        public const byte CUR_DEV_B = 0x04;    // 访问dut板
        /// <summary>
        /// These counts equal the lengths of IO_NORMAL (32), IO_AON (8) and IO_MSIO (4); change the
        /// count and the array together.
        /// </summary>
        public const byte IO_NORMAL_COUNT = 32;     //IO common
        public const byte IO_AON_COUNT = 8;     //IO aon
        public const byte IO_MSIO_COUNT = 4;     //IO msio and qspi
        /// <summary>
        /// Element i is "gpio_i", so index and pin number agree for 0 to 31. The array is a static
        /// field rather than a const, created once per process and shared by all users.
        /// </summary>
        public static string[] IO_NORMAL = {"gpio_0",
                                            "gpio_1",
                                            "gpio_2",
                                            "gpio_3",
                                            "gpio_4",
                                            "gpio_5",
                                            "gpio_6",
                                            "gpio_7",
                                            "gpio_8",
                                            "gpio_9",
                                            "gpio_10",
                                            "gpio_11",
                                            "gpio_12",
                                            "gpio_13",
                                            "gpio_14",
                                            "gpio_15",
                                            "gpio_16",
                                            "gpio_17",
                                            "gpio_18",
                                            "gpio_19",
                                            "gpio_20",
                                            "gpio_21",
                                            "gpio_22",
                                            "gpio_23",
                                            "gpio_24",
                                            "gpio_25",
                                            "gpio_26",
                                            "gpio_27",
                                            "gpio_28",
                                            "gpio_29",
                                            "gpio_30",
                                            "gpio_31"};
        /// <summary>
        /// Element i is "aon_i" for i from 0 to 7, matching IO_AON_COUNT.
        /// </summary>
        public static string[] IO_AON = { "aon_0", 
                                              "aon_1", 
                                              "aon_2", 
                                              "aon_3", 
                                              "aon_4", 
                                              "aon_5", 
                                              "aon_6", 
                                              "aon_7"};
        /// <summary>
        /// Element i is "msio_i" for i from 0 to 3, matching IO_MSIO_COUNT.
        /// </summary>
        public static string[] IO_MSIO = {"msio_0", 
                                              "msio_1", 
                                              "msio_2", 
                                              "msio_3"};
        //PCU升级
        public const byte DFU_PROTOCOL_OLD = 0x00;//直接升级方式
        public const byte DFU_PROTOCOL_NEW = 0x01;//校验升级方式
        public const byte DFU_PROTOCOL_C1 = 0xc1;//c1固件
        public const byte DFU_PROTOCOL_C4 = 0xc4;//c4固件
        /// <summary>
        /// Three program types numbered 0 to 2.
        /// </summary>
        public const byte PROGRAM_TYPE_EXTERN_DATA = 0x00;
        public const byte PROGRAM_TYPE_INNER_DATA = 0x01;
        public const byte PROGRAM_TYPE_INNER_FW = 0x02;
        public const byte FLASH_SIZE_TYPE_IN = 0x00;
        public const byte FLASH_SIZE_TYPE_OUT = 0x01;
        /// <summary>
        /// Bit 0 separates IN (0) from OUT (1), and bit 4 separates PAGE from ALL, so
        /// FLASH_ERASE_TYPE_OUT_ALL is 0x10 | 0x01 = 0x11.
        /// </summary>
        public const byte FLASH_ERASE_TYPE_IN_PAGE = 0x00;
        public const byte FLASH_ERASE_TYPE_OUT_PAGE = 0x01;
        public const byte FLASH_ERASE_TYPE_IN_ALL = 0x10;
        public const byte FLASH_ERASE_TYPE_OUT_ALL = 0x11;
        //flash_type
        public const byte FLASH_TYPE_SPI = 0x01;
        public const byte FLASH_TYPE_QSPI = 0x02;
        //qspi id
        public const byte QSPI_ID0 = 0x00;
        public const byte QSPI_ID1 = 0x01;
        public const byte QSPI_ID2 = 0x02;
        //io_type
        public const byte IO_TYPE_NORMAL = 0x00;
        public const byte IO_TYPE_AON = 0x01;
        public const byte IO_TYPE_MSIO = 0x02;
        //PCU升以应答类型
        public const UInt32 PROGRAM_ACK_NULL = 0;
        public const UInt32 PROGRAM_FLASH_ACK = 1;
        public const UInt32 PROGRAM_FLASH_NACK = 2;
        public const UInt32 PROGRAM_START_ACK = 3;
        public const UInt32 PROGRAM_START_NACK = 4;
        public const UInt32 PROGRAM_END_ACK = 5;
        public const UInt32 PROGRAM_END_NACK = 6;
        public const UInt32 PROGRAM_CONFIG_ACK = 7;
        public const UInt32 PROGRAM_CONFIG_NACK = 8;
        public const UInt32 DFU_GET_INFO_ACK = 9;
        public const UInt32 DFU_GET_INFO_NACK = 10;
        public const UInt32 DFU_RESET_ACK = 11;
        public const UInt32 DFU_RESET_NACK = 12;
        public const UInt32 DFU_WRITE_RAM_ACK = 13;
        public const UInt32 DFU_WRITE_RAM_NACK = 14;
        public const UInt32 DFU_READ_RAM_ACK = 16;
        public const UInt32 DFU_READ_RAM_NACK = 17;
        public const UInt32 DFU_UPDATE_FLASH_ACK = 18;
        public const UInt32 DFU_UPDATE_FLASH_NACK = 19;
        public const UInt32 DFU_ERASE_FLASH_ACK = 20;
        public const UInt32 DFU_ERASE_FLASH_NACK = 21;
        public const UInt32 PROGRAM_EFUSE_ACK = 22;
        public const UInt32 PROGRAM_EFUSE_NACK = 23;
        public const UInt32 PLT_RSSI_ACK = 24;
        public const UInt32 PLT_RSSI_NACK = 25;
        public const UInt32 PLT_CALI_ACK = 26;
        public const UInt32 PLT_CALI_NACK = 27;
        public const UInt32 DFU_REG_ACK = 28;
        public const UInt32 DFU_REG_NACK = 29;
        public const UInt32 DFU_REG_READ_ACK = 30;
        public const UInt32 DFU_REG_READ_NACK = 31;
        public const UInt32 PROGRAM_NVDS_ACK = 32;
        public const UInt32 PROGRAM_NVDS_NACK = 33;
        public const UInt32 DUMP_FLASH_ACK = 34;
        public const UInt32 DUMP_FLASH_NACK = 35;
        public const UInt32 PRO_FLASH_CHECKSUM_ACK = 36;
        public const UInt32 PRO_FLASH_CHECKSUM_NACK = 37;
        public const UInt32 DFU_RECOVERY_ACK = 38;
        public const UInt32 DFU_RECOVERY_NACK = 39;
        public const UInt32 PLT_RESET_DUT_ACK = 40;
        public const UInt32 PLT_RESET_DUT_NACK = 41;
        //PCU帧结构
        public const Int32 DFU_REVPKG_MINLEN = 8;   //单个完整接收帧的最小长度
        public const Int32 DFU_REVPKG_MAXLEN = 2000;    //单个完整接收帧的最大长度
        public const byte BLE_DFU_G = 0x47;
        public const byte BLE_DFU_D = 0x44;
        /// <summary>
        /// Puts BLE_DFU_G in the high byte and BLE_DFU_D in the low byte: 0x47 &lt;&lt; 8 | 0x44 =
        /// 0x4744.
        /// </summary>
        public const UInt16 GOODIX_PATTERN = 0x4744;
        /// <summary>
        /// DFU command bytes group by high nibble: 0x0_ for check, info and reset, 0x1_ for RAM,
        /// and 0x2_ for flash and settings. Each matches the MID_DFU_* value of the same name
        /// below.
        /// </summary>
        public const byte BLE_DFU_ISP_CHECK = 0x00;
        public const byte BLE_DFU_GET_INFO = 0x01;
        public const byte BLE_DFU_RESET = 0x02;
        public const byte BLE_DFU_RAM_WRITE = 0x11;
        public const byte BLE_DFU_RAM_READ = 0x12;
        public const byte BLE_DFU_FLASH_DUMP = 0x21;
        public const byte BLE_DFU_FLASH_ERASE = 0x22;
        public const byte BLE_DFU_PROGRAM_START = 0x23;//传输升级图片长度
        public const byte BLE_DFU_PROGRAM_FLASH = 0x24;//本命令的type占用烧录的标志位，作为命令的一个type
        public const byte PROGRAM_FLASH_00 = 0x00;
        public const byte PROGRAM_FLASH_01 = 0x01;
        public const byte PROGRAM_FLASH_02 = 0x02;
        public const byte PROGRAM_FLASH_11 = 0x11;
        public const byte BLE_DFU_PROGRAM_END = 0x25;
        /// <summary>
        /// The end-of-program subtypes are 0x00, 0x01 and 0x12.
        /// </summary>
        public const byte PROGRAM_END_ONLY = 0x00;
        public const byte PROGRAM_END_RUN = 0x01;
        public const byte PROGRAM_END_CHECK = 0x12;
        public const byte BLE_DFU_FLASH_UPDATE = 0x26;
        /// <summary>
        /// Four flash targets numbered 1 to 4, with no 0.
        /// </summary>
        public const byte EX_FLASH_DATA = 0x01;
        public const byte EX_FLASH_BIN = 0x02;
        public const byte IN_FLASH_DATA = 0x03;
        public const byte IN_FLASH_BIN = 0x04;
        /// <summary>
        /// The 48 in the rule on this line is the value of BLE_IMG_INFO_LEN just below.
        /// </summary>
        public const Int32 BLE_DFU_FRMLEN = 1024;//单帧数据大小，包括check，必须大于48
        public const byte BLE_IMG_INFO_LEN = 48;//image info长度domain get header和header direct取得的长度不一样
        public const Int32 BLE_ENC_INFO_LEN = 856;
        public const byte BLE_DFU_PROGRAM_START_LEN = 41;//programStart的长度
        public const byte BLE_DFU_PROGRAM_CONFIG = 0x27;
        /// <summary>
        /// Sub-operation codes restart at 0 for each command, so a byte's meaning depends on the
        /// command byte before it: 0x00 is CONFIG_READ after 0x27, NVDS_WRITE after 0x28 and
        /// EFUSE_WRITE after 0x29.
        /// </summary>
        public const byte CONFIG_READ = 0x00;
        public const byte CONFIG_WRITE = 0x01;
        public const byte BLE_DFU_PROGRAM_NVDS = 0x28;
        public const byte NVDS_WRITE = 0x00;
        public const byte NVDS_READ = 0x01;
        public const byte NVDS_DEL = 0x02;
        public const byte NVDS_SET = 0x03;//清除NVDS
        public const byte BLE_DFU_PROGRAM_EFUSE = 0x29;
        public const byte EFUSE_WRITE = 0x00;
        public const byte EFUSE_READ = 0x01;
        public const byte EFUSE_READ_OR = 0x02;

        public const byte BLE_DFU_FLASH_CFG = 0x2A;
        public const byte BLE_DFU_FLASH_ID = 0x2B;
        /// <summary>
        /// FLASH_INSIDE and FLASH_OUTSIDE have the same 0/1 values as FLASH_SIZE_TYPE_IN and
        /// FLASH_SIZE_TYPE_OUT.
        /// </summary>
        public const byte FLASH_INSIDE = 0x00;
        public const byte FLASH_OUTSIDE = 0x01;

        public const byte BLE_DFU_REG_RW = 0x2C;
        /// <summary>
        /// REG_WRITE is 0 and REG_READ is 1, the opposite order to NVDS and EFUSE, where 1 means
        /// read and 0 means write.
        /// </summary>
        public const byte REG_WRITE = 0x00;
        public const byte REG_READ = 0x01;

        public const byte BLE_DFU_DEV_RESUME = 0x2E;//DEV_RESUNE
        /// <summary>
        /// Same value as PLT_DUT, 0x4444.
        /// </summary>
        public const Int16 BLE_DFU_RESET_DATA = 0x4444;
        //固件升级中的加密状态
        public const byte FIRMWARE_UNKOWN = 0x00;
        public const byte FIRMWARE_UNENC = 0x01;//固件未加密
        public const byte FIRMWARE_ENC = 0x02;                        //固件已加密
        //MCB通讯
        public const byte MCB_PAYLOAD_MAX_LEN = 200;
        /// <summary>
        /// 30 × 1024 = 30720 bytes.
        /// </summary>
        public const Int32 IOS_INPUT_BUFFER_LEN = 30 * 1024;  //串口接收缓存大小
        public const Int32 LONGEST_PREAMBLE_SIZE = 3;  //引导符的最大数目，目前取3
        public const Int32 MCB_MIN_PKG_LEN = 8;  //一帧消息的最小长度
        /// <summary>
        /// preamble_m and preamble_c hold the same bytes as CAR_HEAD_M and CAR_HEAD_C.
        /// </summary>
        public const byte preamble_m = 0x6d;    //引导符'm'
        public const byte preamble_c = 0x63;    //引导符'c'
        public const byte preamble_r = 0x0d;    //引导符'\r'
        public const byte preamble_n = 0x0A;    //引导符'\n'
        /// <summary>
        /// 0xFF as "invalid" is shared with CID_INVALID and MID_INVALID.
        /// </summary>
        public const byte MCB_CLASS_ID_INVALID = 0xFF;  //无效的类型ID
        public const byte MCB_MSG_ID_INVALID = 0xFF;  //无效的消息ID
        //固件升级MID
        public const byte FW_UPDATE_IAP_HAND = 1;
        public const byte FW_UPDATE_IAP_DATA = 2;
        public const byte FW_UPDATE_TEST = 255;    // nou mined
        // fw update pkg
        public const byte FW_UPDATE_RES_MAIN = 0x04;
        public const byte FW_UPDATE_RES_APP_RUNNING = 0x80;
        public const byte FW_UPDATE_RES_IAP_RUNNING = 0x81;
        public const byte FW_UPDATE_RES_NEXT = 0x82;
        public const byte FW_UPDATE_RES_RESEND = 0x83;
        public const byte FW_UPDATE_RES_COMPLETE = 0x84;
        public const byte FW_UPDATE_RES_COMFIRM = 0x85;
        public const byte FW_UPDATE_RES_INVALID = 0x86;
        public const byte FW_UPDATE_RES_ERASED = 0x87;
        //conformal automotive readyable协议宏定义帧格式
        public const byte CAR_HEAD_M = 0x6d;                          //'m'
        /// <summary>
        /// 99 is 0x63, the same value as preamble_c.
        /// </summary>
        public const byte CAR_HEAD_C = 99;                            //'c'
        public const byte CID_INVALID = 0xFF;
        public const byte MID_INVALID = 0xFF;
        //数据帧位置
        public const byte HEAD_M_POS = 0;
        public const byte HEAD_C_POS = 1;
        public const byte CID_POS = 2;
        public const byte MID_POS = 3;
        public const byte RSCTL_H_POS = 4;
        public const byte RSCTL_L_POS = 5;
        public const byte FRM_LEN_POSH = 6;
        public const byte FRM_LEN_POSL = 7;
        public const byte FRM_MULTI_POSH = 8;
        public const byte FRM_MULTI_POSL = 9;
        /// <summary>
        /// The two flags use separate bits, so both together are 0x01 | 0x02 = 0x03, and each is
        /// tested with a bitwise AND.
        /// </summary>
        public const byte NEED_ACK = 0x01;
        public const byte HAVE_NEXT = 0x02;
        //有效数据区
        public const byte DATA_START_POS = 10;
        //CID(e.g. MID)
        public const byte CAR_CID_FWUPDATE = 241;
        public const byte CAR_CID_FERRY = 242;
        public const byte CAR_CID_SYSTEM_REQ = 3;
        public const byte CAR_CID_SYSTEM_RES = 4;
        public const byte CAR_CID_DBG = 244;
        public const byte CAR_CID_MSG = 245;
        public const byte CAR_CID_EVENT = 246;
        //测试cmd
        public const byte CAR_CID_TEST = 254;
        //CID ELSE
        public const byte CAR_MID_SYS_UPDATE = 1;                     //固件升级
        public const byte CAR_MID_SYS_HAND = 2;                       //握手协议
        public const byte CAR_MID_SYS_DATA = 3;                       //数据
        public const byte CAR_MID_SYS_VER = 4;                        //查询版本
        public const byte CAR_MID_SYS_RESET = 5;                      //改写升级标志位
        public const byte CAR_MID_SYS_TEST = 242;                      //改写升级标志位
        /// <summary>
        /// All of these frame defaults are 0 except CAR_MAX_FRMLEN (50) and CAR_FRM_MULTI (3).
        /// </summary>
        public const byte CAR_FRMNUM_H = 0;                           //一帧数据区长度，命令区长度
        public const byte CAR_FRMNUM_L = 0;
        public const byte CAR_COMM_RESERVED = 0;
        public const byte CAR_MAX_FRMLEN = 50;
        public const byte CAR_FRM_H = 0;
        public const byte CAR_FRM_L = 0;
        public const byte CAR_FRM_MULTI = 3;
        public const byte CAR_FRM_LEN = 0;
        public const byte CAR_FRM_RESH = 0;
        public const byte CAR_FRM_RESL = 0;
        public const byte CAR_ZERO = 0;                               //0代表无意义
        //协议CID宏定义
        public const byte CID_GAP = 0x01;                             // L2cap
        public const byte CID_ATT = 0x02;                             // ATT
        public const byte CID_SYS = 0x03;                             // 系统
        public const byte CID_GATT = 0x04;                            // GATT
        public const byte CID_L2CAP = 0x05;                           // L2CAP
        public const byte CID_RES = 0x06;                             // 保留
        public const byte CID_MISC = 0x07;                            // 杂项
        public const byte CID_SM = 0x08;                              // 安全管理
        public const byte CID_LOG = 0x0f;                             // 调试消息
        //协议MID宏定义
        public const byte MID_GAP_DEV_INIT = 16;                      // 1.1 设备初始化
        public const byte MID_GAP_ADDR_CFG = 0x11;                    // 1.2 设置地址
        public const byte MID_GAP_START_SCAN = 0x12;                  // 1.3 开始搜索
        public const byte MID_GAP_STOP_SCAN = 0x13;                   // 1.4 停止搜索
        public const byte MID_GAP_INFO_SCAN = 0x14;                   // 1.5 发送搜索到的信息                                              
        public const byte MID_GAP_CREATE_LINK = 0x15;                 // 1.6 开始创建链路
        public const byte MID_GAP_CREATE_CANCEL = 0x16;               // 1.7 取消创建连接
        public const byte MID_GAP_LINK_STATUS = 0x17;                 // 1.8 链路创建状态
        public const byte MID_GAP_TERMINATE_LINKH = 0x18;             // 1.9 在协议栈中中断链路请求
        public const byte MID_GAP_TERMINATE_COMP = 0x19;              // 1.10 链路中断完成
        public const byte MID_GAP_CHMAP_UPDATE = 0x1A;                // 1.11 信道映射表更新
        public const byte MID_GAP_CHMAP_COMP = 0x1B;                  // 1.12 信道映射表更新完成
        public const byte MID_GAP_CONNPARA_UPDATE = 0x1C;             // 1.13 连接参数更新
        public const byte MID_GAP_CONNPARA_COMP = 0x1D;               // 1.14 连接参数更新完成
        public const byte MID_GAP_TERMINATE_LINKA = 0x20;             // 在蓝牙芯片中中断链路请求
        public const byte MID_GAP_LINKPARA_CFG = 0x21;                // 设置链路参数
        public const byte MID_GAP_START_PAIR = 80;                    // 开始配对
        public const byte MID_GAP_PAIR_COMP = 81;                     // 配对完成
        public const byte MID_GAP_START_ENC = 82;                     // 开始加密
        public const byte MID_GAP_ENC_COMP = 83;                      // 加密完成
        public const byte MID_GAP_PASSKEY_NEED = 84;                  // 输入或显示密钥
        public const byte MID_GAP_PASSKEY_RSP = 85;                   // 回复密钥应答,包括密钥,内部应用,不发给APP
        public const byte MID_GAP_DEL_LINKKEY = 86;                   // 删除所有已配对密钥
        public const byte MID_GAP_SEND_ADV = 96;                      // 广播包拼装，包括adv包和scan response包
        public const byte MID_GAP_CONN_UPDATE_REQ = 97;               // 链路连接参数更新请求
        public const byte MID_GAP_CONN_UPDATE_RES = 98;               // 链路连接参数更新响应
        public const byte MID_GAP_SEND_RECONN_ADDR = 99;              //包含需要重连的n个地址
        public const byte MID_GAP_SEND_PRIVACY_SET = 100;             //设置当前地址，默认为static address
        public const byte MID_GAP_CFG_BONDSTATUS = 101;               //配置BOND状态，如果配置成开机快速广播则需要DISABLE
        //协议39 01 CID_APP Select
        public const byte MID_ATT_ERR_RSP = 0x01;                     // ATT 819 01 01
        public const byte MID_ATT_MTU_REQ = 0x02;                     // ATT 819 01 02
        public const byte MID_ATT_MTU_RSP = 0x03;                     // ATT 819 01 03
        public const byte MID_ATT_FINDINFO_REQ = 0x04;                // ATT 819 01 04
        public const byte MID_ATT_FINDINFO_RSP = 0x05;                // ATT 819 01 05
        public const byte MID_ATT_FINDBYTYPE_REQ = 0x06;              // ATT 819 01 06
        public const byte MID_ATT_FINDBYTYPE_RSP = 0x07;              // ATT 819 01 07
        public const byte MID_ATT_READBYTYPE_REQ = 0x08;              // ATT 819 01 08
        public const byte MID_ATT_READBYTYPE_RSP = 0x09;              // ATT 819 01 09
        public const byte MID_ATT_READ_REQ = 0x0A;                    // 读请求                     // ATT
        public const byte MID_ATT_READ_RSP = 0x0B;                    // 读响应数据                 // ATT
        public const byte MID_ATT_READBLOB_REQ = 0x0C;                // ATT 819 01 12
        public const byte MID_ATT_READBLOB_RSP = 0x0D;                // ATT 819 01 13
        public const byte MID_ATT_READMULT_REQ = 0x0E;                // ATT 819 01 14
        public const byte MID_ATT_READMULT_RSP = 0x0F;                // ATT 819 01 15
        public const byte MID_ATT_READBYGRP_REQ = 0x10;               // ATT 819 01 16
        public const byte MID_ATT_READBYGRP_RSP = 0x11;               // ATT 819 01 17
        public const byte MID_ATT_WRITE_REQ = 0x12;                   // 写请求                     // ATT
        public const byte MID_ATT_WRITE_RSP = 0x13;                   // 写响应                     // ATT
        public const byte MID_ATT_PREPWRITE_REQ = 0x14;               // ATT 819 01 20
        public const byte MID_ATT_PREPWRITE_RSP = 0x15;               // ATT 819 01 21
        public const byte MID_ATT_EXECWRITE_REQ = 0x16;               // ATT 819 01 22
        public const byte MID_ATT_EXECWRITE_RSP = 0x17;               // ATT 819 01 23
        public const byte MID_ATT_NOTI = 0x18;                        // ATT 819 01 24
        public const byte MID_ATT_INDI = 0x19;                        // ATT 819 01 25
        public const byte MID_ATT_CFM = 0x1A;                         // ATT 819 01 26

        //协议39 F1 CID_SYS Select
        public const byte MID_SYS_RESET = 0x12;                       // SYS 8C9 01 12
        public const byte MID_SYS_VER = 0x17;                         // 配置系统相关信息                                                // SYS
        public const byte MID_SYS_DTM = 80;                           // DTM 控制  9329 01 50                                            // DTM
        /// <summary>
        /// Both of these are 0x00, so they cannot both be case labels in the same switch.
        /// </summary>
        public const byte MID_SYS_TEST4 = 0x00;                       //保留
        public const byte MID_SYS_FWUPDATE = 0x00;                    //保留
        //协议2C 04
        public const byte MID_GATT_MTU = 0x01;                        //MTU 交换,分按请求端和响应端两个命令,不提供给APP使用
        public const byte MID_GATT_DiscAllServs = 0x02;               //按服务组发现所有主服务,包括请求命令和响应命令
        public const byte MID_GATT_DiscServByUUID = 0x03;             //按服务UUID名称发现服务及起始地址和结束地址,包括请求命令和响应命令
        public const byte MID_GATT_FindIncServs = 0x04;               //发现嵌套搜索，包括请求命令和响应命令
        public const byte MID_GATT_DiscAllChars = 0x05;               //读取某服务下所有特征描述符,包括请求命令和响应命令
        public const byte MID_GATT_DiscCharByUUID = 0x06;             //按特征UUID发现单个特征描述符
        public const byte MID_GATT_DiscAllCharDescs = 0x07;           //发现所有特征描述符，包括指示句柄，特定UUID无特定格式。
        public const byte MID_GATT_ReadCharVal = 0x08;                //按句柄进行读特征值,包括请求命令和响应命令，返回特征值
        public const byte MID_GATT_ReadUsingCharUUID = 0x09;          //按特征值UUID读特征值,包括请求命令和响应命令，返回句柄号及特征值
        public const byte MID_GATT_ReadLongCharVal = 0x0A;            //读较长的特征值
        public const byte MID_GATT_ReadMultCharVal = 0x0B;            //读取多特征值,包括请求命令和响应命令
        public const byte MID_GATT_WriteCharNoRsp = 0x0C;             //无确认响应写特征值
        public const byte MID_GATT_WriteCharValNeedRe = 0x0E;         //需确认响应写特征值,包括请求指令和响应指令
        public const byte MID_GATT_WriteLongCharValNeedRe = 0x0F;     //写长特征值
        public const byte MID_GATT_ReliableWrites = 0x10;             //可靠写入
        public const byte MID_GATT_ReadCharDesc = 0x11;               //读特征值描述符
        public const byte MID_GATT_ReadLongCharDesc = 0x12;           //读特征值描述符（长度大于ATT_MTU）
        public const byte MID_GATT_WriteCharDescNoRe = 0x13;          //写特征描述符
        public const byte MID_GATT_WriteLongCharDescNeedRe = 0x14;    //写长特征描述符(长度大于ATT_MTU) 
        public const byte MID_GATT_WriteCharDescNeedRe = 0x15;        //写特征描述符
        public const byte MID_GATT_SignWriteNoRsp = 0x0D;             //无随路确认的签名写请求
        public const byte MID_GATT_ExchangeMTU_Rsp = 0x16;            //交换MTU响应
        public const byte MID_GATT_ExcuteWrites = 0x17;               //发送之前的操作(长度大于ATT_MTU)
        public const byte MID_GATT_PrepareWrites = 0x18;              //写长数据(长度大于ATT_MTU)
        public const byte MID_GATT_WriteCharConfig = 0x19;            //写配置指示符
        //协议2D 15 log message
        public const byte MID_LOG_HID = 0x00;                         //HID输出LOG
        public const byte MID_LOG_URT = 0x01;                         //URT输出LOG
        public const byte MID_LOG_UPDATE = 0x02;                      //系统升级LOG
        //2E 00
        public const byte CID_DFU = 0x00;                             // 固件升级
        public const byte MID_DFU_GET_INFO = 0x01;                    // 获取镜像信息                      // firmware update
        public const byte MID_DFU_RESET = 0x02;                       // 系统复位
        public const byte MID_DFU_WRITE_RAM = 0x11;                   // 内存写入
        public const byte MID_DFU_READ_RAM = 0x12;                    // 内存读取
        public const byte MID_DFU_DUMP_FLASH = 0x21;                  // 闪存读取
        public const byte MID_DFU_ERASE_FLASH = 0x22;                 // 初始化闪存扇区
        public const byte MID_DFU_PROGRAM_START = 0x23;               // 启动升级
        public const byte MID_DFU_PROGRAM_FLASH = 0x24;               // 烧录闪存的特定位
        public const byte MID_DFU_PROGRAM_END = 0x25;                 // 结束烧录
        public const byte MID_DFU_UPDATE_FLASH = 0x26;                // 升级闪存
        public const byte MID_DFU_SYSTEM_CONFIG = 0x27;               // 配置密钥
        public const byte MID_DFU_NVDS = 0x28;                        // 配置NVDS

        /// <summary>
        /// The three ISP check states are 0, 1 and 2.
        /// </summary>
        public const byte UI_FW_ISP_CHECK_ENABLE = 0x00;//使能isp check
        public const byte UI_FW_ISP_CHECK_DISABLE = 0x01;//失能isp check
        public const byte UI_FW_ISP_CHECK_END = 0x02;//isp check完成
        //DFU UI升级命令
        public const byte UI_FW_3 = 0x11;
        public const byte UI_FW_4 = 0x12;
        public const byte UI_FW_5 = 0x21;
        public const byte UI_FW_6 = 0x22;
        public const byte UI_FW_7 = 0x23;
        public const byte UI_FW_8 = 0x24;
        public const byte UI_FW_9 = 0x25;
        public const byte UI_FW_10 = 0x26;
        public const byte UI_FW_11 = 0x27;
        public const byte UI_FW_12 = 0x28;
        public const byte UI_JLINK_FLASHDATA_ENABLE = 0x10;//flash数据区功能接口
        //TEST MCB control command
        //conformal GLOG接收命令
        public const Int32 GLOG_REVPKG_MINLEN = 5;//glog数据最小帧长从MCB_HEADER_FIRST到命令码
        public const byte GLOG_HEADER_FIRST = 0xC7;
        public const byte GLOG_HEADER_SECOND = 0xD8;//GLOG定义的是D8C7
        /// <summary>
        /// Each header puts GLOG_HEADER_FIRST in the high byte; 0xc7d8 has GLOG_HEADER_SECOND as
        /// its low byte, and 0xc7d9 differs only in that low byte.
        /// </summary>
        public const UInt16 GLOG_HEADER_EMPTY = 0xc7d8;//GLOG包头:接收GLOG空包时，命令码EF表示接收空命令
        public const UInt16 GLOG_HEADER_DATA = 0xc7d9;//GLOG包头:接收GLOG数据文件，命令码EF表示接收空命令
        //jlink interface
        public const Int32 SYS_MAX_PATH = 260;
        /// <summary>
        /// Interface selectors start at 0 (JTAG 0, SWD 1), while host interface values start at 1
        /// (USB 1, IP 2).
        /// </summary>
        public const Int32 JLINKARM_TIF_JTAG = 0;        //jtag
        public const Int32 JLINKARM_TIF_SWD = 1;         //SWD
        public const UInt32 JLINKARM_HOSTIF_USB = 1;     //usb mode -inside jlink.exe
        public const UInt32 JLINKARM_HOSTIF_IP = 2;      //ip mode
        public const UInt32 JLINK_CORE_CORTEX_M4 = 0x0E0000FF;//target cpu CORTEX M4
        /// <summary>
        /// Connected is 1 and not connected is 0.
        /// </summary>
        public const byte JLINK_CONNECTED = 0x01;           //控制down out-8w
        public const byte JLINK_NOT_CONNECTED = 0x00;           //控制down out-8w
        //update state(non-windows)
        public const byte UPDATE_STATE_IDLE = 0x00;   //升级状态
        public const byte UPDATE_STATE_ING = 0x01;    //升级状态
        //freq for test
        public const byte SYS_CLK_64M = 0x00;         //64M
        public const byte SYS_CLK_48M = 0x01;         //48M
        public const byte SYS_CLK_16M_XO = 0x02;      //16M_XO
        public const byte SYS_CLK_24M = 0x03;         //24M
        public const byte SYS_CLK_16M = 0x04;         //16M
        public const byte SYS_CLK_32M = 0x05;         //32M
        //两道主窗体
        public const byte FORM_MAIN_DFU = 0x00;       //DFU Form 名称
        public const byte FORM_MAIN_JLINK = 0x01;     //JLINK Form
        public const byte FORM_MAIN_DTM = 0x02;       //DTM Form
        public const byte FORM_MAIN_PLT = 0x03;       //PPK Form
        public const byte FORM_MAIN_DRIVER = 0x04;    //Driver Form
        public const byte FORM_MAIN_HID = 0x05;       //HID Form
        public const byte FORM_MAIN_DONGLE = 0x06;    //DONGLE Form
        public const byte FORM_MAIN_PYTHON = 0x07;    //PYTHON Form
        public const byte FORM_MAIN_ENC = 0x08;
        public const byte FORM_MAIN_DEFAULT = 0x09;   //默认界面
        //为了防止自动升级过程修改efuse，给dut带来了风险，efuse草稿写到ram中，dev_id存储在ram中
        public const UInt32 BALBOA_EFUSE_BASE_ADDR = 0xA0016000;
        public const short CHIP_INFO_C1 = 0x1ea8;
        public const short CHIP_INFO_C4 = 0x0b88;
        /// <summary>
        /// The protocol type values 1 and 4 match the digits in their names; 0 means no protocol.
        /// </summary>
        public const byte PROTOCOL_TYPE_NULL = 0;
        public const byte PROTOCOL_TYPE_V1 = 1;
        public const byte PROTOCOL_TYPE_V4 = 4;
    }
    /// <summary>
    /// Holds one path string whose default is assigned by the constructor.
    /// </summary>
    public class cPath
    {
        /// <summary>
        /// Public and writable; each new cPath starts from the constructor's value, so changing one
        /// instance does not affect another.
        /// </summary>
        public string UartLogXmlPath;
        public cPath()
        {
            UartLogXmlPath = "\\Config\\ble_uplink_log_descript.xml";
        }
    }
}
