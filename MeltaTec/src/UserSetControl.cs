/*
 * Holds every option of an offline programming setup as one flat object for
 * System.Xml.Serialization. Members marked [XmlAttribute] become XML attributes, and the other
 * public fields and properties become child elements. The parameterless constructor, which
 * XmlSerializer requires, sets defaults first, so any value missing from a loaded file keeps its
 * default. Addresses, counts, limits and timeouts are mostly kept as strings, and their conversion
 * is left to the code that reads them.
 */
using System;
using System.Xml.Serialization;
namespace MeltaTec
{
    /// <summary>
    /// Most features pair a load or enable flag with their values. The two are stored
    /// independently, so values can be present while the flag is false.
    /// </summary>
    public class UserSetOffline
    {
        /********************* rolling config ***********************/
        [XmlAttribute("efuse_load_flag")]
        public bool efuse_load_flag { get; set; }

        /// <summary>
        /// Text forms of the rolling step, initial value and address. The constructor sets them to
        /// empty strings rather than null.
        /// </summary>
        public string str_step_value;
        public string str_init_value;
        public string str_burn_addr;
        /********************* eFuse config ***********************/

        public bool rolling_flag; // eFuse 烧录开关

        /// <summary>
        /// The constructor sets the UID range strings to empty. uid_flag and burn_limit are not set
        /// there, so they start as false and 0.
        /// </summary>
        public string str_uid_start;
        public string str_uid_end;
        public bool uid_flag;	 // UID flag
        public uint burn_limit;
        /*********** nvds  ***********/
        [XmlAttribute("nvds_load_flag")]
        public bool bNvdsSelected { get; set; }
        /// <summary>
        /// These lack XmlAttribute, so they are written as child elements. Both start as empty
        /// strings.
        /// </summary>
        public string nvds_start_addr { get; set; }
        public string nvds_sector { get; set; }

        /*********** application  ***********/
        [XmlAttribute("app_fw_load_flag")]
        public bool app_fw_load_flag { get; set; }
        [XmlAttribute("app_fw_start_file")]
        public string app_fw_start_file { get; set; }
        /// <summary>
        /// Defaults to "0" rather than empty, unlike the file paths.
        /// </summary>
        [XmlAttribute("PreStartAddr")]
        public string strPreStartAddr { get; set; } 

        /*********** application-data  ***********/
        [XmlAttribute("app_data_load_flag")]
        public bool app_data_load_flag { get; set; }
        /// <summary>
        /// There are five fixed file and address slots. Nothing here checks the count against them,
        /// so a count above 5 has no matching slot.
        /// </summary>
        [XmlAttribute("app_data_cnt")]
        public byte app_data_cnt { get; set; }
        [XmlAttribute("app_data_file1")] 
        public string app_data_file1 { get; set; }
        [XmlAttribute("app_data_file2")] 
        public string app_data_file2 { get; set; }
        [XmlAttribute("app_data_file3")] 
        public string app_data_file3 { get; set; }
        [XmlAttribute("app_data_file4")] 
        public string app_data_file4 { get; set; }
        [XmlAttribute("app_data_file5")] 
        public string app_data_file5 { get; set; }

        /// <summary>
        /// Plain fields with initializers, serialized as elements. The constructor assigns "" to
        /// them again.
        /// </summary>
        public string app_data_addr1 = "";
        public string app_data_addr2 = "";
        public string app_data_addr3 = "";
        public string app_data_addr4 = "";
        public string app_data_addr5 = "";

        /******* flash_data ****/
        [XmlAttribute("flash_data_load_flag")]
        public bool flash_data_load_flag { get; set; }

        /// <summary>
        /// Works like app_data_cnt, with five fixed flash-data slots.
        /// </summary>
        [XmlAttribute("flash_data_cnt")]
        public byte flash_data_cnt { get; set; }

        [XmlAttribute("flash_data_file1")]
        public string flash_data_file1 { get; set; }
        [XmlAttribute("flash_data_file2")]
        public string flash_data_file2 { get; set; }
        [XmlAttribute("flash_data_file3")]
        public string flash_data_file3 { get; set; }
        [XmlAttribute("flash_data_file4")]
        public string flash_data_file4 { get; set; }

        [XmlAttribute("flash_data_file5")]
        public string flash_data_file5 { get; set; }

        /// <summary>
        /// Start as empty strings, both through the initializer and in the constructor.
        /// </summary>
        public string flash_data_addr1 = "";
        public string flash_data_addr2 = "";
        public string flash_data_addr3 = "";
        public string flash_data_addr4 = "";
        public string flash_data_addr5 = "";

        /*********** externd flash ***********/
        [XmlAttribute("exflash_bus_type")]
        public byte exflash_bus_type { get; set; }
        [XmlAttribute("exflash_init_enable_flag")]
        public bool exflash_init_enable_flag { get; set; }
        [XmlAttribute("exflash_bus_speed")]
        public byte exflash_bus_speed { get; set; }
        [XmlAttribute("exflash_page_mode")]
        public byte exflash_page_mode { get; set; }

        [XmlAttribute("block_erase_flag")]
        public bool block_erase_flag { get; set; }

        /*********** 32K crystal  ***********/
        public bool xtal_load_flag { get; set; }
        public byte xtal_io_idx { get; set; }
        /// <summary>
        /// The constructor does not set the crystal limit or the repeat count and threshold
        /// strings, so they stay null.
        /// </summary>
        public string str_xtal_limit { get; set; }

        public bool xtal_wnvds_flag { get; set; }
        public string str_xtal_repeat_cnt { get; set; }
        public string str_xtal_repeat_thrshold { get; set; }

        /*********** mac  ***********/ 
        public bool mac_load_flag { get; set; }
        /// <summary>
        /// The MAC range is held as numbers rather than text. Both ends start at 0.
        /// </summary>
        public ulong mac_start_addr { get; set; }
        public ulong mac_end_addr { get; set; }
        public bool mac_write_nvds_flag { get; set; }

        /*********** rssi  ***********/
        public bool rssi_load_flag { get; set; } 
        public string str_rssi_limit { get; set; }
        
        /*********************  io  *********************/
        public byte start_io_idx { get; set; }
        /// <summary>
        /// The constructor does not set this, so it starts at 0.
        /// </summary>
        public byte out_io_idx { get; set; }

        public bool bNameHex { get; set; }


        /******************* user define  *********************/
        public bool bProductName { get; set; }
        public string strName { get; set; }


        #region chip_erase selected
        public bool erase_ext_flag;
        public bool erase_int_flag;
        /// <summary>
        /// Field initializers run before this body, so members such as StartPin or bUserEncFlag are
        /// assigned twice with the same value.
        /// </summary>
        public UserSetOffline()
        {
            /*********** row_cfg ***********/
            this.efuse_load_flag = false;

            /*********** nvds  ***********/
            this.bNvdsSelected = false;
            this.nvds_start_addr = "";
            this.nvds_sector = "";

            /*********** application  ***********/            
            this.app_fw_load_flag = false; 
            this.app_fw_start_file = "";
            this.strPreStartAddr = "0";
            this.app_data_load_flag = false;

            this.app_data_file1 = "";
            this.app_data_file2 = "";
            this.app_data_file3 = "";
            this.app_data_file4 = "";
            this.app_data_file5 = "";    
            this.app_data_addr1 = "";
            this.app_data_addr2 = "";
            this.app_data_addr3 = "";
            this.app_data_addr4 = "";
            this.app_data_addr5 = "";


            /*********** flash_data  ***********/
            this.flash_data_load_flag = false;
            this.flash_data_file1 = "";
            this.flash_data_file2 = "";
            this.flash_data_file3 = "";
            this.flash_data_file4 = "";
            this.flash_data_file5 = ""; 
            this.flash_data_addr1 = "";
            this.flash_data_addr2 = "";
            this.flash_data_addr3 = "";
            this.flash_data_addr4 = "";
            this.flash_data_addr5 = "";


            /*********** external flash  ***********/
            exflash_page_mode = 0;
            block_erase_flag = false;

            this.exflash_bus_type = 0;
            this.exflash_bus_speed = 8;
            this.exflash_init_enable_flag = false;
            this.strEraseExtTimeout = "0";
            this.strEraseIntTimeout = "0";


            /*********** mac  ***********/
            this.mac_load_flag = false;
            this.mac_start_addr = 0;
            this.mac_end_addr = 0;

            /*********** rssi  ***********/
            this.rssi_load_flag = false;
            this.str_rssi_limit = "";

            /*********** xtal  ***********/
            this.xtal_load_flag = false;
            this.xtal_io_idx = 0;
            this.xtal_wnvds_flag = false;

            /*********** eFuse  ***********/
            this.str_step_value = "";
            this.str_init_value = "";
            this.str_burn_addr = "";
            this.str_uid_start = "";
            this.str_uid_end = "";

            this.erase_ext_flag = false;
            this.erase_int_flag = false;
            this.EraseMode = 0;
            this.EraseCount = 0;

            this.exFlash1 = "";
            this.StartAddr1 = "";
            this.EndAddr1 = "";
            this.exFlash2 = "";
            this.StartAddr2 = "";
            this.EndAddr2 = "";
            this.exFlash3 = "";
            this.StartAddr3 = "";
            this.EndAddr3 = "";
            this.exFlash4 = "";
            this.StartAddr4 = "";
            this.EndAddr4 = "";
            this.exFlash5 = "";
            this.StartAddr5 = "";
            this.EndAddr5 = "";

            this.ExStartAddr1 = "";
            this.ExEndAddr1 = "";
            this.ExStartAddr2 = "";
            this.ExEndAddr2 = "";
            this.ExStartAddr3 = "";
            this.ExEndAddr3 = "";
            this.ExStartAddr4 = "";
            this.ExEndAddr4 = "";
            this.ExStartAddr5 = "";
            this.ExEndAddr5 = "";

            /*********** Rom Version  ***********/
            this.RomVersion = "";

            /*********** Test Control  ***********/
            this.EndIndication = 0;
            this.CycleType = 0;
            this.TestCtrlLoadFlag = false;


            /*********** VOL  ***********/
            this.FlashVol = 0;
            this.UartVol = 0;
            this.PwmVol = 0;
            this.IoLdoVal = 0;
            this.ForceIoLdo = 0;

            /*********** start type  ***********/
            this.StartIo = 0;
            this.StartPin = 2;
            this.StartStatus = 0;
            this.StartType = 0;
            this.start_io_idx = 0;
            // The I/O check time defaults to "100", while StartType's own default recheck time is
            // 1000.
            strIoCheckTime = "100";

            this.bProductName = false;
            this.bNameHex = false;
            this.strName = "";
            // The delay text defaults to "100", but bPowerOffDelayFlag stays false, so the delay
            // starts out disabled.
            this.strPoweOffDelay = "100";
            this.bUserEncFlag = false;
            this.bMemCheckFlag = false;
            this.bWatchDogFlag = false;
            LangType = 0;
            LogType = 0;

            bRetryEnable = false;       //重测
            // Both retry counters default to "10" while retries are disabled.
            strRetryMaxCnt = "10";
            strRestartCnt = "10";

            /*******************  BT FW *******************/
            btFwLoadFlag = false;
            btFwPath = "";

            BtPowerType = 0;
            BtPowerIoType = 0;
            BtPowerIoPin = 5;
            // BT firmware defaults are power I/O pin 5 and a baud rate of "921600".
            strBtBaudrate = "921600";
        }
        #endregion

        
        /********************* Rom Version **********************/
        public string RomVersion;

        /********************* Test Mode ********************/
        public byte EndIndication = 0;
        public byte CycleType = 0;
        public bool TestCtrlLoadFlag = false;


        /********************* Erase **********************/
        #region Erase
        public byte EraseCount;
        public string exFlash1;
        public string StartAddr1;
        public string EndAddr1;
        public string exFlash2;
        public string StartAddr2;
        public string EndAddr2;
        public string exFlash3;
        public string StartAddr3;
        public string EndAddr3;
        public string exFlash4;
        public string StartAddr4;
        public string EndAddr4;
        public string exFlash5;
        public string StartAddr5;
        public string EndAddr5;

        public string ExStartAddr1;
        public string ExEndAddr1;
        public string ExStartAddr2;
        public string ExEndAddr2;
        public string ExStartAddr3;
        public string ExEndAddr3;
        public string ExStartAddr4;
        public string ExEndAddr4;
        public string ExStartAddr5;
        public string ExEndAddr5;
        /// <summary>
        /// Both erase timeouts default to "0".
        /// </summary>
        public string strEraseExtTimeout;
        public string strEraseIntTimeout;

        public byte EraseMode;
        /// <summary>
        /// The constructor does not set this, so it starts at 0.
        /// </summary>
        public byte ExEraseMode;

        #endregion

        #region vol_config

        public ushort FlashVol = 0;
        public ushort UartVol = 0;
        public ushort PwmVol = 0;
        public byte IoLdoVal = 0;
        public byte ForceIoLdo = 0;
        #endregion

        #region Start Type
        public byte StartIo = 0;//start Io Type  0:io 1:gpio
        public byte StartPin = 2;//start Io Pin
        public byte StartStatus = 0;//io status
        public byte StartType = 0;//start type   
        public string strIoCheckTime;
        #endregion
        #region Output IO

        public byte OutIo = 0; //out io
        //0: gpio 1 :io
        public byte OutPin = 0;//out pin  for io
        public byte OutStatus = 0; //out status for io
        public byte OutEnable = 0; //out enable for io

        #endregion
        public string strPoweOffDelay;  //power off after end delay
        public bool bPowerOffDelayFlag = false; //power off after end delay,load flag
        public bool bUserEncFlag = false; //上传log文件加密

        public bool bMemCheckFlag = false; //Or cmp flash,mem check Flag

        /// <summary>
        /// strTestLimitCnt and strTestRepeatCnt below have no default and stay null.
        /// </summary>
        public byte EncDutData = 0;
        public string strTestLimitCnt;
        public string strTestRepeatCnt;

        public bool bWatchDogFlag = false; //看门狗
        public byte WatchDogStatus = 0;//看门狗初始电平
        /// <summary>
        /// No default is set, so this stays null until it is assigned or loaded.
        /// </summary>
        public string strWatchDogCycle;//看门狗周期


        public bool bAlarmPassFlag = false;
        public bool bAlarmFailFlag = false;
        /// <summary>
        /// Both alarm times stay null after construction.
        /// </summary>
        public string strAlarmPassTime;
        public string strAlarmFailTime;
        public byte LangType = 0;//0--English,1--中文
        public byte LogType = 0;//0--Text,1--CSV

        /*******************  System BT  *******************/
        [XmlAttribute("btFwLoadFlag")]
        public bool btFwLoadFlag { get; set; }
        [XmlAttribute("btFwPath")]
        public string btFwPath { get; set; }

        [XmlAttribute("BtPowerType")]
        public byte BtPowerType { get; set; }
        [XmlAttribute("BtPowerIoType")]
        public byte BtPowerIoType { get; set; }
        [XmlAttribute("BtPowerIoPin")]
        public byte BtPowerIoPin { get; set; }
        [XmlAttribute("BtBaudrate")]
        public string strBtBaudrate { get; set; }

        /// <summary>
        /// The retry counts are text; the constructor sets both to "10".
        /// </summary>
        public bool bRetryEnable = false; //重测
        public string strRetryMaxCnt;
        public string strRestartCnt;
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class OffSystemInfo
    {

    }
}
