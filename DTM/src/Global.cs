using EventAggregator;
using MeltaTec;

namespace DTM
{
    /// <summary>
    /// What every form shares: the settings, the frame builders, the chip's port and the message
    /// hub. Each member is made on first use of Global, before the first form opens.
    /// </summary>
    public static class Global
    {
        public const short TYPE_READ_RSSI = Const.PLT_RSSI;
        public const short TYPE_GRYSTAL_CALI = Const.PLT_CRYS_CALI;
        public const short TYPE_RESET_DUT = Const.PLT_RESET_DUT;

        public static EventAggregater eventAggregator = new EventAggregater();
        public static UserSet usersets = UserSetPro.GetSettings() ?? UserSetPro.ResetSettings();
        public static DeveloperOption developOption = new DeveloperOption();

        public static DfuC4 dfu_c4 = new DfuC4();
        public static DfuC0 dfu_c0 = new DfuC0();
        public static Dfu dfu = new Dfu();

        public static IspCheckAutoPro ispCheck = new IspCheckAutoPro(0);
        public static UartLogDisplayPro GlogPro = new UartLogDisplayPro();
        public static cUartLogSet log_cfg_data = new cUartLogSet();

        public static SeriaUpdate dtm_update = new SeriaUpdate();
        public static SeriaUpdate serialproc = dtm_update;
        public static DtmSeria dtm_seria = new DtmSeria();

        public static uint RegValue;
        public static bool reSendFlagA;
        public static int DfuAckValue;
        public static int totalserialerrorcnt;

        /// <summary>
        /// The golden unit's reply states (PltGuPro.AckStationGu); they start past 1 to 4, which
        /// it uses for the program start and flash replies.
        /// </summary>
        public enum StationIdx : uint
        {
            RVD_READ_RSSI = 0x10,
            RVD_READ_RSSI_ERR,
            RVD_GRYSTAL_CALI,
            RVD_GRYSTAL_CALI_ERR,
            RVD_RESET_CHIP,
            RVD_RESET_CHIP_ERR,
            RVD_NORDIC_VERIFY_OK,
            RVD_NORDIC_FLASH_OK,
            RVD_NORDIC_FLASH_ERR,
            RVD_NORDIC_PROGRAM_OK,
            RVD_NORDIC_PROGRAM_ERR,
            RVD_DFU_VERIFY_OK,
            RVD_DFU_VERIFY_ERR,
        }

        /// <summary>
        /// Index into GlogPro.listDisColor of the colour for the program's own lines.
        /// </summary>
        public enum LogLevel
        {
            LogInfo = 0,
        }
    }

    /// <summary>
    /// The settings saved between runs (UserSetPro).
    /// </summary>
    public class UserSet
    {
        public UserSetDfu dfucfg = new UserSetDfu();
        public cDtmPara dtm_para = new cDtmPara();
        public UserSetSeria seriacfg = new UserSetSeria();
    }

    /// <summary>
    /// The frame builder that UserSetDfu.protocol picks: c0 the old one, c4 the new one.
    /// </summary>
    public enum Protocol
    {
        c0 = Const.DFU_PROTOCOL_OLD,
        c4 = Const.DFU_PROTOCOL_NEW,
    }

    /// <summary>
    /// A batch of lines to send, saved and loaded by UserSetPro.
    /// </summary>
    public class UrtMultiSendPara
    {
    }

    /// <summary>
    /// One line for the log view, with its colour.
    /// </summary>
    public class cDisplayInfo
    {
        public System.Drawing.Color color;
        public string info;

        public cDisplayInfo(System.Drawing.Color color, string info)
        {
            this.color = color;
            this.info = info;
        }
    }

    /// <summary>
    /// One 'm' 'c' frame: class and message id, payload and checksum.
    /// </summary>
    public class McbBLEPackage
    {
        public byte Cid;
        public byte Mid;
        public int payloadlen;
        public byte[] payloadbuf;
        public byte CheckSumH;
        public byte CheckSumL;
    }

    public class DirFile
    {
        public static bool IsExistFile(string path)
        {
            return System.IO.File.Exists(path);
        }
    }

    public class GUI
    {
        public enum dfu_command
        {
            DFU_CMD_WRITE_REG = Const.BLE_DFU_REG_RW,
        }
    }
}
