/*
 * Carries bytes between the serial port and the command layer. DataReceived copies incoming bytes
 * into the static ring RevBuffer and advances RxIdx. A background thread started by UartOpen runs
 * SeriaDataProc, which every 1 ms moves new bytes into AspenInBuffer and lets DFURcvPackage cut
 * out frames. A frame whose sync bytes and checksum match is copied into arrSync and passed to
 * UpdateRes, which calls the command's completion callback to wake the waiting caller. SendData
 * lets only one write run at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace MeltaTec
{
    public partial class UartPro
    {
        /// <summary>
        /// 30 × 1024 = 30720 bytes, used as the size of both the ring RevBuffer and AspenInBuffer.
        /// </summary>
        public const int MAX_REV_LENGTH = 30 * 1024;  /// DFU收包缓冲的大小
        public const int MAX_SEND_LENGTH = 300;      /// DFU发包缓冲的大小
        /// <summary>
        /// Eight bytes, as DFURcvPackage reads them: two sync bytes, a 2-byte id, a 2-byte length
        /// and a 2-byte checksum. A whole frame is len + 8 bytes.
        /// </summary>
        public const int DFU_REVPKG_MINLEN = 8;      /// DFU收包的一帧的最小长度      

        /// <summary>
        /// Frame id 0, which DFURcvPackage treats as the ISP check reply.
        /// </summary>
        public const byte BLE_DFU_ISP_CHECK = 0;
        /// <summary>
        /// Sync bytes, in the order DFURcvPackage expects: BLE_DFU_D first, then BLE_DFU_G.
        /// </summary>
        public const byte BLE_DFU_G = 71;
        public const byte BLE_DFU_D = 68;
        public const byte BLE_DFU_PROGRAM_CONFIG = 39;
        public const byte REV = 1;
        public const byte BIN_UNKOWN = 255;
        public const byte BIN_ENCRYPTED = 1;
        public const byte BIN_UNENCRYPTED = 2;

        /// <summary>
        /// Replaces strCurErrInfo with one block holding the time, the place name, the message and
        /// the stack trace, so only the latest error is kept.
        /// </summary>
        public void ParseException(string strFunNmae, Exception ex)
        {
            strCurErrInfo = "------------------------------------------------------\r\n";
            strCurErrInfo += "Date:       " + System.DateTime.Now.ToString() + "\r\n";
            strCurErrInfo += "Log_Positon:" + strFunNmae + "\r\n";
            strCurErrInfo += "Log_Info:   " + ex.Message + "\r\n";
            strCurErrInfo += "Log_Info:   " + ex.StackTrace + "\r\n";
            strCurErrInfo += "------------------------------------------------------\r\n";
            DebugInfo(strCurErrInfo);  
        }

        #region Declaration
        private System.IO.Ports.SerialPort CommSerialPort;      /// 串口对象实例
        private bool CommInited;                                /// 串口的初始化标记

        private System.Threading.Thread SeriaThread;            /// 串口收包线程
       
        /// <summary>
        /// Static, like RxIdx, ProcIdx and inSendData, so all UartPro instances share the ring and
        /// the send flag. DataReceived is the only writer of RxIdx and GetDataFromSerial the only
        /// one that moves ProcIdx; equal indices mean the ring is empty.
        /// </summary>
        private static byte[] RevBuffer;                          /// 收包buffer
        private static byte[] SendBuffer;                         /// 发送buffer

        private static int RxIdx;                               /// 收包偏移 
        private static int ProcIdx;                             /// 处理收包偏移

        /// <summary>
        /// Linear staging buffer for frame parsing. AspenInRxIdx counts its valid bytes, and
        /// DFURcvPackage shifts consumed bytes out from the front.
        /// </summary>
        private byte[] AspenInBuffer;                           /// Aspen DFU收包buffer
        private int AspenInRxIdx;                               /// Aspen DFU收包偏移

        public volatile uint AckStation;

        //事件通知
        private EventAggregator.UartEventNotifier UartEvent;  

        private EventAggregator.UartEventNotifier UartSendEvent; /// 发送状态通知的事件

        /// <summary>
        /// Replaced by each command before it sends, and again by DFURcvPackage for every good
        /// frame; commands read the reply from it after their wait.
        /// </summary>
        public EventAggregator.DfuEventNotifier arrSync = new EventAggregator.DfuEventNotifier();  /// 用以同步的数据结构        

        public EventAggregator.UiEventNotifier UiEvent = new EventAggregator.UiEventNotifier(); 
        
        /// <summary>
        /// Running count of bytes dropped while searching for a frame or after a checksum mismatch.
        /// </summary>
        private int errorcnt;   // 收包数据 错误统计
        private BleDfu dfu;    
        
        /// <summary>
        /// Set by ChipTypeGet and passed to SysConfig parsing.
        /// </summary>
        private byte ChipType;

        private string strStartupPath;
        public string strCurErrInfo;
        /// <summary>
        /// 1 while a SendData write is in progress. It is swapped with Interlocked, so a second
        /// caller sees 1 and gives up.
        /// </summary>
        private static int inSendData;

        private readonly object _IspCheckLock = new object(); 

        #endregion

        #region Construct function
        /// <summary>
        ///  UartPro的构造函数
        /// </summary>
        public UartPro(string StartUpPath, string PortName, string strBaudRate)
        {
            // An empty PortName takes the first name GetPortNames returns, at 921600 baud;
            // otherwise the given name is used with strBaudRate read as decimal. Both cases use 8
            // data bits, no parity and one stop bit.
            strCurErrInfo = "";
            strStartupPath = StartUpPath;
            CommInited = false;
            CommSerialPort = new System.IO.Ports.SerialPort();
            switch (PortName)
            {
                case "":
                    {
                        string[] strPortName = System.IO.Ports.SerialPort.GetPortNames();
                        // The loop ends after the first name; with no ports, PortName keeps its
                        // default.
                        foreach (string str in strPortName)
                        {
                            CommSerialPort.PortName = str;
                            break;
                        }
                        CommSerialPort.BaudRate = 921600;
                        CommSerialPort.DataBits = 8;
                        CommSerialPort.Parity = System.IO.Ports.Parity.None;
                        CommSerialPort.StopBits = System.IO.Ports.StopBits.One;

                        break;
                    }
                default:
                    {
                        CommSerialPort.PortName = PortName;
                        // Convert.ToInt32 throws on text that is not a number, so a bad rate makes
                        // the constructor fail.
                        CommSerialPort.BaudRate = System.Convert.ToInt32(strBaudRate);
                        CommSerialPort.DataBits = 8;
                        CommSerialPort.Parity = System.IO.Ports.Parity.None;
                        CommSerialPort.StopBits = System.IO.Ports.StopBits.One;
                        break;
                    }
            }
            // Both branches need the buffers, events and timers.
            RxIdx = 0;
            ProcIdx = 0;
            RevBuffer = new byte[MAX_REV_LENGTH];
            SendBuffer = new byte[MAX_SEND_LENGTH];

            AspenInRxIdx = 0;
            AspenInBuffer = new byte[MAX_REV_LENGTH];

            // ISP resend settings, as StartTask reads them: one frame every 30 ms for at most
            // 10000 ms.
            tokenSource = new CancellationTokenSource();
            resetEvent = new ManualResetEvent(false);
            token = tokenSource.Token;
            _interval = 30;
            time_ms = 10000;  
            
            UartEvent = new EventAggregator.UartEventNotifier();
            UartSendEvent = new EventAggregator.UartEventNotifier();

            // Creates dfu and every command's event and timer; no command can be used before this
            // has run.
            DfuEnvInit();
        }

        /// <summary>
        /// Uses "C" as the startup path, so dump files go to the relative folder C\DumpFile.
        /// </summary>
        public UartPro(string PortName, string strBaudRate) : this("C", PortName, strBaudRate)
        {
        }
        #endregion

        #region Opera Port

        /// <summary>
        /// 打开串口 并进入DFU的接收数据状态
        /// </summary>
        /// <returns></returns>
        public bool UartOpen(ref FunRetInfo info)
        {
            // Fails if the port is already open. The indices are cleared before opening, so bytes
            // left from an earlier session are not parsed.
            if (CommSerialPort.IsOpen)
            {
                info.strErrInfo = "Port is already opened !\r\n ";
                return false;
            }
            else
            {
                try
                {
                    RxIdx = 0;
                    ProcIdx = 0;
                    AspenInRxIdx = 0;

                    // The receive handler and buffer sizes are set while CommInited is false.
                    if (CommInited == false)
                    {
                        CommSerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceived);
                        CommSerialPort.ReadTimeout = 100;   // ms
                        CommSerialPort.ReadBufferSize = 100 * 1024;
                        CommSerialPort.WriteBufferSize = 100 * 1024;    // byte
                    }

                    CommSerialPort.Open();                              // 打开串口（收和发）  
                    // Frames are parsed on this thread, not inside DataReceived, and it runs until
                    // the port closes. IsBackground is set after Start, which is allowed on a
                    // running thread.
                    SeriaThread = new Thread(SeriaDataProc);     // 单开线程，专门处理接收到的帧数据  
                    SeriaThread.Start();
                    SeriaThread.IsBackground = true;                 
                }
                catch (Exception exp)
                {
                    info.strErrInfo = "UartOpen " + exp.Message + "\r\n";
                    info.strErrInfo += exp.StackTrace + "\r\n";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends the sorted port names to listPortName and returns how many were added; the list
        /// is not cleared first.
        /// </summary>
        public uint UartInfoGet(ref List<string> listPortName, ref FunRetInfo info)
        {
            uint portCnt = 0;
            string[] strPortName = System.IO.Ports.SerialPort.GetPortNames();
            int i = 0;
            if (strPortName == null)
            {
                info.strErrInfo = "No uart port found ! \r\n";
                return portCnt;
            }
            Array.Sort<string>(strPortName);
            for (i = 0; i < strPortName.Length; i++)
            {
                listPortName.Add(strPortName[i]);
                portCnt++;
            }
            return portCnt;
        }
        
        /// <summary>
        /// Changes RTS only while the port is open.
        /// </summary>
        public void SetRtsValue(bool val)
        {
             if (CommSerialPort.IsOpen)
             {
                 CommSerialPort.RtsEnable = val;
             }
         }
        public void CloseSeriaPort()
        {
            CommSerialPort.Close();
        }
        public bool CheckPortIsOpen()
        {
            return CommSerialPort.IsOpen;
        }
        /// <summary>
        /// Holds RTS high for 100 ms, then low, blocking the caller meanwhile; EnterDfu uses it
        /// when bReset is true.
        /// </summary>
        public bool AutoResetDev()
        {
            CommSerialPort.RtsEnable = true;
            Thread.Sleep(100);
            CommSerialPort.RtsEnable = false;
            return true;
        }
        /// <summary>
        /// 串口发送数据
        /// </summary>
        public bool SendData(byte[] pbuf, int offset, int len)      
        {
            // A busy call returns false at once instead of waiting its turn. Every exit path sets
            // the flag back to 0, including the exception path.
            try
            {
                if (Interlocked.Exchange(ref inSendData, 1) == 1)
                {
                    DebugInfo("SendData : Busy");
                    return false;
                }
                if (!CommSerialPort.IsOpen)
                {
                    Interlocked.Exchange(ref inSendData, 0);
                    return false;
                }
               
                // debug
                if (len < 500)
                {
                    DebugInfo(System.DateTime.Now.ToString("HH:mm:ss fff") + "  TxData : " + StringPro.GetArrayLog(pbuf));
                }
                else
                {
                    DebugInfo(System.DateTime.Now.ToString("HH:mm:ss fff") + "  TxData  ");
                }
                
                CommSerialPort.Write(pbuf, offset, len); 
                Interlocked.Exchange(ref inSendData, 0);

                return true;
            }
            catch (Exception ex)
            {
                Interlocked.Exchange(ref inSendData, 0);
                ParseException("SendData", ex);
                return false;
            }
        }

        /// <summary>
        /// 从串口的缓冲拷到DFU收包的Buffer
        /// </summary>

        private void DataReceived(object sender,
            System.EventArgs e)   
        {
            // Runs on the thread SerialPort raises the event on, and reads everything pending into
            // the ring: one Array.Copy when the bytes fit before the end, otherwise byte by byte
            // with wrap-around. Example: with RxIdx at 30700, 200 bytes fill indices 30700 to
            // 30719 and then 0 to 179.
            try
            {
                int readLen = 0;
                if (CommSerialPort.IsOpen == false)
                    return;
                while (CommSerialPort.BytesToRead > 0)
                {
                    //读取串口数据 
                    byte[] buff = new byte[CommSerialPort.BytesToRead];
                    readLen = CommSerialPort.Read(buff, 0, buff.Length);

                    if (readLen > 0)
                    {
                        // The fast path also covers a read that ends exactly at the buffer's end;
                        // the modulo below then sets RxIdx to 0.
                        if (RxIdx + readLen <= MAX_REV_LENGTH)
                        {
                            Array.Copy(buff, 0, RevBuffer, RxIdx, readLen);
                        }
                        else
                        {
                            for (int i = 0; i < readLen; i++)
                            {
                                RevBuffer[(RxIdx + i) % RevBuffer.Length] = buff[i];
                            }
                        }
                        // Keeps RxIdx in 0..MAX_REV_LENGTH-1, in one store, so the reading thread
                        // never sees it past the ring's end. Example: 30700 + 200 = 30900 becomes
                        // 180.
                        RxIdx = (RxIdx + readLen) % MAX_REV_LENGTH;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ParseException("DataReceived", ex);
            }
        }

        /// <summary>
        /// 把R数据从DFU的RingBuffer里面搞出来
        /// </summary>
        public int GetDataFromSerial(byte[] dest_buf, int offset)
        {
            // Moves bytes from the ring into dest_buf, starting at offset, until the ring is empty
            // or dest_buf is full, and returns the count. Bytes left in the ring wait for the next
            // call.
            try
            {
                int copy_len = 0;
                while (true)
                {
                    // The dest_buf bound keeps AspenInBuffer from overflowing even when the ring
                    // holds more than it has room for.
                    if (ProcIdx != RxIdx && (offset + copy_len) < dest_buf.Length)
                    {
                        dest_buf[offset + copy_len] = RevBuffer[ProcIdx];
                        copy_len++;
                        ProcIdx = (ProcIdx + 1) % RevBuffer.Length;
                    }
                    else
                    {
                        break;
                    }
                }
                return copy_len;
            }
            catch (Exception ex)
            {
                ParseException("GetDataFromSerial", ex);
                return 0;
            }            
        } 

        /// <summary>
        /// 累加校验
        /// </summary>
        public void CalcCheckSum(byte[] pData, int offset, int len, byte[] pCk)
        {
            // Adds the bytes and stores the low 16 bits, little-endian, in pCk[0] and pCk[1]: 03
            // 00 02 00 10 20 sum to 0x35, giving 35 00. pCk must hold 2 bytes.
            int sum = 0;

            for (int i = 0; i < len; i++)
            {
                sum += pData[offset + i];
            }
            pCk[0] = (byte)(sum & 0xFF);
            pCk[1] = (byte)((sum >> 8) & 0xFF);
        }

        #endregion

        #region Reply proc for boot            
        /// <summary>
        /// 处理DFU应答包
        /// </summary>
        private void UpdateRes(DfuPackage dfuEventNotify)
        {
            // Turns one checked frame into a command result. Payload byte 0 of 1, 3 or 4 counts as
            // success, except for NVDS, where 3 means fail. The frame type picks the callback,
            // which writes the result and releases the waiting caller; unknown types are ignored.
            System.DateTime dt = System.DateTime.Now;
            DebugInfo(dt.ToString("HH:mm:ss fff") + "  UpdateRes get a complete frame .\r\n");

            bool bRes = false;
            if (dfuEventNotify.payloadbuf[0] == 1)
            {
                bRes = true;
            }
            if (dfuEventNotify.payloadbuf[0] == 4 || dfuEventNotify.payloadbuf[0] == 3)
            {
                bRes = true;
            }

            switch (dfuEventNotify.FrameType)
            {
                case (int)SysCons.BLE_DFU_IF_GET_VERSION_INFO_ACK:            //  get info
                    {
                        GetInfoResCallback(bRes);
                        break;
                    }
                case (int)SysCons.BLE_DFU_IF_RESET_ACK:                       // reset
                    {
                        ResetResCallback(bRes);
                        break;
                    }
                case (int)SysCons.BLE_DFU_IF_SET_BAUD_RATE_ACK:               // BLE_DFU_IF_SET_BAUD_RATE
                    {
                        SetBaudrateResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_RAM_WRITE_ACK):                   // Wram
                    {
                        WramResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_RAM_READ_ACK):                   // Rram
                    {
                        RramResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_FLASH_READ_ACK):                         // Dflash
                    {
                        DflashResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_FLASH_ERASE_ACK):                         // eflash
                    {
                        EflashResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_PROGRAM_START_ACK):                     // Pstart
                    {
                        PstartResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_PROGRAM_FLSH_ACK):                       // Pflash
                    {
                        PflashResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_PROGRAM_END_ACK):                      // Pend
                    {
                        PendResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_WRITE_FLASH_ACK):                        // Uflash
                    {
                        UflashResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_SCFG_ACK):                       // SysCfg
                    {
                        SysCfgResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_PROGRAM_NVDS_ACK):               // Pnvds
                    {
                        if (dfuEventNotify.payloadbuf[0] == 3)   // NVDS op fail , as NVDS is empty ,reasult is set to false
                        {
                            bRes = false;
                        }
                        PnvdsResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_PROGRAM_EFUSE_ACK):               // Pefuse
                    {
                        dt = System.DateTime.Now;
                        DebugInfo(dt.ToString("HH:mm:ss fff") + " get efuse ack .");
                        PefuseResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_FLASH_CFG_ACK):               // Cflash
                    {
                        CflashResCallback(bRes);
                        break;
                    }
                case(int)SysCons.BLE_DFU_IF_FLASH_ID_GET_ACK:               // FlashInfo
                    {
                        FlashIdResCallback(bRes);
                        break;
                    }
                case((int)SysCons.BLE_DFU_IF_REG_WRITE_ACK):           // reg write / read
                    {
                        RwRegResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_COPY_FLASH_ACK):          // copy flash
                    {
                        CopyFlashResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_RESUME_ACK):          // resume
                    {
                        ResumeResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_JUMP_ACK):          // jump
                    {
                        JumpResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_OTP_ACK):          // otp
                    {
                        PotpResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_RSSI_TEST_ACK):          //  rssi
                    {
                        RssiResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_XO_CALI_ACK):          //  xo calibration
                    {
                        XoResCallback(bRes);
                        // The receive-success mark is set on the arrSync copy that DFURcvPackage
                        // made for this frame.
                        arrSync.EventType = (byte)SysCons.BLE_DFU_EVENT_TYPE_RECEIVE_PACK_SUCC;
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_GU_RESET_DUT_ACK):          //  reset dut
                    {
                        GuResetDutResCallback(bRes);
                        break;
                    }
                case ((int)SysCons.BLE_DFU_IF_SRAM_TEST_ACK):          //  sram test
                    {
                        SramResCallback(bRes); 
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

        }//end function UpdateRes

        /// <summary>
        /// Shifts len bytes from offset to the front, zeroing each source byte after it is copied;
        /// copying forwards keeps overlapping moves correct. len is clamped to what remains after
        /// offset, and an offset of 0 does nothing. Example: offset 3 and len 5 move indices 3..7
        /// to 0..4.
        /// </summary>
        public void BufMove(byte[] pData, int offset, int len)
        {
            if (offset == 0)
            {
                return;
            }
            else
            {
                len = ((len > (pData.Length - offset)) ? (pData.Length - offset) : len);
                for (int i = 0; i < len; i++)
                {
                    pData[i] = pData[offset + i];
                    pData[offset + i] = 0;
                }
            }
        }

        /// <summary>
        /// Process aspen DFU package received by seria port
        /// </summary>
        public void DFURcvPackage()
        {
            // Parses frames from AspenInBuffer after pulling in new ring bytes. Each pass finds
            // the sync pair and reads the id and length, then either waits for more bytes (eFlag
            // 1, return), consumes a good frame (eFlag 2), or drops the two sync bytes after a bad
            // checksum (eFlag 3) to search again. After every pass, the bytes before j are shifted
            // out.
            int j = 0;
            byte eFlag = 0;
            string strMsg = "";
            AspenInRxIdx += GetDataFromSerial(AspenInBuffer, AspenInRxIdx);
        
            //当接收到串口的数据大于最小长度 且尚未出错的时候   
            while ((AspenInRxIdx >= DFU_REVPKG_MINLEN))
            {               
                // j stops at the first sync pair. With none, it ends at AspenInRxIdx - 1, so only
                // the last byte is kept, since it may start a pair.
                for (j = 0; j < (AspenInRxIdx - 1); j++)
                {
                    if (AspenInBuffer[j] == BLE_DFU_D && AspenInBuffer[j + 1] == BLE_DFU_G)
                    {
                        break;
                    }
                }
                // Fewer than 8 bytes from the pair onward: nothing is read, the pair is moved to
                // the front, and the loop ends because under 8 bytes remain.
                if (AspenInRxIdx - j >= DFU_REVPKG_MINLEN)
                {
                    // The id and length are little-endian at offsets 2 and 4 from the pair: 03 00
                    // 02 00 means id 3 with a 2-byte payload.
                    int packageid = AspenInBuffer[j + 2];
                    packageid += ((int)AspenInBuffer[j + 3] << 8);
                    int len = AspenInBuffer[j + 4];
                    len += ((int)AspenInBuffer[j + 5] << 8);
                    // A length field above 1500 is replaced by 1, so the frame is taken to end 9
                    // bytes after the pair and the checksum decides whether it stands.
                    if (len > 1500)
                    {
                        len = 1;
                    }
                    // Id 0 is the ISP check reply, or the frame a chip sends when it starts. It is
                    // counted as one byte longer than its length field. The resend loop is paused
                    // and EnterDfu (or reset_chip) is woken here, before the checksum is verified.
                    if (packageid == 0)
                    {
                        len = len + 1;
                        System.DateTime dt = System.DateTime.Now;
                        DebugInfo(dt.ToString("HH:mm:ss fff") + " AckStation = BLE_DFU_ISP_CHECK_ACK_SUCC");
                        PauseSend();
                        IspResCallback(true);
                        // A chip that reset_chip has just started announces itself the same way.
                        DutStartResCallback(true);
                    }

                    // Frame not yet complete: keep it at the front and return until more bytes
                    // arrive.
                    if ((j + DFU_REVPKG_MINLEN + len) > AspenInRxIdx)
                    {
                        eFlag = 1;
                    }
                    else
                    {
                        byte[] pCheckSum = new byte[2];
                        // The checksum bytes follow the payload. The sum covers the id, length and
                        // payload, len + 4 bytes from j + 2; for example, id 3, len 2 and payload
                        // 10 20 give 35 00 at j + 8 and j + 9.
                        byte nDataCheckSumL = AspenInBuffer[j + len + DFU_REVPKG_MINLEN - 2];
                        byte nDataCheckSumH = AspenInBuffer[j + len + DFU_REVPKG_MINLEN - 1];
                        CalcCheckSum(AspenInBuffer, j + 2, (len + DFU_REVPKG_MINLEN - 4), pCheckSum);
                        if ((pCheckSum[0] == nDataCheckSumL) && (pCheckSum[1] == nDataCheckSumH))
                        {
                            eFlag = 2;
                            DfuPackage dfuEventNotify = new DfuPackage();
                            dfuEventNotify.FrameType = packageid;
                            dfuEventNotify.FrameLen = len;
                            byte[] getBuf = new byte[(len + DFU_REVPKG_MINLEN)];

                            if (packageid == BLE_DFU_PROGRAM_CONFIG) //配置flash而已
                            {
                                dfuEventNotify.FrameType = packageid;
                            }

                            dfuEventNotify.CheckSumH = nDataCheckSumH;
                            dfuEventNotify.CheckSumL = nDataCheckSumL;
                            // The payload starts at j + 6, right after the length field.
                            for (int i = 0; i < len; i++)
                            {
                                dfuEventNotify.payloadbuf[i] = AspenInBuffer[(DFU_REVPKG_MINLEN + j) - 2 + i];
                            }

                            strMsg = "";
                            // CurMsg is the whole frame in hex: len + 8 bytes from j, sync and
                            // checksum included.
                            for (int Index = 0; Index < getBuf.Length; Index++)
                            {
                                strMsg += AspenInBuffer[Index + j].ToString("X2");
                                strMsg += " ";
                            }
                            strMsg += "\r\n";

                            // A new arrSync holds a copy of this reply, sized to the payload,
                            // before UpdateRes wakes the caller, so the caller reads this frame's
                            // data.
                            arrSync = new EventAggregator.DfuEventNotifier();
                            arrSync.FrameType = dfuEventNotify.FrameType;
                            arrSync.FrameLen = dfuEventNotify.FrameLen;
                            arrSync.CurMsg = strMsg; 
                            arrSync.payloadbuf = new byte[dfuEventNotify.FrameLen];
                            for (int i = 0; i < dfuEventNotify.FrameLen; i++)
                            {                               
                                arrSync.payloadbuf[i] = dfuEventNotify.payloadbuf[i];
                            }

                            dfuEventNotify.CurMsg = strMsg; 
                            UpdateRes(dfuEventNotify);
                            
                            // Steps past the whole frame; BufMove below shifts it out.
                            j += (DFU_REVPKG_MINLEN + len);
                        }
                        else
                        {
                            eFlag = 3;
                            // Drops only the sync pair, so a real frame that starts inside the bad
                            // one is still found.
                            j += 2;
                        }
                    }
                }
                // Moves the unparsed rest to the front and shrinks the count by the bytes consumed
                // or skipped.
                BufMove(AspenInBuffer, j, AspenInRxIdx - j);
                AspenInRxIdx -= j;
                switch (eFlag)
                {
                    case 1:
                        return;
                    case 2:

                        break;
                    default:
                        // Bytes shifted out without a good frame are added to errorcnt.
                        errorcnt += j;
                        break;
                }
            }
        }   

        /// <summary>
        /// data recevied by seria port and process it every 1ms   
        /// </summary>
        public void SeriaDataProc()
        {
            // Polls every 1 ms while the port is open; closing it through CloseSeriaPort ends the
            // loop, and with it the thread.
            while (CommSerialPort.IsOpen == true)
            {
                DFURcvPackage();
                Thread.Sleep(1);
            } //结束while循环
            Thread.Sleep(10);
        }

        #endregion End of Reply proc for aspen boot
    }
}
