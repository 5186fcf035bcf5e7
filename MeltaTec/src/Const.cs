/*
 * Holds the numeric codes the tool's device protocols share: Windows device-change messages, DTM
 * test steps and HCI opcodes, PPK and PLT commands, DFU commands with their sub-codes and result
 * codes, the "mc" framed update header and BLE class and message ids, log header bytes, stack log
 * types, J-Link settings, chip identifiers and IO naming. There are no methods and no state
 * changes; the class is only a table of values. Almost every member is a compile-time const read
 * as Const.Name. The bootloader flags near the end are instance fields, and the three IO name
 * tables are static arrays. Many values repeat across groups, such as the DFU command bytes and
 * the MID_DFU ids, so changing one group can break its match with another.
 */
namespace MeltaTec
{
    /// <summary>
    /// The class is not static, which lets it be instantiated; that matters only for the non-const
    /// BL_* fields. C# copies const values into each assembly that references them at compile time,
    /// so changing a value here means rebuilding every caller.
    /// </summary>
    public class Const
    {
        /***USB****/
        public const int WM_DEVICECHANGE = 0x0219;
        public const int DEVICE_ARRIVAL = 0X8000;
        public const int DEVICE_REMOVECOMPLETE = 0X8004;
        
        public const byte REV = 1;
        public const byte SEND = 0;

        /// <summary>
        /// These two bytes differ only in the lowest bit and have the same values as
        /// BLE_PLT_DATATYPE_E0 and E1, so a lone byte cannot show which group it belongs to.
        /// </summary>
        public const byte SYS_DEV_REMOVE = 0xE0;
        public const byte SYS_DEV_ARRIVAL = 0xE1;

        /// <summary>
        /// The HEX and ASC pairs use the same encoding in both directions: 1 means hex and 0 means
        /// ASCII, so a single flag byte can drive either the send side or the receive side.
        /// </summary>
        public const byte REV_HEX = 0X01;
        public const byte REV_ASC = 0X00;
        public const byte SEND_HEX = 0X01;
        public const byte SEND_ASC = 0X00;
        public const int MULTI_MAX_SEND_ITEM = 30;
        public const int URT_LOOP_TIMER_MINI = 50;
        public const int URT_FRM_MAX_LEN = 200;
        public const int URT_RN_TIME_OVERLAP = 1500;

        /*************DTM**************/
        
        public const int DTM_TIMER_A = (10 * 2000); //20s
        public const int DTM_TIMER_B = (10 * 2000); //20s
        /// <summary>
        /// The test-step codes run from 0 to 5, with 0 meaning no step. The five non-null steps
        /// have five opcode constants below with matching names.
        /// </summary>
        public const byte CUR_TEST_NULL = 0X00;
        public const int DTM_REVPKG_MINLEN = 7;
        /// <summary>
        /// A reply packet is recognised by these two leading bytes, event 0x04 followed by event
        /// code 0x0E.
        /// </summary>
        public const byte DTM_HCI_EVENT = 0X04;
        public const byte DTM_HCI_EVENT_CODE = 0X0E;
        public const byte CUR_TEST_TRANS = 0X01;
        /// <summary>
        /// Read as six hex bytes, 04 0E 04 05 1E 20: the first two equal DTM_HCI_EVENT and
        /// DTM_HCI_EVENT_CODE, and the last two are DTM_TRANS_OPCODE 0x201E with the low byte
        /// first. Any text compared against it must use the same uppercase hex digits with no
        /// separators.
        /// </summary>
        public const string CUR_TEST_TRANS_RES = "040E04051E20";
        public const byte CUR_TEST_ENTRANS = 0X02;
        public const byte CUR_TEST_REV = 0X03;
        public const byte CUR_TEST_ENREV = 0x04;
        public const byte CUR_TEST_END = 0x05;
        
        /// <summary>
        /// DTM device indexes are 0 and 1, while CUR_DEV_A and CUR_DEV_B below are 3 and 4, so the
        /// two sets cannot be used in place of each other.
        /// </summary>
        public const int DTM_DEVA = 0x00;
        public const int DTM_DEVB = 0x01;
        //OPCODE = (OGF<<10) + OCF
        public const short DTM_TRANS_OPCODE = 0X201E;
        public const short DTM_ENTRANS_OPCODE = 0X2034;
        public const short DTM_REV_OPCODE = 0X201D;
        public const short DTM_ENREV_OPCODE = 0X2033;
        public const short DTM_END_OPCODE = 0X201F;
        /*************PPK-SDK412**********/
        public const byte BLE_PPK_PREMBLE_G = (byte)'G';
        public const byte BLE_PPK_PREMBLE_D = (byte)'D';
        public const int PPK_TIMER = (10 * 2000); //20s
        public const int PPK_REVPKG_MINLEN = 9;
        /// <summary>
        /// The PPK commands take the consecutive values 0x10 to 0x16, so a new command after CALI
        /// would be 0x17.
        /// </summary>
        public const byte BLE_PPK_START = 0x10;
        public const byte BLE_PPK_STOP = 0x11;
        public const byte BLE_PPK_IMAX = 0x12;
        public const byte BLE_PPK_IMIN = 0x13;
        public const byte BLE_PPK_VOUT = 0x14;
        public const byte BLE_PPK_R123 = 0x15;
        public const byte BLE_PPK_CALI = 0x16;
        /// <summary>
        /// This is declared uint rather than byte like the command codes, so comparing it with a
        /// byte field widens the byte first; the value 0xF1 is the same either way.
        /// </summary>
        public const uint PPK_ACK = 0xF1;

        /************PLT****************/
        public const byte BLE_PLT_PREMBLE_G = (byte)'G';
        public const byte BLE_PLT_PREMBLE_D = (byte)'D';
        public const int PLT_TIMER = (10 * 2000); //20s
        public const int PLT_REVPKG_MINLEN = 9;

        /// <summary>
        /// The data types form three bands: 0x00 to 0x04 for data, ADC, ACK and the two calibration
        /// kinds; 0xE0 to 0xE5; and 0xF0 and 0xF1 for receive and send strings.
        /// </summary>
        public const byte BLE_PLT_DATATYPE_DATA = 0x00;
        public const byte BLE_PLT_DATATYPE_ADCP = 0x01;
        public const byte BLE_PLT_DATATYPE_ACK = 0x02;
        public const byte BLE_PLT_DATATYPE_CALILOAD = 0x03;
        public const byte BLE_PLT_DATATYPE_CALIPro = 0x04;

        public const byte BLE_PLT_DATATYPE_REVSTR = 0XF0;
        public const byte BLE_PLT_DATATYPE_SENDSTR = 0XF1;

        public const byte BLE_PLT_DATATYPE_E0 = 0xE0;
        public const byte BLE_PLT_DATATYPE_E1 = 0xE1;
        public const byte BLE_PLT_DATATYPE_E2 = 0xE2;
        public const byte BLE_PLT_DATATYPE_E3 = 0xE3;
        public const byte BLE_PLT_DATATYPE_E4 = 0xE4;
        public const byte BLE_PLT_DATATYPE_E5 = 0xE5;

        /// <summary>
        /// These are uint while the PLT_RES_TIMEOUT_* values below are int. In C#, adding or
        /// comparing a uint with an int promotes both to long, so expressions that mix the two sets
        /// change type.
        /// </summary>
        public const uint PLT_TIMEOUT_LOW = 100;
        public const uint PLT_TIMEOUT_MID = 200;
        public const uint PLT_TIMEOUT_HIGH = 600;
        //time unit:ms
        public const int PLT_RES_TIMEOUT_LOW = 1000;
        public const int PLT_RES_TIMEOUT_MID = 2000;
        public const int PLT_RES_TIMEOUT_HIGH = 3000;
        /// <summary>
        /// A two-state marker: 0 for idle and 0xff, every bit set, for busy.
        /// </summary>
        public const byte PLT_RES_TIMER_IDLE = 0;
        public const byte PLT_RES_TIMER_BUSY = 0xff;
        //cmd
        public const short PLT_RSSI = 0X0201;
        public const short PLT_CRYS_CALI = 0x0202;
        public const short PLT_RESET_DUT = (short)0X0203;
        public const short PLT_SRAM_TEST = (short)0X0204;

        //reset dut param
        public const byte DUT_PWR_DOWN = 0X00;
        public const byte DUT_PWR_UP = 0X01;
        public const byte DUT_RESET = 0X02;
        //XO_SAMPLE_ALL
        public const byte XO_SAMPLE_ALL_TRUE = 0x01;
        public const byte XO_SAMPLE_ALL_FALSE = 0x00;

        public const short PLT_WDT_CTRL = (short)0X0205;
        public const short PLT_IO_CTRL = (short)0X0206;
        public const short PLT_DATA_TRANS = (short)0X0207;
        public const short PLT_DEV_CHECK = (short)0X0208;

        /// <summary>
        /// PLT_BT_UPDATE takes a step byte from 0 to 3: ROM, START, FLASH and END.
        /// </summary>
        public const short PLT_BT_UPDATE = 0X0501;
        public const byte PLT_BT_UPDATE_ROM = 0x00;
        public const byte PLT_BT_UPDATE_START = 0x01;
        public const byte PLT_BT_UPDATE_FLASH = 0x02;
        public const byte PLT_BT_UPDATE_END = 0x03;
        public const short PLT_BT_DBG = 0X0502;
        public const byte PLT_BT_DBG_DUMP = 0X00;
        public const short PLT_BT_TEST_NULL = (short)0X0503;
        public const short PLT_BT_TRANS_NULL = 0X0504;
        //cali io back param
        public const byte CALI_IO_LOW = 0X00;
        public const byte CALI_IO_HIGH = 0X01;
        public const byte CALI_IO_AON = 0X02;
        /// <summary>
        /// PLT_DUT 0x4444 has the same value as BLE_DFU_RESET_DATA. The byte codes 0x03 for GU and
        /// 0x04 for DUT repeat across the ACK, DEV_TYPE and CUR_DEV pairs below, so any of those
        /// names compares equal to the others.
        /// </summary>
        public const short PLT_GU = 0x3333;
        public const short PLT_DUT = 0x4444;
        public const byte PLT_GU_ACK = 0x03;
        public const byte PLT_DUT_ACK = 0x04;
        public const byte DEV_TYPE_GU = 0x03;
        public const byte DEV_TYPE_DUT = 0x04;
        public const byte CUR_DEV_A = 0x03;
        public const byte CUR_DEV_B = 0x04;

        public const short GU_START_CMD = (short)0X7701;

        /// <summary>
        /// These counts equal the lengths of the IO_NORMAL, IO_AON and IO_MSIO name tables at the
        /// end of the class (32, 8 and 4), and must change together with them.
        /// </summary>
        public const byte IO_NORMAL_COUNT = 32;
        public const byte IO_AON_COUNT = 8;
        public const byte IO_MSIO_COUNT = 4;
        /*************DFU**************/
        //Result
        public const uint DFU_ACK_NULL = 0;

        /// <summary>
        /// Each operation has FAIL = SUCC + 1. Up to 14 the success codes are odd; after the unused
        /// 15 they are even (16, 18, 20 and so on), so parity cannot separate success from failure
        /// and each code must be compared by name.
        /// </summary>
        public const uint BLE_DFU_GET_INFO_ACK_SUCC = 1;
        public const uint BLE_DFU_GET_INFO_ACK_FAIL = 2;

        public const uint BLE_DFU_RESET_ACK_SUCC = 3;
        public const uint BLE_DFU_RESET_ACK_FAIL = 4;

        public const uint BLE_DFU_RAM_WRITE_ACK_SUCC = 5;
        public const uint BLE_DFU_RAM_WRITE_ACK_FAIL = 6;

        public const uint BLE_DFU_RAM_READ_ACK_SUCC = 7;
        public const uint BLE_DFU_RAM_READ_ACK_FAIL = 8;

        public const uint BLE_DFU_FLASH_DUMP_ACK_SUCC = 9;
        public const uint BLE_DFU_FLASH_DUMP_ACK_FAIL = 10;

        public const uint BLE_DFU_FLASH_ERASE_ACK_SUCC = 11;
        public const uint BLE_DFU_FLASH_ERASE_ACK_FAIL = 12;

        public const uint BLE_DFU_PROGRAM_START_ACK_SUCC = 13;
        public const uint BLE_DFU_PROGRAM_START_ACK_FAIL = 14;

        public const uint BLE_DFU_PROGRAM_FLASH_ACK_SUCC = 16;
        public const uint BLE_DFU_PROGRAM_FLASH_ACK_FAIL = 17;

        public const uint BLE_DFU_PROGRAM_END_ACK_SUCC = 18;
        public const uint BLE_DFU_PROGRAM_END_ACK_FAIL = 19;

        public const uint BLE_DFU_FLASH_UPDATE_ACK_SUCC = 20;
        public const uint BLE_DFU_FLASH_UPDATE_ACK_FAIL = 21;

        public const uint BLE_DFU_PROGRAM_CONFIG_ACK_SUCC = 22;
        public const uint BLE_DFU_PROGRAM_CONFIG_ACK_FAIL = 23;

        public const uint BLE_DFU_PROGRAM_NVDS_ACK_SUCC = 24;
        public const uint BLE_DFU_PROGRAM_NVDS_ACK_FAIL = 25;

        public const uint BLE_DFU_PROGRAM_EFUSE_ACK_SUCC = 26;
        public const uint BLE_DFU_PROGRAM_EFUSE_ACK_FAIL = 27;

        public const uint BLE_DFU_FLASH_CFG_ACK_SUCC = 28;
        public const uint BLE_DFU_FLASH_CFG_ACK_FAIL = 29;

        public const uint BLE_DFU_FLASH_ID_ACK_SUCC = 30;
        public const uint BLE_DFU_FLASH_ID_ACK_FAIL = 31;

        public const uint BLE_DFU_REG_RW_ACK_SUCC = 32;
        public const uint BLE_DFU_REG_RW_ACK_FAIL = 33;

        public const uint BLE_DFU_FLASH_COPY_ACK_SUCC = 34;
        public const uint BLE_DFU_FLASH_COPY_ACK_FAIL = 35;

        public const uint BLE_DFU_DEV_RESUME_ACK_SUCC = 36;
        public const uint BLE_DFU_DEV_RESUME_ACK_FAIL = 37;

        /// <summary>
        /// Values 38 to 47 are not assigned here; the PLT result pairs start at 48 and follow the
        /// same FAIL = SUCC + 1 rule.
        /// </summary>
        public const uint PLT_RSSI_ACK_SUCC = 48;
        public const uint PLT_RSSI_ACK_FAIL = 49;

        public const uint PLT_CALI_ACK_SUCC = 50;
        public const uint PLT_CALI_ACK_FAIL = 51;

        public const uint PLT_RESET_DUT_ACK_SUCC = 52;
        public const uint PLT_RESET_DUT_ACK_FAIL = 53;

        public const uint DEV_RESET_INFO_SUCC = 54;
        public const uint DEV_RESET_INFO_FAIL = 55;

        //dfu process error code   
        public const uint DFU_RES_TIMEOUT = 0x01;
        public const uint DFU_RES_FAIL = 0x02;
        public const uint DFU_RES_OK = 0x03;

        public const byte DFU_PROTOCOL_NEW = 0x01;
        public const byte DFU_PROTOCOL_C1 = 0xC1;
        public const byte DFU_PROTOCOL_C4 = 0xC4;

        /// <summary>
        /// These three values equal PRO_TYPE_DATA_EX, PRO_TYPE_DATA_IN and PRO_TYPE_FLASH_FW (0, 1,
        /// 2). PRO_TYPE adds RAM firmware (3) and BT (4).
        /// </summary>
        public const byte PROGRAM_TYPE_EXTERN_DATA = 0x00;
        public const byte PROGRAM_TYPE_INNER_DATA = 0x01;
        public const byte PROGRAM_TYPE_INNER_FW = 0x02;

        public const byte FLASH_SIZE_TYPE_IN = 0x00;
        public const byte FLASH_SIZE_TYPE_OUT = 0x01;

        /// <summary>
        /// Bit 0 of the erase type picks inside (0) or outside (1) flash, the same as
        /// FLASH_SIZE_TYPE and FLASH_INSIDE/OUTSIDE. Bit 4 (0x10) picks whole-flash erase over page
        /// erase. For example, 0x11 means whole outside flash.
        /// </summary>
        public const byte FLASH_ERASE_TYPE_IN_PAGE = 0x00;
        public const byte FLASH_ERASE_TYPE_OUT_PAGE = 0x01;
        public const byte FLASH_ERASE_TYPE_IN_ALL = 0x10;
        public const byte FLASH_ERASE_TYPE_OUT_ALL = 0x11;

        public const byte FLASH_TYPE_SPI = 0x01;
        public const byte FLASH_TYPE_QSPI = 0x02;

        public const byte QSPI_ID0 = 0x00;
        public const byte QSPI_ID1 = 0x01;
        public const byte QSPI_ID2 = 0x02;

        /// <summary>
        /// These 0 to 2 codes follow the order of the IO_NORMAL, IO_AON and IO_MSIO name tables.
        /// IO_TYPE_GPIOA and the entries after it are a separate scheme that reuses 0 to 4.
        /// </summary>
        public const byte IO_TYPE_NORMAL = 0x00;
        public const byte IO_TYPE_AON = 0x01;
        public const byte IO_TYPE_MSIO = 0x02;
        //ACK

        //Local ACK flag
        public const uint PROGRAM_ACK_NULL = 0;
        public const uint PROGRAM_FLASH_ACK = 1;
        public const uint GET_INFO_ACK = 2;
        public const uint PROGRAM_START_ACK = 3;
        public const uint PROGRAM_END_ACK = 5;
        public const uint PROGRAM_END_NACK = 6;
        public const uint PROGRAM_CONFIG_ACK = 7;
        public const uint PROGRAM_CONFIG_NACK = 8;
        public const uint DFU_GET_INFO_NACK = 10;
        public const uint DFU_RESET_ACK = 11;
        public const uint DFU_RESET_NACK = 12;
        public const uint DFU_WRITE_RAM_ACK = 13;
        public const uint DFU_WRITE_RAM_NACK = 14;
        public const uint DFU_READ_RAM_ACK = 16;
        public const uint DFU_READ_RAM_NACK = 17;
        public const uint DFU_UPDATE_FLASH_ACK = 18;
        public const uint DFU_ERASE_FLASH_ACK = 20;
        public const uint PROGRAM_EFUSE_ACK = 22;//new
        public const uint PROGRAM_EFUSE_NACK = 23;//new

        public const uint PLT_RSSI_ACK = 24;
        public const uint PLT_RSSI_NACK = 25;

        public const uint PLT_CALI_ACK = 26;
        public const uint PLT_CALI_NACK = 27;

        public const uint DFU_REG_ACK = 28;//new
        public const uint DFU_REG_NACK = 29;
        public const uint DFU_REG_READ_ACK = 30;
        public const uint DFU_REG_READ_NACK = 31;

        public const uint PROGRAM_NVDS_ACK = 32;
        public const uint PROGRAM_NVDS_NACK = 33;
        public const uint DUMP_FLASH_ACK = 34;
        public const uint PRO_FLASH_CHECKSUM_ACK = 36;//new
        public const uint PRO_FLASH_CHECKSUM_NACK = 37;
        public const uint DFU_RECOVERY_ACK = 38;//new

        public const uint PLT_RESET_DUT_ACK = 40;
        public const uint PLT_RESET_DUT_NACK = 41;

        /// <summary>
        /// A received DFU packet counts only if its length is between 8 and 10000 bytes; a full
        /// 1024-byte BLE_DFU_FRMLEN frame fits in that range.
        /// </summary>
        public const int DFU_REVPKG_MINLEN = 8;
        public const int DFU_REVPKG_MAXLEN = 10000;

        //dfu
        public const byte BLE_DFU_G = (byte)'G';
        public const byte BLE_DFU_D = (byte)'D';

        /// <summary>
        /// 'G' (0x47) shifted left 8 bits, then ORed with 'D' (0x44), gives 0x4744. Reading the two
        /// preamble bytes big-endian gives this value; reading them little-endian gives 0x4447.
        /// </summary>
        public const ushort TORLANEX_PATTERN = 0X4744;
        /// <summary>
        /// The command byte groups by high nibble: 0x0x for system commands (ISP check, info,
        /// reset, baud rate), 0x1x for RAM, 0x2x for flash and programming, and 0x31 for OTP. These
        /// values are repeated as MID_DFU_* and UI_FW_* further down.
        /// </summary>
        public const byte BLE_DFU_ISP_CHECK = 0x00;
        public const byte BLE_DFU_GET_INFO = 0x01;
        public const byte BLE_DFU_RESET = 0x02;
        public const byte BLE_DFU_RAM_WRITE = 0x11;
        public const byte BLE_DFU_RAM_READ = 0x12;

        public const byte BLE_DFU_SET_BAUDRATE = 0X03;
        public const byte BLE_DFU_FLASH_DUMP = 0x21;
        public const byte BLE_DFU_FLASH_ERASE = 0x22;

        public const byte BLE_DFU_PROGRAM_START = 0x23;
        public const byte BLE_DFU_PROGRAM_FLASH = 0x24;
        /// <summary>
        /// The sub-codes for BLE_DFU_PROGRAM_FLASH are 0x00, 0x01, 0x02 and 0x11; 0x03 to 0x10 are
        /// not defined.
        /// </summary>
        public const byte PROGRAM_FLASH_00 = 0x00;
        public const byte PROGRAM_FLASH_01 = 0x01;
        public const byte PROGRAM_FLASH_02 = 0x02;
        public const byte PROGRAM_FLASH_11 = 0x11;

        public const byte BLE_DFU_PROGRAM_END = 0x25;
        /// <summary>
        /// End modes 0 to 2 are only, run and check. PROGRAM_END_EX is the separate value 0x12.
        /// </summary>
        public const byte PROGRAM_END_ONLY = 0x00;
        public const byte PROGRAM_END_RUN = 0x01;
        public const byte PROGRAM_END_CHECK = 0x02;

        public const byte PROGRAM_END_EX = 0x12;

        /// <summary>
        /// The flash-update data kinds run from 1 to 4, unlike PROGRAM_TYPE and PRO_TYPE, which
        /// start at 0.
        /// </summary>
        public const byte BLE_DFU_FLASH_UPDATE = 0x26;
        public const byte EX_FLASH_DATA = (0x01);
        public const byte EX_FLASH_BIN = (0x02);
        public const byte IN_FLASH_DATA = (0x03);
        public const byte IN_FLASH_BIN = (0x04);
        /// <summary>
        /// BLE_ENC_INFO_LEN is an int because 856 exceeds the byte limit of 255. BLE_IMG_INFO_LEN
        /// (48) and BLE_DFU_PROGRAM_START_LEN (41) fit in a byte.
        /// </summary>
        public const int BLE_DFU_FRMLEN = (1024);
        public const byte BLE_IMG_INFO_LEN = 48;
        public const int BLE_ENC_INFO_LEN = 856;
        public const byte BLE_DFU_PROGRAM_START_LEN = 41;



        /// <summary>
        /// CONFIG_READ is 0 and CONFIG_WRITE is 1, the opposite of NVDS, EFUSE and REG below, where
        /// write is 0 and read is 1.
        /// </summary>
        public const byte BLE_DFU_PROGRAM_CONFIG = 0x27;
        public const byte CONFIG_READ = 0x00;
        public const byte CONFIG_WRITE = 0x01;


        /// <summary>
        /// Sub-codes for the NVDS command: 0 writes, 1 reads, 2 deletes and 3 sets.
        /// </summary>
        public const byte BLE_DFU_PROGRAM_NVDS = 0x28;
        public const byte NVDS_WRITE = 0x00;
        public const byte NVDS_READ = 0x01;
        public const byte NVDS_DEL = 0x02;

        public const byte NVDS_SET = 0x03;

        /// <summary>
        /// The EFUSE sub-codes follow the NVDS pattern for 0 and 1, and add 2 for READ_OR.
        /// </summary>
        public const byte BLE_DFU_PROGRAM_EFUSE = 0x29;
        public const byte EFUSE_WRITE = 0x00;
        public const byte EFUSE_READ = 0x01;
        public const byte EFUSE_READ_OR = 0x02;

        public const byte BLE_DFU_FLASH_CFG = 0x2A;
        public const byte BLE_DFU_FLASH_ID = 0x2B;
        public const byte FLASH_INSIDE = 0x00;
        public const byte FLASH_OUTSIDE = 0x01;

        public const byte BLE_DFU_REG_RW = 0x2C;
        public const byte REG_WRITE = 0x00;
        public const byte REG_READ = 0x01;


        /// <summary>
        /// 0x2D to 0x2F finish the 0x2x block; 0x30 is unused, and OTP takes 0x31 with the same
        /// write/read/delete sub-codes as NVDS.
        /// </summary>
        public const byte BLE_DFU_FLASH_COPY = 0x2D;
        public const byte BLE_DFU_DEV_RESUME = 0x2E;
        public const byte BLE_DFU_JUMP = 0x2F;

        public const byte BLE_DFU_PROGRAM_OTP = 0x31;
        public const byte OTP_WRITE = 0x00;
        public const byte OTP_READ = 0x01;
        public const byte OTP_DEL = 0x02;

        public const short BLE_DFU_RESET_DATA = (short)0X4444;
        /// <summary>
        /// These firmware kinds have the same values as FW_TYPE_UNENC, SIGN, ENC and UNKNOWN
        /// further down: 0, 1 and 2, with 0xFF for unknown.
        /// </summary>
        public const byte FIRMWARE_UNKOWN = 0XFF;
        public const byte FIRMWARE_UNENC = 0X00;
        public const byte FIRMWARE_SIGN = 0X01;
        public const byte FIRMWARE_ENC = 0X02;
        /*************FW-UPDATE**************/
        public const byte MCB_PAYLOAD_MAX_LEN = 200;
        public const int IOS_INPUT_BUFFER_LEN = (30 * 1024);
        public const int LONGEST_PREAMBLE_SIZE = 3;
        public const int MCB_MIN_PKG_LEN = 8;

        /// <summary>
        /// The 'm' and 'c' preamble bytes match CAR_HEAD_M and CAR_HEAD_C. The '\r' and '\n' bytes
        /// give a second preamble form, and LONGEST_PREAMBLE_SIZE allows up to 3 preamble bytes.
        /// </summary>
        public const byte preamble_m = (byte)'m';
        public const byte preamble_c = (byte)'c';
        public const byte preamble_r = (byte)'\r';
        public const byte preamble_n = (byte)'\n';
        /// <summary>
        /// All of these invalid markers use 0xff, which FW_UPDATE_TEST below also uses.
        /// </summary>
        public const byte MCB_CLASS_ID_INVALID = 0xff;
        public const byte MCB_MSG_ID_INVALID = 0xff;
        /// <summary>
        /// Every result code from 0x80 to 0x87 has the top bit set, while the handshake, data and
        /// main codes (0x01, 0x02, 0x04) do not.
        /// </summary>
        public const byte FW_UPDATE_IAP_HAND = 0x01;
        public const byte FW_UPDATE_IAP_DATA = 0x02;
        public const byte FW_UPDATE_TEST = 0xff;
        public const byte FW_UPDATE_RES_MAIN = 0x04;
        public const byte FW_UPDATE_RES_APP_RUNNING = 0x80;
        public const byte FW_UPDATE_RES_IAP_RUNNING = 0x81;
        public const byte FW_UPDATE_RES_NEXT = 0x82;
        public const byte FW_UPDATE_RES_RESEND = 0x83;
        public const byte FW_UPDATE_RES_COMPLETE = 0x84;
        public const byte FW_UPDATE_RES_COMFIRM = 0x85;
        public const byte FW_UPDATE_RES_INVALID = 0x86;
        public const byte FW_UPDATE_RES_ERASED = 0x87;
        public const byte CAR_HEAD_M = (byte)'m';
        public const byte CAR_HEAD_C = (byte)'c';
        public const byte CID_INVALID = 0xff;
        public const byte MID_INVALID = 0xff;
        /// <summary>
        /// Frame layout by offset: 'm' at 0, 'c' at 1, class id at 2, message id at 3, the RSCTL
        /// pair at 4 and 5, the length pair at 6 and 7, the multi-flag pair at 8 and 9, and payload
        /// from offset 10. In each pair the high byte comes first.
        /// </summary>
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
        /// NEED_ACK and HAVE_NEXT are separate bits, so both can be set in the multi field;
        /// CAR_FRM_MULTI (0x03) is exactly 0x01 | 0x02.
        /// </summary>
        public const byte NEED_ACK = 0x01;
        public const byte HAVE_NEXT = 0x02;
        public const byte DATA_START_POS = 10;

        /// <summary>
        /// The frame class ids are single bytes. SYSTEM_REQ (0x03) and SYSTEM_RES (0x04) are the
        /// same numbers as CID_SYS and CID_GATT below.
        /// </summary>
        public const byte CAR_CID_FWUPDATE = 0XF1;
        public const byte CAR_CID_FERRY = 0XF2;
        public const byte CAR_CID_SYSTEM_REQ = 0x03;
        public const byte CAR_CID_SYSTEM_RES = 0x04;
        public const byte CAR_CID_DBG = 0xF4;
        public const byte CAR_CID_MSG = 0xF5;
        public const byte CAR_CID_EVENT = 0xF6;
        public const byte CAR_CID_TEST = 0xfe;

        public const byte CAR_MID_SYS_UPDATE = 0x01;
        public const byte CAR_MID_SYS_HAND = 0x02;
        public const byte CAR_MID_SYS_DATA = 0x03;
        public const byte CAR_MID_SYS_VER = 0x04;
        public const byte CAR_MID_SYS_RESET = 0x05;
        public const byte CAR_MID_SYS_TEST = 0xF2;

        /// <summary>
        /// These are zero fillers for the header fields of an outgoing frame. CAR_MAX_FRMLEN caps a
        /// frame at 50.
        /// </summary>
        public const byte CAR_FRMNUM_H = 0x00;
        public const byte CAR_FRMNUM_L = 0x00;
        public const byte CAR_COMM_RESERVED = 0x00;
        public const byte CAR_MAX_FRMLEN = 50;
        public const byte CAR_FRM_H = 0x00;
        public const byte CAR_FRM_L = 0x00;
        public const byte CAR_FRM_MULTI = 0x03;
        public const byte CAR_FRM_LEN = 0x00;
        public const byte CAR_FRM_RESH = 0x00;
        public const byte CAR_FRM_RESL = 0x00;
        public const byte CAR_ZERO = 0x00;

        /// <summary>
        /// Message ids repeat across classes (for example, MID_SYS_RESET 0x12 equals
        /// MID_ATT_WRITE_REQ and MID_GATT_ReadLongCharDesc), so a message id means something only
        /// together with its CID.
        /// </summary>
        public const byte CID_GAP = 0x01;
        public const byte CID_ATT = 0x02;
        public const byte CID_SYS = 0x03;
        public const byte CID_GATT = 0x04;
        public const byte CID_L2CAP = 0x05;
        public const byte CID_RES = 0x06;
        public const byte CID_MISC = 0x07;
        public const byte CID_SM = 0x08;
        public const byte CID_LOG = 0x0F;
        /// <summary>
        /// The GAP ids fall into bands: 0x10 to 0x1d and 0x20 to 0x21 for link setup and
        /// parameters, 0x50 to 0x56 for pairing and encryption, and 0x60 to 0x65 for advertising,
        /// connection updates and bonding.
        /// </summary>
        public const byte MID_GAP_DEV_INIT = 0x10;
        public const byte MID_GAP_ADDR_CFG = 0x11;
        public const byte MID_GAP_START_SCAN = 0x12;
        public const byte MID_GAP_STOP_SCAN = 0x13;
        public const byte MID_GAP_INFO_SCAN = 0x14;
        public const byte MID_GAP_CREATE_LINK = 0x15;
        public const byte MID_GAP_CREATE_CANCEL = 0x16;
        public const byte MID_GAP_LINK_STATUS = 0x17;
        public const byte MID_GAP_TERMINATE_LINKH = 0x18;
        public const byte MID_GAP_TERMINATE_COMP = 0x19;
        public const byte MID_GAP_CHMAP_UPDATE = 0x1a;
        public const byte MID_GAP_CHMAP_COMP = 0x1b;
        public const byte MID_GAP_CONNPARA_UPDATE = 0x1c;
        public const byte MID_GAP_CONNPARA_COMP = 0x1d;
        public const byte MID_GAP_TERMINATE_LINKA = 0x20;
        public const byte MID_GAP_LINKPARA_CFG = 0x21;
        public const byte MID_GAP_START_PAIR = 0x50;
        public const byte MID_GAP_PAIR_COMP = 0x51;
        public const byte MID_GAP_START_ENC = 0x52;
        public const byte MID_GAP_ENC_COMP = 0x53;
        public const byte MID_GAP_PASSKEY_NEED = 0x54;
        public const byte MID_GAP_PASSKEY_RSP = 0x55;
        public const byte MID_GAP_DEL_LINKKEY = 0x56;
        public const byte MID_GAP_SEND_ADV = 0x60;
        public const byte MID_GAP_CONN_UPDATE_REQ = 0x61;
        public const byte MID_GAP_CONN_UPDATE_RES = 0x62;
        public const byte MID_GAP_SEND_RECONN_ADDR = 0x63;
        public const byte MID_GAP_SEND_PRIVACY_SET = 0x64;
        public const byte MID_GAP_CFG_BONDSTATUS = 0x65;
        /// <summary>
        /// Apart from ERR_RSP (0x01), each ATT request is even and its response is the next odd
        /// value; for example, READ_REQ 0x0a pairs with READ_RSP 0x0b. NOTI, INDI and CFM follow
        /// from 0x18.
        /// </summary>
        public const byte MID_ATT_ERR_RSP = 0x01;
        public const byte MID_ATT_MTU_REQ = 0x02;
        public const byte MID_ATT_MTU_RSP = 0x03;
        public const byte MID_ATT_FINDINFO_REQ = 0x04;
        public const byte MID_ATT_FINDINFO_RSP = 0x05;
        public const byte MID_ATT_FINDBYTYPE_REQ = 0x06;
        public const byte MID_ATT_FINDBYTYPE_RSP = 0x07;
        public const byte MID_ATT_READBYTYPE_REQ = 0x08;
        public const byte MID_ATT_READBYTYPE_RSP = 0x09;
        public const byte MID_ATT_READ_REQ = 0x0a;
        public const byte MID_ATT_READ_RSP = 0x0b;
        public const byte MID_ATT_READBLOB_REQ = 0x0c;
        public const byte MID_ATT_READBLOB_RSP = 0x0d;
        public const byte MID_ATT_READMULT_REQ = 0x0e;
        public const byte MID_ATT_READMULT_RSP = 0x0f;
        public const byte MID_ATT_READBYGRP_REQ = 0x10;
        public const byte MID_ATT_READBYGRP_RSP = 0x11;
        public const byte MID_ATT_WRITE_REQ = 0x12;
        public const byte MID_ATT_WRITE_RSP = 0x13;
        public const byte MID_ATT_PREPWRITE_REQ = 0x14;
        public const byte MID_ATT_PREPWRITE_RSP = 0x15;
        public const byte MID_ATT_EXECWRITE_REQ = 0x16;
        public const byte MID_ATT_EXECWRITE_RSP = 0x17;
        public const byte MID_ATT_NOTI = 0x18;
        public const byte MID_ATT_INDI = 0x19;
        public const byte MID_ATT_CFM = 0x1a;
        public const byte MID_SYS_RESET = 0x12;
        public const byte MID_SYS_VER = 0x17;
        public const byte MID_SYS_DTM = 0x50;
        public const byte MID_SYS_TEST4 = 0x00;
        public const byte MID_SYS_FWUPDATE = 0x00;
        /// <summary>
        /// Together with the block starting at SignWriteNoRsp, the GATT ids cover every value from
        /// 0x01 to 0x19 exactly once; the second block fills 0x0d and 0x16 to 0x19.
        /// </summary>
        public const byte MID_GATT_MTU = 0x01;
        public const byte MID_GATT_DiscAllServs = 0x02;
        public const byte MID_GATT_DiscServByUUID = 0x03;
        public const byte MID_GATT_FindIncServs = 0x04;
        public const byte MID_GATT_DiscAllChars = 0x05;
        public const byte MID_GATT_DiscCharByUUID = 0x06;
        public const byte MID_GATT_DiscAllCharDescs = 0x07;
        public const byte MID_GATT_ReadCharVal = 0x08;
        public const byte MID_GATT_ReadUsingCharUUID = 0x09;
        public const byte MID_GATT_ReadLongCharVal = 0x0a;
        public const byte MID_GATT_ReadMultCharVal = 0x0b;
        public const byte MID_GATT_WriteCharNoRsp = 0x0c;
        public const byte MID_GATT_WriteCharValNeedRe = 0x0e;
        public const byte MID_GATT_WriteLongCharValNeedRe = 0x0f;
        public const byte MID_GATT_ReliableWrites = 0x10;
        public const byte MID_GATT_ReadCharDesc = 0x11;
        public const byte MID_GATT_ReadLongCharDesc = 0x12;
        public const byte MID_GATT_WriteCharDescNoRe = 0x13;
        public const byte MID_GATT_WriteLongCharDescNeedRe = 0x14;
        public const byte MID_GATT_WriteCharDescNeedRe = 0x15;
        
        public const byte MID_GATT_SignWriteNoRsp = 0x0d;
        public const byte MID_GATT_ExchangeMTU_Rsp = 0x16;
        public const byte MID_GATT_ExcuteWrites = 0x17;
        public const byte MID_GATT_PrepareWrites = 0x18;
        public const byte MID_GATT_WriteCharConfig = 0x19;
        public const byte MID_LOG_HID = 0x00;
        public const byte MID_LOG_URT = 0x01;
        public const byte MID_LOG_UPDATE = 0x02;
        /// <summary>
        /// CID_DFU is 0, and the MID_DFU ids reuse the BLE_DFU command bytes, from GET_INFO 0x01
        /// through NVDS 0x28.
        /// </summary>
        public const byte CID_DFU = 0x00;
        public const byte MID_DFU_GET_INFO = 0x01;
        public const byte MID_DFU_RESET = 0x02;
        public const byte MID_DFU_WRITE_RAM = 0x11;
        public const byte MID_DFU_READ_RAM = 0x12;
        public const byte MID_DFU_DUMP_FLASH = 0x21;
        public const byte MID_DFU_ERASE_FLASH = 0x22;
        public const byte MID_DFU_PROGRAM_START = 0x23;
        public const byte MID_DFU_PROGRAM_FLASH = 0x24;
        public const byte MID_DFU_PROGRAM_END = 0x25;
        public const byte MID_DFU_UPDATE_FLASH = 0x26;
        public const byte MID_DFU_SYSTEM_CONFIG = 0x27;
        public const byte MID_DFU_NVDS = 0x28;
        /// <summary>
        /// These UI codes have the same values as the DFU command bytes: ISP_CHECK_ENABLE is 0x00
        /// like BLE_DFU_ISP_CHECK, and UI_FW_2 to UI_FW_12 equal RESET through PROGRAM_NVDS.
        /// ISP_CHECK_DISABLE (0x01) equals BLE_DFU_GET_INFO.
        /// </summary>
        public const byte UI_FW_ISP_CHECK_ENABLE = 0x00;
        public const byte UI_FW_ISP_CHECK_DISABLE = 0x01;
        public const byte UI_FW_2 = 0x02;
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
        public const byte UI_JLINK_FLASHDATA_ENABLE = 0x10;

        /*****************LOG*********************/
        public const int GLOG_REVPKG_MINLEN = 5;
        public const byte GLOG_HEADER_FIRST = 0xC7;
        public const byte GLOG_HEADER_SECOND = 0xD8;
        /// <summary>
        /// The empty header is GLOG_HEADER_FIRST &lt;&lt; 8 | GLOG_HEADER_SECOND, that is 0xC700 |
        /// 0xD8 = 0xC7D8. The data header differs only in the last bit (0xC7D9).
        /// </summary>
        public const ushort GLOG_HEADER_EMPTY = 0xC7D8;
        public const ushort GLOG_HEADER_DATA = 0xC7D9;

        /*****************J-LINK*********************/
        public const int SDK_STACK_LOG_TYPE_SYS = 0;	/*!<skd_sys_log*/
        public const int ROM_STACK_LOG_TYPE_SYS = 1;

        public const int SDK_STACK_LOG_TYPE_APP = 2;	/*!<skd_app_log*/
        public const int ROM_STACK_LOG_TYPE_APP = 3;

        public const int SDK_STACK_LOG_TYPE_SDK = 4;	/*!<skd_sdk_log*/
        public const int ROM_STACK_LOG_TYPE_SDK = 5;

        public const int SDK_STACK_LOG_TYPE_BQB = 6;	/*!<skd_bqb_log*/
        public const int ROM_STACK_LOG_TYPE_BQB = 7;

        public const int SDK_STACK_LOG_TYPE_GAP = 8;	/*!<skd_gap_log*/
        public const int ROM_STACK_LOG_TYPE_GAP = 9;

        public const int SDK_STACK_LOG_TYPE_SM = 10;	/*!<skd_sm_log*/
        public const int ROM_STACK_LOG_TYPE_SM = 11;

        public const int SDK_STACK_LOG_TYPE_GATT = 12;	/*!<skd_gatt_log*/
        public const int ROM_STACK_LOG_TYPE_GATT = 13;

        public const int SDK_STACK_LOG_TYPE_L2CAP = 14;/*!<skd_l2cap_log*/
        public const int ROM_STACK_LOG_TYPE_L2CAP = 15;

        public const int SDK_STACK_LOG_TYPE_MESH = 16;		 /*!<log for mesh*/
        public const int ROM_STACK_LOG_TYPE_MESH = 17;

        public const int SDK_STACK_LOG_TYPE_MESH_BUF = 18;	 /*!<log for mesh buf*/
        public const int ROM_STACK_LOG_TYPE_MESH_BUF = 19;

        public const int SDK_STACK_LOG_TYPE_MESH_BEARER = 20;	 /*!<log for mesh bearer*/
        public const int ROM_STACK_LOG_TYPE_MESH_BEARER = 21;

        public const int SDK_STACK_LOG_TYPE_MESH_NET = 22;	 /*!<log for mesh network*/
        public const int ROM_STACK_LOG_TYPE_MESH_NET = 23;
        public const int SDK_STACK_LOG_TYPE_MESH_TRANS = 24;	 /*!<log for mesh trans*/
        public const int ROM_STACK_LOG_TYPE_MESH_TRANS = 25;

        public const int SDK_STACK_LOG_TYPE_MESH_BCNIV = 26;	 /*!<log for mesh bcniv*/
        public const int ROM_STACK_LOG_TYPE_MESH_BCNIV = 27;

        public const int SDK_STACK_LOG_TYPE_MESH_LPNFRN = 28;  /*!<log for mesh lpnfrn*/
        public const int ROM_STACK_LOG_TYPE_MESH_LPNFRN = 29;

        public const int SDK_STACK_LOG_TYPE_NVDS = 30;		 /*!<skd_nvds_log*/
        public const int ROM_STACK_LOG_TYPE_NVDS = 31;

        public const int SDK_STACK_LOG_TYPE_LL = 32;			/*!<log for ll*/
        public const int ROM_STACK_LOG_TYPE_LL = 33;

        public const int SDK_STACK_LOG_TYPE_EXCEPTION = 34;	/*!<log for hardfault, clockfault, bushfault...*/
        public const int ROM_STACK_LOG_TYPE_EXCEPTION = 35;

        public const int SDK_STACK_LOG_TYPE_UNDEF = 36;		/*!<log for skd_undef*/
        public const int ROM_STACK_LOG_TYPE_UNDEF = 37;

        public const int SDK_STACK_LOG_TYPE_HCI = 38;			/*!<log for skd_env_init*/
        public const int ROM_STACK_LOG_TYPE_HCI = 39;

        /// <summary>
        /// All types, including ERR (63), fit in 6 bits. MAX (64) is one past the largest value, so
        /// it works as a count for a table indexed by type.
        /// </summary>
        public const int STACK_LOG_TYPE_ERR = 63;
        public const int STACK_LOG_TYPE_MAX = 64;
        /*****************J-LINK*********************/
        public const int SYS_MAX_PATH = 260;
        /// <summary>
        /// The J-Link target interface is 0 for JTAG and 1 for SWD; the host interface is 1 for USB
        /// and 2 for IP.
        /// </summary>
        public const int JLINKARM_TIF_JTAG = 0;
        public const int JLINKARM_TIF_SWD = 1;
        public const uint JLINKARM_HOSTIF_USB = 1;
        public const uint JLINKARM_HOSTIF_IP = 2;
        /// <summary>
        /// &lt;&lt; binds tighter than |, so this is (0x0E &lt;&lt; 24) | 0xFF = 0x0E000000 | 0xFF
        /// = 0x0E0000FF.
        /// </summary>
        public const uint JLINK_CORE_CORTEX_M4 = (0x0E << 24 | 0xFF);
        public const byte JLINK_CONNECTED = 1;
        public const byte JLINK_NOT_CONNECTED = 0;

        public const byte UPDATE_STATE_IDLE = 0x00;
        public const byte UPDATE_STATE_ING = 0x01;
        /********SYSCLK******/
        public const byte SYS_CLK_64M = 0;
        public const byte SYS_CLK_48M = 1;
        public const byte SYS_CLK_16M_XO = 2;
        public const byte SYS_CLK_24M = 3;
        public const byte SYS_CLK_16M = 4;
        public const byte SYS_CLK_32M = 5;
        /********UPDATE TYPE*********/
        public const byte FW_TYPE_UNKNOWN = 0xff;
        public const byte FW_TYPE_UNENC = 0;
        public const byte FW_TYPE_SIGN = 1;
        public const byte FW_TYPE_ENC = 2;
        /********PAGE INDEX*********/
        public const byte FORM_MAIN_DFU = 0;
        public const byte FORM_MAIN_JLINK = 1;
        public const byte FORM_MAIN_DTM = 2;
        public const byte FORM_MAIN_PLT = 3;
        public const byte FORM_MAIN_DRIVER = 4;
        public const byte FORM_MAIN_HID = 5;
        public const byte FORM_MAIN_DONGLE = 6;
        public const byte FORM_MAIN_PYTHON = 7;
        public const byte FORM_MAIN_ENC = 8;
        public const byte FORM_MAIN_DEFAULT = 9;
        /********BALBOA A CHIPINFO********/
        public const short CHIP_INFO_C1 = 0x1EA8;
        public const short CHIP_INFO_C4 = 0x0B88;

        public const uint ROM_VERSION_BALBOA = 0x00000B88;
        public const uint ROM_VERSION_BALI = 0xF83A64D9;
        public const uint ROM_VERSION_CAIRO = 0x00354083;
        public const uint ROM_VERSION_BALBOAII = 0xCA0F33C7;

        /// <summary>
        /// Chip types 0 to 6 are consecutive. BALI_FPGA (0xFE), C1 and UNKOWN (0xFF) sit at the top
        /// of the byte range, away from that run.
        /// </summary>
        public const byte CHIP_TYPE_BALBOA = 0;
        public const byte CHIP_TYPE_BALI = 1;
        public const byte CHIP_TYPE_CAIRO = 2;
        public const byte CHIP_TYPE_BALBOAII = 3;
        public const byte CHIP_TYPE_BT = 4;
        public const byte CHIP_TYPE_5405 = 5;
        public const byte CHIP_TYPE_5410 = 6;
        public const byte CHIP_TYPE_C1 = 0xFF;
        public const byte CHIP_TYPE_BALI_FPGA = 0xFE;
        public const byte CHIP_TYPE_UNKOWN = 0xFF;

        public const uint BALBOA_EFUSE_BASE_ADDR = 0xA0016000;
        /********FLASH ARRAY********/
        public const byte ARR_CONTINUE_DATA = 0x00;
        public const byte ARR_CONTINUE_BIN = 0x01;
        public const byte ARR_SINGLE_DATA = 0x02;
        public const byte ARR_SINGLE_BIN = 0x03;
        /********IO CONFIG********/
        public const byte PRO_TYPE_DATA_EX=0x00;
	    public const byte PRO_TYPE_DATA_IN=0x01;
	    public const byte PRO_TYPE_FLASH_FW=0x02;
	    public const byte PRO_TYPE_RAM_FW=0x03;
	    public const byte PRO_TYPE_BT=0x04;

        //IO TYPE
        public const byte IO_TYPE_GPIOA = 0;
        public const byte IO_TYPE_GPIOB = 1;
        public const byte IO_TYPE_GPIOC = 2;
        public const byte IO_TYPE_AwsON = 3;
        public const byte IO_TYPE_MSIOA = 4;

        //IO PIN
        public const byte IO_PIN_GPIO0 = 0;
        public const byte IO_PIN_GPIO1 = 1;
        public const byte IO_PIN_GPIO2 = 2;
        public const byte IO_PIN_GPIO3 = 3;
        public const byte IO_PIN_GPIO4 = 4;
        public const byte IO_PIN_GPIO5 = 5;
        public const byte IO_PIN_GPIO6 = 6;
        public const byte IO_PIN_GPIO7 = 7;
        public const byte IO_PIN_GPIO8 = 8;
        public const byte IO_PIN_GPIO9 = 9;
        public const byte IO_PIN_GPIO10 = 10;
        public const byte IO_PIN_GPIO11 = 11;
        public const byte IO_PIN_GPIO12 = 12;
        public const byte IO_PIN_GPIO13 = 13;
        public const byte IO_PIN_GPIO14 = 14;
        public const byte IO_PIN_GPIO15 = 15;

        //IO MUX
        public const byte IO_MUX_0 = 0;
        public const byte IO_MUX_1 = 1;
        public const byte IO_MUX_2 = 2;
        public const byte IO_MUX_3 = 3;
        public const byte IO_MUX_4 = 4;
        public const byte IO_MUX_5 = 5;
        public const byte IO_MUX_6 = 6;
        public const byte IO_MUX_7 = 7;

        public const byte IO_TYPE_NULL = 0xff;

        /// <summary>
        /// Unlike the const members, these are instance fields: reading them needs a Const object,
        /// and each object holds its own writable copy. The values from INIT_SYSTEM to JUMP_TO_APP
        /// are single bits 0 to 16 in order, and ENTER_UPGRADE is bit 31, so they can be combined
        /// with | and tested with &amp;.
        /// </summary>
        public uint BL_INIT_SYSTEM = 0x00000001;
        public uint BL_READ_EFUSE_INFO = 0x00000002;
        public uint BL_READ_TEST_MODE = 0x00000004;
        public uint BL_GENERATE_RANDOM_MASK = 0x00000008;
        public uint BL_GENERATE_KEYRAM_KEY = 0x00000010;
        public uint BL_CHECK_EFUSE_CRC32 = 0x00000020;
        public uint BL_TRIGGER_KEY_INTO_KEYRAM = 0x00000040;
        public uint BL_INIT_FLASH = 0x00000080;
        public uint BL_LOAD_INFO = 0x00000100;
        public uint BL_INFO_BACKUP = 0x00000200;
        public uint BL_FW_SIGNATURE = 0x00000400;
        public uint BL_CHECK_RSA_PUBLIC_KEY_HASK = 0x00000800;
        public uint BL_CHECK_RSA_SIGNATURE = 0x00001000;
        public uint BL_CHECK_PRODUCT_ID = 0x00002000;
        public uint BL_GENERATE_ECIES_KEY = 0x00004000;

        public uint BL_MOVE_FW = 0x00008000;
        public uint BL_JUMP_TO_APP = 0x00010000;
        public uint BL_ENTER_UPGRADE = 0x80000000;
        /// <summary>
        /// These two are addresses, not bit flags, so they must not be combined with the BL_* flags
        /// above.
        /// </summary>
        public uint BL_LOG_ADDR_C4 = 0xA000C500;
        public uint BL_LOG_ADDR_BALI = 0xA000EB40;

        /// <summary>
        /// The three name tables have 32, 8 and 4 entries, matching IO_NORMAL_COUNT, IO_AON_COUNT
        /// and IO_MSIO_COUNT, with each name's number equal to its index. They are static but not
        /// readonly, so both the field and its elements can be changed at run time.
        /// </summary>
        public static string[] IO_NORMAL = { "gpio_0", "gpio_1", "gpio_2", "gpio_3", "gpio_4"
                                           , "gpio_5", "gpio_6", "gpio_7", "gpio_8", "gpio_9"
                                            , "gpio_10", "gpio_11", "gpio_12", "gpio_13", "gpio_14"
                                            , "gpio_15", "gpio_16", "gpio_17", "gpio_18", "gpio_19"
                                            , "gpio_20", "gpio_21", "gpio_22", "gpio_23", "gpio_24"
                                           , "gpio_25", "gpio_26", "gpio_27", "gpio_28", "gpio_29"
                                            , "gpio_30", "gpio_31" };
        public static string[] IO_AON = { "aon_0", "aon_1", "aon_2", "aon_3", "aon_4"
                                           , "aon_5", "aon_6", "aon_7"};
        public static string[] IO_MSIO = { "msio_0", "msio_1", "msio_2", "msio_3"};
        
    }


}
