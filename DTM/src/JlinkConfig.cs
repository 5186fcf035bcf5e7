using System;


using System.Resources;



namespace DTM
{
    /// <summary>
    /// Holds connection and logging settings as plain objects. The logger config allocates fixed
    /// character buffers of 32, 260 and 128 entries. The init parameters default the device,
    /// interfaces, speed and settings file, and leave sHost null.
    /// </summary>
    public class RTT_LOGGER_CONFIG
    {
        private char[] acDevice;
        private char[] acChannelName;
        private char[] acFileName;
        public RTT_LOGGER_CONFIG()         
        {
            acChannelName = new char[32];
            acFileName = new char[260];
            acDevice = new char[128];
        }
    }

    public class INIT_PARAS
    {
        public UInt32 HostIF;
        public int TargetIF;
        public int SerialNo;
        public int Speed;

        public String sHost;
        public String sSettingsFile;
        public String sDevice;
        public String sScriptFile;
        public INIT_PARAS()
        {
            sDevice = "Cortex-M4";
            TargetIF = 1;
            Speed = 4000;
            HostIF = 1;
            SerialNo = 0x00;
            sSettingsFile = "Settings.jlink";
            sScriptFile = "";
        }
    }

}
