namespace MeltaTec
{
    /// <summary>
    /// The bootloader driver's (UartPro) numbers. BLE_DFU_IF_*_ACK is the id of a reply frame, the
    /// same as its request's command id. Each call waits through BLE_DFU_*_ACK_NO (no reply yet) to
    /// SUCC, FAIL (unique across the set, as in Const) or TIMEOUT (no reply in time).
    /// </summary>
    public static class SysCons
    {
        public const uint BLE_DFU_IF_GET_VERSION_INFO_ACK = Const.BLE_DFU_GET_INFO;
        public const uint BLE_DFU_IF_RESET_ACK = Const.BLE_DFU_RESET;
        public const uint BLE_DFU_IF_SET_BAUD_RATE_ACK = Const.BLE_DFU_SET_BAUDRATE;
        public const uint BLE_DFU_IF_RAM_WRITE_ACK = Const.BLE_DFU_RAM_WRITE;
        public const uint BLE_DFU_IF_RAM_READ_ACK = Const.BLE_DFU_RAM_READ;
        public const uint BLE_DFU_IF_FLASH_READ_ACK = Const.BLE_DFU_FLASH_DUMP;
        public const uint BLE_DFU_IF_FLASH_ERASE_ACK = Const.BLE_DFU_FLASH_ERASE;
        public const uint BLE_DFU_IF_PROGRAM_START_ACK = Const.BLE_DFU_PROGRAM_START;
        public const uint BLE_DFU_IF_PROGRAM_FLSH_ACK = Const.BLE_DFU_PROGRAM_FLASH;
        public const uint BLE_DFU_IF_PROGRAM_END_ACK = Const.BLE_DFU_PROGRAM_END;
        public const uint BLE_DFU_IF_WRITE_FLASH_ACK = Const.BLE_DFU_FLASH_UPDATE;
        public const uint BLE_DFU_IF_SCFG_ACK = Const.BLE_DFU_PROGRAM_CONFIG;
        public const uint BLE_DFU_IF_PROGRAM_NVDS_ACK = Const.BLE_DFU_PROGRAM_NVDS;
        public const uint BLE_DFU_IF_PROGRAM_EFUSE_ACK = Const.BLE_DFU_PROGRAM_EFUSE;
        public const uint BLE_DFU_IF_FLASH_CFG_ACK = Const.BLE_DFU_FLASH_CFG;
        public const uint BLE_DFU_IF_FLASH_ID_GET_ACK = Const.BLE_DFU_FLASH_ID;
        public const uint BLE_DFU_IF_REG_WRITE_ACK = Const.BLE_DFU_REG_RW;
        public const uint BLE_DFU_IF_COPY_FLASH_ACK = Const.BLE_DFU_FLASH_COPY;
        public const uint BLE_DFU_IF_RESUME_ACK = Const.BLE_DFU_DEV_RESUME;
        public const uint BLE_DFU_IF_JUMP_ACK = Const.BLE_DFU_JUMP;
        public const uint BLE_DFU_IF_OTP_ACK = Const.BLE_DFU_PROGRAM_OTP;
        public const uint BLE_DFU_IF_RSSI_TEST_ACK = 0x201;
        public const uint BLE_DFU_IF_XO_CALI_ACK = 0x202;
        public const uint BLE_DFU_IF_GU_RESET_DUT_ACK = 0x203;
        public const uint BLE_DFU_IF_SRAM_TEST_ACK = 0x204;

        public const uint BLE_DFU_ACK_NO = Const.DFU_ACK_NULL;
        public const uint BLE_DFU_ACK_TIMEOUT = 0xFF;

        public const uint BLE_DFU_GET_INFO_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_GET_INFO_ACK_SUCC = Const.BLE_DFU_GET_INFO_ACK_SUCC;
        public const uint BLE_DFU_GET_INFO_ACK_FAIL = Const.BLE_DFU_GET_INFO_ACK_FAIL;
        public const uint BLE_DFU_GET_INFO_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_RESET_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_RESET_ACK_SUCC = Const.BLE_DFU_RESET_ACK_SUCC;
        public const uint BLE_DFU_RESET_ACK_FAIL = Const.BLE_DFU_RESET_ACK_FAIL;
        public const uint BLE_DFU_RESET_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_RAM_WRITE_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_RAM_WRITE_ACK_SUCC = Const.BLE_DFU_RAM_WRITE_ACK_SUCC;
        public const uint BLE_DFU_RAM_WRITE_ACK_FAIL = Const.BLE_DFU_RAM_WRITE_ACK_FAIL;
        public const uint BLE_DFU_RAM_WRITE_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_RAM_READ_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_RAM_READ_ACK_SUCC = Const.BLE_DFU_RAM_READ_ACK_SUCC;
        public const uint BLE_DFU_RAM_READ_ACK_FAIL = Const.BLE_DFU_RAM_READ_ACK_FAIL;
        public const uint BLE_DFU_RAM_READ_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_FLASH_DUMP_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_FLASH_DUMP_ACK_SUCC = Const.BLE_DFU_FLASH_DUMP_ACK_SUCC;
        public const uint BLE_DFU_FLASH_DUMP_ACK_FAIL = Const.BLE_DFU_FLASH_DUMP_ACK_FAIL;
        public const uint BLE_DFU_FLASH_DUMP_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_FLASH_ERASE_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_FLASH_ERASE_ACK_SUCC = Const.BLE_DFU_FLASH_ERASE_ACK_SUCC;
        public const uint BLE_DFU_FLASH_ERASE_ACK_FAIL = Const.BLE_DFU_FLASH_ERASE_ACK_FAIL;
        public const uint BLE_DFU_FLASH_ERASE_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_PROGRAM_START_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_PROGRAM_START_ACK_SUCC = Const.BLE_DFU_PROGRAM_START_ACK_SUCC;
        public const uint BLE_DFU_PROGRAM_START_ACK_FAIL = Const.BLE_DFU_PROGRAM_START_ACK_FAIL;
        public const uint BLE_DFU_PROGRAM_START_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_PROGRAM_FLASH_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_PROGRAM_FLASH_ACK_SUCC = Const.BLE_DFU_PROGRAM_FLASH_ACK_SUCC;
        public const uint BLE_DFU_PROGRAM_FLASH_ACK_FAIL = Const.BLE_DFU_PROGRAM_FLASH_ACK_FAIL;
        public const uint BLE_DFU_PROGRAM_FLASH_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_PROGRAM_END_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_PROGRAM_END_ACK_SUCC = Const.BLE_DFU_PROGRAM_END_ACK_SUCC;
        public const uint BLE_DFU_PROGRAM_END_ACK_FAIL = Const.BLE_DFU_PROGRAM_END_ACK_FAIL;
        public const uint BLE_DFU_PROGRAM_END_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_FLASH_WRITE_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_FLASH_WRITE_ACK_SUCC = Const.BLE_DFU_FLASH_UPDATE_ACK_SUCC;
        public const uint BLE_DFU_FLASH_WRITE_ACK_FAIL = Const.BLE_DFU_FLASH_UPDATE_ACK_FAIL;
        public const uint BLE_DFU_FLASH_WRITE_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_SCFG_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_SCFG_ACK_SUCC = Const.BLE_DFU_PROGRAM_CONFIG_ACK_SUCC;
        public const uint BLE_DFU_SCFG_ACK_FAIL = Const.BLE_DFU_PROGRAM_CONFIG_ACK_FAIL;
        public const uint BLE_DFU_SCFG_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_PROGRAM_NVDS_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_PROGRAM_NVDS_ACK_SUCC = Const.BLE_DFU_PROGRAM_NVDS_ACK_SUCC;
        public const uint BLE_DFU_PROGRAM_NVDS_ACK_FAIL = Const.BLE_DFU_PROGRAM_NVDS_ACK_FAIL;
        public const uint BLE_DFU_PROGRAM_NVDS_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_PROGRAM_EFUSE_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_PROGRAM_EFUSE_ACK_SUCC = Const.BLE_DFU_PROGRAM_EFUSE_ACK_SUCC;
        public const uint BLE_DFU_PROGRAM_EFUSE_ACK_FAIL = Const.BLE_DFU_PROGRAM_EFUSE_ACK_FAIL;
        public const uint BLE_DFU_PROGRAM_EFUSE_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_FLASH_CFG_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_FLASH_CFG_ACK_SUCC = Const.BLE_DFU_FLASH_CFG_ACK_SUCC;
        public const uint BLE_DFU_FLASH_CFG_ACK_FAIL = Const.BLE_DFU_FLASH_CFG_ACK_FAIL;
        public const uint BLE_DFU_FLASH_CFG_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_FLASH_ID_GET_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_FLASH_ID_GET_ACK_SUCC = Const.BLE_DFU_FLASH_ID_ACK_SUCC;
        public const uint BLE_DFU_FLASH_ID_GET_ACK_FAIL = Const.BLE_DFU_FLASH_ID_ACK_FAIL;
        public const uint BLE_DFU_FLASH_ID_GET_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_REG_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_REG_ACK_SUCC = Const.BLE_DFU_REG_RW_ACK_SUCC;
        public const uint BLE_DFU_REG_ACK_FAIL = Const.BLE_DFU_REG_RW_ACK_FAIL;
        public const uint BLE_DFU_REG_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_COPY_FLASH_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_COPY_FLASH_ACK_SUCC = Const.BLE_DFU_FLASH_COPY_ACK_SUCC;
        public const uint BLE_DFU_COPY_FLASH_ACK_FAIL = Const.BLE_DFU_FLASH_COPY_ACK_FAIL;
        public const uint BLE_DFU_COPY_FLASH_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_RESUME_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_RESUME_ACK_SUCC = Const.BLE_DFU_DEV_RESUME_ACK_SUCC;
        public const uint BLE_DFU_RESUME_ACK_FAIL = Const.BLE_DFU_DEV_RESUME_ACK_FAIL;
        public const uint BLE_DFU_RESUME_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_RSSI_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_RSSI_ACK_SUCC = Const.PLT_RSSI_ACK_SUCC;
        public const uint BLE_DFU_RSSI_ACK_FAIL = Const.PLT_RSSI_ACK_FAIL;
        public const uint BLE_DFU_RSSI_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_XO_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_XO_ACK_SUCC = Const.PLT_CALI_ACK_SUCC;
        public const uint BLE_DFU_XO_ACK_FAIL = Const.PLT_CALI_ACK_FAIL;
        public const uint BLE_DFU_XO_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_GU_RESET_DUT_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_GU_RESET_DUT_ACK_SUCC = Const.PLT_RESET_DUT_ACK_SUCC;
        public const uint BLE_DFU_GU_RESET_DUT_ACK_FAIL = Const.PLT_RESET_DUT_ACK_FAIL;
        public const uint BLE_DFU_GU_RESET_DUT_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_ISP_CHECK_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_ISP_CHECK_ACK_SUCC = 38;
        public const uint BLE_DFU_ISP_CHECK_ACK_FAIL = 39;
        public const uint BLE_DFU_ISP_CHECK_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_IF_DUT_START_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_IF_DUT_START_ACK_SUCC = 40;
        public const uint BLE_DFU_IF_DUT_START_ACK_FAIL = 41;
        public const uint BLE_DFU_IF_DUT_START_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_JUMP_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_JUMP_ACK_SUCC = 42;
        public const uint BLE_DFU_JUMP_ACK_FAIL = 43;
        public const uint BLE_DFU_JUMP_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_OTP_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_OTP_ACK_SUCC = 44;
        public const uint BLE_DFU_OTP_ACK_FAIL = 45;
        public const uint BLE_DFU_OTP_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_SET_BAUDRATE_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_SET_BAUDRATE_ACK_SUCC = 46;
        public const uint BLE_DFU_SET_BAUDRATE_ACK_FAIL = 47;
        public const uint BLE_DFU_SET_BAUDRATE_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        public const uint BLE_DFU_SRAM_ACK_NO = BLE_DFU_ACK_NO;
        public const uint BLE_DFU_SRAM_ACK_SUCC = 56;
        public const uint BLE_DFU_SRAM_ACK_FAIL = 57;
        public const uint BLE_DFU_SRAM_ACK_TIMEOUT = BLE_DFU_ACK_TIMEOUT;

        /// <summary>Status byte of a successful RSSI test and GU reset-DUT reply.</summary>
        public const uint BLE_DFU_RSSI_TEST_CMD_RET = 1;
        public const uint BLE_DFU_GU_RESET_PROTOCAL = 1;
        public const uint BLE_DFU_EVENT_TYPE_RECEIVE_PACK_SUCC = 1;
    }
}
