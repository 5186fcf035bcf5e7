/*
 * Drives a serial link to a device: SerialDataReceived copies incoming bytes into the SerialBuffer
 * ring, the ReiveThread loop in SeriaDataProc drains that ring into AspenInBuffer every 10 ms, and
 * DFURcvPackage cuts out frames that start with 0x44 0x47, checks their sums and records each ack
 * in AckStationGu. Handle turns GuNotifier commands into request frames built by Global.dfu and
 * sent through SendPureData, and for command 0x7701 starts a loop that sends once each time an
 * 0x23 or 0x24 ack sets resetEvent. A one-shot 5-second timer is armed after some sends and
 * stopped by the matching ack; if it fires, CancelSend cancels the token and closes the port.
 * SetSeriaPara attaches the receive handler, so it runs before OpenSeriaPort for data to arrive,
 * and OpenSeriaPort starts the receive thread and issues a fresh cancellation token. Progress is
 * reported through Log on eventAggregatorGu.
 */
using System;
using MeltaTec;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using EventAggregator;
using System.Threading.Tasks;

namespace DTM
{
    /// <summary>
    /// Receives GuNotifier events from Global.eventAggregator, to which the constructor subscribes
    /// each instance.
    /// </summary>
    public class PltGuPro :IHandle<GuNotifier>
    {
        public SerialPort SerialPortMain;
        /// <summary>
        /// Size of the receive ring and of the port's read and write buffers; indices into
        /// SerialBuffer wrap modulo this value.
        /// </summary>
        public const int MAX_REV_LENGTH = 3072;
        public const int MAX_SEND_LENGTH = 300;
        /// <summary>
        /// Volatile because DFURcvPackage writes it on the receive thread while Handle and public
        /// callers reach it from other threads.
        /// </summary>
        volatile private UInt32 _AckStationGu;           //从机提供的当前的状态
        /// <summary>
        /// Success value for the last command sent by Handle, stored alongside an error-valued
        /// AckStationGu.
        /// </summary>
        public UInt32 AckStationWanted;			//需要比较的状态
        /// <summary>
        /// Write index of the ring, advanced only by SerialDataReceived; the ring is empty when it
        /// equals SerialBufferProcIdx.
        /// </summary>
        public int SerialBufferRxIdx;
        /// <summary>
        /// Read index of the ring, advanced only by GetDataFromSerial on the receive thread.
        /// </summary>
        public int SerialBufferProcIdx;
        public byte[] SerialBuffer;
        public byte[] SerialSendBuffer;
        public Thread ReiveThread;
        public Thread GuStartThread;
        public UiEventNotifier UIEvent;
        private string strName;
        private CancellationTokenSource tokenSource;
        private CancellationToken token;
        private ManualResetEvent resetEvent;
        /// <summary>
        /// Counts sends made by the start loop; cleared on each successful open and when a send
        /// fails.
        /// </summary>
        private UInt32 FrmIdx;
        public byte update_state;
        /// <summary>
        /// Number of valid bytes held from index 0 of AspenInBuffer, waiting to be parsed into
        /// frames.
        /// </summary>
        private int AspenInRxIdx;
        private byte[] AspenInBuffer;
        public UInt32 AckStationGu
        {
            get { return _AckStationGu; }
            set { _AckStationGu = value; }
        }
        /// <summary>
        /// For each listed command the wanted station is set to the success value and AckStationGu
        /// to the matching error value before sending, so AckStationGu reaches AckStationWanted
        /// only when UpdateAckStation records a good ack. Commands not listed are ignored.
        /// </summary>
        public void Handle(GuNotifier GuEventNotify)
        {
            byte[] buf;
            switch (GuEventNotify.Cmd)
            {
                case Global.TYPE_READ_RSSI: {

                    buf = Global.dfu.RssiFrameBuild();
                    AckStationWanted = (UInt32)Global.StationIdx.RVD_READ_RSSI;
                    AckStationGu = (UInt32)Global.StationIdx.RVD_READ_RSSI_ERR;
                    SendPureData(buf,0,buf.Length);
                    
                }break;
                case Global.TYPE_GRYSTAL_CALI: {

                    buf = Global.dfu.CrystalCaliFrameBuild(false,false,0,2);
                    AckStationWanted = (UInt32)Global.StationIdx.RVD_GRYSTAL_CALI;
                    AckStationGu = (UInt32)Global.StationIdx.RVD_GRYSTAL_CALI_ERR;
                    SendPureData(buf, 0, buf.Length);

                } break;

                case Global.TYPE_RESET_DUT: {

                    // para_arr[0] goes to the reset frame builder, so an empty para_arr throws
                    // here before anything is sent.
                    buf = Global.dfu.ResetDutFrameBuild(GuEventNotify.para_arr[0]);
                    AckStationWanted = (UInt32)Global.StationIdx.RVD_RESET_CHIP;
                    AckStationGu = (UInt32)Global.StationIdx.RVD_RESET_CHIP_ERR;
                    SendPureData(buf, 0, buf.Length);
                    // Only the reset command arms the timer here; UpdateAckStation stops it when
                    // the reset ack arrives, otherwise CancelSend closes the port after 5 seconds.
                    WaitAckTimerStart();

                }break;

                // GuStartTask returns once its task is queued, so the sending loop itself runs on
                // a pool task rather than on GuStartThread.
                case 0x7701: {

                    GuStartThread = new Thread(() => {
                            GuStartTask();
                    });
                        GuStartThread.Start();


                }break;

            }
        }

        /// <summary>
        /// Publisher for Log messages, separate from Global.eventAggregator, which delivers
        /// incoming commands.
        /// </summary>
        public EventAggregator.EventAggregater eventAggregatorGu = new EventAggregator.EventAggregater();

        /// <summary>
        /// Serializes calls to GuStartTask; it is held only while the task is queued, not while the
        /// loop runs.
        /// </summary>
        private readonly object _objLock = new object();


        //wait from pro ack timer
        private System.Timers.Timer WaitAckTimer = new System.Timers.Timer();

        public PltGuPro()
        {
            SerialBufferRxIdx = 0;
            SerialBufferProcIdx = 0;
            SerialBuffer = new byte[MAX_REV_LENGTH];
            SerialSendBuffer = new byte[MAX_SEND_LENGTH];
            // The port keeps SerialPort's defaults until SetSeriaPara runs.
            SerialPortMain = new SerialPort();

            AspenInRxIdx = 0;
            AspenInBuffer = new byte[Const.IOS_INPUT_BUFFER_LEN];
            UIEvent = new UiEventNotifier();
            tokenSource = new CancellationTokenSource();
            resetEvent = new ManualResetEvent(false);
            token = tokenSource.Token ;

            //timer init
            WaitAckTimer.AutoReset = false;
            WaitAckTimer.Enabled = false;
            // AutoReset is false, so each WaitAckTimerStart gives a single 5000 ms window, ended
            // early by WaitAckTimer_Stop when an ack arrives.
            WaitAckTimer.Interval = 5000;
            WaitAckTimer.Elapsed += new ElapsedEventHandler(WaitAckTimer_Elapsed);

            // Subscribing here means every constructed instance receives each GuNotifier published
            // on the global aggregator.
            Global.eventAggregator.Subscribe(this);
        }
        //==========================Start Define======================
        private void WaitAckTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // This cancels the token, aborts the start thread and closes the port, so any later
            // send fails until the port is reopened, which brings a new token.
            CancelSend();
            Log("Update Failed:timeout \r\n");
        }

        /// <summary>
        /// Stops the timer first so it cannot fire again during shutdown. The start loop runs on a
        /// task, so it ends through the cancelled token and the Set below, not through aborting
        /// GuStartThread.
        /// </summary>
        public void CancelSend()
        {
            WaitAckTimer.Stop();
            if (tokenSource != null)
            {
                tokenSource.Cancel();
                // Wakes a start task that waits for an ack, so it sees the cancel and ends.
                resetEvent.Set();
            }
            if (GuStartThread != null)
            {
                GuStartThread.Abort();
            }
            CloseSeriaPort();
        }

        private void WaitAckTimerStart()
        {
            WaitAckTimer.Start();
        }

        private void WaitAckTimer_Stop()
        {
            WaitAckTimer.Stop();
        }

        /// <summary>
        /// With settings given, the port is closed before its name and framing change; an
        /// unrecognized stop-bit string leaves StopBits as it was, an unrecognized parity falls
        /// back to None, and non-numeric baud or data-bit strings make Convert.ToInt32 throw. With
        /// null settings the first name from GetPortNames is used, if any, at 115200 baud, 8 data
        /// bits, no parity and one stop bit, and strName is left unchanged.
        /// </summary>
        public void SetSeriaPara(UserSetSeria para,string name)
        {
            if (para != null)
            {
                SerialPortMain.Close();
            
                strName = name;
                SerialPortMain.PortName = name;
                Int32 baudRate = Convert.ToInt32(para.strBaudRate);//波特率转换
                Int32 dataBits = Convert.ToInt32(para.strDataBits);//数据位转换
                SerialPortMain.BaudRate = baudRate;
                SerialPortMain.DataBits = dataBits;
                switch (para.strStopBits)//停止位转换
                {
                    case "1":
                        SerialPortMain.StopBits = StopBits.One;
                        break;
                    case "1.5":
                        SerialPortMain.StopBits = StopBits.OnePointFive;
                        break;
                    case "2":
                        SerialPortMain.StopBits = StopBits.Two;
                        break;
                }
                switch (para.strParity)//校验位转换
                {
                    case "None":
                        SerialPortMain.Parity = Parity.None;
                        break;
                    case "Odd":
                        SerialPortMain.Parity = Parity.Odd;
                        break;
                    case "Even":
                        SerialPortMain.Parity = Parity.Even;
                        break;
                    case "Mark":
                        SerialPortMain.Parity = Parity.Mark;
                        break;
                    case "Space":
                        SerialPortMain.Parity = Parity.Space;
                        break;
                    default:
                        SerialPortMain.Parity = Parity.None;
                        break;
                }
                
            }
            else
            {
                string[] strPortName =  SerialPort.GetPortNames();
                foreach (string n in strPortName)
                {
                    SerialPortMain.PortName = n;
                    break;
                }
                SerialPortMain.BaudRate = 115200;               //波特率转换
                SerialPortMain.DataBits = 8;                        //数据位转换
                SerialPortMain.Parity = Parity.None;                //校验位转换
                SerialPortMain.StopBits = StopBits.One;   //停止位转换
            }
            // Removing before adding keeps one handler attached however many times this runs,
            // since delegates for the same target and method compare equal.
            SerialPortMain.DataReceived -= new SerialDataReceivedEventHandler(SerialDataReceived);
            SerialPortMain.DataReceived += new SerialDataReceivedEventHandler(SerialDataReceived);   // 处理串口数据接收事件 
            SerialPortMain.ReadTimeout = 100;
            SerialPortMain.ReadBufferSize = MAX_REV_LENGTH;
            SerialPortMain.WriteBufferSize = MAX_REV_LENGTH;
        }

        /// <summary>
        /// Returns false when the port is already open or Open throws, and true only after a new
        /// receive thread has started. Earlier threads are aborted first so no stale SeriaDataProc
        /// loop shares the buffers. The ring indices and AspenInBuffer keep their contents across a
        /// reopen.
        /// </summary>
        public Boolean OpenSeriaPort()
        {
            if (!SerialPortMain.IsOpen)
            {
                try
                {
                    if (ReiveThread != null)
                    {
                         ReiveThread.Abort();
                    }

                    if (GuStartThread != null)
                    {
                        GuStartThread.Abort();
                    }

                    SerialPortMain.Open();
                    ReiveThread = new Thread(SeriaDataProc);
                    ReiveThread.Start();
                    ReiveThread.IsBackground = true;
                    // Frame counting restarts from zero on each successful open, with a token that
                    // no earlier timeout has cancelled.
                    FrmIdx = 0;
                    tokenSource = new CancellationTokenSource();
                    token = tokenSource.Token;
                }
                catch (System.Exception)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        // 关闭串口
        public void CloseSeriaPort()
        {
            // Closing first also makes the IsOpen check in SeriaDataProc fail, so the receive loop
            // ends even without the abort below.
            SerialPortMain.Close();
            if (GuStartThread != null)
            {
                GuStartThread.Abort();
            }
            if (ReiveThread != null)
            {
                ReiveThread.Abort();
            }

        }

        /// <summary>
        /// Clamps len to the array length, so a larger len sends the whole array. A closed port
        /// shows a message box instead of sending; exceptions from the write are caught and the
        /// method returns normally.
        /// </summary>
        public void SendSerialData(byte[] pData,int len)
        {
            try
            {
                if (SerialPortMain.IsOpen == true)
                {
                    len = (len > pData.Length) ? pData.Length : len;
                    if (SerialPortMain.IsOpen)
                    {
                        SerialPortMain.Write(pData, 0, len);
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Error！Please open the seria port！");
                }
            }
            catch (System.Exception)
            {
               
            }
        }

        public Boolean CheckPortIsOpen()
        {
            if (SerialPortMain.IsOpen == true)
            {
                return true;
            }
            else
            {
                return false; 
            }
        }

        /// <summary>
        /// 0 while no SendPureData call is writing, 1 while one is; changed only through
        /// Interlocked.Exchange.
        /// </summary>
        private volatile int inSendPureData = 0;
        /// <summary>
        /// A call that arrives while another is writing returns false at once without waiting or
        /// sending. Returns true only when the write completed on an open port; an exception clears
        /// the flag and returns false.
        /// </summary>
        public Boolean SendPureData(byte[] pbuf, int offset ,int len)
        {
            try
            {
                Boolean ret = false;
                if (System.Threading.Interlocked.Exchange(ref inSendPureData, 1) == 0)
                {
                    if (SerialPortMain.IsOpen == true)
                    {
                        SerialPortMain.Write(pbuf, offset, len);
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                    System.Threading.Interlocked.Exchange(ref inSendPureData, 0);
                }
                else
                {
                    ret = false;
                }
                return ret;
            }
            catch (System.Exception)
            {
                System.Threading.Interlocked.Exchange(ref inSendPureData, 0);
				return false;
            }
		}

        //串口接收数据
        private void SerialDataReceived(object sender, EventArgs e)
        {
            try
            {
                int i = 0;
                if (SerialPortMain.IsOpen == false)
                {
                    return;
                }
 
                // Runs on the SerialPort event thread and keeps reading until the driver reports
                // no pending bytes, so one event can drain several bursts.
                while(SerialPortMain.BytesToRead > 0)
                {
                    int len = 0;
                    byte[] byteRead = new byte[SerialPortMain.BytesToRead];
                    len = SerialPortMain.Read(byteRead, 0,byteRead.Length);
                    if (len > 0)
                    {
                        // The single copy is used when the bytes fit before the ring's end;
                        // otherwise each byte's position is taken modulo the ring length.
                        if (SerialBufferRxIdx + len <= MAX_REV_LENGTH)
                        {
                            Array.Copy(byteRead, 0, SerialBuffer, SerialBufferRxIdx, len);
                        }
                        else
                        {
                            for (i = 0; i < len; i++)
                            {
                                SerialBuffer[(SerialBufferRxIdx + i) % SerialBuffer.Length] = byteRead[i];
                            }
                        }
                        // For example, with RxIdx 3000 and 100 new bytes, the bytes land at
                        // 3000..3071 and 0..27, and RxIdx becomes 28, in one store, so the
                        // reading thread never sees it past the ring's end.
                        SerialBufferRxIdx = (SerialBufferRxIdx + len) % MAX_REV_LENGTH;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
               
            }
        }

        /// <summary>
        /// Copies ring bytes from SerialBufferProcIdx into dest_buf starting at offset, stopping
        /// when the ring is empty or dest_buf is full, and returns the count. Bytes that don't fit
        /// stay in the ring for the next call. With ProcIdx 3070, RxIdx 2 and room for 10 bytes, it
        /// copies 4 bytes and leaves ProcIdx at 2.
        /// </summary>
        public int GetDataFromSerial(byte[] dest_buf, int offset)
        {
            try
            {
                int i = 0;
                while (true)
                {
                    if (SerialBufferProcIdx == SerialBufferRxIdx || offset + i >= dest_buf.Length)
                    {
                        break;
                    }
                    dest_buf[offset + i] = SerialBuffer[SerialBufferProcIdx];
                    i++;
                    SerialBufferProcIdx = (SerialBufferProcIdx + 1) % SerialBuffer.Length;
                }
                return i;
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Splits totalLen into 1024-byte frames. For 2500 bytes, frameNum is 3, firstLen 1024 and
        /// lastLen 452; for 2048 bytes, frameNum is 2 and both lengths are 1024. For zero, frameNum
        /// is 0 while both lengths read 1024.
        /// </summary>
        private void GetFrameInfo(Int64 totalLen, ref UInt32 frameNum, ref Int32 firstLen, ref Int32 lastLen)
        {
            Int32 maxPayloadLen = 1024;
            if (totalLen % maxPayloadLen == 0)
            {
                frameNum = (UInt32)(totalLen / maxPayloadLen);
                firstLen = maxPayloadLen;
                lastLen = maxPayloadLen;
            }
            else
            {
                frameNum = (UInt32)(totalLen / maxPayloadLen) + 1;
                firstLen = maxPayloadLen;
                lastLen = (Int32)(totalLen % maxPayloadLen);
            }
        }

        /// <summary>
        /// Plain byte sum returned as a full int; ProgramFlashFrameBuild keeps only its low 16
        /// bits.
        /// </summary>
        public int GetChecksum(byte[] bytesToCalc, int offset, int len)
        {
            int chk_sum = 0;
            for (int i = 0; i < len; i++)
            {
                chk_sum += bytesToCalc[offset + i];
            }
            return chk_sum;
        }

        /// <summary>
        /// Builds a flash-write frame: 0x44 0x47, type 0x0024, length len + 7, then 0x01, a 4-byte
        /// address, a 2-byte data length, len data bytes and a 2-byte sum, all little-endian. The
        /// address written is offset, and the data is read from binArray at that same offset. For
        /// len 1024 the length field is 1031 (bytes 0x07, 0x04) and the frame is 1039 bytes.
        /// </summary>
        public byte[] ProgramFlashFrameBuild(byte[] binArray, UInt32 offset, int len)
        {
            byte[] ack = null;
            int index = 0;
            //Payload
            int type = 0x0024;
            int totalDatalen = len + 7;
            int chk = 0;
            UInt32 addr = 0;
            ack = new byte[(len + 15)];
            ack[index++] = 0x44;
            ack[index++] = 0x47;
            ack[index++] = (byte)(type & 0xFF);
            ack[index++] = (byte)((type >> 8) & 0xFF);
            ack[index++] = (byte)((totalDatalen) & 0xFF);
            ack[index++] = (byte)((totalDatalen >> 8) & 0xFF);
            ack[index++] = 0x01;
            addr = offset;
            ack[index++] = (byte)(addr & 0xFF);
            ack[index++] = (byte)((addr >> 8) & 0xFF);
            ack[index++] = (byte)((addr >> 16) & 0xFF);
            ack[index++] = (byte)((addr >> 24) & 0xFF);
            ack[index++] = (byte)((len) & 0xFF);//length
            ack[index++] = (byte)((len >> 8) & 0xFF);//length
            for (int i = 0; i < len; i++)
            {
                ack[index++] = binArray[offset +i];
            }
            // The sum spans from the type field through the last data byte, 2 + 2 + 7 + len bytes,
            // which is totalDatalen + 4; it lands right after the data at index len + 13.
            chk = GetChecksum(ack, 2, totalDatalen + 4);
            ack[index++] = (byte)((chk) & 0xFF);
            ack[index++] = (byte)((chk >> 8) & 0xFF);
            return ack;
        }

        /// <summary>
        /// Returns as soon as the task is queued. The loop sends nothing until the first 0x23 or
        /// 0x24 ack sets resetEvent.
        /// </summary>
        public void GuStartTask()
        {
            lock(_objLock)
            {
                // The loop blocks on resetEvent until an 0x23 or 0x24 ack sets it, then resets it
                // and sends one frame. The token, kept from the start, is checked before and after
                // the wait so a cancel during the wait ends the loop; the event is left reset for
                // the next task.
                CancellationToken token = this.token;
                // Passing the token to StartNew means a task queued after a cancel never runs its
                // body.
                Task.Factory.StartNew(() => {
                    while(true)
                     {
                        if(token.IsCancellationRequested)
                        {
                              resetEvent.Reset();
                              return;
                        }

                        // resetEvent is a ManualResetEvent and stays signalled until Reset;
                        // without the Reset below, WaitOne would return at once and sends would
                        // not wait for acks.
                        resetEvent.WaitOne();

                        if (token.IsCancellationRequested)
                        {
                            resetEvent.Reset();
                            return;
                        }
                        resetEvent.Reset();

                        // On a failed send the counter clears and the loop ends; sending resumes
                        // only through a new GuStartTask call.
                        if (!Execute())
                        {
                            resetEvent.Reset();
                            FrmIdx = 0;
                            Log("Send Fail !\r\n");

                            return;
                        }
                        else
                        {
                            FrmIdx++;
                        }
                        Thread.Sleep(1);

                   }

                },token);
            }
        }

        /// <summary>
        /// Returns true only when SendPureData accepted the buffer, and in that case arms the
        /// timer, so an ack must arrive within 5 seconds or CancelSend runs.
        /// </summary>
        public bool Execute()
        {
            byte[] buffer = null;
      
            if (SendPureData(buffer, 0, buffer.Length))
            {
                WaitAckTimerStart();
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Receive-thread body: polls every 10 ms while the port is open, so closing the port,
        /// including on an 0x25 ack, ends the thread after its current pass.
        /// </summary>
        public void SeriaDataProc()
        {
            while (SerialPortMain.IsOpen)
            {
                DFURcvPackage();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Sums len bytes from offset and stores the low 16 bits little-endian in pCk[0] and
        /// pCk[1]. For bytes 0xFF, 0xFF, 0x02 the sum is 0x200, giving pCk[0] 0x00 and pCk[1] 0x02.
        /// </summary>
        public void CalcChkSum(byte[] pData,int offset,int len,byte[] pCk)
        {
            pCk[0] = 0;
            pCk[1] = 0;

            int i, sum = 0;
            for (i = 0; i < len; i++)
            {
                sum += pData[offset + i];
            }
            pCk[0] = (byte)(sum & 0xff);
            pCk[1] = (byte)((sum >> 8) & 0xff);
        }

        /// <summary>
        /// Maps a received frame type and its first payload bytes to a station value: the RSSI and
        /// crystal types test ack[1], the other checked types ack[0], each against 1. Type 0x01 and
        /// the reset type always record success, and the reset case also stops the timer. Unlisted
        /// types leave AckStationGu unchanged.
        /// </summary>
        private void UpdateAckStation(Int16 cmdType,byte[] ack)
        {
            switch (cmdType)
            {
                 case Global.TYPE_READ_RSSI: {

                     if (ack[1] == 1)
                     {
                         AckStationGu = (UInt32)Global.StationIdx.RVD_READ_RSSI;
                     }
                     else
                     {
                         AckStationGu = (UInt32)Global.StationIdx.RVD_READ_RSSI_ERR;
                     }

                } break;

                 case Global.TYPE_GRYSTAL_CALI: {
                    if (ack[1] == 1)
                    {
                        AckStationGu = (UInt32)Global.StationIdx.RVD_GRYSTAL_CALI;
                    }
                    else
                    {
                        AckStationGu = (UInt32)Global.StationIdx.RVD_GRYSTAL_CALI_ERR;
                    }

                } break;

                case 0x01: {
                    AckStationGu = (UInt32)Global.StationIdx.RVD_NORDIC_VERIFY_OK;
                }break;

                case 0x02: {

                    if (ack[0] == 1)
                    {
                        AckStationGu = (int)Global.StationIdx.RVD_NORDIC_FLASH_OK;
                    }
                    else
                    {
                        AckStationGu = (int)Global.StationIdx.RVD_NORDIC_FLASH_ERR;
                    }
                } break;

                case 0x23: {

                    if (ack[0] == 1)
                    {
                        // 0x23 records the bare value 3 on success and 4 otherwise, and 0x24 below
                        // records 1 and 2, rather than StationIdx members.
                        AckStationGu = 3;
                    }
                    else
                    {
                        AckStationGu = 4;
                    }
                } break;

                case 0x24: {

                    if (ack[0] == 1)
                    {
                        AckStationGu = 1;
                    }
                    else
                    {
                        AckStationGu = 2;
                    }
                } break;

                case 0x25: {

                    if (ack[0] == 1)
                    {
                        AckStationGu = (int)Global.StationIdx.RVD_NORDIC_PROGRAM_OK;
                    }
                    else
                    {
                        AckStationGu = (int)Global.StationIdx.RVD_NORDIC_PROGRAM_ERR;
                    }
                } break;

                case 0x29: {
                    if (ack[0] == 1)
                    {
                        AckStationGu = (int)Global.StationIdx.RVD_DFU_VERIFY_OK;
                    }
                    else
                    {
                        AckStationGu = (int)Global.StationIdx.RVD_DFU_VERIFY_ERR;
                    }
                } break;

                //reset
                case Global.TYPE_RESET_DUT: {
                    AckStationGu = (UInt32)Global.StationIdx.RVD_RESET_CHIP;
                    WaitAckTimer_Stop();
                } break;
            }
        }

        /// <summary>
        /// Appends newly received bytes to AspenInBuffer and parses frames laid out as 0x44 0x47,
        /// 2-byte type, 2-byte payload length, payload and 2-byte sum, all little-endian, so a
        /// frame is payloadLen + 8 bytes. After each pass the consumed or skipped bytes are shifted
        /// off the front. A frame with 3 payload bytes at offset 0 spans bytes 0 to 10, with its
        /// sum at 9 and 10.
        /// </summary>
        public void DFURcvPackage()
        {
            int i = 0;
            byte status = 0;

            // New bytes go behind those still waiting from earlier calls; when AspenInBuffer is
            // full, nothing more is taken from the ring.
            AspenInRxIdx += GetDataFromSerial(this.AspenInBuffer, AspenInRxIdx);

            // Fewer than 8 bytes cannot hold even an empty frame, so parsing waits for more.
            while (this.AspenInRxIdx >= 8)
            {
                // If no header is found, i stops at the last byte, which is kept since it may be
                // the 0x44 of a header split across reads.
                for (i = 0; i < this.AspenInRxIdx - 1; i++)
                {
                    if (AspenInBuffer[i] == 0x44 && AspenInBuffer[i + 1] == 0x47)
                    {
                        break;
                    }
                }
                // When fewer than 8 bytes follow the header, nothing is parsed; the shift below
                // moves the header to the front and the smaller count ends the loop.
                if (AspenInRxIdx - i >= 8)
                {
                    int type = AspenInBuffer[i + 2];
                    type = (AspenInBuffer[i + 3] << 8) | type;
                    int packetlen = AspenInBuffer[i + 4];
                    int payloadLen = (AspenInBuffer[i + 5] << 8) | packetlen;
                    // A partial frame sets status 1, which stops the loop after the shift below so
                    // the tail can be completed by the next read. A payload length longer than any
                    // package can hold is a corrupt header, skipped like a bad sum.
                    if (payloadLen > MeltaTec.Const.DFU_REVPKG_MAXLEN)
                    {
                        status = 3;
                        i += 2;
                    }
                    else if ((i + payloadLen + 8) > AspenInRxIdx)//数据帧不完整，等待后续数据
                    {
                        status = 1;
                    }
                    else
                    {
                        byte[] TmpCkSum = new byte[2];
                        byte chkSumL = AspenInBuffer[i + payloadLen + 8 - 2];
                        byte chkSumH = AspenInBuffer[i + payloadLen + 8 - 1];
                        // The sum covers type, length and payload: payloadLen + 4 bytes starting
                        // two past the header.
                        CalcChkSum(AspenInBuffer, i+2, (payloadLen + 8 - 4),TmpCkSum);
                        if((TmpCkSum[0] == chkSumL)&&(TmpCkSum[1] == chkSumH))
                        {
                             status = 2;
                             DfuPackage package = new DfuPackage();
                             package.FrameType = type;
                             package.FrameLen = payloadLen;
                             if (type == 0x25)
                             {
                                 package.FrameType = type;
                             }
                             package.CheckSumH = chkSumH;
                             package.CheckSumL = chkSumL;
                             // The payload starts six bytes after the header, past the type and
                             // length fields.
                             for (int j = 0; j < payloadLen; j++)
                             {
                                 package.payloadbuf[j] = AspenInBuffer[i + 8 - 2 + j];
                             }

                             // The state is recorded before resetEvent is set below, so it is in
                             // place before any waiting loop is released.
                             UpdateAckStation((short)type,package.payloadbuf);

                             if (package.FrameType == 0x23)
                             {
                                 WaitAckTimer_Stop();
                                 Log("Get program start ack \r\n");
                                 // After the start ack the loop is released only after a 100 ms
                                 // delay.
                                 Thread.Sleep(100);
                                 resetEvent.Set();
                             }

                             if (package.FrameType == 0x24)
                             {
                                 WaitAckTimer_Stop();
                                 resetEvent.Set();
                                 Log("Get program flash ack \r\n");
                             }

                             if (package.FrameType == 0x25)
                             {
                                 WaitAckTimer_Stop();
                                 // Closing the port here makes SeriaDataProc end after this pass;
                                 // the port stays closed until OpenSeriaPort runs again.
                                 SerialPortMain.Close();
                                 Log("Get program end ack \r\n");
                             }
                             
                             i += (8 + payloadLen);
                        }
                        else
                        {
                            // A bad sum skips only the two header bytes, so a real header inside
                            // the rejected bytes is still found on the next pass.
                            status = 3;
                            i += 2;
                        }
                    }
                }
                 // i counts the bytes consumed or skipped; shifting them off keeps the unparsed
                 // tail at index 0.
                 BufMove(AspenInBuffer, i, AspenInRxIdx -(i));
                 AspenInRxIdx -= i;
                 if (status == 1)
                 {
                     break;
                 }
            }
        }

        /// <summary>
        /// Copies len bytes from offset down to index 0, clamped to the bytes left in the array;
        /// copying forward works because the destination always precedes the source. For offset 10
        /// and len 5, bytes 10 to 14 move to 0 to 4.
        /// </summary>
        public void BufMove(byte[] pData, int offset, int len)
        {
            len = (len > (pData.Length - offset)) ? (pData.Length - offset):len;
            for (int i = 0; i < len; i++)
            {
                pData[i] = pData[offset + i];
            }
        }

        /// <summary>
        /// Reuses the single UIEvent instance, so each publish overwrites name and info on the same
        /// object handed out before.
        /// </summary>
        private void Log(string log)
        {
            UIEvent.name = strName;
            UIEvent.info = log;
            eventAggregatorGu.Publish(UIEvent);
        }
    }
}
