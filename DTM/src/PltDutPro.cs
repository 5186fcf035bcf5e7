/*
 * Runs a firmware update over a serial port. It sets up and opens the port, keeps received bytes
 * in a ring buffer, reads framed packets out of them, and sends each next step only after the
 * device acks. The DataReceived handler fills SerialBuffer. SeriaDataProc polls every 10 ms and
 * moves those bytes through GetDataFromSerial into AspenInBuffer. There DFURcvPackage finds
 * packets that start with 0x44 0x47 and checks their 16-bit sums. Start and flash acks set
 * resetEvent, which wakes the task from StartTask; a one-shot 5 second timer, armed after a send
 * and stopped by any ack, calls CancelSend if an ack is late. SetSeriaPara must run before
 * OpenSeriaPort, and status text reaches subscribers through Log.
 */
using System;
using MeltaTec;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

using EventAggregator;

namespace DTM
{
    public class PltDutPro : IHandle<PLTNotifier>
    {
        // Publish 消息
        public EventAggregater eventAggregator = new EventAggregater();
        /// <summary>
        /// Taken only in StartTask, so that two tasks are never created at the same time.
        /// </summary>
        private readonly object _objLock = new object();

        public SerialPort SerialPortMain;
        /// <summary>
        /// Size of the receive ring, which is 3072 bytes. The same value is used for the port's own
        /// read and write buffer sizes in SetSeriaPara.
        /// </summary>
        public const int MAX_REV_LENGTH = 1024 * 3;
        public const int MAX_SEND_LENGTH = 300;
        /// <summary>
        /// Write position in SerialBuffer. Only the DataReceived handler moves it, and it is always
        /// stored already wrapped into 0..MAX_REV_LENGTH-1.
        /// </summary>
        public int SerialBufferRxIdx;
        /// <summary>
        /// Read position in SerialBuffer. Only GetDataFromSerial moves it, and the ring counts as
        /// empty when it equals SerialBufferRxIdx.
        /// </summary>
        public int SerialBufferProcIdx;
        public byte[] SerialBuffer;
        public byte[] SerialSendBuffer;
        public Thread ReiveThread;
        public Thread UpdateThread;
        public UiEventNotifier UIEvent;
        private string strName;
        private CancellationTokenSource tokenSource;
        private CancellationToken token;
        private ManualResetEvent resetEvent;
        /// <summary>
        /// The update task compares this count with FrmIdx: when they are equal, the task stops
        /// sending and waits for the end ack.
        /// </summary>
        private uint FrmNum;
        private uint FrmIdx;
        public byte update_state;
        /// <summary>
        /// Set to 1 while SendPureData is writing. A concurrent caller is turned away instead of
        /// sending bytes interleaved with the current write.
        /// </summary>
        private volatile Int32 inSendPureData;
        /// <summary>
        /// Number of valid bytes at the start of AspenInBuffer. It never exceeds the buffer length,
        /// because GetDataFromSerial stops when the buffer is full.
        /// </summary>
        private int AspenInRxIdx;
        private byte[] AspenInBuffer;

        /// <summary>
        /// One-shot ack watchdog. It starts disabled and only runs once WaitAckTimer_Start is
        /// called.
        /// </summary>
        private System.Timers.Timer WaitAckTimer = new System.Timers.Timer();

        public PltDutPro()
        {
            SerialBufferRxIdx = 0;
            SerialBufferProcIdx = 0;
            SerialBuffer = new byte[MAX_REV_LENGTH];
            SerialSendBuffer = new byte[MAX_SEND_LENGTH];
            SerialPortMain = new SerialPort();
            AspenInRxIdx = 0;
            AspenInBuffer = new byte[Const.IOS_INPUT_BUFFER_LEN];
            UIEvent = new UiEventNotifier();

            tokenSource = new CancellationTokenSource();
            resetEvent = new ManualResetEvent(false);
            token = tokenSource.Token;

            // With AutoReset false, a missing ack fires the timer once, 5000 ms after the last
            // start, and not again and again.
            WaitAckTimer.AutoReset = false;
            WaitAckTimer.Enabled = false;
            WaitAckTimer.Interval = 5000;
            WaitAckTimer.Elapsed += WaitAckTimer_Elapsed;
        }

        public void Handle(PLTNotifier pltEventNotify)
        {
            switch (pltEventNotify.DataType)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when no ack stopped the timer in time. It tears down the
        /// whole transfer and reports a timeout.
        /// </summary>
        private void WaitAckTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CancelSend();
            Log("Update Failed:timeout \r\n");
        }

        /// <summary>
        /// The timer is stopped first so it cannot fire again during teardown. The event is set
        /// after the cancel, so a task waiting for an ack wakes and ends. Closing the port last
        /// also ends the SeriaDataProc loop.
        /// </summary>
        public void CancelSend()
        {
            WaitAckTimer.Stop();

            if (tokenSource != null)
            {
                tokenSource.Cancel();
                resetEvent.Set();
            }
            if (UpdateThread != null)
            {
                UpdateThread.Abort();
            }
            CloseSeriaPort();
        }

        private void WaitAckTimer_Start()
        { 
            WaitAckTimer.Start();
        }
        private void WaitAckTimer_Stop()
        {
            WaitAckTimer.Stop();
        }

        /// <summary>
        /// A null para selects the first port name from GetPortNames, if there is one, at 115200
        /// baud, 8 data bits, no parity and one stop bit. A non-null para takes its fields as
        /// strings.
        /// </summary>
        public void SetSeriaPara(UserSetSeria para, string name)
        {
            int rate;
            int databits;

            if (para != null)
            {
                // The port is closed first, because SerialPort rejects a PortName change while the
                // port is open.
                SerialPortMain.Close();

                strName = name;
                SerialPortMain.PortName = name;

                // Convert.ToInt32 throws on text that is not a number, and the exception leaves
                // this method unhandled.
                rate = Convert.ToInt32(para.strBaudRate);
                databits = Convert.ToInt32(para.strDataBits);

                SerialPortMain.BaudRate = rate;
                SerialPortMain.DataBits = databits;

                switch (para.strStopBits)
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
                    // An unknown stop-bit string keeps whatever StopBits value the port already
                    // had.
                    default:
                        break;
                }
                switch (para.strParity)
                {
                    case "None":
                        SerialPortMain.Parity = (Parity)Enum.Parse(typeof(Parity), "None");
                        break;

                    case "Odd":
                        SerialPortMain.Parity = (Parity)Enum.Parse(typeof(Parity), "Odd");
                        break;

                    case "Even":
                        SerialPortMain.Parity = (Parity)Enum.Parse(typeof(Parity), "Even");
                        break;

                    case "Mark":
                        SerialPortMain.Parity = (Parity)Enum.Parse(typeof(Parity), "Mark");
                        break;

                    case "Space":
                        SerialPortMain.Parity = (Parity)Enum.Parse(typeof(Parity), "Space");
                        break;

                    // Any parity text not listed falls back to None.
                    default:
                        SerialPortMain.Parity = (Parity)Enum.Parse(typeof(Parity), "None");
                        break;
                }
            }
            else
            {
                foreach (string str in SerialPort.GetPortNames())
                {
                    SerialPortMain.PortName = str;
                    break;
                }
                SerialPortMain.BaudRate = 115200;
                SerialPortMain.DataBits = 8;
                //校验位
                SerialPortMain.Parity = (Parity)Enum.Parse(typeof(Parity), "None");
                //停止位
                SerialPortMain.StopBits = StopBits.One;
            }

            // Removing the handler before adding it keeps repeated calls from attaching
            // SerialDataReceived twice, which would read each burst twice.
            SerialPortMain.DataReceived -= SerialDataReceived;
            SerialPortMain.DataReceived += SerialDataReceived;
            SerialPortMain.ReadTimeout = 100;
            SerialPortMain.ReadBufferSize = MAX_REV_LENGTH;
            SerialPortMain.WriteBufferSize = MAX_REV_LENGTH;
        }

        /// <summary>
        /// Returns false without starting anything if the port is already open. Otherwise it opens
        /// the port and starts both the receive polling thread and the update thread, and returns
        /// false if any of this throws.
        /// </summary>
        public bool OpenSeriaPort()
        {
            if (SerialPortMain.IsOpen == false)
            {
                try
                {
                    SerialPortMain.Open();

                    ReiveThread = new Thread(this.SeriaDataProc);
                    ReiveThread.Start();
                    ReiveThread.IsBackground = true;

                    // FrmIdx is reset before the update thread starts so the frame count begins at
                    // zero, and a token cancelled by an earlier timeout is replaced.
                    FrmIdx = 0;
                    tokenSource = new CancellationTokenSource();
                    token = tokenSource.Token;
                    UpdateThread = new Thread(() => { this.StartTask(); });
                    UpdateThread.Start();
                }
                catch (System.Exception)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public void CloseSeriaPort()
        {
            SerialPortMain.Close();
        }

        /// <summary>
        /// len is cut down to pData.Length, so a count that is too large writes the whole array
        /// instead of throwing. A closed port or a failed write is reported in a message box, not
        /// to the caller.
        /// </summary>
        public void SendSerialData(byte[] pData, int len)
        {
            try
            {
                if (SerialPortMain.IsOpen == true)
                {
                    len = len > pData.Length ? pData.Length : len;
                    if (SerialPortMain.IsOpen)
                    {
                        SerialPortMain.Write(pData, 0, len);
                    }
                }
                else
                {
                    MessageBox.Show("Error！Please open the serial port！");
                }
            }
            catch (System.Exception ex)
            {
                // A failed write is shown as a closed port is, not taken for sent.
                MessageBox.Show("Error！" + ex.Message);
            }
        }
        public bool CheckPortIsOpen()
        {
            if (SerialPortMain.IsOpen == true)
            {

                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns true only when the port is open and Write returns without throwing. A call made
        /// while another send is running returns false at once instead of waiting.
        /// </summary>
        public bool SendPureData(byte[] pbuf, int offset, int len)
        {
            try
            {
                bool Success = false;
                if (Interlocked.Exchange(ref inSendPureData, 1) == 0)
                {
                    if (SerialPortMain.IsOpen)
                    {
                        SerialPortMain.Write(pbuf, offset, len);
                        Success = true;
                    }
                    else
                    {
                        Success = false;
                    }
                    Interlocked.Exchange(ref inSendPureData, 0);
                }
                else
                {
                    Success = false;
                }
                return Success;
            }
            catch (Exception)
            {
                // The busy flag is cleared here as well; otherwise one exception from Write would
                // make every later call return false.
                Interlocked.Exchange(ref inSendPureData, 0);
                return false;
            }

        }

        /// <summary>
        /// Runs on the port's event thread. It copies everything available into the ring at
        /// SerialBufferRxIdx and wraps at MAX_REV_LENGTH.
        /// </summary>
        private void SerialDataReceived(object sender, EventArgs e)
        {
            try
            {
                int i = 0;

                if (SerialPortMain.IsOpen == false)
                {
                    return;
                }

                while (SerialPortMain.BytesToRead > 0)
                {
                    int len = 0;
                    
                    byte[] readBuffer = new byte[SerialPortMain.BytesToRead];

                    len = SerialPortMain.Read(readBuffer, 0, readBuffer.Length);

                    if (len <= 0)
                        break;

                    // Example of a wrap: with RxIdx 3000 and len 200, 3200 is larger than 3072.
                    // The loop then writes bytes to 3000..3071 and then 0..127, and RxIdx becomes
                    // 128.
                    if ((SerialBufferRxIdx + len) <= MAX_REV_LENGTH)
                    {
                        Array.Copy(readBuffer, 0, SerialBuffer, SerialBufferRxIdx, len);
                    }
                    else
                    {
                        for (i = 0; i < len; i++)
                            SerialBuffer[(SerialBufferRxIdx + i) % SerialBuffer.Length] = readBuffer[i];
                    }

                    // One store, so the reading thread never sees the index past the ring's end.
                    SerialBufferRxIdx = (SerialBufferRxIdx + len) % MAX_REV_LENGTH;

                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies bytes from the ring into dest_buf from offset on, until the ring is empty or
        /// dest_buf is full. It returns the count copied; anything left stays in the ring for the
        /// next call.
        /// </summary>
        public int GetDataFromSerial(byte[] dest_buf, int offset)
        {
            try
            {
                int rx_len = 0;

                while (SerialBufferProcIdx != SerialBufferRxIdx)
                {
                    if (offset + rx_len >= dest_buf.Length)
                        break;

                    dest_buf[offset + rx_len] = SerialBuffer[SerialBufferProcIdx];
                    rx_len++;

                    SerialBufferProcIdx = (SerialBufferProcIdx + 1) % SerialBuffer.Length;
                }

                return rx_len;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Splits totalLen into 1024-byte frames. For 2500 the result is 3 frames, the first 1024
        /// bytes and the last 452; for 2048 it is 2 frames, both 1024.
        /// </summary>
        private void GetFrameInfo(long totalLen, ref uint frameNum, ref int firstLen, ref int lastLen)
        {
            int singleLen = 1024;

            if ((totalLen % singleLen) == 0)
            {
                frameNum = (uint)(totalLen / singleLen);
                firstLen = singleLen;
                lastLen = singleLen;
            }
            else
            {
                frameNum = (uint)((totalLen / singleLen) + 1);
                firstLen = singleLen;
                lastLen = (int)(totalLen % singleLen);
            }
        }

        /// <summary>
        /// Plain sum of len bytes in an int. Callers keep only the low 16 bits.
        /// </summary>
        public int GetChecksum(byte[] bytesToCalc, int offset, int len)
        {
            int sum = 0;

            for (int i = 0; i < len; i++)
            {
                sum += bytesToCalc[offset + i];
            }

            return sum;
        }

        /// <summary>
        /// Frame layout: preamble 44 47, a type of 0x24 over two bytes, payloadLen, a flag byte, a
        /// 4-byte offset, a 2-byte len, the data, and a 2-byte sum. All multi-byte fields are
        /// little-endian, so the frame is len+15 bytes long.
        /// </summary>
        public byte[] ProgramFlashFrameBuild(byte[] binArray, uint offset, int len)
        {
            byte[] FrameBuf = null;
            int FrameLen = 0;
            int type = 0x24;

            // payloadLen counts the flag (1), the offset (4), the length field (2) and the data,
            // so for len 1024 it is 1031.
            int payloadLen = len + 7;
            int chk_sum = 0;
            UInt32 tempOffset = 0;

            FrameBuf = new byte[len + 15];

            FrameBuf[FrameLen++] = 0x44;    // Preamble
            FrameBuf[FrameLen++] = 0x47;    // Preamble
            FrameBuf[FrameLen++] = (byte)(type & 0xff);             // Frame type
            FrameBuf[FrameLen++] = (byte)((type >> 8) & 0xff);
            FrameBuf[FrameLen++] = (byte)(payloadLen & 0xff);       // Payload len
            FrameBuf[FrameLen++] = (byte)((payloadLen >> 8) & 0xff);


            FrameBuf[FrameLen++] = 0x01;    // Pack Flag 是否有包头

            tempOffset = offset;
            FrameBuf[FrameLen++] = (byte)(tempOffset & 0xff);           // Segment offset
            FrameBuf[FrameLen++] = (byte)((tempOffset >> 8) & 0xff);
            FrameBuf[FrameLen++] = (byte)((tempOffset >> 16) & 0xff);
            FrameBuf[FrameLen++] = (byte)((tempOffset >> 24) & 0xff);

            FrameBuf[FrameLen++] = (byte)(len & 0xff);         // Segment len
            FrameBuf[FrameLen++] = (byte)((len >> 8) & 0xff);
            for (int i = 0; i < len; i++)
            {
                // offset is both the offset field written into the frame and the start position in
                // binArray, so binArray must hold offset+len bytes.
                FrameBuf[FrameLen++] = binArray[offset + i];
            }

            // The sum covers everything from the type field through the data, which is
            // payloadLen+4 bytes starting at index 2. For len 1024 that is 1035 bytes, and the sum
            // is written at 1037 and 1038.
            chk_sum = GetChecksum(FrameBuf, 2, payloadLen + 4);
            FrameBuf[FrameLen++] = (byte)(chk_sum & 0xff);
            FrameBuf[FrameLen++] = (byte)((chk_sum >> 8) & 0xff);

            return FrameBuf;
        }

        /// <summary>
        /// The task waits for an ack to set resetEvent and then sends one frame. Once FrmIdx
        /// reaches FrmNum it only arms the timer for the end ack. The task keeps the token it
        /// started with, and leaves the event reset for the next task.
        /// </summary>
        public void StartTask()
        {
            lock (_objLock)
            {
                // The token is copied into a local, so when OpenSeriaPort later replaces
                // this.token, a task that is still running keeps its own token.
                CancellationToken token = this.token;
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        if (token.IsCancellationRequested)
                        {
                            resetEvent.Reset();
                            return;
                        }
                        // Blocks until an ack in DFURcvPackage or CancelSend sets the event.
                        resetEvent.WaitOne();

                        // Checked again after waking, because CancelSend sets the event right
                        // after cancelling; a wake caused by teardown must not send.
                        if (token.IsCancellationRequested)
                        {
                            resetEvent.Reset();
                            return;
                        }
                        // The next frame waits for the next ack.
                        resetEvent.Reset();

                        if (FrmIdx == FrmNum)
                        {
                            WaitAckTimer_Start();
                            break;
                        }

                        // On a failed send, FrmIdx goes back to 0 and the task ends, so a new task
                        // started from OpenSeriaPort counts from the first frame.
                        if (false == Execute())
                        {
                            resetEvent.Reset();
                            FrmIdx = 0;
                            Log("Send Fail !\r\n");
                            break;
                        }

                        FrmIdx++;

                        Thread.Sleep(1);
                    }

                }, token);
            }
        }

        /// <summary>
        /// On success it arms the ack timer, so if no ack stops the timer within 5 seconds,
        /// CancelSend runs.
        /// </summary>
        public bool Execute()
        {
            byte[] frameBuf = null;

            if (true == SendPureData(frameBuf, 0, frameBuf.Length))
            {
                WaitAckTimer_Start();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Polls for packets every 10 ms on ReiveThread. Any close of the port ends the loop,
        /// including the one that follows an end ack.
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
        /// Writes the low 16 bits of the byte sum into pCk, low byte first. For example, a sum of
        /// 0x1234 gives pCk[0]=0x34 and pCk[1]=0x12.
        /// </summary>
        public void CalcChkSum(byte[] pData, int offset, int len, byte[] pCk)
        {
            UInt32 chksum = 0;

            pCk[0] = 0;
            pCk[1] = 0;
            for (int i = 0; i < len; i++)
            {
                chksum += pData[offset + i];
            }

            pCk[0] = (byte)(chksum & 0xff);
            pCk[1] = (byte)((chksum >> 8) & 0xff);
        }

        /// <summary>
        /// Adds new ring bytes to AspenInBuffer and then parses packets while at least 8 bytes are
        /// buffered. A packet is 6 header bytes, then wFrameLen payload bytes, then a 2-byte sum
        /// over the type, length and payload.
        /// </summary>
        public void DFURcvPackage()
        {
            int i = 0;
            int parse_status = 0;

            AspenInRxIdx += GetDataFromSerial(AspenInBuffer, AspenInRxIdx);

            while (AspenInRxIdx >= 8)
            {
                // If no preamble is found, i stops at the last byte. That byte is kept, because it
                // may be the first half of a preamble whose second byte has not arrived.
                for (i = 0; i < AspenInRxIdx - 1; i++)
                {
                    if (AspenInBuffer[i] == 0x44 && AspenInBuffer[i + 1] == 0x47)
                        break;
                }

                // Fewer than 8 bytes from the preamble leaves parse_status unchanged. The shift
                // below then moves the preamble to index 0, and the loop ends because fewer than 8
                // bytes remain.
                if ((AspenInRxIdx - i) >= 8)
                {
                    UInt32 wFrameType = AspenInBuffer[i + 2];
                    wFrameType |= (UInt32)(AspenInBuffer[i + 3] << 8);
                    UInt32 wFrameLen = AspenInBuffer[i + 4];
                    wFrameLen |= (UInt32)(AspenInBuffer[i + 5] << 8);

                    // Bytes before the preamble are still discarded by the shift below. The
                    // incomplete frame then waits for more input. A length longer than any
                    // package can hold is a corrupt header, skipped like a bad checksum.
                    if (wFrameLen > MeltaTec.Const.DFU_REVPKG_MAXLEN)
                    {
                        parse_status = 3;
                        i += 2;
                    }
                    else if (((i + wFrameLen + 8) > AspenInRxIdx))
                    {
                        parse_status = 1;   //接收不完整
                    }
                    else
                    {
                        byte[] chk_buf = new byte[2];
                        byte chk_l = AspenInBuffer[i + (int)wFrameLen + 8 - 2];
                        byte chk_h = (byte)AspenInBuffer[i + (int)wFrameLen + 8 - 1];

                        // The summed range starts after the preamble and covers wFrameLen+4 bytes,
                        // matching the range used in ProgramFlashFrameBuild.
                        CalcChkSum(AspenInBuffer, i + 2, ((int)wFrameLen + 8 - 4), chk_buf);

                        if ((chk_buf[0] == chk_l) && (chk_buf[1] == chk_h))
                        {

                            parse_status = 2;
                            DfuPackage pPackage = new DfuPackage();

                            pPackage.FrameType = (int)wFrameType;
                            pPackage.FrameLen = (int)wFrameLen;

                            if (wFrameType == 0x25)
                            {
                                 pPackage.FrameType = 0x25;
                            }

                            pPackage.CheckSumH = (byte)chk_h;
                            pPackage.CheckSumL = (byte)chk_l;

                            for (int j = 0; j < wFrameLen; j++)
                            {
                                // The payload starts right after the 6-byte header.
                                pPackage.payloadbuf[j] = AspenInBuffer[i + 8 - 2 + j];
                            }

                            if (pPackage.FrameType == 0x23)
                            {
                                WaitAckTimer_Stop();
                                Log("Get program start ack \r\n");
                                // After the start ack, the task is released only after a 100 ms
                                // pause.
                                Thread.Sleep(100);
                                resetEvent.Set();
                            }

                            if (pPackage.FrameType == 0x24)
                            {
                                WaitAckTimer_Stop();
                                resetEvent.Set();
                                Log("Get program flash ack \r\n");
                            }

                            if (pPackage.FrameType == 0x25)
                            {
                                WaitAckTimer_Stop();
                                // The end ack closes the port, which ends SeriaDataProc and makes
                                // later sends fail.
                                SerialPortMain.Close();
                                Log("Get program end ack \r\n");
                            }

                            // Moves i past the whole packet, so the shift below drops it and the
                            // loop looks at whatever follows.
                            i += 8 + (int)wFrameLen;
                        }
                        else
                        {
                            parse_status = 3;   //校验失败
                            // Skipping only the two preamble bytes lets a real preamble inside the
                            // rejected bytes be found on the next pass.
                            i += 2;
                        }

                    }
                }

                // Drops the bytes before i and moves the rest to the front of the buffer.
                BufMove(AspenInBuffer, i, AspenInRxIdx - i);
                AspenInRxIdx -= i;

                if (parse_status == 1)       //接收不完整
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Shifts len bytes from offset down to index 0. len is limited so the read never goes past
        /// the array end, and bytes after the moved ones are left as they were.
        /// </summary>
        public void BufMove(byte[] pData, int offset, int len)
        {
            len = len > (pData.Length - offset) ? (pData.Length - offset) : len;
            for (int i = 0; i < len; i++)
            {
                pData[i] = pData[offset + i];
            }
        }
        /// <summary>
        /// One UIEvent object is reused: its fields are overwritten before each publish, so a
        /// subscriber that keeps the object sees later messages in it.
        /// </summary>
        private void Log(string log)
        {
            UIEvent.name = strName;
            UIEvent.info = log;
            eventAggregator.Publish(UIEvent);
        }
    }

}
