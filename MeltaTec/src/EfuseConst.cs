/*
 * Defines the DFU protocol's command codes and the sub-operation, mode, flash-type and length
 * values used with them. All are compile-time constants and carry no behavior.
 */
using System;

namespace MeltaTec
{
    public class EfuseConst
    {
        /* DFU命令字定义 */
        public const Int16 DFU_ISP_CHECK = 0x0000;
        /// <summary>
        /// The codes group by value: 0x0000-0x0002 for device-level commands, 0x0011-0x0012 for RAM
        /// access, and 0x0021-0x002E for flash, configuration and register commands.
        /// </summary>
        public const Int16 DFU_GET_INFO = 0x0001;
        public const Int16 DFU_RESET = 0x0002;
        public const Int16 DFU_RAM_WRITE = 0x0011;
        public const Int16 DFU_RAM_READ = 0x0012;
        public const Int16 DFU_FLASH_DUMP = 0x0021;
        public const Int16 DFU_FLASH_ERASE = 0x0022;
        public const Int16 DFU_PROGRAM_START = 0x0023;
        public const Int16 DFU_PROGRAM_FLASH = 0x0024;
        public const Int16 DFU_PROGRAM_END = 0x0025;
        public const Int16 DFU_FLASH_UPDATE = 0x0026;
        public const Int16 DFU_SYS_CONFIG = 0x0027;
        public const Int16 DFU_NVDS = 0x0028;
        public const Int16 DFU_EFUSE = 0x0029;
        public const Int16 DFU_FLASH_CFG = 0x002A;
        public const Int16 DFU_FLASH_ID = 0x002B;
        public const Int16 DFU_REG = 0x002C;
        public const Int16 DFU_FLASH_COPY = 0x002D;
        public const Int16 DFU_FLASH_RECOVER = 0x002E;
        // dfu mode include type only
        public const Byte PROGRAM_FLASH_00 = 0x00;
        public const Byte PROGRAM_FLASH_01 = 0x01;
        public const Byte PROGRAM_FLASH_02 = 0x02;
        public const Byte PROGRAM_FLASH_11 = 0x11;
        // dfu end mode
        public const Byte PROGRAM_END_ONLY = 0x00;
        public const Byte PROGRAM_END_RUN = 0x01;
        public const Byte PROGRAM_END_CHECK = 0x12;

        //flash type for dfu_program_start in ble mode

        public const Byte EX_FLASH_DATA = 0x01;
        public const Byte EX_FLASH_BIN = 0x02;
        public const Byte IN_FLASH_DATA = 0x03;
        public const Byte IN_FLASH_BIN = 0x04;

        //dfu msg length
        public const Int32 BLE_DFU_FRMLEN = 1024;
        public const Byte BLE_IMG_INFO_LEN = 48;
        public const Int32 BLE_ENC_INFO_LEN = 856;
        /// <summary>
        /// Its value, 41, equals the ProFlashStartLen that ChipInfo assigns for every chip type it
        /// handles.
        /// </summary>
        public const Byte BLE_DFU_PROGRAM_START_LEN = 41;

        //DFU_SYS_CONFIG 
        public const Byte CONFIG_READ = 0x00;
        public const Byte CONFIG_WRITE = 0x01;
        //DFU_NVDS
        public const Byte NVDS_WRITE = 0x00;
        public const Byte NVDS_READ = 0x01;
        public const Byte NVDS_DEL = 0x02;
        public const Byte NVDS_SET = 0x03;
        //DFU_EFUSE
        public const Byte EFUSE_WRITE = 0x00;
        public const Byte EFUSE_READ = 0x01;
        public const Byte EFUSE_READ_OR = 0x02;
        //DFU_FLASH_CFG
        public const Byte FLASH_INSIDE = 0x00;
        public const Byte FLASH_OUTSIDE = 0x01;
        //DFU_REG
        public const Byte REG_WRITE = 0x00;
        public const Byte REG_READ = 0x01;

    }
}
