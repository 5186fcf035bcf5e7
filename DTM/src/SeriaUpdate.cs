using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using EventAggregator;

namespace DTM
{
    /// <summary>
    /// The chip's serial port (Global.dtm_update and Global.serialproc), set up from
    /// UserSetSeria. While it is open, McbParse reads what the chip sends: bootloader replies in
    /// DFU mode, else the device log. A bootloader reply sets arrSync, then AckStation to the
    /// Const ack that DTM_UPDATE waits for.
    /// </summary>
    public class SeriaUpdate : IHandle<DfuEventNotifier>
    {
        /// <summary>
        /// DTM_UPDATE pulses its RTS line to reset the chip into the bootloader.
        /// </summary>
        public static SerialPort SerialPortUpdate = new SerialPort();

        public volatile uint AckStation;
        public DfuEventNotifier arrSync = new DfuEventNotifier();
        public string strDis = "Firmware Update";
        /// <summary>
        /// Set while the update window is open: the chip then answers in bootloader frames.
        /// </summary>
        public volatile bool bDfuMode;
        /// <summary>
        /// Set while DtmSeria waits for an HCI event, which it reads itself.
        /// </summary>
        public volatile bool bDtmMode;
        public McbParse mcbParse = new McbParse();

        private readonly ConcurrentQueue<byte> rxQueue = new ConcurrentQueue<byte>();

        public SeriaUpdate()
        {
            SerialPortUpdate.DataReceived += new SerialDataReceivedEventHandler(DataReceived);
            Global.eventAggregator.Subscribe(this);
        }

        public void Handle(DfuEventNotifier message)
        {
            uint ack;
            switch (message.FrameType)
            {
                case Const.BLE_DFU_PROGRAM_START: ack = Const.PROGRAM_START_ACK; break;
                case Const.BLE_DFU_PROGRAM_FLASH: ack = Const.PROGRAM_FLASH_ACK; break;
                case Const.BLE_DFU_PROGRAM_END: ack = Const.PROGRAM_END_ACK; break;
                case Const.BLE_DFU_PROGRAM_EFUSE: ack = Const.PROGRAM_EFUSE_ACK; break;
                case Const.BLE_DFU_REG_RW: ack = Const.DFU_REG_ACK; break;
                case Const.BLE_DFU_DEV_RESUME: ack = Const.DFU_RECOVERY_ACK; break;
                default: return;
            }
            arrSync = message;
            if (message.payloadbuf[0] == 1)
            {
                AckStation = ack;
            }
        }

        public bool OpenSeriaPort()
        {
            try
            {
                UserSetSeria set = Global.usersets.seriacfg;
                SerialPortUpdate.PortName = set.strPortName;
                SerialPortUpdate.BaudRate = Convert.ToInt32(set.strBaudRate);
                SerialPortUpdate.DataBits = Convert.ToInt32(set.strDataBits);
                SerialPortUpdate.Parity = (Parity)Enum.Parse(typeof(Parity), set.strParity);
                SerialPortUpdate.StopBits = set.strStopBits == "2" ? StopBits.Two : set.strStopBits == "1.5" ? StopBits.OnePointFive : StopBits.One;
                SerialPortUpdate.Open();
                Thread parseThread = new Thread(SeriaDataProc);
                parseThread.IsBackground = true;
                parseThread.Start();
                return true;
            }
            catch (Exception ex)
            {
                DebugCheck.WriteErrLog("OpenSeriaPort", ex);
                return false;
            }
        }

        public void CloseSeriaPort()
        {
            SerialPortUpdate.Close();
        }

        public bool CheckPortIsOpen()
        {
            return SerialPortUpdate.IsOpen;
        }

        public bool SendPureData(byte[] pbuf, int offset, int len)
        {
            try
            {
                if (!SerialPortUpdate.IsOpen)
                {
                    return false;
                }
                SerialPortUpdate.Write(pbuf, offset, len);
                return true;
            }
            catch (Exception ex)
            {
                DebugCheck.WriteErrLog("SendPureData", ex);
                return false;
            }
        }

        public void SendSerialData(byte[] pData, int len)
        {
            SendPureData(pData, 0, len);
        }

        /// <summary>
        /// Moves the received bytes into dest_buf from offset on, as many as fit; returns how many.
        /// </summary>
        public int GetDataFromSerial(byte[] dest_buf, int offset)
        {
            int len = 0;
            byte data;
            while (offset + len < dest_buf.Length && rxQueue.TryDequeue(out data))
            {
                dest_buf[offset + len++] = data;
            }
            return len;
        }

        private void DataReceived(object sender, EventArgs e)
        {
            try
            {
                while (SerialPortUpdate.IsOpen && SerialPortUpdate.BytesToRead > 0)
                {
                    byte[] buff = new byte[SerialPortUpdate.BytesToRead];
                    int readLen = SerialPortUpdate.Read(buff, 0, buff.Length);
                    for (int i = 0; i < readLen; i++)
                    {
                        rxQueue.Enqueue(buff[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugCheck.WriteErrLog("DataReceived", ex);
            }
        }

        /// <summary>
        /// Device log: binary log packets with UserSetSeria.bGLog, else text, in lines with a
        /// time stamp when bTimeLog is set, else as it comes.
        /// </summary>
        private void SeriaDataProc()
        {
            byte[] readBuf = new byte[4096];
            while (SerialPortUpdate.IsOpen)
            {
                UserSetSeria set = Global.usersets.seriacfg;
                if (bDtmMode)
                {
                }
                else if (bDfuMode)
                {
                    mcbParse.DFURcvPackage();
                }
                else if (set.bGLog)
                {
                    mcbParse.GLogRcvPackage();
                }
                else if (set.bTimeLog)
                {
                    mcbParse.UrtRcvPackage();
                }
                else
                {
                    int len = GetDataFromSerial(readBuf, 0);
                    if (len > 0)
                    {
                        byte[] chunk = new byte[len];
                        Array.Copy(readBuf, chunk, len);
                        mcbParse.GetCurMsg(chunk);
                    }
                }
                Thread.Sleep(1);
            }
        }
    }

    public class SeriaDataPro
    {
        /// <summary>
        /// With UserSetSeria.bSaveStream set, appends what the port received (dir Const.REV) or
        /// sent to the day's file in SeriaData under the program's folder.
        /// </summary>
        public static void SaveSeriaStream(string msg, int dir)
        {
            if (!Global.usersets.seriacfg.bSaveStream)
            {
                return;
            }
            string folder = Application.StartupPath + "\\SeriaData";
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.AppendAllText(folder + "\\" + DateTime.Now.ToString("yyyy_MM_dd") + ".txt", (dir == Const.REV ? "Rev: " : "Send: ") + msg);
        }
    }
}
