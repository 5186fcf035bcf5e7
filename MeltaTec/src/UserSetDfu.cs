/*
 * Holds one set of user-editable DFU settings as a flat object whose public properties each map to
 * an XML attribute through XmlSerializer, so a whole configuration round-trips as a single
 * element. A caller sets properties and serializes. On load, XmlSerializer runs the parameterless
 * constructor first and then overwrites only the attributes present in the input, so the
 * constructor's values act as defaults for any missing attribute. Addresses, lengths, commands and
 * paths are kept as raw text, while pin, mux and mode selections are small numeric types. Nothing
 * here validates or parses a value.
 */
using System.IO.Ports;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Microsoft.Win32;

using MeltaTec;

namespace MeltaTec
{
    /// <summary>
    /// Has no methods; its only logic is the defaults set in the constructor.
    /// </summary>
    public class UserSetDfu
    {
        /// <summary>
        /// The NVDS start, page size, delete id and three id/length pairs are plain strings that
        /// the constructor never assigns, so they stay null until set, and XmlSerializer writes no
        /// attribute for a null string.
        /// </summary>
        [XmlAttribute("NvdsStartAddr")]
        public string strNvdsStartAddr { get; set; }

        [XmlAttribute("NvdsPageSize")]
        public string strNvdsPageSize { get; set; }

        [XmlAttribute("DeleteId")]
        public string strDeleteId { get; set; }

        [XmlAttribute("NvdsId1")]
        public string strNvdsId1 { get; set; }

        [XmlAttribute("NvdsLen1")]
        public string strNvdsLen1 { get; set; }
        
        [XmlAttribute("NvdsId2")]
        public string strNvdsId2 { get; set; }

        [XmlAttribute("NvdsLen2")]
        public string strNvdsLen2 { get; set; }

        [XmlAttribute("NvdsId3")]
        public string strNvdsId3 { get; set; }

        [XmlAttribute("NvdsLen3")]
        public string strNvdsLen3 { get; set; }

        /// <summary>
        /// Byte-typed attributes must hold 0 to 255 in the XML text; a larger number makes
        /// deserialization fail instead of being clamped.
        /// </summary>
        [XmlAttribute("ChipType")]
        public byte ChipType { get; set; }

        /// <summary>
        /// Register, sysconfig, RAM and boot-info addresses are stored as the user typed them. Any
        /// numeric base or format is left to whatever code reads them.
        /// </summary>
        [XmlAttribute("ReadRegAddr")]
        public string strReadRegAddr { get; set; }

        [XmlAttribute("WriteRegAddr")]
        public string strWriteRegAddr { get; set; }

        [XmlAttribute("GetSysconfigAddr")]
        public string strGetSysconfigAddr { get; set; }

        [XmlAttribute("SetSysconfigAddr")]
        public string strSetSysconfigAddr { get; set; }

        [XmlAttribute("ReadRamAddr")]
        public string strReadRamAddr { get; set; }

        [XmlAttribute("WriteRamAddr")]
        public string strWriteRamAddr { get; set; }

        [XmlAttribute("WriteRamLen")]
        public string strWriteRamLen { get; set; }

        [XmlAttribute("BootInfoAddr")]
        public string strBootInfoAddr { get; set; }

        [XmlAttribute("ResetDutCmd")]
        public string strResetDutCmd { get; set; }

        [XmlAttribute("EraseAddr")]
        public string strEraseAddr { get; set; }

        [XmlAttribute("UpdateAddr")]
        public string strUpdateAddr { get; set; }

        [XmlAttribute("UpdateLen")]
        public string strUpdateLen { get; set; }

        [XmlAttribute("DumpAddr")]
        public string strDumpAddr { get; set; }

        /// <summary>
        /// The attribute name differs from the property name, so code that reads the XML directly
        /// must look up "DumpLen(K)" rather than "DumpLen".
        /// </summary>
        [XmlAttribute("DumpLen(K)")]
        public string strDumpLen { get; set; }

        [XmlAttribute("CopyDest")]
        public string strCopyDest { get; set; }

        [XmlAttribute("CopySource")]
        public string strCopySource { get; set; }

        [XmlAttribute("GetDataLen")]
        public string strGetDataLen { get; set; }

        [XmlAttribute("GetDataAddr")]
        public string strGetDataAddr { get; set; }

        [XmlAttribute("ModifyPath")]
        public string strModifyPath { get; set; }

        [XmlAttribute("ModifyAddr")]
        public string strModifyAddr { get; set; }

        [XmlAttribute("FrameLen")]
        public string strFrameLen { get; set; }

        /// <summary>
        /// Sample and IO-control selections are bytes, unlike the string-typed address fields
        /// above.
        /// </summary>
        [XmlAttribute("B_SAMPLE_ALL")]
        public bool b_sample_all { get; set; }

        [XmlAttribute("SAMPLE_IO")]
        public byte sample_io { get; set; }

        [XmlAttribute("SAMPLE_PIN")]
        public byte sample_pin { get; set; }

        [XmlAttribute("IOCTRL_IO")]
        public byte ctrl_io { get; set; }

        [XmlAttribute("IOCTRL_PIN")]
        public byte ctrl_pin { get; set; }

        [XmlAttribute("IOCTRL_LEVEL")]
        public byte ctrl_level { get; set; }

        [XmlAttribute("WDT_CTRL")]
        public byte wdt_ctrl { get; set; }

        /// <summary>
        /// The only ushort here, so it accepts values up to 65535 where the neighbouring watchdog
        /// fields stop at 255.
        /// </summary>
        [XmlAttribute("WDT_CYCLE")]
        public ushort wdt_cycle { get; set; }

        [XmlAttribute("WDT_LEVEL")]
        public byte wdt_level { get; set; }

        /// <summary>
        /// File paths are stored verbatim; the constructor sets these three to empty strings rather
        /// than null, so they are always written on save.
        /// </summary>
        [XmlAttribute("RamBinPath")]
        public string strRamBinPath { get; set; }

        [XmlAttribute("FlashBinPath")]
        public string strFlashBinPath { get; set; }
        
        [XmlAttribute("FlashDataPath")]
        public string strFlashDataPath { get; set; }

        /// <summary>
        /// Each external flash line (CS, CLK, MOSI, MISO, IO2, IO3) has a type, pin and mux byte.
        /// The constructor zeroes all eighteen.
        /// </summary>
        [XmlAttribute("EX_FLASH_TYPE")]
        public byte ex_flash_tye { get; set; }

        [XmlAttribute("QSPI_ID")]
        public byte qspi_id { get; set; }

        [XmlAttribute("CS_IO_TYPE")]
        public byte cs_io_type { get; set; }

        [XmlAttribute("CS_IO_PIN")]
        public byte cs_io_pin { get; set; }

        [XmlAttribute("CS_IO_MUX")]
        public byte cs_io_mux { get; set; }

        [XmlAttribute("CLK_IO_TYPE")]
        public byte clk_io_type { get; set; }

        [XmlAttribute("CLK_IO_PIN")]
        public byte clk_io_pin { get; set; }

        [XmlAttribute("CLK_IO_MUX")]
        public byte clk_io_mux { get; set; }

        [XmlAttribute("MOSI_IO_TYPE")]
        public byte mosi_io_type { get; set; }

        [XmlAttribute("MOSI_IO_PIN")]
        public byte mosi_io_pin { get; set; }

        [XmlAttribute("MOSI_IO_MUX")]
        public byte mosi_io_mux { get; set; }
        
        [XmlAttribute("MISO_IO_TYPE")]
        public byte miso_io_type { get; set; }

        [XmlAttribute("MISO_IO_PIN")]
        public byte miso_io_pin { get; set; }

        [XmlAttribute("MISO_IO_MUX")]
        public byte miso_io_mux { get; set; }

        [XmlAttribute("IO2_IO_TYPE")]
        public byte io2_io_type { get; set; }

        [XmlAttribute("IO2_IO_PIN")]
        public byte io2_io_pin { get; set; }

        [XmlAttribute("IO2_IO_MUX")]
        public byte io2_io_mux { get; set; }

        [XmlAttribute("IO3_IO_TYPE")]
        public byte io3_io_type { get; set; }

        [XmlAttribute("IO3_IO_PIN")]
        public byte io3_io_pin { get; set; }

        [XmlAttribute("IO3_IO_MUX")]
        public byte io3_io_mux { get; set; }

        [XmlAttribute("ExFlash")]
        public byte ExFlash { get; set; }

        /// <summary>
        /// Boolean attributes are written by XmlSerializer as "true" or "false".
        /// </summary>
        [XmlAttribute("NvdsCheckSum")]
        public bool bNvdsCheckSum { get; set; }

        [XmlAttribute("SeriaParaValid")]
        public string strParaValid { get; set; }

        [XmlAttribute("SaveStream")]
        public bool bSaveStream { get; set; }

        /// <summary>
        /// strLastSend and strFirmWarePath are never set by the constructor and so start as null.
        /// </summary>
        [XmlAttribute("LastSend")]
        public string strLastSend { get; set; }

        [XmlAttribute("FirmWarePath")]
        public string strFirmWarePath { get; set; }

        [XmlAttribute("ProgramEndPro")]
        public byte program_end_para { get; set; }

        [XmlAttribute("ProtocolType")]
        public byte protocol { get; set; }

        [XmlAttribute("EraseType")]
        public byte erase_type   {get; set;}

        [XmlAttribute("DFU_TYPE")]
        public byte dfu_type { get; set; }

        [XmlAttribute("ProgramType")]
        public byte program_type { get; set; }

        /// <summary>
        /// The SPI pin fields are bytes and get no explicit default, so they start at 0. The SPI
        /// group, CS and CS mux settings below are strings instead.
        /// </summary>
        [XmlAttribute("SPI_CS_PIN")]
        public byte spi_cs_pin { get; set; }

        [XmlAttribute("SPI_CLK_PIN")]
        public byte spi_clk_pin { get; set; }

        [XmlAttribute("SPI_MOSI_PIN")]
        public byte spi_mosi_pin { get; set; }

        [XmlAttribute("SPI_MISO_PIN")]
        public byte spi_miso_pin { get; set; }

        /// <summary>
        /// An int, not a byte, so larger delay values fit. The constructor sets it to 1.
        /// </summary>
        [XmlAttribute("PRO_FLASH_DELAY")]
        public int pro_flash_delay { get; set; }

        [XmlAttribute("SPI_GROUP")]
        public string str_spi_group { get; set; }

        [XmlAttribute("SPI_CS")]
        public string str_spi_cs { get; set; }

        [XmlAttribute("SPI_CS_MUX")]
        public string str_spi_cs_mux { get; set; }

        [XmlAttribute("WatchDogReset")]
        public bool bWatchDogReset { get; set; }

        [XmlAttribute("AutoEnterDfu")]
        public bool bAutoEnterDfu { get; set; }

        /// <summary>
        /// Only some members get explicit values. Unassigned numeric properties start at 0,
        /// unassigned strings at null, and unassigned bools at false. A deserialized file that
        /// omits, say, ProtocolType therefore keeps protocol at 1.
        /// </summary>
        public UserSetDfu()
        {
            ChipType = 0;

            program_end_para = 0;
            // Non-zero defaults: protocol 1, program_type 2 and dfu_type 193. Any of them is
            // replaced when the loaded XML carries the matching attribute.
            protocol = 1;
            program_type = 2;
            erase_type = 0;
            dfu_type = 193;

            pro_flash_delay = 1;

            // These SPI settings default to the strings "3", "17" and "7", not numbers, so they
            // are written to XML as text.
            str_spi_group= "3";
            str_spi_cs = "17";
            str_spi_cs_mux = "7";
            
            // Each line resets one flash signal's type, pin and mux together. The values are
            // already 0 by default, so these assignments only make the starting state explicit.
            cs_io_type = 0; cs_io_pin = 0; cs_io_mux = 0;

            clk_io_type = 0; clk_io_pin = 0;    clk_io_mux = 0;

            mosi_io_type = 0; mosi_io_pin = 0; mosi_io_mux = 0;

            miso_io_type = 0; miso_io_pin = 0; miso_io_mux = 0;

            io2_io_type = 0; io2_io_pin = 0; io2_io_mux=0;

            io3_io_type = 0; io3_io_pin = 0; io3_io_mux=0;

            // Empty strings rather than null mean these attributes appear, empty, in freshly saved
            // XML.
            strRamBinPath = ""; strFlashBinPath = ""; strFlashDataPath = "";

            strReadRegAddr=""; strWriteRegAddr = "";strGetSysconfigAddr="";
            
            strSetSysconfigAddr="";strReadRamAddr="";strWriteRamAddr="";strBootInfoAddr="";
            strResetDutCmd="";
            strEraseAddr ="";

            strUpdateAddr ="";  strUpdateLen = "";

            strDumpAddr =""; strDumpLen ="";

            strCopyDest ="";strCopySource ="";

            strGetDataLen=""; strGetDataAddr="";

            strModifyPath=""; strModifyAddr="";

            // Both flags are false by default, so watchdog reset and automatic DFU entry stay off
            // unless the loaded XML says otherwise.
            bWatchDogReset = false;

            bAutoEnterDfu = false;
        }
    }
}
