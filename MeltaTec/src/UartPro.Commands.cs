/*
 * Sends bootloader commands to the chip and turns each reply, or its absence, into a result. Each
 * command builds a frame with dfu, sends it, sets its own result field to no-ack, starts its
 * one-shot timer and blocks on its ManualResetEvent. On the receive thread, UpdateRes routes a
 * checked reply to the matching ResCallback, which writes success or fail, stops the timer and
 * sets the event; if the timer fires first, its callback writes timeout instead. The caller then
 * reads the reply from arrSync, while a separate Task resends the ISP check frame until the chip
 * answers.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace MeltaTec
{
    public partial class UartPro
    {
        #region Dfu Env
        /// <summary>
        /// Cancellation for the ISP resend Task. The constructor creates the source once, and
        /// StartTask checks this token both before and after each wait on the gate.
        /// </summary>
        private CancellationTokenSource tokenSource;
        private CancellationToken token;
        /// <summary>
        /// Gate for the resend loop: when set, the loop may send; when reset, the loop parks in
        /// WaitOne. ContinueSend, CancelSend and timIsp_Elapsed set it and PauseSend resets it. The
        /// loop disposes it once it sees cancellation.
        /// </summary>
        private ManualResetEvent resetEvent;
        private System.Timers.Timer timIsp;
        /// <summary>
        /// Length of the resend window in ms. With the constructor's values of 10000 and an
        /// _interval of 30, the loop pauses itself once send_idx passes 10000 / 30 = 333, after
        /// about 334 frames or roughly ten seconds.
        /// </summary>
        private int time_ms;
        /// <summary>
        /// Frames sent since the last pause; it goes back to 0 when the count limit is reached or
        /// when a send is refused.
        /// </summary>
        private int send_idx;
        /// <summary>
        /// Minimum gap between two ISP frames in ms, measured with stw; the constructor sets it to
        /// 30.
        /// </summary>
        private int _interval;
        /// <summary>
        /// Thread whose only job is to start the resend Task. Once it is non-null, StartIspCheck
        /// returns at once and never starts a second loop.
        /// </summary>
        private Thread loop_send_thread;

        /// <summary>
        /// dfu环境初始化
        /// </summary>
        private void DfuEnvInit()
        {
            // aspen 
            dfu = new BleDfu();

            // Every command gets an event created unset, a result field set to its no-ack state,
            // and a timer with AutoReset false, so the timer fires once per Start. The 3000 ms
            // interval is how long the caller's WaitOne can last before the timeout state is
            // written. Elapsed runs on a thread-pool thread, so each handler only writes the
            // result and sets the event the blocked caller waits on.
            resetEventEnterDfu = new ManualResetEvent(false);
            ispCheckRes = (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_NO;
            timEnterDfu = new System.Timers.Timer();
            timEnterDfu.AutoReset = false;
            timEnterDfu.Enabled = false;
            timEnterDfu.Interval = 3000.0;
            timEnterDfu.Elapsed += new ElapsedEventHandler(timEnterDfu_Elapsed); 

            // Get-info wait, used by GetInfo. Each command below gets its own event, result field
            // and timer, so a reply to one command sets only that command's event.
            resetEventGetInfo = new ManualResetEvent(false);
            getInfoRes = (uint)SysCons.BLE_DFU_GET_INFO_ACK_NO;
            timGetInfo = new System.Timers.Timer();
            timGetInfo.AutoReset = false;
            timGetInfo.Enabled = false;
            timGetInfo.Interval = 3000.0;
            timGetInfo.Elapsed += new ElapsedEventHandler(timGetInfo_Elapsed);

            // Reset command: ResetResCallback and timReset_Elapsed both end by setting
            // resetEventReset.
            resetEventReset = new ManualResetEvent(false);
            resetRes = (uint)SysCons.BLE_DFU_RESET_ACK_NO;
            timReset = new System.Timers.Timer();
            timReset.AutoReset = false;
            timReset.Enabled = false;
            timReset.Interval = 3000.0;
            timReset.Elapsed += new ElapsedEventHandler(timReset_Elapsed);

            // Baud rate test, used by both SetBaudrate overloads.
            resetEventSetBaudrate = new ManualResetEvent(false);
            SetBaudrateRes = (uint)SysCons.BLE_DFU_SET_BAUDRATE_ACK_NO;
            timSetBaudrate = new System.Timers.Timer();
            timSetBaudrate.AutoReset = false;
            timSetBaudrate.Enabled = false;
            timSetBaudrate.Interval = 3000.0;
            timSetBaudrate.Elapsed += timSetBaudrate_Elapsed;

            // RAM write, shared by WriteRam and ProgramRam. Both use this one event and result
            // field, so only one of them can be waiting at a time.
            resetEventWram = new ManualResetEvent(false);
            ramWritedRes = (uint)SysCons.BLE_DFU_RAM_WRITE_ACK_NO;
            timWram = new System.Timers.Timer();
            timWram.AutoReset = false;
            timWram.Enabled = false;
            timWram.Interval = 3000.0;
            timWram.Elapsed += timWram_Elapsed;

            // RAM read, shared by both ReadRam overloads.
            resetEventRram = new ManualResetEvent(false);
            ramReadRes = (uint)SysCons.BLE_DFU_RAM_READ_ACK_NO;
            timRram = new System.Timers.Timer();
            timRram.AutoReset = false;
            timRram.Enabled = false;
            timRram.Interval = 3000.0;
            timRram.Elapsed += timRram_Elapsed;

            // Flash dump, one 1 KiB block per wait. DumpFlash and SaveBin go through
            // DumpFlashUint, which waits here once per block.
            resetEventDflash = new ManualResetEvent(false);
            flashDumpRes = (uint)SysCons.BLE_DFU_FLASH_DUMP_ACK_NO;
            timDflash = new System.Timers.Timer();
            timDflash.AutoReset = false;
            timDflash.Enabled = false;
            timDflash.Interval = 3000.0;
            timDflash.Elapsed += timDflash_Elapsed;

            // Flash erase, shared by both EraseFlash overloads.
            resetEventEflash = new ManualResetEvent(false);
            flashEraseRes = (uint)SysCons.BLE_DFU_FLASH_ERASE_ACK_NO;
            timEflash = new System.Timers.Timer();
            timEflash.AutoReset = false;
            timEflash.Enabled = false;
            timEflash.Interval = 3000.0;
            timEflash.Elapsed += timEflash_Elapsed;

            // Program start, shared by both ProgramStart overloads and ProgramDataStart.
            resetEventPstart = new ManualResetEvent(false);
            programStartRes = (uint)SysCons.BLE_DFU_PROGRAM_START_ACK_NO;
            timPstart = new System.Timers.Timer();
            timPstart.AutoReset = false;
            timPstart.Enabled = false;
            timPstart.Interval = 3000.0;
            timPstart.Elapsed += timPstart_Elapsed;

            // Program data chunk, shared by ProgramFlash and ProgramDataPro; every chunk gets its
            // own 3 s window.
            resetEventPflash = new ManualResetEvent(false);
            programFlashRes = (uint)SysCons.BLE_DFU_PROGRAM_FLASH_ACK_NO;
            timPflash = new System.Timers.Timer();
            timPflash.AutoReset = false;
            timPflash.Enabled = false;
            timPflash.Interval = 3000.0;
            timPflash.Elapsed += timPflash_Elapsed;

            // Program end, used by ProgramEndPro.
            resetEventPend = new ManualResetEvent(false);
            programEndRes = (uint)SysCons.BLE_DFU_PROGRAM_END_ACK_NO;
            timPend = new System.Timers.Timer();
            timPend.AutoReset = false;
            timPend.Enabled = false;
            timPend.Interval = 3000.0;
            timPend.Elapsed += timPend_Elapsed;

            // Flash update, shared by both UpdateFlash overloads.
            resetEventUflash = new ManualResetEvent(false);
            flashUpdateRes = (uint)SysCons.BLE_DFU_FLASH_WRITE_ACK_NO;
            timUflash = new System.Timers.Timer();
            timUflash.AutoReset = false;
            timUflash.Enabled = false;
            timUflash.Interval = 3000.0;
            timUflash.Elapsed += new ElapsedEventHandler(timUflash_Elapsed);

            // System config. One event and one timer serve boot info read and erase, image info
            // erase and delete, and config read and write, so only one of these can be waiting at
            // a time.
            resetEventSysCfg = new ManualResetEvent(false);
            sysConfigRes = (uint)SysCons.BLE_DFU_SCFG_ACK_NO;
            timSysCfg = new System.Timers.Timer();
            timSysCfg.AutoReset = false;
            timSysCfg.Enabled = false;
            timSysCfg.Interval = 3000.0;
            timSysCfg.Elapsed += timSysCfg_Elapsed;

            // NVDS set, write, delete and read all share this wait.
            resetEventPnvds = new ManualResetEvent(false);
            nvdsRes = (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO;
            timPnvds = new System.Timers.Timer();
            timPnvds.AutoReset = false;
            timPnvds.Enabled = false;
            timPnvds.Interval = 3000.0;
            timPnvds.Elapsed += timPnvds_Elapsed;

            // Efuse reads and writes share this wait, including the reads CheckChipEnc makes.
            resetEventPefuse = new ManualResetEvent(false);
            efsueRes = (uint)SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO; 
            timPefuse = new System.Timers.Timer();
            timPefuse.AutoReset = false;
            timPefuse.Enabled = false;
            timPefuse.Interval = 3000.0;
            timPefuse.Elapsed += new ElapsedEventHandler(timPefuse_Elapsed);

            // External flash configuration, used by the three ExFlashConfig overloads.
            resetEventCflash = new ManualResetEvent(false);
            flashConfigRes = (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_NO;
            timCflash = new System.Timers.Timer();
            timCflash.AutoReset = false;
            timCflash.Enabled = false;
            timCflash.Interval = 3000.0;
            timCflash.Elapsed += new ElapsedEventHandler(timCflash_Elapsed);

            // Flash ID query, used by both GetFlashID overloads.
            resetEventFlashId = new ManualResetEvent(false);
            flashInfoRes = (uint)SysCons.BLE_DFU_FLASH_ID_GET_ACK_NO;
            timFlashId = new System.Timers.Timer();
            timFlashId.AutoReset = false;
            timFlashId.Enabled = false;
            timFlashId.Interval = 3000.0;
            timFlashId.Elapsed += timFlashId_Elapsed;

            // mcu reg  
            resetEventRwReg = new ManualResetEvent(false);
            // Register reads and writes share this one wait. reset_chip chains many of them, and
            // each one can take up to 3 s.
            regRes = (uint)SysCons.BLE_DFU_REG_ACK_NO;
            timRwReg = new System.Timers.Timer();
            timRwReg.AutoReset = false;
            timRwReg.Enabled = false;
            timRwReg.Interval = 3000.0;
            timRwReg.Elapsed += new ElapsedEventHandler(timRwReg_Elapsed);

            // Flash copy, used by FlashCopy.
            resetEventCopyFlash = new ManualResetEvent(false);
            flashCopyRes = (uint)SysCons.BLE_DFU_COPY_FLASH_ACK_NO;
            timCopyFlash = new System.Timers.Timer();
            timCopyFlash.AutoReset = false;
            timCopyFlash.Enabled = false;
            timCopyFlash.Interval = 3000.0;
            timCopyFlash.Elapsed += timCopyFlash_Elapsed;

            // Device recovery, used by both DevRecovery overloads.
            resetEventResume = new ManualResetEvent(false);
            recoveryRes = (uint)SysCons.BLE_DFU_RESUME_ACK_NO;
            timResume = new System.Timers.Timer();
            timResume.AutoReset = false;
            timResume.Enabled = false;
            timResume.Interval = 3000.0;
            timResume.Elapsed += new ElapsedEventHandler(timResume_Elapsed);

            // Jump is the only command given 5000 ms instead of 3000 ms before the timeout state
            // is written.
            resetEventJump = new ManualResetEvent(false);
            jumpRes = (uint)SysCons.BLE_DFU_JUMP_ACK_NO;
            timJump = new System.Timers.Timer();
            timJump.AutoReset = false; 
            timJump.Enabled = false;
            timJump.Interval = 5000.0;
            timJump.Elapsed += new ElapsedEventHandler(timJump_Elapsed);

            // OTP write, read and delete share this wait.
            resetEventPotp = new ManualResetEvent(false);
            otpRes = (uint)SysCons.BLE_DFU_OTP_ACK_NO;
            timPotp = new System.Timers.Timer();
            timPotp.AutoReset = false;         
            timPotp.Enabled = false;
            timPotp.Interval = 3000.0;
            timPotp.Elapsed += new ElapsedEventHandler(timPotp_Elapsed);

            // RSSI test, used by the three RssiTest overloads.
            resetEventRssi = new ManualResetEvent(false);
            rssiRes = (uint)SysCons.BLE_DFU_RSSI_ACK_NO;
            timRssi = new System.Timers.Timer();
            timRssi.AutoReset = false;
            timRssi.Enabled = false;
            timRssi.Interval = 3000.0;
            timRssi.Elapsed += new ElapsedEventHandler(timRssi_Elapsed);

            // Crystal calibration, used by XoTest.
            resetEventXo = new ManualResetEvent(false);
            xoRes = (uint)SysCons.BLE_DFU_XO_ACK_NO;
            timXo = new System.Timers.Timer();
            timXo.AutoReset = false;
            timXo.Enabled = false;
            timXo.Interval = 3000.0;
            timXo.Elapsed += new ElapsedEventHandler(timXo_Elapsed);

            // Creates the reset-DUT timer and event. The same routine runs again at the start of
            // ResetDut(cmd, ref retInfo) to replace them on every call.
            ResetDutInit();

            // SRAM test, used by SramTest.
            resetEventSram = new ManualResetEvent(false);
            sramRes = (uint)SysCons.BLE_DFU_SRAM_ACK_NO;
            timSram = new System.Timers.Timer();
            timSram.AutoReset = false;
            timSram.Enabled = false;
            timSram.Interval = 3000.0;
            timSram.Elapsed += new ElapsedEventHandler(timSram_Elapsed);

            // Start wait used by reset_chip. No result is set here: dutStartRes starts at no-ack
            // from its field initializer, and reset_chip sets it again before each wait.
            resetEventDutStart = new ManualResetEvent(false);
            timDutStart = new System.Timers.Timer();
            timDutStart.AutoReset = false;
            timDutStart.Enabled = false;
            timDutStart.Interval = 3000.0;
            timDutStart.Elapsed += new ElapsedEventHandler(timDutStart_Elapsed);
        }

        /// <summary>
        /// Opens the resend gate when timIsp fires, so a paused ISP loop resumes. As in every
        /// Elapsed handler in this class, an exception is written to strCurErrInfo through
        /// ParseException instead of leaving the timer thread.
        /// </summary>
        private void timIsp_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                DebugInfo(System.DateTime.Now.ToString("hh:mm:ss fff") + "timIsp_Elapsed   resetEvent.Set");
                resetEvent.Set();
            }
            catch (System.Exception ex)
            {
                ParseException("timIsp_Elapsed", ex);
            }
        }
 
        /// <summary>
        /// stw is restarted before the gate opens, so the first frame goes out only once the loop
        /// sees _interval elapsed. With _interval at 30, the first send comes about 30 ms after
        /// this call rather than at once.
        /// </summary>
        public void ContinueSend()
        {
            stw.Restart();
            resetEvent.Set();
        }
        /// <summary>
        /// Opens the gate, so a paused loop wakes, then cancels the token and aborts the starter
        /// thread. The loop exits on its next cancellation check.
        /// </summary>
        public void CancelSend()
        {
            stw.Stop();
            resetEvent.Set();
            tokenSource.Cancel();
            loop_send_thread.Abort();
        }
        /// <summary>
        /// The thread only launches the looping Task and then ends. stw starts here, but no frame
        /// is sent until ContinueSend opens the gate. One loop serves every call; a new loop per
        /// call would send in parallel.
        /// </summary>
        public void StartIspCheck() 
        {
            if (loop_send_thread != null)
            {
                return;
            }
            loop_send_thread = new Thread(() =>
            {
                StartTask();
            });
            loop_send_thread.Start();
            stw.Start();
        }
        /// <summary>
        /// Stops stw and closes the gate; the loop finishes its current pass and then blocks in
        /// WaitOne until the gate is set again. DFURcvPackage calls this when an id-0 frame
        /// arrives, and StartTask calls it itself when the count runs out or a send is refused.
        /// </summary>
        public void PauseSend()
        {
            stw.Stop();
            resetEvent.Reset();
        }
        /// <summary>
        /// Sends the fixed ISP check frame. Returns false when the port is closed or when another
        /// SendData is still running.
        /// </summary>
        public bool Execute() 
        {
            return SendData(arrIspCheck, 0, arrIspCheck.Length);
        }

        /// <summary>
        /// Polls every 1 ms while the gate is open. The token is also passed to StartNew, so if it
        /// is cancelled before the Task starts, the body never runs. Both cancellation exits
        /// dispose resetEvent, so the gate must not be used again after a cancel.
        /// </summary>
        public void StartTask() 
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Checked before the wait, so a loop that is already cancelled never blocks on
                    // the gate.
                    if (token.IsCancellationRequested)
                    {
                        resetEvent.Dispose();
                        break;
                    }

                    // Blocks while paused. Cancellation is checked again after waking, because
                    // CancelSend opens the gate to release a parked loop.
                    resetEvent.WaitOne();
                    if (token.IsCancellationRequested)
                    {
                        resetEvent.Dispose();
                        break;
                    }

                    // stw holds the time since the last send, so frames go out at most once per
                    // _interval ms even though the loop spins every 1 ms.
                    if (stw.ElapsedMilliseconds >= _interval)
                    {
                        stw.Restart();

                        // A refused send ends the run: the count is cleared and the gate stays
                        // closed until the next ContinueSend.
                        if (!Execute())
                        {
                            send_idx = 0;
                            PauseSend();
                        }

                        send_idx++;

                        // With time_ms at 10000 and _interval at 30, integer division gives a
                        // limit of 333, so the send that takes send_idx to 334 pauses the loop and
                        // clears the count for the next EnterDfu.
                        if (send_idx > time_ms / _interval)
                        {
                            send_idx = 0; //Initialize count variable
                            PauseSend();
                        }
                    }

                    Thread.Sleep(1);
                }
            }, token);
        }
        #endregion


        #region ISP Check     
        /// <summary>
        /// Fires 3 s after EnterDfu starts its wait if no id-0 frame has been seen by then.
        /// </summary>
        private void timEnterDfu_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                IspTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timEnterDfu_Elapsed", ex);
            }
        }

        /// <summary>
        /// Fixed ISP check frame; Execute sends it unchanged on every pass of the resend loop.
        /// </summary>
        byte[] arrIspCheck ={   0x44,0x47,0x00,0x00,0x06,0x00,0x47,0x52,0x35,0x35,0x31,0x78,0xB2,0x01,  
                             };
        /// <summary>
        /// Fixed bytes that EnterDfu writes into its log as the received reply on success. The
        /// bytes actually received are never compared with this array.
        /// </summary>
        byte[] arrIspRes = { 0x44, 0x47, 0x00, 0x00, 0x06, 0x00, 0x01, 0x47, 0x52, 0x35, 0x35, 0x31, 0x78, 0xB3, 0x01, };

        /// <summary>
        /// Called by DFURcvPackage on the receive thread when an id-0 frame arrives. It writes the
        /// result first, then stops the timer, then sets the event EnterDfu waits on.
        /// </summary>
        private void IspResCallback(bool bResult)
        {
            if (bResult)
            {
                ispCheckRes = (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_SUCC; 
            }
            else
            {
                ispCheckRes = (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_FAIL; 
            }

            timEnterDfu.Enabled = false;
            timEnterDfu.Stop();

            resetEventEnterDfu.Set();
        }

        /// <summary>
        /// Writes timeout and releases EnterDfu. The resend loop is not paused here, so it keeps
        /// sending until it reaches its own count limit.
        /// </summary>
        private void IspTimerCallback()
        {
            ispCheckRes = (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_TIMEOUT;
            resetEventEnterDfu.Set();
        }

        /// <summary>
        /// Puts the chip into its ROM DFU state by resending the ISP check frame until the chip
        /// answers. It clears the send flag, starts the resend loop once, optionally pulses RTS for
        /// 100 ms through AutoResetDev, opens the gate, and then blocks for up to 3 s on
        /// resetEventEnterDfu. retInfo is replaced with a new object, whereas the other commands
        /// fill the caller's own object.
        /// </summary>
        public bool EnterDfu(bool bReset, ref FunRetInfo retInfo)
        {
            retInfo = new FunRetInfo();
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventEnterDfu.Reset();

            // The error text is written before each check, so any early return carries the
            // matching message; later steps overwrite it. Most commands below follow the same
            // pattern.
            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            // Clears the shared send flag, so a flag left at 1 cannot make the loop's first
            // Execute fail as busy.
            Interlocked.Exchange(ref inSendData, 0);
            StartIspCheck();
            if (bReset)
            {
                AutoResetDev();
            }
            ContinueSend();
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(arrIspCheck);

            // The result is set to no-ack and the event reset after the loop is running; the 3 s
            // timer then bounds the wait. The wait ends when DFURcvPackage calls IspResCallback or
            // when the timer fires.
            ispCheckRes = (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_NO;
            resetEventEnterDfu.Reset();
            timEnterDfu.Start();
            resetEventEnterDfu.WaitOne();
            // ACK_FAIL is only reached through IspResCallback(false); a state still at no-ack
            // falls into the default branch.
            switch (ispCheckRes)
            {
                case (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_FAIL:
                    {
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_TIMEOUT:
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_ISP_CHECK_ACK_SUCC:
                    {
                        retInfo.strRet += "Recv :  " + StringPro.GetArrayLog(arrIspRes);
                        retInfo.strErrInfo = "EnterRomDfu succ \r\n";
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
       
        #endregion

        #region Get dfu info 

        /// <summary>
        /// Time since the last ISP send. The loop compares it with _interval; ContinueSend restarts
        /// it, and PauseSend and CancelSend stop it.
        /// </summary>
        private Stopwatch stw = new Stopwatch();
        private ManualResetEvent resetEventEnterDfu;
        private System.Timers.Timer timEnterDfu;
        /// <summary>
        /// Written by IspResCallback on the receive thread or by IspTimerCallback on a timer
        /// thread, and read by EnterDfu after its wait.
        /// </summary>
        private uint ispCheckRes;

        /// <summary>
        /// Runs on a timer thread when the get-info wait runs out; errors are logged through
        /// ParseException.
        /// </summary>
        private void timGetInfo_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                GetInfoTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timGetInfo_Elapsed", ex);
            }
        }

        /// <summary>
        /// Runs on the receive thread through UpdateRes; bResult is true when the reply's payload
        /// byte 0 is 1, 3 or 4. The result is written before the event is set, so GetInfo sees the
        /// final state as soon as WaitOne returns.
        /// </summary>
        private void GetInfoResCallback(bool bResult)
        {
            if (bResult)
            {
                getInfoRes = (uint)(SysCons.BLE_DFU_GET_INFO_ACK_SUCC); 
            }
            else
            {
                getInfoRes = (uint)(SysCons.BLE_DFU_GET_INFO_ACK_FAIL); 
            }
            timGetInfo.Stop();
            resetEventGetInfo.Set();
        }

        /// <summary>
        /// Timer side of the same wait: marks timeout and releases GetInfo.
        /// </summary>
        private void GetInfoTimerCallback()
        {
            getInfoRes = (uint)(SysCons.BLE_DFU_GET_INFO_ACK_TIMEOUT); 
            resetEventGetInfo.Set();
        }

        /// <summary>
        /// Reads the chip's version info. arrSync is replaced first, so a reply left over from an
        /// earlier command cannot be mistaken for this one's. DFURcvPackage replaces it again when
        /// the reply arrives, and the success branch reads FrameLen, payloadbuf and CurMsg from
        /// that copy.
        /// </summary>
        public bool GetInfo(ref VersionInfo ver_info, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventGetInfo.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.GetInfoFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            // The return value of SendData is not checked. If the frame is refused, no reply comes
            // and the call ends in the timeout branch after 3 s.
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            // The result and event are prepared before the timer starts. The wait ends on
            // whichever comes first: GetInfoResCallback or the timer setting the event.
            getInfoRes = (uint)(SysCons.BLE_DFU_GET_INFO_ACK_NO); 
            resetEventGetInfo.Reset();
            timGetInfo.Start();
            resetEventGetInfo.WaitOne();
            switch (getInfoRes)
            {
                case (uint)SysCons.BLE_DFU_GET_INFO_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_GET_INFO_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case ((uint)SysCons.BLE_DFU_GET_INFO_ACK_SUCC): 
                    {
                        // Only 17- or 19-byte payloads are parsed into VersionInfo. Any other
                        // length is reported as a length error, even after a good ack.
                        if (arrSync.FrameLen != 17 && arrSync.FrameLen != 19)
                        {
                            retInfo.strErrInfo = "Response data length error ! \r\n";
                            return false;
                        }
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg; 
                        ver_info = new VersionInfo(arrSync.payloadbuf);
                        retInfo.strErrInfo = ver_info.ToString();
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        
        private uint getInfoRes;
        private ManualResetEvent resetEventGetInfo;
        private System.Timers.Timer timGetInfo;
        #endregion

        #region Reset

        /// <summary>
        /// Timer thread entry for the reset wait.
        /// </summary>
        private void timReset_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                ResetTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timReset_Elapsed", ex);
            }
        }

        /// <summary>
        /// Receive-thread completion for Reset: stops the timer, then releases the waiting caller.
        /// </summary>
        private void ResetResCallback(bool bResult)
        {
            if (bResult)
            {
                resetRes = (uint)(SysCons.BLE_DFU_RESET_ACK_SUCC); 
            }
            else
            {
                resetRes = (uint)(SysCons.BLE_DFU_RESET_ACK_FAIL); 
            }
            timReset.Stop();
            resetEventReset.Set();
        }
        /// <summary>
        /// Timeout completion for Reset.
        /// </summary>
        private void ResetTimerCallback()
        {
            resetRes = (uint)(SysCons.BLE_DFU_RESET_ACK_TIMEOUT); 
            resetEventReset.Set();
        }

        /// <summary>
        /// Sends the reset command and waits up to 3 s for the ack. When arrBootInfo is given, the
        /// frame carries the boot info; when it is null, the parameterless frame is sent.
        /// </summary>
        public bool Reset(byte[] arrBootInfo, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventReset.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer;
            if (arrBootInfo == null)
            {
                buffer = dfu.ResetFrameBuild();
            }
            else
            {
                buffer = dfu.ResetFrameBuild(arrBootInfo);
            }

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            resetRes = (uint)(SysCons.BLE_DFU_RESET_ACK_NO); 
            resetEventReset.Reset();
            timReset.Start();
            resetEventReset.WaitOne();

            switch (resetRes)
            {
                case (uint)SysCons.BLE_DFU_RESET_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Reset succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_RESET_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_RESET_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Public, unlike the other result fields. Written by ResetResCallback or
        /// ResetTimerCallback and read by Reset after the wait.
        /// </summary>
        public uint resetRes = (uint)SysCons.BLE_DFU_RESET_ACK_NO;
        private ManualResetEvent resetEventReset;
        private System.Timers.Timer timReset;
        #endregion

        #region Write ram

        /// <summary>
        /// Timer thread entry for the RAM write wait.
        /// </summary>
        private void timWram_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                WramTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timWram_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the RAM write wait for whichever of WriteRam or ProgramRam is blocked.
        /// </summary>
        private void WramResCallback(bool bResult)
        {
            if (bResult)
            {
                ramWritedRes = (uint)(SysCons.BLE_DFU_RAM_WRITE_ACK_SUCC);
            }
            else
            {
                ramWritedRes = (uint)(SysCons.BLE_DFU_RAM_WRITE_ACK_FAIL); 
            }
            timWram.Stop();
            resetEventWram.Set();
        }

        /// <summary>
        /// Timeout completion for the RAM write wait.
        /// </summary>
        private void WramTimerCallback()
        {
            ramWritedRes = (uint)(SysCons.BLE_DFU_RAM_WRITE_ACK_TIMEOUT); 
            resetEventWram.Set();
        }

        /// <summary>
        /// Writes to chip RAM from caller-supplied strings. dfu parses them into the frame and
        /// returns null when it cannot, which is reported as a build failure.
        /// </summary>
        public bool WriteRam(string strAddr, string strData, string strLen, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventWram.Reset();

            retInfo.strErrInfo = "Port is closed !\r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.WriteRamFrameBuild(strAddr, strData, strLen);

            retInfo.strErrInfo = "FrameBuild fail !\r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            ramWritedRes = (uint)(SysCons.BLE_DFU_RAM_WRITE_ACK_NO); 
            resetEventWram.Reset();
            timWram.Start();
            resetEventWram.WaitOne();
            switch (ramWritedRes)
            {
                case (uint)SysCons.BLE_DFU_RAM_WRITE_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "WriteRam succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_RAM_WRITE_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_RAM_WRITE_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Sends len bytes of binArray, starting at offset, to RAM address addr as one frame, and
        /// reports only whether the ack was a success. Callers split larger images and call this
        /// once per chunk.
        /// </summary>
        public bool ProgramRam(byte[] binArray, uint addr, uint offset, int len)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventWram.Reset();

            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ProgramRamFrameBuild(binArray, addr, offset, len);

            SendData(buffer, 0, buffer.Length);

            ramWritedRes = (uint)(SysCons.BLE_DFU_RAM_WRITE_ACK_NO); 
            resetEventWram.Reset();
            timWram.Start();
            resetEventWram.WaitOne();
            if (ramWritedRes != (uint)SysCons.BLE_DFU_RAM_WRITE_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }

        private uint ramWritedRes = (uint)SysCons.BLE_DFU_RAM_WRITE_ACK_NO;
        private ManualResetEvent resetEventWram;
        private System.Timers.Timer timWram;
        #endregion

        #region Read ram

        /// <summary>
        /// Timer thread entry for the RAM read wait.
        /// </summary>
        private void timRram_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                RramTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timRram_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the RAM read wait for either ReadRam overload.
        /// </summary>
        private void RramResCallback(bool bResult)
        {
            if (bResult)
            {
                ramReadRes = (uint)(SysCons.BLE_DFU_RAM_READ_ACK_SUCC); 
            }
            else
            {
                ramReadRes = (uint)(SysCons.BLE_DFU_RAM_READ_ACK_FAIL); 
            }
            timRram.Stop();
            resetEventRram.Set();
        }

        /// <summary>
        /// Timeout completion for the RAM read wait.
        /// </summary>
        private void RramTimerCallback()
        {
            ramReadRes = (uint)(SysCons.BLE_DFU_RAM_READ_ACK_TIMEOUT); 
            resetEventRram.Set();
        }

        /// <summary>
        /// Reads RAM and returns the bytes that follow the 7-byte reply header. As ParseRamInfo
        /// shows, that header holds a result byte, a 4-byte address and a 2-byte count.
        /// </summary>
        public bool ReadRam(string strAddr, string strLen, ref byte[] arrRet)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRram.Reset();

            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ReadRamFrameBuild(strAddr, strLen);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            ramReadRes = (uint)(SysCons.BLE_DFU_RAM_READ_ACK_NO); 
            resetEventRram.Reset();
            timRram.Start();
            resetEventRram.WaitOne();
            if (ramReadRes != (uint)SysCons.BLE_DFU_RAM_READ_ACK_SUCC) 
            {
                return false;
            }

            // The length comes from the payload, not from strLen: a 23-byte payload gives 16 data
            // bytes, taken from indices 7 to 22.
            arrRet = new byte[arrSync.payloadbuf.Length - 7];
            for (int i = 0; i < arrRet.Length; i++)
            {
                arrRet[i] = arrSync.payloadbuf[i + 7];
            }
            return true;
        }
        // 将底层获取的信息解析成易读的信息结构
        public string ParseRamInfo(byte[] aryGetInfo, ref byte[] arrRet)
        {
            // Payload layout: byte 0 is the result byte UpdateRes checks; bytes 1 to 4 are the
            // start address and bytes 5 and 6 the count, both little-endian; data begins at byte
            // 7. Example: bytes 1 to 4 of 00 10 00 20 give 0x20001000.
            uint startAddr = (uint)(aryGetInfo[1] + (((uint)aryGetInfo[2]) << 8) + (((uint)aryGetInfo[3]) << 16) + (((uint)aryGetInfo[4]) << 24));
            // dumpCnt sizes arrRet. A payload shorter than 7 + dumpCnt makes the copy loop throw
            // IndexOutOfRangeException.
            ushort dumpCnt = (ushort)(aryGetInfo[5] + (((ushort)aryGetInfo[6]) << 8));
            arrRet = new byte[dumpCnt];
            for(int i = 0; i < dumpCnt; i++)
            {
                arrRet[i] = aryGetInfo[i + 7]; 
            }

            string res = "******************************RamInfo****************************** \r\n";
            string strTmp = "";

            strTmp = "";
            // X2 only sets a minimum width, so PadLeft brings the address to 8 digits: 0x1000
            // prints as 00001000.
            strTmp = "start addr:     " + startAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            res += strTmp;

            strTmp = "";
            strTmp = "len(D):         " + (dumpCnt).ToString() + "\r\n";
            res += strTmp;

            strTmp = "";
            strTmp = StringPro.GetArrayLog(arrRet);
            strTmp = "RamData:        " + strTmp + "\r\n";
            res += strTmp;

            return res; 
        }

        /// <summary>
        /// Same request as the three-argument overload, but arrRet is sized by the reply's count
        /// field through ParseRamInfo rather than by the payload length.
        /// </summary>
        public bool ReadRam(string strAddr, string strLen, ref byte[] arrRet, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRram.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ReadRamFrameBuild(strAddr, strLen);
            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            ramReadRes = (uint)(SysCons.BLE_DFU_RAM_READ_ACK_NO); 
            resetEventRram.Reset();
            timRram.Start();
            resetEventRram.WaitOne();
            switch (ramReadRes)
            {
                case (uint)SysCons.BLE_DFU_RAM_READ_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        // The parsed text is replaced by the success line on the next statement,
                        // so only arrRet keeps what ParseRamInfo produced.
                        retInfo.strErrInfo = ParseRamInfo(arrSync.payloadbuf, ref arrRet);
                        retInfo.strErrInfo = "ReadRam succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_RAM_READ_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_RAM_READ_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        private uint ramReadRes = (uint)SysCons.BLE_DFU_RAM_READ_ACK_NO;
        private ManualResetEvent resetEventRram;
        private System.Timers.Timer timRram;

        #endregion

        #region DumpFlash
        /// <summary>
        /// Timer thread entry for the flash dump wait.
        /// </summary>
        private void timDflash_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                DflashTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timDflash_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the wait for one 1 KiB dump block.
        /// </summary>
        private void DflashResCallback(bool bResult)
        {
            if (bResult)
            {
                flashDumpRes = (uint)(SysCons.BLE_DFU_FLASH_DUMP_ACK_SUCC); 
            }
            else
            {
                flashDumpRes = (uint)(SysCons.BLE_DFU_FLASH_DUMP_ACK_FAIL); 
            }
            timDflash.Stop();
            resetEventDflash.Set();
        }

        /// <summary>
        /// Timeout completion for a dump block.
        /// </summary>
        private void DflashTimerCallback()
        {
            flashDumpRes = (uint)(SysCons.BLE_DFU_FLASH_DUMP_ACK_TIMEOUT); 
            resetEventDflash.Set();
        }

        /// <summary>
        /// Dumps strLen KiB of flash, starting at hex address strAddr, into a file. It makes one
        /// DumpFlashUint request per 1 KiB block, 10 ms apart, and saves all blocks together under
        /// strStartupPath\DumpFile. If any block fails, it returns false and nothing is saved.
        /// </summary>
        public bool DumpFlash(string strAddr, string strLen, byte flashType)
        {
            if (!CheckPortIsOpen())
            {
                return false;
            }
            // strLen is read as decimal KiB and strAddr as hexadecimal. Text that does not parse
            // makes Convert throw FormatException, which is not caught here.
            int dataLen = System.Convert.ToInt32(strLen);
            int flashAddr = System.Convert.ToInt32(strAddr, 16);
            // The file name is built from the caller's strAddr before the loop reuses that
            // variable for each block's address.
            string strFileName = string.Format("Flash_{0}_{1}_{2}K.bin", System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"), strAddr, strLen);
            byte[] byteFlashData = new byte[dataLen * 1024];
            byte[] byteData = new byte[1024];
            // The start must be 4 KiB aligned: 0x1000 passes, and 0x1400 is refused before
            // anything is sent.
            if (flashAddr % 4096 != 0)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < dataLen; i++)
                {
                    // Each block's address is formatted back to hex for DumpFlashUint. Starting at
                    // 0x1000 with strLen 3, the requests go to 1000, 1400 and 1800.
                    strAddr = flashAddr.ToString("X2");
                    if (!this.DumpFlashUint(strAddr, flashType, ref byteData))
                    {
                        return false;
                    }
                    else
                    {
                        for (int j = 0; j < 1024; j++)
                        {
                            byteFlashData[i * 1024 + j] = byteData[j];
                        }
                    }
                    flashAddr += 1024;
                    Thread.Sleep(10);
                }
                string filePath = strStartupPath + "\\DumpFile";
                FilePro.SaveDumpFile(byteFlashData, filePath, strFileName);
            }
            return true;
        }

        //Save flash data to .bin file
        public bool SaveBin(string strAddr, string strLen, byte flashType, ref FunRetInfo retInfo)
        {
            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }

            // Unlike DumpFlash, strLen here is a byte count. For example, 2500 gives two full 1
            // KiB blocks plus a third read of which only the first 452 bytes are kept, for a
            // 2500-byte file.
            int dataLen = System.Convert.ToInt32(strLen);
            int flashAddr = System.Convert.ToInt32(strAddr, 16);
            string strFileName = string.Format("SaveBin_{0}_{1}_{2}.bin", System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"), strAddr, strLen);
            byte[] byteFlashData = new byte[dataLen];
            byte[] byteData = new byte[1024];

            retInfo.strErrInfo = "Addr is not 4k align ! \r\n";
            if (flashAddr % 4096 != 0)
            {
                return false;
            }

            // i is declared outside the loop because the partial block uses it afterwards as its
            // block index. With 2500 bytes, i ends at 2, so the tail is written from byte 2048.
            int i = 0;
            for (i = 0; i < dataLen/1024; i++)
            {
                strAddr = flashAddr.ToString("X2");
                if (!this.DumpFlashUint(strAddr, flashType, ref byteData))
                {
                    retInfo.strErrInfo = "Save bin fail ! \r\n";
                    return false;
                }
                for (int j = 0; j < 1024; j++)
                {
                    byteFlashData[i * 1024 + j] = byteData[j];
                }
                flashAddr += 1024;
                Thread.Sleep(10);
            }
            // The last partial block still requests a full 1 KiB, because DumpFlashUint always
            // asks for 1024 bytes; the bytes past dataLen are dropped.
            if (dataLen % 1024 != 0)
            {
                strAddr = flashAddr.ToString("X2");
                if (!this.DumpFlashUint(strAddr, flashType, ref byteData))
                {
                    retInfo.strErrInfo = "Save bin fail ! \r\n";
                    return false;
                }
                for (int j = 0; j < dataLen % 1024; j++)
                {
                    byteFlashData[i * 1024 + j] = byteData[j];
                }
            }
            retInfo.strRet = "";
            retInfo.strErrInfo = "Save bin succ , and data was saved in DumpFile folder \r\n";
            string filePath = strStartupPath + "\\DumpFile";
            FilePro.SaveDumpFile(byteFlashData, filePath, strFileName);
            return true;
        }

        /// <summary>
        /// Same as the three-argument DumpFlash, but with messages for retInfo: strLen in KiB, a 4
        /// KiB-aligned hex start, one 1 KiB request per block, and a file saved only when every
        /// block succeeds.
        /// </summary>
        public bool DumpFlash(string strAddr, string strLen, byte flashType, ref FunRetInfo retInfo)
        {
            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            int dataLen = System.Convert.ToInt32(strLen);
            int flashAddr = System.Convert.ToInt32(strAddr, 16);
            string strFileName = string.Format("Flash_{0}_{1}_{2}K.bin", System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"), strAddr, strLen);
            byte[] byteFlashData = new byte[dataLen * 1024];
            byte[] byteData = new byte[1024];

            retInfo.strErrInfo = "Addr is not 4k align ! \r\n";
            if (flashAddr % 4096 != 0)
            {
                return false;
            }
            for (int i = 0; i < dataLen; i++)
            {
                strAddr = flashAddr.ToString("X2");
                if (!this.DumpFlashUint(strAddr, flashType, ref byteData))
                {
                    retInfo.strErrInfo = "Dump flash fail ! \r\n";
                    return false;
                }
                for (int j = 0; j < 1024; j++)
                {
                    byteFlashData[i * 1024 + j] = byteData[j];
                }
                flashAddr += 1024;
                Thread.Sleep(10);
            }
            retInfo.strRet = "";
            retInfo.strErrInfo = "Dump flash succ , and data was saved in DumpFile folder \r\n";
            string filePath = strStartupPath + "\\DumpFile";
            FilePro.SaveDumpFile(byteFlashData, filePath, strFileName);
            return true;
        }

        /// <summary>
        /// Variant that fills the caller's arrDumpFlash instead of writing a file. The array must
        /// hold at least strLen × 1024 bytes, or the copy throws.
        /// </summary>
        public bool DumpFlash(string strAddr, string strLen, byte flashType, ref byte[] arrDumpFlash, ref FunRetInfo retInfo)
        {
            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            int dataLen = System.Convert.ToInt32(strLen);
            int flashAddr = System.Convert.ToInt32(strAddr, 16);
            string strFileName = string.Format("Flash_{0}_{1}_{2}K.bin", System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"), strAddr, strLen);
            byte[] byteData = new byte[1024];

            retInfo.strErrInfo = "Addr is not 4k align ! \r\n";
            if (flashAddr % 4096 != 0)
            {
                return false;
            }
            for (int i = 0; i < dataLen; i++)
            {
                strAddr = flashAddr.ToString("X2");
                if (!this.DumpFlashUint(strAddr, flashType, ref byteData))
                {
                    retInfo.strErrInfo = "Dump flash fail ! \r\n";
                    return false;
                }
                for (int j = 0; j < 1024; j++)
                {
                    arrDumpFlash[i * 1024 + j] = byteData[j];
                }
                flashAddr += 1024;
                Thread.Sleep(10);
            }
            retInfo.strRet = "";
            retInfo.strErrInfo = "Dump flash succ ! \r\n";
            return true;
        }



        /// <summary>
        /// Reads one 1 KiB block. It always requests "1024" and needs arrFlashData to be exactly
        /// 1024 bytes long. Success needs a success ack and payload byte 0 equal to 1; the data
        /// starts at payload index 7, as in RAM reads, so the payload must hold at least 1031
        /// bytes.
        /// </summary>
        public bool DumpFlashUint(string strAddr, byte flashType, ref byte[] arrFlashData)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventDflash.Reset();

            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.DumpFlashFrameBuild(strAddr, "1024", flashType);
            if (buffer == null)
            {
                return false;
            }
            // Checked before sending, so a buffer of the wrong size never starts a wait.
            if (arrFlashData.Length != 1024)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            flashDumpRes = (uint)(SysCons.BLE_DFU_FLASH_DUMP_ACK_NO); 
            resetEventDflash.Reset();
            timDflash.Start();
            resetEventDflash.WaitOne();
            if (flashDumpRes != (uint)SysCons.BLE_DFU_FLASH_DUMP_ACK_SUCC) 
            {
                return false;
            }
            // Besides the ack type, the device's own status in byte 0 must be 1 before any data is
            // copied.
            if (arrSync.payloadbuf[0] == 1)
            {
                for (int i = 0; i < arrFlashData.Length; i++)
                {
                    arrFlashData[i] = arrSync.payloadbuf[i + 7];
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        private uint flashDumpRes = (uint)SysCons.BLE_DFU_FLASH_DUMP_ACK_NO;
        private ManualResetEvent resetEventDflash;
        private System.Timers.Timer timDflash;
        #endregion

        #region Erase flash

        /// <summary>
        /// Timer thread entry for the erase wait.
        /// </summary>
        private void timEflash_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                EflashTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timEflash_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the erase wait for either EraseFlash overload.
        /// </summary>
        private void EflashResCallback(bool bResult)
        {
            if (bResult)
            {
                flashEraseRes = (uint)(SysCons.BLE_DFU_FLASH_ERASE_ACK_SUCC); 
            }
            else
            {
                flashEraseRes = (uint)(SysCons.BLE_DFU_FLASH_ERASE_ACK_FAIL); 
            }
            timEflash.Stop();
            resetEventEflash.Set();
        }

        /// <summary>
        /// Timeout completion for an erase.
        /// </summary>
        private void EflashTimerCallback()
        {
            flashEraseRes = (uint)(SysCons.BLE_DFU_FLASH_ERASE_ACK_TIMEOUT); 
            resetEventEflash.Set();
        }

        /// <summary>
        /// Erases the flash area given by strPage and eraseType, both passed unchanged to the frame
        /// builder, and waits up to 3 s for the ack.
        /// </summary>
        public bool EraseFlash(string strPage, byte eraseType, ref FunRetInfo retInfo)
        {
            resetEventEflash.Reset();
            arrSync = new EventAggregator.DfuEventNotifier();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.EraseFlashFrameBuild(strPage, eraseType);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            flashEraseRes = (uint)(SysCons.BLE_DFU_FLASH_ERASE_ACK_NO); 
            resetEventEflash.Reset();
            timEflash.Start();
            resetEventEflash.WaitOne();
            switch (flashEraseRes)
            {
                case (uint)SysCons.BLE_DFU_FLASH_ERASE_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "EraseFlash succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_ERASE_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_ERASE_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// Quiet form of EraseFlash: it writes no messages and returns true only on a success ack.
        /// </summary>
        public bool EraseFlash(string strPage, byte eraseType)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventEflash.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.EraseFlashFrameBuild(strPage, eraseType);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            flashEraseRes = (uint)(SysCons.BLE_DFU_FLASH_ERASE_ACK_NO); 
            resetEventEflash.Reset();
            timEflash.Start();
            resetEventEflash.WaitOne();
            if (flashEraseRes == (uint)SysCons.BLE_DFU_FLASH_ERASE_ACK_SUCC) 
            {
                return true;
            }
            return false;
        }

        private uint flashEraseRes = (uint)SysCons.BLE_DFU_FLASH_ERASE_ACK_NO;
        private ManualResetEvent resetEventEflash;
        private System.Timers.Timer timEflash;

        #endregion Erase flash

        #region FFUpdata

        public const byte FW_TYPE_UNKNOWN = 0;
        public const byte FW_TYPE_BALBOA_UNENC = 1;
        public const byte FW_TYPE_BALBOA_ENC = 2;
        public const byte FW_TYPE_CAIRO = 3;

        #region Program start

        /// <summary>
        /// Program-start wait state, shared by both ProgramStart overloads and ProgramDataStart.
        /// </summary>
        private uint programStartRes = (uint)SysCons.BLE_DFU_PROGRAM_START_ACK_NO;
        private ManualResetEvent resetEventPstart;
        private System.Timers.Timer timPstart;

        /// <summary>
        /// Timer thread entry for the program-start wait.
        /// </summary>
        private void timPstart_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                PstartTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timPstart_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the program-start wait for whichever start method is blocked.
        /// </summary>
        private void PstartResCallback(bool bResult)
        {
            if (bResult)
            {
                programStartRes = (uint)(SysCons.BLE_DFU_PROGRAM_START_ACK_SUCC); 
            }
            else
            {
                programStartRes = (uint)(SysCons.BLE_DFU_PROGRAM_START_ACK_FAIL); 
            }
            timPstart.Stop();
            resetEventPstart.Set();
        }

        private void PstartTimerCallback()
        {
            programStartRes = (uint)(SysCons.BLE_DFU_PROGRAM_START_ACK_TIMEOUT);
            resetEventPstart.Set();
        }

        /// <summary>
        /// Opens a firmware programming session with a start frame built from the whole image; true
        /// only on a success ack within 3 s.
        /// </summary>
        public bool ProgramStart(byte[] firmware)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPstart.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ProgramStartFrameBuild(firmware);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            programStartRes = (uint)(SysCons.BLE_DFU_PROGRAM_START_ACK_NO); 
            resetEventPstart.Reset();
            timPstart.Start();
            resetEventPstart.WaitOne();
            if (programStartRes == (uint)SysCons.BLE_DFU_PROGRAM_START_ACK_SUCC) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the other overload, but also passes runAddr to the frame builder.
        /// </summary>
        public bool ProgramStart(byte[] firmware, uint runAddr)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPstart.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ProgramStartFrameBuild(firmware, runAddr);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            programStartRes = (uint)(SysCons.BLE_DFU_PROGRAM_START_ACK_NO); 
            resetEventPstart.Reset();
            timPstart.Start();
            resetEventPstart.WaitOne();
            if (programStartRes == (uint)SysCons.BLE_DFU_PROGRAM_START_ACK_SUCC) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Start frame for a data image; bExFlash and addr go to the builder, and the result is
        /// only success or not.
        /// </summary>
        public bool ProgramDataStart(byte[] binArray, bool bExFlash, uint addr)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPstart.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ProgramDataStartBuild(binArray, bExFlash, addr);

            SendData(buffer, 0, buffer.Length);
            programStartRes = (uint)(SysCons.BLE_DFU_PROGRAM_START_ACK_NO); 
            resetEventPstart.Reset();
            timPstart.Start();
            resetEventPstart.WaitOne();
            if (programStartRes != (uint)SysCons.BLE_DFU_PROGRAM_START_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }

        #endregion Program start

        #region Program flash

        /// <summary>
        /// Program-chunk wait state. Each chunk is one send followed by one wait of up to 3 s.
        /// </summary>
        private uint programFlashRes = (uint)SysCons.BLE_DFU_PROGRAM_FLASH_ACK_NO;
        private ManualResetEvent resetEventPflash;
        private System.Timers.Timer timPflash;

        /// <summary>
        /// Timer thread entry for the chunk wait.
        /// </summary>
        private void timPflash_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                PflashTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timPflash_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes one chunk's wait.
        /// </summary>
        private void PflashResCallback(bool bResult)
        {
            if (bResult)
            {
                programFlashRes = (uint)(SysCons.BLE_DFU_PROGRAM_FLASH_ACK_SUCC);
            }
            else
            {
                programFlashRes = (uint)(SysCons.BLE_DFU_PROGRAM_FLASH_ACK_FAIL); 
            }
            timPflash.Stop();
            resetEventPflash.Set();
        }

        private void PflashTimerCallback()
        {
            programFlashRes = (uint)(SysCons.BLE_DFU_PROGRAM_FLASH_ACK_TIMEOUT); 
            resetEventPflash.Set();
        }

        /// <summary>
        /// Sends len bytes of binArray, starting at offset, for load address loadAddr, as one
        /// programming frame. The caller splits the image, for example into GetFrameInfo's
        /// 1024-byte frames, and calls this once per frame.
        /// </summary>
        public bool ProgramFlash(byte[] binArray, uint loadAddr, uint offset, int len)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPflash.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.ProgramFlashFrameBuild(binArray, loadAddr, offset, len);

            SendData(buffer, 0, buffer.Length);
            programFlashRes = (uint)(SysCons.BLE_DFU_PROGRAM_FLASH_ACK_NO); 
            resetEventPflash.Reset();
            timPflash.Start();
            resetEventPflash.WaitOne();
            if (programFlashRes == (uint)SysCons.BLE_DFU_PROGRAM_FLASH_ACK_SUCC) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same per-chunk exchange as ProgramFlash, with bExFlash and flashAddr passed to the frame
        /// builder.
        /// </summary>
        public bool ProgramDataPro(byte[] binArray, uint offset, int len, bool bExFlash, uint flashAddr)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPflash.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.ProgramDataFrameBuild(binArray, offset, len, bExFlash, flashAddr);
            SendData(buffer, 0, buffer.Length);

            programFlashRes = (uint)(SysCons.BLE_DFU_PROGRAM_FLASH_ACK_NO);
            resetEventPflash.Reset();
            timPflash.Start();
            resetEventPflash.WaitOne();
            if (programFlashRes == (uint)SysCons.BLE_DFU_PROGRAM_FLASH_ACK_SUCC)
            {
                return true;
            }
            return false;
        }

        #endregion Program flash

        #region Program end

        /// <summary>
        /// Program-end wait state.
        /// </summary>
        private uint programEndRes = (uint)SysCons.BLE_DFU_PROGRAM_END_ACK_NO;
        private ManualResetEvent resetEventPend;
        private System.Timers.Timer timPend;

        /// <summary>
        /// Timer thread entry for the program-end wait.
        /// </summary>
        private void timPend_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                PendTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timPend_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the program-end wait.
        /// </summary>
        private void PendResCallback(bool bResult)
        {
            if (bResult)
            {
                programEndRes = (uint)(SysCons.BLE_DFU_PROGRAM_END_ACK_SUCC); 
            }
            else
            {
                programEndRes = (uint)(SysCons.BLE_DFU_PROGRAM_END_ACK_FAIL); 
            }
            timPend.Stop();
            resetEventPend.Set();
        }

        private void PendTimerCallback()
        {
            programEndRes = (uint)(SysCons.BLE_DFU_PROGRAM_END_ACK_TIMEOUT); 
            resetEventPend.Set();
        }

        /// <summary>
        /// Closes the programming session. firmWareArr and end_para go to the builder, and the
        /// result is true only on a success ack within 3 s.
        /// </summary>
        public bool ProgramEndPro(byte[] firmWareArr, byte end_para)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPend.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.ProgramEndFrameBuild(firmWareArr, end_para);
            SendData(buffer, 0, buffer.Length);

            programEndRes = (uint)(SysCons.BLE_DFU_PROGRAM_END_ACK_NO);
            resetEventPend.Reset();
            timPend.Start();
            resetEventPend.WaitOne();
            if (programEndRes == (uint)SysCons.BLE_DFU_PROGRAM_END_ACK_SUCC)
            {
                return true;
            }
            return false;
        }

        #endregion Program end

        #region Update flash

        /// <summary>
        /// Flash update wait state, shared by both UpdateFlash overloads.
        /// </summary>
        private uint flashUpdateRes = (uint)SysCons.BLE_DFU_FLASH_WRITE_ACK_NO;
        private ManualResetEvent resetEventUflash;
        private System.Timers.Timer timUflash;

        /// <summary>
        /// Timer thread entry for the flash update wait.
        /// </summary>
        private void timUflash_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                UflashTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timUflash_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the flash update wait.
        /// </summary>
        private void UflashResCallback(bool bResult)
        {
            if (bResult)
            {
                flashUpdateRes = (uint)(SysCons.BLE_DFU_FLASH_WRITE_ACK_SUCC); 
            }
            else
            {
                flashUpdateRes = (uint)(SysCons.BLE_DFU_FLASH_WRITE_ACK_FAIL); 
            }
            timUflash.Stop();
            resetEventUflash.Set();
        }

        private void UflashTimerCallback()
        {
            flashUpdateRes = (uint)(SysCons.BLE_DFU_FLASH_WRITE_ACK_TIMEOUT); 
            resetEventUflash.Set();
        }

        /// <summary>
        /// Writes caller strings to flash at strAddr with flashType; the builder returns null for
        /// input it cannot use.
        /// </summary>
        public bool UpdateFlash(string strAddr, string strLen, string strData, byte flashType, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventUflash.Reset();

            retInfo.strErrInfo = "Port is closed !\r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.UpdateFlashFrameBuild(strAddr, strLen, strData, flashType);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            flashUpdateRes = (uint)(SysCons.BLE_DFU_FLASH_WRITE_ACK_NO); 
            resetEventUflash.Reset();
            timUflash.Start();
            resetEventUflash.WaitOne();

            switch (flashUpdateRes)
            {
                case (uint)SysCons.BLE_DFU_FLASH_WRITE_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "UpdateFlash succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_WRITE_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_WRITE_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// Quiet form of UpdateFlash: true only on a success ack.
        /// </summary>
        public bool UpdateFlash(string strAddr, string strLen, string strData, byte flashType)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventUflash.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.UpdateFlashFrameBuild(strAddr, strLen, strData, flashType);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            flashUpdateRes = (uint)(SysCons.BLE_DFU_FLASH_WRITE_ACK_NO); 
            resetEventUflash.Reset();
            timUflash.Start();
            resetEventUflash.WaitOne();
            if (flashUpdateRes == (uint)SysCons.BLE_DFU_FLASH_WRITE_ACK_SUCC) 
            {
                return true;
            }
            return false;
        }

        #endregion Update flash

        #region SysConfig

        /// <summary>
        /// Checks whether addr can be a flash copy destination and, if so, stores it in
        /// dfu.CopyAddr. It reads the boot info, requires addr to be 4 KiB aligned, and refuses any
        /// addr inside the application's area widened to 4 KiB boundaries, with both ends included.
        /// </summary>
        public bool check_copy_addr(uint addr)
        {
            BootInfo bootInfo = new BootInfo();
            if (!GetBootInfo(ref bootInfo))
            {
                return false;
            }
            if (addr % 4096 != 0)
            {
                return false;
            }
            // Load address rounded down to 4 KiB: 0x1800 becomes 0x1000.
            uint appLoadAddr31e = (bootInfo.u32LoadAddr / 4096) * 4096;
            uint appEndAddr30e;

            // End rounded up to 4 KiB: a load address of 0x1000 plus a size of 0x2800 gives
            // 0x3800, which rounds up to 0x4000, while an aligned end such as 0x3000 stays as it
            // is. With bounds 0x1000 and 0x4000, addr 0x4000 is refused and 0x5000 is accepted.
            if (((bootInfo.u32LoadAddr + bootInfo.u32AppSize) % 4096) != 0)
            {
                appEndAddr30e = ((bootInfo.u32LoadAddr + bootInfo.u32AppSize) / 4096) * 4096 + 4096;
            }
            else
            {
                appEndAddr30e = ((bootInfo.u32LoadAddr + bootInfo.u32AppSize) / 4096) * 4096;
            }
            if (bootInfo != null)
            {
                if (appLoadAddr31e <= addr && appEndAddr30e >= addr)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            dfu.CopyAddr = addr;
            return true;
        }
        /// <summary>
        /// Reads the boot info block. A good reply payload is 48 bytes; BootInfo is parsed from
        /// offset 8 and its text returned in strErrInfo.
        /// </summary>
        public bool GetBootInfo(ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.BootInfoReadFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO); 
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_TIMEOUT)) 
            {
                retInfo.strErrInfo = "No response ! \r\n";
                return false;
            }
            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL)) 
            {
                retInfo.strErrInfo = "Response error ! \r\n";
                return false;
            }
            // A success ack with any other payload length is reported as an ack error.
            if (arrSync.payloadbuf.Length != 48)
            {
                retInfo.strErrInfo = "Ack error ! \r\n";
                return false;
            }
            BootInfo bootInfo = new BootInfo(arrSync.payloadbuf, 8);

            retInfo.strRet += "Recv :  " + arrSync.CurMsg;
            retInfo.strErrInfo = bootInfo.ToString();
            return true;
        }
        /// <summary>
        /// Erases the image info. true means an ack arrived; the device's own verdict, payload byte
        /// 0 equal to 1, only chooses between the success and fail texts.
        /// </summary>
        public bool EraseImgInfo(ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ImgInfoEraseFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO); 
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)SysCons.BLE_DFU_SCFG_ACK_TIMEOUT)
            {
                retInfo.strErrInfo = "No response ! \r\n";
                return false;
            }
            if (sysConfigRes == (uint)SysCons.BLE_DFU_SCFG_ACK_FAIL)
            {
                retInfo.strErrInfo = "Response error ! \r\n";
                return false;
            }
            retInfo.strRet += "Recv :  " + arrSync.CurMsg;
            if (arrSync.payloadbuf[0] == 1)
            {
                retInfo.strErrInfo = "EraseImgInfo succ ! \r\n";
            }
            else
            {
                retInfo.strErrInfo = "EraseImgInfo fail ! \r\n";
            }
            return true;
        }   
        /// <summary>
        /// Erases the boot info, with the same rule: any ack returns true, and payload byte 0 only
        /// chooses the text.
        /// </summary>
        public bool EraseBootInfo(ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.BootInfoEraseFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO);
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)SysCons.BLE_DFU_SCFG_ACK_TIMEOUT) 
            {
                retInfo.strErrInfo = "No response ! \r\n";
                return false;
            }
            if (sysConfigRes == (uint)SysCons.BLE_DFU_SCFG_ACK_FAIL) 
            {
                retInfo.strErrInfo = "Response error ! \r\n";
                return false;
            }
            retInfo.strRet += "Recv :  " + arrSync.CurMsg;

            if (arrSync.payloadbuf[0] == 1)
            {
                retInfo.strErrInfo = "EraseBootInfo succ ! \r\n";
            }
            else
            {
                retInfo.strErrInfo = "EraseBootInfo fail ! \r\n";
            }
            return true;
        }
  
        #region  Ksdk - init

        /// <summary>
        /// Quiet boot info read used by check_copy_addr; bootInfo is filled only on a success reply
        /// with a 48-byte payload.
        /// </summary>
        private bool GetBootInfo(ref BootInfo bootInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.BootInfoReadFrameBuild();
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO);
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_TIMEOUT)) 
            {
                return false;
            }
            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL)) 
            {
                return false;
            }
            // The reply holds the 8-byte header and the 40-byte boot info, as in the public variant.
            if (arrSync.payloadbuf.Length != 48)
            {
                return false;
            }
            bootInfo = new BootInfo(arrSync.payloadbuf, 8);
            return true;
        }

        #endregion
        /// <summary>
        /// Deletes image info entries. strIdx "10" sends the parameterless delete frame, the same
        /// one erase_image_info_table sends; any other value is passed to the builder as the index.
        /// </summary>
        public bool DeleteImageInfo(string strIdx, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer;
            if (strIdx == "10")
            {
                buffer = dfu.SysConfigDeleteFrameBuild();
            }
            else
            {
                buffer = dfu.SysConfigDeleteFrameBuild(strIdx);
            }

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO);
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_TIMEOUT))
            {
                retInfo.strErrInfo = "No response ! \r\n";
                return false;
            }
            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL)) 
            {
                retInfo.strErrInfo = "Response error ! \r\n";
                return false;
            }
            retInfo.strRet += "Recv :  " + arrSync.CurMsg;
            retInfo.strErrInfo = "DeleteImageInfo succ \r\n";
            return true;
        }
        /// <summary>
        /// Writes system config data given as strings. The Send line is recorded before sending,
        /// and on success the raw reply text is appended without the "Recv" prefix the other
        /// commands use.
        /// </summary>
        public bool SetSystemConfig(string strAddr, string strData, string strLen, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SysConfigUpdateFrameBuild(strAddr, strData, strLen);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);
            SendData(buffer, 0, buffer.Length);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO); 
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_TIMEOUT))
            {
                retInfo.strErrInfo = "No response ! \r\n";
                return false;
            }
            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL)) 
            {
                retInfo.strErrInfo = "Response error ! \r\n";
                return false;
            }
            retInfo.strRet += arrSync.CurMsg;
            retInfo.strErrInfo = "SetSystemConfig succ \r\n";
            return true;
        }
        /// <summary>
        /// Quiet string form: true unless the wait ends in timeout or fail.
        /// </summary>
        public bool SetSystemConfig(string strAddr, string strData, string strLen)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SysConfigUpdateFrameBuild(strAddr, strData, strLen);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO); 
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_TIMEOUT)) 
            {
                return false;
            }
            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL)) 
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Binary form: the address, bytes and length are passed to the builder as given.
        /// </summary>
        public bool SetSystemConfig(uint Addr, byte[] arrData, uint Len)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SysConfigUpdateFrameBuild(Addr, arrData, Len);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO); 
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_TIMEOUT)) 
            {
                return false;
            }
            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sends the parameterless delete frame without first checking the port. On a closed port,
        /// SendData refuses the frame and the call ends after the 3 s timeout.
        /// </summary>
        public bool erase_image_info_table()
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();
           
            byte[] buffer = dfu.SysConfigDeleteFrameBuild();
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO); 
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_TIMEOUT))
            {
                return false;
            }
            if (sysConfigRes == (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the system config. It parses from offset 8 using ChipType, which ChipTypeGet sets,
        /// and stores the result in dfu.sysConfig for later frame builders. strAddr, read as hex,
        /// only sets sysConfig.addr; the request frame is built without it.
        /// </summary>
        public bool GetSystemConfig(string strAddr, ref SysConfig sysConfig)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();

            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SysConfigReadFrameBuild();
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO);
            resetEventSysCfg.Reset();
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            if (sysConfigRes != (uint)SysCons.BLE_DFU_SCFG_ACK_SUCC)
            {
                return false;
            }
            // Both payload sizes are accepted here, 408 and 648 bytes, and either one is parsed.
            if (arrSync.payloadbuf.Length != 408 && arrSync.payloadbuf.Length != 648)
            {
                return false;
            }
            sysConfig = new SysConfig(arrSync.payloadbuf, 8, ChipType);
            sysConfig.addr = System.Convert.ToInt32(strAddr, 16);

            dfu.sysConfig = sysConfig;
            return true;
        }

        private uint sysConfigRes = (uint)SysCons.BLE_DFU_SCFG_ACK_NO;
        private ManualResetEvent resetEventSysCfg;
        private System.Timers.Timer timSysCfg;

        #endregion SysConfig

        #endregion FFUpdata

        #region NVDS
        /// <summary>
        /// NVDS wait state. For an NVDS reply, UpdateRes turns a payload byte 0 of 3 into failure,
        /// although the same value counts as success for other commands.
        /// </summary>
        private uint nvdsRes = (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO;
        private ManualResetEvent resetEventPnvds;
        private System.Timers.Timer timPnvds;

        /// <summary>
        /// Timer thread entry for the NVDS wait.
        /// </summary>
        private void timPnvds_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                PnvdsTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timPnvds_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the NVDS wait for whichever NVDS method is blocked.
        /// </summary>
        private void PnvdsResCallback(bool bResult)
        {
            if (bResult)
            {
                nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_SUCC);  
            }
            else
            {
                nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_FAIL);  
            }
            timPnvds.Stop();
            resetEventPnvds.Set();
        }

        /// <summary>
        /// Timeout completion for an NVDS command.
        /// </summary>
        private void PnvdsTimerCallback()
        {
            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_TIMEOUT); 
            resetEventPnvds.Set();
        }

        /// <summary>
        /// Sets the NVDS area from strAddr and strSize; true only on a success ack.
        /// </summary>
        public bool NvdsSet(string strAddr, string strSize)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPnvds.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.NVDSSetFrameBuild(strAddr, strSize);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO); 
            resetEventPnvds.Reset();
            timPnvds.Start();
            resetEventPnvds.WaitOne();
            if (nvdsRes != (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reporting form of NvdsSet. Any state other than timeout or fail, including a state still
        /// at no-ack, goes to the default branch and is reported as success.
        /// </summary>
        public bool NvdsSet(string strAddr, string strSize, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPnvds.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.NVDSSetFrameBuild(strAddr, strSize);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No ack ! \r\n";

            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO); 
            resetEventPnvds.Reset();
            timPnvds.Start();
            resetEventPnvds.WaitOne();

            switch (nvdsRes)
            {
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No ack ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Responser error ! \r\n";
                        return false;
                    }
                default: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "NvdsSet succ \r\n";
                        return true;
                    }
            }
        }

        /// <summary>
        /// Writes strData, of length strLen, under tag strTagID; true only on a success ack.
        /// </summary>
        public bool NvdsWrite(string strTagID, string strLen, string strData)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPnvds.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.NVDSWriteFrameBuild(strTagID, strLen, strData);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO); 
            timPnvds.Start();
            resetEventPnvds.WaitOne();

            if (nvdsRes != (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reporting form of NvdsWrite. The default branch covers every state except timeout and
        /// fail.
        /// </summary>
        public bool NvdsWrite(string strTagID, string strLen, string strData, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPnvds.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.NVDSWriteFrameBuild(strTagID, strLen, strData);
            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO); 

            timPnvds.Start();
            resetEventPnvds.WaitOne();

            switch (nvdsRes)
            {
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No ack ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Responser error ! \r\n";
                        return false;
                    }
                default:
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "NvdsWrite succ \r\n";
                        return true;
                    }
            }

        }

        /// <summary>
        /// Deletes an NVDS tag. On failure, strRet is replaced by the reply text and the Send line
        /// is dropped; on success, the reply text is appended.
        /// </summary>
        public bool NvdsDelete(string strTagID, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPnvds.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.NVDSDelFrameBuild(strTagID);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);
            SendData(buffer, 0, buffer.Length);

            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO); 
            timPnvds.Start();
            resetEventPnvds.WaitOne();

            switch (nvdsRes)
            {
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_TIMEOUT:
                    {
                        retInfo.strErrInfo = "No ack ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_FAIL: 
                    {
                        retInfo.strRet = "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Responser error ! \r\n";
                        return false;
                    }
                default:
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "NvdsDelete succ \r\n";
                        return true;
                    }
            }
        }

        /// <summary>
        /// Quiet form of NvdsDelete; true only on a success ack.
        /// </summary>
        public bool NvdsDelete(string strTagID)
        {

            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPnvds.Reset();

            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.NVDSDelFrameBuild(strTagID);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO); 
            timPnvds.Start();
            resetEventPnvds.WaitOne();

            if (nvdsRes != (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads tag strID into the caller's arrData. The default branch parses the payload with
        /// NvdsRes and needs both its pro and ack fields to be 1.
        /// </summary>
        public bool NvdsRead(string strID, ref byte[] arrData, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPnvds.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.NVDSReadFrameBuild(strID);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);
            SendData(buffer, 0, buffer.Length);
            nvdsRes = (uint)(SysCons.BLE_DFU_PROGRAM_NVDS_ACK_NO); 
            timPnvds.Start();
            resetEventPnvds.WaitOne();

            switch (nvdsRes)
            {
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_TIMEOUT:
                    {
                        retInfo.strErrInfo = "No ack ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_PROGRAM_NVDS_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Responser error ! \r\n";
                        return false;
                    }
                default:
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        NvdsRes res = new NvdsRes(arrSync.payloadbuf);
                        if (res.pro == 1 && res.ack == 1)
                        {
                            // Copies the shorter of the two lengths: an 8-byte arrData and a
                            // 4-byte tag fill arrData[0..3] and leave the rest unchanged.
                            int miniLen = (arrData.Length <= res.arrData.Length) ? (arrData.Length) : (res.arrData.Length);
                            for (int i = 0; i < miniLen; i++)
                            {
                                arrData[i] = res.arrData[i];
                            }
                            retInfo.strErrInfo = "NvdsRead succ \r\n";
                            return true;
                        }
                        else
                        {
                            retInfo.strErrInfo = "NvdsRead fail \r\n";
                            return false;
                        }
                    }
            }
        }
        #endregion

        #region EFUSE 

        /// <summary>
        /// Efuse wait state, shared by every read and write below.
        /// </summary>
        private uint efsueRes = (uint)SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO;
        private ManualResetEvent resetEventPefuse;
        private System.Timers.Timer timPefuse;

        /// <summary>
        /// Timer thread entry for the efuse wait.
        /// </summary>
        private void timPefuse_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                PefuseTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timPefuse_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the efuse wait for whichever read or write is blocked.
        /// </summary>
        private void PefuseResCallback(bool bResult)
        {
            if (bResult)
            {
                DebugInfo("PefuseResCallback  res ok .");
                efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_SUCC); 
            }
            else
            {
                DebugInfo("PefuseResCallback  res fail .");
                efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_FAIL); 
            }
            timPefuse.Stop();
            resetEventPefuse.Set();
        }

        private void PefuseTimerCallback()
        {
            DebugInfo(System.DateTime.Now.ToString("HH:mm:ss fff") + "PefuseTimerCallback  time out .");
            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_TIMEOUT); 
            resetEventPefuse.Set();
        }

        /// <summary>
        /// String form: offset, data and length are passed as text to the builder; true only on a
        /// success ack.
        /// </summary>
        public bool WriteEfuse(string strOffset, string strData, string strlen)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.EfuseWriteFrameBuild(strOffset, strData, strlen);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO);
            timPefuse.Start();
            resetEventPefuse.WaitOne();
            if (efsueRes != (uint)SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any state other than timeout or fail counts as success. strRet is then replaced by the
        /// reply text, so the Send line is dropped.
        /// </summary>
        public bool WriteEfuse(string strOffset, string strData, string strlen, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.EfuseWriteFrameBuild(strOffset, strData, strlen);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO);
            timPefuse.Start();
            resetEventPefuse.WaitOne();

            switch (efsueRes)
            {
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_TIMEOUT): 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_FAIL): 
                    {
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        retInfo.strErrInfo = "\r\n";
                        retInfo.strRet = "Recv :  " + arrSync.CurMsg;
                        return true;
                    }
            }
        }

        /// <summary>
        /// Write efuse command by request
        /// </summary>
        /// <param name="offset">Efuse offset</param>
        /// <param name="arrData">Data buffer</param>
        /// <param name="len">Length</param>
        /// <param name="retInfo">Information</param>
        /// <returns>true/false</returns>
        public bool WriteEfuse(int offset, byte[] arrData, int len, ref FunRetInfo retInfo)
        {
            // Byte-array form of the efuse write. On success or fail, strRet is replaced by the
            // reply text.
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.EfuseWriteFrameBuild(offset, arrData, len);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO);
            timPefuse.Start();
            resetEventPefuse.WaitOne();

            switch (efsueRes)
            {
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_TIMEOUT):
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_FAIL): 
                    {
                        retInfo.strRet = "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        retInfo.strRet = "Recv :  " + arrSync.CurMsg;
                        return true;
                    }
            }
        }

        /// <summary>
        /// Write efuse command by request
        /// </summary>
        /// <param name="offset">Efuse offset</param>
        /// <param name="arrData">Date buffer</param>
        /// <param name="len">Length</param>
        /// <returns>true/false</returns>
        public bool WriteEfuse(int offset, byte[] arrData, int len)
        {
            // Quiet byte-array form: true only on a success ack.
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.EfuseWriteFrameBuild(offset, arrData, len);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO);
            timPefuse.Start();
            resetEventPefuse.WaitOne();
            if (efsueRes != (uint)SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// read the whole efuse at one time with request.
        /// </summary>
        /// <param name="arr_efuse">efuse data</param>
        /// <param name="retInfo">info</param>
        /// <returns>true or false</returns>
        public bool read_all_efuse(ref byte[] arr_efuse, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            // Requests the whole 512-byte efuse from offset 0. The reply payload must then be 518
            // bytes, a 6-byte header plus the data, which is copied from index 6.
            string offset = "0";
            string strLen = "512";
            byte[] buffer = dfu.EfuseReadFrameBuild(offset, strLen);
            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO);
            timPefuse.Start();
            resetEventPefuse.WaitOne();

            switch (efsueRes)
            {
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_TIMEOUT): 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_FAIL): 
                    {
                        retInfo.strRet = "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        retInfo.strRet = "Recv :  " + arrSync.CurMsg;
                        // The destination must be exactly 512 bytes; this is checked only after
                        // the reply has arrived.
                        if (arr_efuse.Length != 512)
                        {
                            retInfo.strErrInfo = "Ack error! \r\n";
                            return false;
                        }
                        if (arrSync.payloadbuf.Length != 518)
                        {
                            retInfo.strErrInfo = "Ack error! \r\n";
                            return false;
                        }
                        Thread.Sleep(5);
                        for (int i = 0; i < arr_efuse.Length; i++)
                        {
                            arr_efuse[i] = arrSync.payloadbuf[i + 6];
                        }
                        return true;
                    }
            }

        }

        /// <summary>
        /// read efuse command by request
        /// </summary>
        /// <param name="strOffset">Efuse offset</param>
        /// <param name="strlen">length</param>
        /// <param name="arr_efuse">Efuse data buffer</param>
        /// <param name="retInfo">Information</param>
        /// <returns></returns>
        public bool read_efuse(string strOffset, string strlen, ref byte[] arr_efuse, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n"; 
            if (!CheckPortIsOpen())
            {
                return false;
            }  
            retInfo.strErrInfo = "Offset is empty ! \r\n"; 
            if (strOffset == "")
            {
                return false;
            }       
            retInfo.strErrInfo = "Len is empty ! \r\n"; 
            if (strlen == "")
            {
                return false;
            }        
            // The offset is read as hex and the length as decimal. For example, "0150" and "8"
            // mean offset 336 and 8 bytes, both multiples of 4, so arr_efuse must be 8 bytes long.
            int intOffset = System.Convert.ToInt32(strOffset, 16);       
            retInfo.strErrInfo = "Offset is not 4 bytes allign ! \r\n"; 
            if (intOffset % 4 != 0)
            {
                return false;
            }  
            int intLen = System.Convert.ToInt32(strlen);           
            retInfo.strErrInfo = "Len is not 4 bytes allign ! \r\n"; 
            if (intLen % 4 != 0)
            {
                return false;
            } 
            retInfo.strErrInfo = "Dest array len is not eual to read len ! \r\n"; 
            if (arr_efuse.Length != intLen)
            {
                return false;
            }     
            byte[] buffer = dfu.EfuseReadFrameBuild(strOffset, strlen);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO);
            resetEventPefuse.Reset();
            DebugInfo(System.DateTime.Now.ToString("HH:mm:ss fff") + "  Efuse tiem start .");  
            timPefuse.Start(); 
            resetEventPefuse.WaitOne();

            switch (efsueRes)
            {
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_TIMEOUT): 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_FAIL): 
                    {
                        retInfo.strRet = "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    { 
                        // Data starts at payload index 6. arr_efuse.Length bytes are taken, which
                        // the earlier check tied to intLen.
                        for (int i = 0; i < arr_efuse.Length; i++)
                        {
                            arr_efuse[i] = arrSync.payloadbuf[i + 6];
                        }
                        retInfo.strErrInfo = "Read_efuse succ ! \r\n";
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        return true;
                    }
            }
        }

        /// <summary>
        /// read efuse command by request
        /// </summary>
        /// <param name="strOffset">Efuse offset</param>
        /// <param name="strlen">length</param>
        /// <param name="arr_efuse">Efuse data buffer</param>
        /// <returns></returns>
        public bool read_efuse(string strOffset, string strlen, ref byte[] arr_efuse)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }         
            // No input checks in this form: after a success ack, arr_efuse.Length decides how many
            // bytes are copied from index 6.
            byte[] buffer = dfu.EfuseReadFrameBuild(strOffset, strlen);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO);
            timPefuse.Start();
            resetEventPefuse.WaitOne();

            if (efsueRes != (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_SUCC)) 
            {
                return false;
            }

            for (int i = 0; i < arr_efuse.Length; i++)
            {
                arr_efuse[i] = arrSync.payloadbuf[i + 6];
            }
            return true;
        }

        /// <summary>
        /// read the whole efuse at one time.
        /// </summary>
        /// <param name="arr_efuse">efuse data</param>
        /// <returns>true or false</returns>
        public bool read_all_efuse(ref byte[] arr_efuse)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            string offset = "0";
            string strLen = "512";
            byte[] buffer = dfu.EfuseReadFrameBuild(offset, strLen);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO); 
            timPefuse.Start(); 
            resetEventPefuse.WaitOne(); 

            if (efsueRes != (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_SUCC)) 
            {
                return false;
            }
            // Same 512- and 518-byte rules as the reporting overload. CheckChipEnc relies on this
            // form.
            if (arr_efuse.Length != 512)
            {
                return false;
            }
            if (arrSync.payloadbuf.Length != 518)
            {
                return false;
            }
            Thread.Sleep(5);    
            for (int i = 0; i < arr_efuse.Length; i++)
            {
                arr_efuse[i] = arrSync.payloadbuf[i + 6];
            }
            return true;
        }

        /// <summary>
        /// Reads 4 bytes at efuse offset 0150 hex. A good payload is exactly 10 bytes, 6 of header
        /// plus 4 of data, so arr_efuse can be at most 4 bytes long.
        /// </summary>
        public bool read_efuse_test(ref byte[] arr_efuse)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPefuse.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            string offset = "0150";
            string strLen = "4";
            byte[] buffer = dfu.EfuseReadFrameBuild(offset, strLen);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            efsueRes = (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_NO); 
            timPefuse.Start(); 
            resetEventPefuse.WaitOne(); 
            if (efsueRes != (uint)(SysCons.BLE_DFU_PROGRAM_EFUSE_ACK_SUCC)) 
            {
                return false;
            }
         
            if (arrSync.payloadbuf.Length != 10)
            {
                return false;
            }
            Thread.Sleep(5);   
            for (int i = 0; i < arr_efuse.Length; i++)
            {
                arr_efuse[i] = arrSync.payloadbuf[i + 6];
            }
            return true;
        }
        #endregion End of EFUSE

        #region ExFlash PatchUpdate
        /// <summary>
        /// Timer thread entry for the external flash configuration wait.
        /// </summary>
        private void timCflash_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                CflashTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timCflash_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the external flash configuration wait.
        /// </summary>
        private void CflashResCallback(bool bResult)
        {
            if (bResult)
            {
                flashConfigRes = (uint)(SysCons.BLE_DFU_FLASH_CFG_ACK_SUCC);
            }
            else
            {
                flashConfigRes = (uint)(SysCons.BLE_DFU_FLASH_CFG_ACK_FAIL); 
            }
            timCflash.Stop();
            resetEventCflash.Set();
        }

        /// <summary>
        /// Timeout completion for external flash configuration.
        /// </summary>
        private void CflashTimerCallback()
        {
            flashConfigRes = (uint)(SysCons.BLE_DFU_FLASH_CFG_ACK_TIMEOUT); 
            resetEventCflash.Set();
        }

        /// <summary>
        /// Configures the external flash interface from dfucfg through SpiSetFrameBuild; true only
        /// on a success ack.
        /// </summary>
        public bool ExFlashConfig(UserSetDfu dfucfg)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventCflash.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SpiSetFrameBuild(dfucfg);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            flashConfigRes = (uint)(SysCons.BLE_DFU_FLASH_CFG_ACK_NO); 
            timCflash.Start();
            resetEventCflash.WaitOne();
            if (flashConfigRes != (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sends a frame the caller has already built, unchanged; a null array is reported as a
        /// build failure.
        /// </summary>
        public bool ExFlashConfig(byte[] sendArray, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventCflash.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (sendArray == null)
            {
                return false;
            }
            SendData(sendArray, 0, sendArray.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(sendArray);

            flashConfigRes = (uint)(SysCons.BLE_DFU_FLASH_CFG_ACK_NO); 
            timCflash.Start();
            resetEventCflash.WaitOne();

            switch (flashConfigRes)
            {
                case (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "ExFlashConfig succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Reporting form of the dfucfg overload, with the send and reply text in retInfo.
        /// </summary>
        public bool ExFlashConfig(UserSetDfu dfucfg, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventCflash.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SpiSetFrameBuild(dfucfg);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            flashConfigRes = (uint)(SysCons.BLE_DFU_FLASH_CFG_ACK_NO); 
            timCflash.Start();
            resetEventCflash.WaitOne();

            switch (flashConfigRes)
            {
                case (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "ExFlashConfig succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        private uint flashConfigRes = (uint)SysCons.BLE_DFU_FLASH_CFG_ACK_NO;
        private ManualResetEvent resetEventCflash;
        private System.Timers.Timer timCflash;
        #endregion

        #region GamFlash

        /// <summary>
        /// Timer thread entry for the flash ID wait.
        /// </summary>
        private void timFlashId_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                FlashIdTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timFlashId_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the flash ID wait for either GetFlashID overload.
        /// </summary>
        private void FlashIdResCallback(bool bResult)
        {
            if (bResult)
            {
                flashInfoRes = (uint)(SysCons.BLE_DFU_FLASH_ID_GET_ACK_SUCC); 
            }
            else
            {
                flashInfoRes = (uint)(SysCons.BLE_DFU_FLASH_ID_GET_ACK_FAIL); 
            }
            timFlashId.Stop();
            resetEventFlashId.Set();
        }

        /// <summary>
        /// Timeout completion for the flash ID query.
        /// </summary>
        private void FlashIdTimerCallback()
        {
            flashInfoRes = (uint)(SysCons.BLE_DFU_FLASH_ID_GET_ACK_TIMEOUT); 
            resetEventFlashId.Set();
        }

        /// <summary>
        /// When payload byte 0 is 1, copies 8 bytes from payload indices 1 to 8 into arrData, which
        /// must hold at least 8 bytes.
        /// </summary>
        public bool GetFlashID(byte flash_type, ref byte[] arrData)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventFlashId.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.GetFlashIDFrameBuild(flash_type);
            if (buffer == null)
            {
                return false;
            }

            SendData(buffer, 0, buffer.Length);
            flashInfoRes = (uint)(SysCons.BLE_DFU_FLASH_ID_GET_ACK_NO); 
            timFlashId.Start();
            resetEventFlashId.WaitOne();

            if (flashInfoRes != (uint)SysCons.BLE_DFU_FLASH_ID_GET_ACK_SUCC) 
            {
                return false;
            }
            if (arrSync.payloadbuf[0] == 1)
            {
                for (int i = 0; i < 8; i++)
                {
                    arrData[i] = arrSync.payloadbuf[i + 1];
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reporting form: when payload byte 0 is 1, bytes 1 to 4 give id and bytes 5 to 8 give
        /// len, both little-endian. For example, 01 11 22 33 00 00 10 00 00 gives id 0x00332211 and
        /// len 0x00001000.
        /// </summary>
        public bool GetFlashID(byte flash_type, ref uint id, ref uint len, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventFlashId.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.GetFlashIDFrameBuild(flash_type);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            flashInfoRes = (uint)(SysCons.BLE_DFU_FLASH_ID_GET_ACK_NO); 
            timFlashId.Start();
            resetEventFlashId.WaitOne();

            switch (flashInfoRes)
            {
                case (uint)SysCons.BLE_DFU_FLASH_ID_GET_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_FLASH_ID_GET_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "GetFlashInfo succ \r\n";
                        // A success ack whose byte 0 is not 1 leaves id and len unchanged and is
                        // reported as an ack error.
                        if (arrSync.payloadbuf[0] == 1)
                        {
                            id = (uint)(arrSync.payloadbuf[1]) + (((uint)(arrSync.payloadbuf[2])) << 8) + (((uint)(arrSync.payloadbuf[3])) << 16) + (((uint)(arrSync.payloadbuf[4])) << 24);
                            len = (uint)(arrSync.payloadbuf[5]) + (((uint)(arrSync.payloadbuf[6])) << 8) + (((uint)(arrSync.payloadbuf[7])) << 16) + (((uint)(arrSync.payloadbuf[8])) << 24);
                            return true;
                        }
                        retInfo.strErrInfo = "Ack error ! \r\n";
                        return false;
                    }
            }
        }

        private uint flashInfoRes = (uint)SysCons.BLE_DFU_FLASH_ID_GET_ACK_NO;
        private ManualResetEvent resetEventFlashId;
        private System.Timers.Timer timFlashId;

        #endregion GetFlashId

        #region Rw mcu reg

        /// <summary>
        /// Timer thread entry for the register wait.
        /// </summary>
        private void timRwReg_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                RwRegTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timRwReg_Elapsed", ex);
            }
        }

        /// <summary>
        /// UpdateRes routes the register ack type here for both reads and writes.
        /// </summary>
        private void RwRegResCallback(bool bResult)
        {
            if (bResult)
            {
                regRes = (uint)SysCons.BLE_DFU_REG_ACK_SUCC; 
            }
            else
            {
                regRes = (uint)SysCons.BLE_DFU_REG_ACK_FAIL; 
            }
            timRwReg.Stop();
            resetEventRwReg.Set();
        }

        /// <summary>
        /// Timeout completion for a register access.
        /// </summary>
        private void RwRegTimerCallback()
        {
            regRes = (uint)SysCons.BLE_DFU_REG_ACK_TIMEOUT; 
            resetEventRwReg.Set();
        }

        /// <summary>
        /// Reads one 32-bit register. The value is payload bytes 1 to 4, little-endian, so 78 56 34
        /// 12 gives 0x12345678. reg_val is left unchanged on failure.
        /// </summary>
        public bool ReadReg(uint addr, ref uint reg_val)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRwReg.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }

            byte[] buffer = dfu.RegReadFrameBuild(addr);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            regRes = (uint)SysCons.BLE_DFU_REG_ACK_NO; 
            timRwReg.Start();
            resetEventRwReg.WaitOne();
            
            if (regRes != (uint)SysCons.BLE_DFU_REG_ACK_SUCC) 
            {
                return false;
            }
            uint val = 0;
            val += arrSync.payloadbuf[1];
            val += ((uint)arrSync.payloadbuf[2]) << 8;
            val += ((uint)arrSync.payloadbuf[3]) << 16;
            val += ((uint)arrSync.payloadbuf[4]) << 24;
            reg_val = val;
            return true;
        }
        /// <summary>
        /// Reporting form of ReadReg, with the same byte order.
        /// </summary>
        public bool ReadReg(uint addr, ref uint reg_val, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRwReg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.RegReadFrameBuild(addr);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No ack ! \r\n";
            regRes = (uint)SysCons.BLE_DFU_REG_ACK_NO; 
            timRwReg.Start();
            resetEventRwReg.WaitOne();

            if (regRes != (uint)SysCons.BLE_DFU_REG_ACK_SUCC) 
            {
                return false;
            }
            else
            {
                retInfo.strRet += "Recv :  " + arrSync.CurMsg; 
                retInfo.strErrInfo = "ReadReg succ \r\n";
                uint val = 0;
                val += arrSync.payloadbuf[1];
                val += ((uint)arrSync.payloadbuf[2]) << 8;
                val += ((uint)arrSync.payloadbuf[3]) << 16;
                val += ((uint)arrSync.payloadbuf[4]) << 24;
                reg_val = val;
                return true;
            }
        }

        /// <summary>
        /// Writes reg_val to addr. With bNeedAck false, the call reports success even on a timeout
        /// or a fail ack, but only after waiting for one of them; with bNeedAck true, anything but
        /// a success ack is an error.
        /// </summary>
        public bool WriteReg(uint addr, uint reg_val, bool bNeedAck, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRwReg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.RegWriteFrameBuild(addr, reg_val);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            regRes = (uint)SysCons.BLE_DFU_REG_ACK_NO; 
            timRwReg.Start();
            resetEventRwReg.WaitOne();

            if (regRes != (uint)SysCons.BLE_DFU_REG_ACK_SUCC) 
            {
                if (bNeedAck == true)
                {
                    retInfo.strErrInfo = "No response ! \r\n";
                    return false;
                }
                else
                {
                    retInfo.strErrInfo = "WriteReg succ \r\n";
                    return true;
                }
            }
            else
            {
                retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                retInfo.strErrInfo = "WriteReg succ \r\n";
                return true; 
            }
        }

        /// <summary>
        /// Quiet form of WriteReg, with the same bNeedAck rule. reset_chip and the flash clock
        /// routines always pass true.
        /// </summary>
        public bool WriteReg(uint addr, uint reg_val, bool bNeedAck)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRwReg.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.RegWriteFrameBuild(addr, reg_val);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            regRes = (uint)SysCons.BLE_DFU_REG_ACK_NO; 
            timRwReg.Start();
            resetEventRwReg.WaitOne();

            if (regRes != (uint)SysCons.BLE_DFU_REG_ACK_SUCC) 
            {
                if (bNeedAck == true)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        private uint regRes = (uint)SysCons.BLE_DFU_REG_ACK_NO;
        private ManualResetEvent resetEventRwReg;
        private System.Timers.Timer timRwReg;
        #endregion

        #region CopyFlash

        /// <summary>
        /// Timer thread entry for the flash copy wait.
        /// </summary>
        private void timCopyFlash_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                CopyFlashTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timCopyFlash_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the flash copy wait.
        /// </summary>
        private void CopyFlashResCallback(bool bResult)
        {
            if (bResult)
            {
                flashCopyRes = (uint)(SysCons.BLE_DFU_COPY_FLASH_ACK_SUCC); 
            }
            else
            {
                flashCopyRes = (uint)(SysCons.BLE_DFU_COPY_FLASH_ACK_FAIL); 
            }
            timCopyFlash.Stop();
            resetEventCopyFlash.Set();
        }

        /// <summary>
        /// Timeout completion for a flash copy.
        /// </summary>
        private void CopyFlashTimerCallback()
        {
            flashCopyRes = (uint)(SysCons.BLE_DFU_COPY_FLASH_ACK_TIMEOUT); 
            resetEventCopyFlash.Set();
        }

        /// <summary>
        /// Copies flash from strSrc to strDest for strLen, all passed as text to the builder, and
        /// waits up to 3 s for the ack.
        /// </summary>
        public bool FlashCopy(string strDest, string strSrc, string strLen, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventCopyFlash.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.FlashCopyFrameBuild(strDest, strSrc, strLen);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            flashCopyRes = (uint)SysCons.BLE_DFU_COPY_FLASH_ACK_NO; 
            timCopyFlash.Start();
            resetEventCopyFlash.WaitOne();

            switch (flashCopyRes)
            {
                case (uint)SysCons.BLE_DFU_COPY_FLASH_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "FlashCopy succ \r\n";
                        return true;
                    }
                case (uint)SysCons.BLE_DFU_COPY_FLASH_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_COPY_FLASH_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }

        }

        private uint flashCopyRes = (uint)SysCons.BLE_DFU_COPY_FLASH_ACK_NO;
        private ManualResetEvent resetEventCopyFlash;
        private System.Timers.Timer timCopyFlash;
        #endregion

        #region Device recovery
        /// <summary>
        /// Device recovery wait state, shared by both DevRecovery overloads.
        /// </summary>
        private uint recoveryRes;
        private ManualResetEvent resetEventResume;
        private System.Timers.Timer timResume;

        private void timResume_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                ResumeTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timResume_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the recovery wait and logs which result was written.
        /// </summary>
        private void ResumeResCallback(bool bResult)
        {
            if (bResult)
            {
                recoveryRes = (uint)(SysCons.BLE_DFU_RESUME_ACK_SUCC);
                System.DateTime dt = System.DateTime.Now;
                DebugInfo(dt.ToString("HH:mm:ss fff") + " AckStation = BLE_DFU_DEV_RESUME_ACK_SUCC");
            }
            else
            {
                recoveryRes = (uint)SysCons.BLE_DFU_RESUME_ACK_FAIL; 
                System.DateTime dt = System.DateTime.Now;
                DebugInfo(dt.ToString("HH:mm:ss fff") + " AckStation = BLE_DFU_DEV_RESUME_ACK_FAIL");
            }
            timResume.Stop();
            resetEventResume.Set();
        }

        /// <summary>
        /// Timeout completion for recovery.
        /// </summary>
        private void ResumeTimerCallback()
        {
            recoveryRes = (uint)SysCons.BLE_DFU_RESUME_ACK_TIMEOUT; 
            resetEventResume.Set();
            System.DateTime dt = System.DateTime.Now;
            DebugInfo(dt.ToString("HH:mm:ss fff") + " AckStation = BLE_DFU_DEV_RESUME_ACK_TIMEOUT");
        }

        /// <summary>
        /// Sends the resume frame and reports only whether a success ack came back.
        /// </summary>
        public bool DevRecovery()
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventResume.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.DevResumeFrameBuild();
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            recoveryRes = (uint)SysCons.BLE_DFU_RESUME_ACK_NO; 
            timResume.Start();
            resetEventResume.WaitOne();
            if (recoveryRes != (uint)SysCons.BLE_DFU_RESUME_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reporting form of DevRecovery, with send and reply text in retInfo.
        /// </summary>
        public bool DevRecovery(ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventResume.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.DevResumeFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            recoveryRes = (uint)SysCons.BLE_DFU_RESUME_ACK_NO;
            timResume.Start();
            resetEventResume.WaitOne();

            switch (recoveryRes)
            {
                case (uint)SysCons.BLE_DFU_RESUME_ACK_TIMEOUT:
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_RESUME_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_RESUME_ACK_SUCC): 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "DevRecovery succ \r\n";
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        #endregion

        #region Jump
        /// <summary>
        /// Jump wait state; its timer is the 5000 ms one.
        /// </summary>
        private uint jumpRes = (uint)SysCons.BLE_DFU_JUMP_ACK_NO;
        private ManualResetEvent resetEventJump;
        private System.Timers.Timer timJump;

        private void timJump_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                JumpTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timJump_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the jump wait.
        /// </summary>
        private void JumpResCallback(bool bResult)
        {
            if (bResult)
            {
                System.DateTime dt = System.DateTime.Now;
                DebugInfo(dt.ToString("HH:mm:ss fff") + " JumpRes ok .");
                jumpRes = (uint)(SysCons.BLE_DFU_JUMP_ACK_SUCC); 
            }
            else
            {
                System.DateTime dt = System.DateTime.Now;
                DebugInfo(dt.ToString("HH:mm:ss fff") + " JumpRes fail .");
                jumpRes = (uint)(SysCons.BLE_DFU_JUMP_ACK_FAIL); 
            }
            timJump.Stop();
            resetEventJump.Set();
        }

        /// <summary>
        /// Timeout completion for a jump, 5 s after the send.
        /// </summary>
        private void JumpTimerCallback()
        {
            System.DateTime dt = System.DateTime.Now;
            DebugInfo(dt.ToString("HH:mm:ss fff") + " JumpTimer timeout .");
            jumpRes = (uint)(SysCons.BLE_DFU_JUMP_ACK_TIMEOUT); 
            resetEventJump.Set();
        }

        /// <summary>
        /// Sends a jump to jumpAddr and waits up to 5 s. arrSync is not replaced at the start, so
        /// on success CurMsg comes from the copy DFURcvPackage stored for this ack.
        /// </summary>
        public bool Jump(ref FunRetInfo retInfo, uint jumpAddr)
        {
            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.Jump(jumpAddr);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            jumpRes = (uint)SysCons.BLE_DFU_JUMP_ACK_NO; 
            resetEventJump.Reset();
            System.DateTime dt = System.DateTime.Now;
            DebugInfo(dt.ToString("HH:mm:ss fff") + " timJump start ");
            timJump.Start();
            resetEventJump.WaitOne();

            if (jumpRes != (uint)SysCons.BLE_DFU_JUMP_ACK_SUCC) 
            {
                DebugInfo(System.DateTime.Now.ToString("HH:mm:ss fff") + " Jump fun " + jumpRes.ToString() + "\r\n");
                return false;
            }
            else
            {
                retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                retInfo.strErrInfo = "Jump succ \r\n";
                return true;
            }
        }

        /// <summary>
        /// Quiet form of Jump: true only on a success ack.
        /// </summary>
        public bool Jump(uint jumpAddr)
        {
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.Jump(jumpAddr);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            jumpRes = (uint)SysCons.BLE_DFU_JUMP_ACK_NO; 
            resetEventJump.Reset();
            timJump.Start();
            resetEventJump.WaitOne();

            if (jumpRes != (uint)SysCons.BLE_DFU_JUMP_ACK_SUCC) 
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion

        #region OTP Interface

        /// <summary>
        /// Timer thread entry for the OTP wait.
        /// </summary>
        private void timPotp_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                PotpTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timPotp_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the OTP wait for whichever OTP method is blocked.
        /// </summary>
        private void PotpResCallback(bool bResult)
        {
            if (bResult)
            {
                otpRes = (uint)(SysCons.BLE_DFU_OTP_ACK_SUCC); 
            }
            else
            {
                otpRes = (uint)(SysCons.BLE_DFU_OTP_ACK_FAIL); 
            }
            timPotp.Stop();
            resetEventPotp.Set();
        }

        /// <summary>
        /// Timeout completion for an OTP command.
        /// </summary>
        private void PotpTimerCallback()
        {
            otpRes = (uint)(SysCons.BLE_DFU_OTP_ACK_TIMEOUT); 
            resetEventPotp.Set();
        }

        /// <summary>
        /// Writes OTP data given as strings; true only on a success ack.
        /// </summary>
        public bool OtpWrite(string strAddr, string strLen, string strData, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPotp.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = null;
            buffer = dfu.OtpWriteFrameBuild(strAddr, strLen, strData);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            otpRes = (uint)(SysCons.BLE_DFU_OTP_ACK_NO); 
            timPotp.Start();
            resetEventPotp.WaitOne();

            switch (otpRes)
            {
                case (uint)SysCons.BLE_DFU_OTP_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_OTP_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_OTP_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "OtpWrite succ \r\n";
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Reads arrData.Length bytes of OTP at Addr. When OtpRes reports an ack of 1, arrData is
        /// replaced by a new array sized to the data returned, so the caller's array can come back
        /// with a different length.
        /// </summary>
        public bool OtpRead(string Addr, ref byte[] arrData, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPotp.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.OtpReadFrameBuild(Addr, arrData.Length);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            otpRes = (uint)(SysCons.BLE_DFU_OTP_ACK_NO); 
            timPotp.Start();
            resetEventPotp.WaitOne();

            switch (otpRes)
            {
                case (uint)SysCons.BLE_DFU_OTP_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_OTP_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_OTP_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        OtpRes res = new OtpRes(arrSync.payloadbuf);
                        if (res.ack == 1)
                        {
                            int iLen = res.arrData.Length;
                            arrData = new byte[iLen];
                            for (int i = 0; i < iLen; i++)
                            {
                                arrData[i] = res.arrData[i];
                            }
                            retInfo.strErrInfo = "OtpRead succ \r\n";
                            return true;
                        }
                        retInfo.strErrInfo = "OtpRead error \r\n";
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Deletes OTP data given by address and length strings; true only on a success ack.
        /// </summary>
        public bool OtpDel(string strAddr, string strLen, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventPotp.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.OtpDeleteFrameBuild(strAddr, strLen);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            otpRes = (uint)(SysCons.BLE_DFU_OTP_ACK_NO); 
            timPotp.Start();
            resetEventPotp.WaitOne();

            switch (otpRes)
            {
                case (uint)SysCons.BLE_DFU_OTP_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_OTP_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_OTP_ACK_SUCC: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "OtpDel succ \r\n";
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        private uint otpRes = (uint)SysCons.BLE_DFU_OTP_ACK_NO;
        private ManualResetEvent resetEventPotp;
        private System.Timers.Timer timPotp;
        #endregion

        #region Rssi

        /// <summary>
        /// Timer thread entry for the RSSI wait.
        /// </summary>
        private void timRssi_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                RssiTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timRssi_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the RSSI wait.
        /// </summary>
        private void RssiResCallback(bool bResult)
        {
            if (bResult)
            {
                rssiRes = (uint)(SysCons.BLE_DFU_RSSI_ACK_SUCC); 
            }
            else
            {
                rssiRes = (uint)(SysCons.BLE_DFU_RSSI_ACK_FAIL); 
            }
            timRssi.Stop();
            resetEventRssi.Set();
        }

        /// <summary>
        /// Timeout completion for the RSSI test.
        /// </summary>
        private void RssiTimerCallback()
        {
            rssiRes = (uint)(SysCons.BLE_DFU_RSSI_ACK_TIMEOUT); 
            resetEventRssi.Set();
        }

        /// <summary>
        /// Quiet RSSI test: true only on a success ack; the value itself is not read.
        /// </summary>
        public bool RssiTest()
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRssi.Reset();
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.RssiFrameBuild();
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            rssiRes = (uint)SysCons.BLE_DFU_RSSI_ACK_NO; 
            timRssi.Start();
            resetEventRssi.WaitOne();
            if (rssiRes != (uint)SysCons.BLE_DFU_RSSI_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// On success, strErrInfo is cleared and gets the value line only when payload byte 0 is
        /// BLE_DFU_RSSI_TEST_CMD_RET. Payload byte 1 is read as signed, so 0xC4 shows as -60.
        /// </summary>
        public bool RssiTest(ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRssi.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.RssiFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            rssiRes = (uint)SysCons.BLE_DFU_RSSI_ACK_NO; 
            timRssi.Start();
            resetEventRssi.WaitOne();

            switch (rssiRes)
            {
                case (uint)SysCons.BLE_DFU_RSSI_ACK_FAIL: 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_RSSI_ACK_TIMEOUT: 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)SysCons.BLE_DFU_RSSI_ACK_SUCC:
                    {
                        retInfo.strErrInfo = ""; 
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        if (arrSync.payloadbuf[0] == (byte)SysCons.BLE_DFU_RSSI_TEST_CMD_RET) 
                        {
                            sbyte rssiVal = (sbyte)(arrSync.payloadbuf[1]);
                            retInfo.strErrInfo += "RssiValue:     " + rssiVal.ToString() + "\r\n";
                        }
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Same as the parameterless reporting form, with info passed to the frame builder.
        /// </summary>
        public bool RssiTest(RssiInfo info, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventRssi.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.RssiFrameBuild(info);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            rssiRes = (uint)SysCons.BLE_DFU_RSSI_ACK_NO; 
            timRssi.Start();
            resetEventRssi.WaitOne();

            switch (rssiRes)
            {
                case (uint)(SysCons.BLE_DFU_RSSI_ACK_FAIL): 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_RSSI_ACK_TIMEOUT):
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_RSSI_ACK_SUCC): 
                    {
                        retInfo.strErrInfo = "";
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        if (arrSync.payloadbuf[0] == (byte)SysCons.BLE_DFU_RSSI_TEST_CMD_RET) 
                        {
                            sbyte rssiVal = (sbyte)(arrSync.payloadbuf[1]);
                            retInfo.strErrInfo += "RssiValue:     " + rssiVal.ToString() + "\r\n";
                        }
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        private uint rssiRes = (uint)SysCons.BLE_DFU_RSSI_ACK_NO;
        private ManualResetEvent resetEventRssi;
        private System.Timers.Timer timRssi;
        #endregion

        #region Xo calibration
        /// <summary>
        /// Static, so shared by every UartPro; XoTest stores its sampling flag here before sending.
        /// </summary>
        public static bool bXoAll;
        /// <summary>
        /// Timer thread entry for the crystal calibration wait.
        /// </summary>
        private void timXo_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                XoTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timXo_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the crystal calibration wait.
        /// </summary>
        private void XoResCallback(bool bResult)
        {
            if (bResult)
            {
                xoRes = (uint)(SysCons.BLE_DFU_XO_ACK_SUCC);
            }
            else
            {
                xoRes = (uint)(SysCons.BLE_DFU_XO_ACK_FAIL);
            }
            timXo.Stop();
            resetEventXo.Set();
        }

        /// <summary>
        /// Timeout completion for crystal calibration.
        /// </summary>
        private void XoTimerCallback()
        {
            xoRes = (uint)(SysCons.BLE_DFU_XO_ACK_TIMEOUT);
            resetEventXo.Set();
        }

        /// <summary>
        /// Starts crystal calibration with the sampling and IO options passed to the builder. For
        /// this reply, UpdateRes also marks arrSync with the receive-success event type.
        /// </summary>
        public bool XoTest(bool bSampleAll, bool bSample10Hz, byte io_type, byte io_pin, ref FunRetInfo retInfo)
        {
            bXoAll = bSampleAll;

            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventXo.Reset();
            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.CrystalCaliFrameBuild(bSampleAll, bSample10Hz, io_type, io_pin);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            xoRes = (uint)SysCons.BLE_DFU_XO_ACK_NO;
            timXo.Start();
            resetEventXo.WaitOne();

            switch (xoRes)
            {
                case (uint)(SysCons.BLE_DFU_XO_ACK_TIMEOUT): 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_XO_ACK_FAIL): 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case (uint)(SysCons.BLE_DFU_XO_ACK_SUCC): 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "XoTest succ \r\n";
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        private uint xoRes = (uint)SysCons.BLE_DFU_XO_ACK_NO;
        private ManualResetEvent resetEventXo;
        private System.Timers.Timer timXo;
        #endregion

        #region  Reset dut
        /// <summary>
        /// Counts reset-DUT acks. It is static, so every UartPro shares it, and the timer only
        /// writes the timeout state while it is 0.
        /// </summary>
        private static volatile int AckCnt;
        private uint dutResetRes = (uint)SysCons.BLE_DFU_GU_RESET_DUT_ACK_NO;
        private ManualResetEvent resetEventGuResetDut;
        private System.Timers.Timer timGuResetDut;

        /// <summary>
        /// Skips the timeout once an ack has been counted, so a timer firing just after the reply
        /// does not overwrite its result.
        /// </summary>
        private void timGuResetDut_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (AckCnt == 0)
                {
                    DebugInfo("timGuResetDut  time out ! ");
                    GuResetDutTimerCallback();
                }
            }
            catch (System.Exception ex)
            {
                ParseException("timGuResetDut_Elapsed", ex);
            }
        }

        /// <summary>
        /// Counts the ack before stopping the timer, so an Elapsed that runs after this point sees
        /// a nonzero count and does nothing.
        /// </summary>
        private void GuResetDutResCallback(bool bResult)
        {
            try
            {
                AckCnt++;
                timGuResetDut.Stop();
                DebugInfo("GuResetDut  get response ! ");
                if (bResult)
                {
                    dutResetRes = (uint)(SysCons.BLE_DFU_GU_RESET_DUT_ACK_SUCC); 
                }
                else
                {
                    dutResetRes = (uint)(SysCons.BLE_DFU_GU_RESET_DUT_ACK_FAIL); 
                }
                resetEventGuResetDut.Set();
            }
            catch (System.Exception ex)
            {
                DebugInfo(ex.ToString());
            }
        }

        /// <summary>
        /// Timeout completion, reached only through the AckCnt check in timGuResetDut_Elapsed.
        /// </summary>
        private void GuResetDutTimerCallback()
        {
            dutResetRes = (uint)(SysCons.BLE_DFU_GU_RESET_DUT_ACK_TIMEOUT); 
            resetEventGuResetDut.Set();
        }

        public void ResetDutInit()
        {
            // The previous call's timer and event are released before new ones are made.
            timGuResetDut?.Dispose();
            resetEventGuResetDut?.Dispose();
            AckCnt = 0;
            resetEventGuResetDut = new ManualResetEvent(false);
            dutResetRes = (uint)SysCons.BLE_DFU_GU_RESET_DUT_ACK_NO;
            timGuResetDut = new System.Timers.Timer();
            timGuResetDut.AutoReset = false;
            timGuResetDut.Enabled = false;
            timGuResetDut.Interval = 3000.0;
            timGuResetDut.Elapsed += new ElapsedEventHandler(timGuResetDut_Elapsed);
        }

        /// <summary>
        /// Quiet form that reuses the current timer and event; true only on a success ack within 3
        /// s.
        /// </summary>
        public bool ResetDut(byte cmd)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventGuResetDut.Reset();
            // Cleared before sending, as ResetDutInit does for the other form: a count left by an
            // earlier ack would keep the timer from reporting a timeout.
            AckCnt = 0;
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.ResetDutFrameBuild(cmd);
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);

            dutResetRes = (uint)SysCons.BLE_DFU_GU_RESET_DUT_ACK_NO;
            timGuResetDut.Start();
            resetEventGuResetDut.WaitOne();
            if (dutResetRes != (uint)SysCons.BLE_DFU_GU_RESET_DUT_ACK_SUCC)
            {
                return false;
            }
            return true; 
        }
        /// <summary>
        /// Reporting form: replaces the timer and event through ResetDutInit on every call, and
        /// needs payload byte 0 to equal BLE_DFU_GU_RESET_PROTOCAL as well as a success ack. Any
        /// exception makes it return false.
        /// </summary>
        public bool ResetDut(byte cmd, ref FunRetInfo retInfo)
        {
            try
            {
                ResetDutInit();
                arrSync = new EventAggregator.DfuEventNotifier();

                retInfo.strErrInfo = "Port is closed ! \r\n";
                if (!CheckPortIsOpen())
                {
                    return false;
                }
                byte[] buffer = dfu.ResetDutFrameBuild(cmd);

                retInfo.strErrInfo = "FrameBuild fail ! \r\n";
                if (buffer == null)
                {
                    return false;
                }
                SendData(buffer, 0, buffer.Length);
                retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

                retInfo.strErrInfo = "No response ! \r\n";
                dutResetRes = (uint)SysCons.BLE_DFU_GU_RESET_DUT_ACK_NO;
                resetEventGuResetDut.Reset();
                timGuResetDut.Start();
                resetEventGuResetDut.WaitOne();

                if (dutResetRes != (uint)SysCons.BLE_DFU_GU_RESET_DUT_ACK_SUCC) 
                {
                    return false;
                }
                else
                {
                    retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                    if (arrSync.payloadbuf[0] == (byte)(SysCons.BLE_DFU_GU_RESET_PROTOCAL))
                    {
                        retInfo.strErrInfo = "ResetDut succ \r\n";
                        return true; 
                    }
                    else
                    {
                        retInfo.strErrInfo = "ResetDut fail \r\n";
                        return false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DebugInfo(ex.ToString());
                return false;
            }
        }
        #endregion

        #region BaudRate Change

        /// <summary>
        /// Timer thread entry for the baud rate wait.
        /// </summary>
        private void timSetBaudrate_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                SetBaudrateTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timSetBaudrate_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the baud rate wait for either SetBaudrate overload.
        /// </summary>
        private void SetBaudrateResCallback(bool bResult)
        {
            if (bResult)
            {
                SetBaudrateRes = (uint)(SysCons.BLE_DFU_SET_BAUDRATE_ACK_SUCC); 
            }
            else
            {
                SetBaudrateRes = (uint)(SysCons.BLE_DFU_SET_BAUDRATE_ACK_FAIL); 
            }
            timSetBaudrate.Stop();
            resetEventSetBaudrate.Set();
        }

        /// <summary>
        /// Timeout completion for the baud rate test.
        /// </summary>
        private void SetBaudrateTimerCallback()
        {
            SetBaudrateRes = (uint)(SysCons.BLE_DFU_SET_BAUDRATE_ACK_TIMEOUT); 
            resetEventSetBaudrate.Set();
        }

        /// <summary>
        /// Sends the baud rate test frame for baudRate; success needs a success ack plus payload
        /// byte 0 of 1 or 2. The serial port's own rate is not changed here.
        /// </summary>
        public bool SetBaudrate(uint baudRate, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSetBaudrate.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SetBaudrateTestFrameBuild((int)baudRate);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            SetBaudrateRes = (uint)SysCons.BLE_DFU_SET_BAUDRATE_ACK_NO; 
            timSetBaudrate.Start();
            resetEventSetBaudrate.WaitOne();

            if (SetBaudrateRes != (uint)SysCons.BLE_DFU_SET_BAUDRATE_ACK_SUCC) 
            {
                return false;
            }

            retInfo.strRet += "Recv :  " + arrSync.CurMsg;
            byte val = arrSync.payloadbuf[0];
            if (val == 1 || val == 2)
            {
                retInfo.strErrInfo = "SetBaudrate succ \r\n";
                return true;
            }
            retInfo.strErrInfo = "SetBaudrate fail \r\n";
            return false; 
        }
         
        /// <summary>
        /// Same exchange, using the builder's default frame.
        /// </summary>
        public bool SetBaudrate(ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSetBaudrate.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SetBaudrateTestFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            SetBaudrateRes = (uint)SysCons.BLE_DFU_SET_BAUDRATE_ACK_NO; 
            timSetBaudrate.Start();
            resetEventSetBaudrate.WaitOne();	

            if (SetBaudrateRes != (uint)SysCons.BLE_DFU_SET_BAUDRATE_ACK_SUCC) 
            {
                return false;
            }

            retInfo.strRet += "Recv :  " + arrSync.CurMsg;
            byte val = arrSync.payloadbuf[0];
            if (val == 1 || val == 2)
            {
                retInfo.strErrInfo = "SetBaudrate succ \r\n";
                return true;
            }
            retInfo.strErrInfo = "SetBaudrate fail \r\n";
            return false;
        }

        private uint SetBaudrateRes = (uint)SysCons.BLE_DFU_SET_BAUDRATE_ACK_NO;
        private ManualResetEvent resetEventSetBaudrate;
        private System.Timers.Timer timSetBaudrate;
        #endregion

        #region  Sram test

        /// <summary>
        /// Timer thread entry for the SRAM test wait.
        /// </summary>
        private void timSram_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                SramTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timSram_Elapsed", ex);
            }
        }

        /// <summary>
        /// Completes the SRAM test wait.
        /// </summary>
        private void SramResCallback(bool bResult)
        {
            if (bResult)
            {
                sramRes = (uint)(SysCons.BLE_DFU_SRAM_ACK_SUCC); 
            }
            else
            {
                sramRes = (uint)(SysCons.BLE_DFU_SRAM_ACK_FAIL); 
            }
            timSram.Stop();
            resetEventSram.Set();
        }

        /// <summary>
        /// Timeout completion for the SRAM test.
        /// </summary>
        private void SramTimerCallback()
        {
            sramRes = (uint)(SysCons.BLE_DFU_SRAM_ACK_TIMEOUT); 
            resetEventSram.Set();
        }

        /// <summary>
        /// Runs the chip's SRAM test; success needs a success ack and payload byte 0 of 1 or 2.
        /// </summary>
        public bool SramTest(ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSram.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SramTestFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            retInfo.strErrInfo = "No response ! \r\n";
            sramRes = (uint)SysCons.BLE_DFU_SRAM_ACK_NO; 
            timSram.Start();
            resetEventSram.WaitOne();	

            if (sramRes != (uint)SysCons.BLE_DFU_SRAM_ACK_SUCC) 
            {
                return false;
            }

            retInfo.strRet += "Recv :  " + arrSync.CurMsg;
            byte val = arrSync.payloadbuf[0];
            if (val == 1 || val == 2)
            {
                retInfo.strErrInfo = "SramTest succ \r\n";
                return true;
            }
            retInfo.strErrInfo = "SramTest fail \r\n";
            return false;
        }

        private uint sramRes = (uint)SysCons.BLE_DFU_SRAM_ACK_NO;
        private ManualResetEvent resetEventSram;
        private System.Timers.Timer timSram;
        #endregion

        #region Start dut
        /// <summary>
        /// Start wait state for reset_chip, completed from DFURcvPackage rather than UpdateRes.
        /// </summary>
        private uint dutStartRes = (uint)SysCons.BLE_DFU_IF_DUT_START_ACK_NO;
        private ManualResetEvent resetEventDutStart;
        private System.Timers.Timer timDutStart;

        /// <summary>
        /// Timer thread entry for the start wait.
        /// </summary>
        private void timDutStart_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                DutStartTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timDutStart_Elapsed", ex);
            }
        }

        /// <summary>
        /// Called from DFURcvPackage for any frame with id 0, not through UpdateRes.
        /// </summary>
        private void DutStartResCallback(bool bResult)
        {
            if (bResult)
            {
                dutStartRes = (uint)SysCons.BLE_DFU_IF_DUT_START_ACK_SUCC; 
            }
            else
            {
                dutStartRes = (uint)SysCons.BLE_DFU_IF_DUT_START_ACK_FAIL; 
            }
            timDutStart.Stop();
            resetEventDutStart.Set();
        }

        /// <summary>
        /// Timeout completion for the start wait.
        /// </summary>
        private void DutStartTimerCallback()
        {
            dutStartRes = (uint)SysCons.BLE_DFU_IF_DUT_START_ACK_TIMEOUT; 
            resetEventDutStart.Set();
        }

        /// <summary>
        /// Runs a fixed chain of register accesses, each a full request and ack lasting up to 3 s,
        /// then waits up to 3 s more for the chip to send an id-0 frame. Any failed step returns
        /// false at once.
        /// </summary>
        public bool reset_chip()
        {
            uint ack = 0;
            if (!ReadReg(0xA000C558, ref ack))
            {
                return false;
            }
            // Clears bit 24; 0xFEFFFFFF has only that bit zero.
            ack = ack & 0xFEFFFFFF;
            if (!WriteReg(0xA000C558, ack, true))
            {
                return false;
            }
            // Writes 0xFF, with only the low 8 bits set.
            if (!WriteReg(0xA000C590, 0x000000FF, true))
            {
                return false;
            }
            ack = 0;
            if (!ReadReg(0xA000C558, ref ack))
            {
                return false;
            }
            // Sets bit 25, keeping the other bits just read.
            ack = ack | 0x02000000;
            if (!WriteReg(0xA000C558, ack, true))
            {
                return false;
            }
            // Every bit set except bit 6.
            ack = 0xFFFFFFBF;
            if (!WriteReg(0xA000C544, ack, true))
            {
                return false;
            }

            ack = 0;
            if (!ReadReg(0xA000C558, ref ack))
            {
                return false;
            }
            // Keeps bits 0 to 26 and clears bits 27 to 31.
            ack = ack & 0x07ffffff;
            if (!WriteReg(0xA000C558, ack, true))
            {
                return false;
            }

            ack = 0;
            if (!ReadReg(0xA000C558, ref ack))
            {
                return false;
            }
            // Sets bit 24 again; this is the last write before the wait.
            ack = ack | 0x01000000;
            if (!WriteReg(0xA000C558, ack, true))
            {
                return false;
            }

            // The start wait is set up only after the last write's ack, and the timer then bounds
            // it. DutStartResCallback ends it when the id-0 frame is parsed.
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventDutStart.Reset();
            dutStartRes = (uint)(SysCons.BLE_DFU_IF_DUT_START_ACK_NO); 
            timDutStart.Start();
            resetEventDutStart.WaitOne();

            if (dutStartRes != (uint)SysCons.BLE_DFU_IF_DUT_START_ACK_SUCC) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only when the register at 0x00045004 reads exactly Const.ROM_VERSION_BALBOA; a
        /// failed read also gives false.
        /// </summary>
        public bool IsC4()
        {
            uint adr = 0x00045004;
            uint val = 0;
            if (!ReadReg(adr, ref val))
            {
                return false;
            }
            if (val == Const.ROM_VERSION_BALBOA)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the value read at 0x00045004 to a chip type constant; several raw values map to the
        /// same type.
        /// </summary>
        public bool ChipTypeGet(ref byte chiptype)
        {
            bool res = false;
            uint adr = 0x00045004;
            uint val = 0;
            if (!ReadReg(adr, ref val))
            {
                chiptype = 0;
                return false;
            }
            // For the CAIRO and BALBOAII matches, chiptype is written but res stays false. The
            // method then returns false and leaves ChipType and dfu.chipInfo as they were.
            switch (val)
            {
                case Const.ROM_VERSION_BALBOA:
                     { 
                        chiptype = Const.CHIP_TYPE_BALBOA;
                        res = true;
                    }; break;
                case Const.ROM_VERSION_CAIRO:
                    {
                        chiptype = Const.CHIP_TYPE_CAIRO;
                    }; break;
                case Const.ROM_VERSION_BALI:
                    {
                        chiptype = Const.CHIP_TYPE_BALI;
                        res = true;
                    }; break;
                case 0xA719BB2B:
                    {
                        chiptype = Const.CHIP_TYPE_BALI;
                        res = true;
                    }; break;
                case 0x691E2A4B:
                    {
                        chiptype = Const.CHIP_TYPE_BALI;
                        res = true;
                    }; break;
                case Const.ROM_VERSION_BALBOAII:
                    {
                        chiptype = Const.CHIP_TYPE_BALBOAII;
                    }; break;
                case 0xB00480FA:
                    {
                        chiptype = Const.CHIP_TYPE_CAIRO;
                    }; break;
                default:
                    {
                        chiptype = Const.CHIP_TYPE_UNKOWN;
                        res = false;
                    }; break;
            }
            if (res)
            {
                // Boot info and system config addresses depend on the chip type.
                ChipType = chiptype;
                dfu.chipInfo = new ChipInfo(chiptype);
            }
            return res;
        }

        /// <summary>
        /// Read-modify-write: 0xffe3ffff clears bits 18 to 20 and 0x80000 sets bit 19, so that
        /// 3-bit field becomes 2 and every other bit is kept.
        /// </summary>
        public bool set_flash_clk_c4()
        {
            uint regval = 0;
            if (!ReadReg(0xA000C504, ref regval))
            {
                return false;
            }
            regval = (regval & 0xffe3ffff) | 0x80000;
            return WriteReg(0xA000C504, regval, true);
        }

        /// <summary>
        /// Sets bits 0 to 2 to the value 2 and keeps the rest; a read of 0x0000000F writes back
        /// 0x0000000A.
        /// </summary>
        public bool set_flash_clk_bali()
        {
            uint regval = 0;
            if (!ReadReg(0xA000A00C, ref regval))
            {
                return false;
            }
            regval = (regval & 0xfffffff8) | 0x02;
            if (!WriteReg(0xA000A00C, regval, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// set flash clock
        /// </summary>
        /// <param name="chip_type">0:aspen 1:bali</param>
        /// <returns></returns>
        public bool FlashClkSet(byte chip_type)
        {
            // Any chip_type other than 0 or 1 returns false without touching the chip.
            bool res = false;
            switch (chip_type)
            {
                case 0:
                    {
                        res = set_flash_clk_c4();
                    }; break;
                case 1:
                    {
                        res = set_flash_clk_bali();
                    }; break;
            }
            return res;
        }
        #endregion End of Chip config
       
        /// <summary>
        /// 获取包长信息
        /// </summary>
        /// <param name="totalLen">总长</param>
        /// <param name="frameNum">传统固定长度的个数</param>
        /// <param name="firstLen">第一帧长度</param>
        /// <param name="lastLen">最后帧长度</param>
        public void GetFrameInfo(long totalLen, ref uint frameNum, ref int firstLen, ref int lastLen)
        {
            // Splits totalLen into 1024-byte frames: 2500 gives frameNum 3, firstLen 1024 and
            // lastLen 452, and 2048 gives 2, 1024 and 1024. A totalLen of 0 gives frameNum 0 with
            // both lengths 1024.
            int maxFlashLen = 1024;

            if (totalLen % maxFlashLen == 0)
            {
                frameNum = (uint)(totalLen / maxFlashLen);
                firstLen = maxFlashLen;
                lastLen = maxFlashLen;
            }
            else
            {
                frameNum = (uint)(totalLen / maxFlashLen) + 1;
                firstLen = maxFlashLen;
                lastLen = (int)(totalLen % maxFlashLen);
            }
        }

        /// <summary>
        /// 通过efuse的值来判断芯片是否加密
        /// </summary>
        /// <param name="Enc">1为加密，2为非加密</param>
        /// <returns>true or false</returns>
        public bool CheckChipEnc(ref byte Enc)
        {
            // Enc is 0xff when the efuse read fails, 1 when either efuse byte 338 or 339 is
            // nonzero, and 2 when both are zero. The bytes are unsigned, so their sum is above 0
            // exactly when at least one of them is set.
            bool bRet = false;
            byte[] pArray = new byte[512];
            if (!read_all_efuse(ref pArray))
            {
                bRet = false;
                Enc = 0xff;
            }
            else
            {
                if ((pArray[338] + pArray[339]) > 0)
                {
                    Enc = 1;
                }
                else
                {
                    Enc = 2;
                }
                bRet = true;
            }
            return bRet;            
        }

        /// <summary>
        ///    通过读 efuse 判断 该芯片是否加密
        /// </summary>
        /// <returns>true:加密  false:不加密</returns>
        public bool CheckChipEnc()
        {
            // Same test as the ref form, but a failed read also returns false, just as when both
            // bytes are zero.
            byte[] pArray = new byte[512];
            if (!read_all_efuse(ref pArray))
            {
                return false;
            }
            if ((pArray[338] + pArray[339]) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        #region system config

        /// <summary>
        /// Timer thread entry for the shared system-config wait.
        /// </summary>
        private void timSysCfg_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                timSysCfgTimerCallback();
            }
            catch (System.Exception ex)
            {
                ParseException("timSysCfg_Elapsed", ex);
            }
        }

        /// <summary>
        /// One completion for every system-config command; the blocked caller decides what the
        /// payload means.
        /// </summary>
        private void SysCfgResCallback(bool bResult)
        {
            if (bResult)
            {
                sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_SUCC); 
            }
            else
            {
                sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL); 
            }
            timSysCfg.Stop();
            resetEventSysCfg.Set();
        }

        /// <summary>
        /// Timeout completion for any system-config command.
        /// </summary>
        private void timSysCfgTimerCallback()
        {
            sysConfigRes = (uint)SysCons.BLE_DFU_SCFG_ACK_TIMEOUT; 
            resetEventSysCfg.Set();
        }

        /// <summary>
        /// Reads SysInfoLen bytes of system config at SysInfoAddr. Only a 408-byte payload is
        /// parsed; a 648-byte one passes the length check but returns false. Parsing uses
        /// dfu.chipInfo, which ChipTypeGet must have set, and the result goes to dfu.sysConfig.
        /// </summary>
        public bool GetSystemConfig(uint SysInfoAddr, uint SysInfoLen, ref SysConfig sysConfig, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();

            resetEventSysCfg.Reset();
            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }

            byte[] buffer = dfu.SysConfigReadFrameBuild(SysInfoAddr, SysInfoLen);

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);

            sysConfigRes = (uint)(SysCons.BLE_DFU_SCFG_ACK_NO);
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            switch (sysConfigRes)
            {
                case ((uint)SysCons.BLE_DFU_SCFG_ACK_TIMEOUT): 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case ((uint)SysCons.BLE_DFU_SCFG_ACK_FAIL): 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case ((uint)(SysCons.BLE_DFU_SCFG_ACK_SUCC)): 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        // Set in advance, so both early returns below carry this message.
                        retInfo.strErrInfo = "Res error ! \r\n";
                        if (arrSync.payloadbuf.Length != 408 && arrSync.payloadbuf.Length != 648)
                        {
                            return false;
                        }
                        if (arrSync.payloadbuf.Length == 408)
                        {
                            sysConfig = new SysConfig(arrSync.payloadbuf, 8, dfu.chipInfo.chipType);
                        }
                        else
                        {
                            return false;
                        }
                        retInfo.strErrInfo = "GetSystemConfig succ \r\n";
                        dfu.sysConfig = sysConfig;
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Same as the overload above, but with the builder's default request.
        /// </summary>
        public bool GetSystemConfig(ref SysConfig sysConfig, ref FunRetInfo retInfo)
        {
            arrSync = new EventAggregator.DfuEventNotifier();
            resetEventSysCfg.Reset();

            retInfo.strErrInfo = "Port is closed ! \r\n";
            if (!CheckPortIsOpen())
            {
                return false;
            }
            byte[] buffer = dfu.SysConfigReadFrameBuild();

            retInfo.strErrInfo = "FrameBuild fail ! \r\n";
            if (buffer == null)
            {
                return false;
            }
            SendData(buffer, 0, buffer.Length);
            retInfo.strRet = "Send :  " + StringPro.GetArrayLog(buffer);
            sysConfigRes = (uint)SysCons.BLE_DFU_SCFG_ACK_NO; 
            timSysCfg.Start();
            resetEventSysCfg.WaitOne();

            switch (sysConfigRes)
            {
                case ((uint)SysCons.BLE_DFU_SCFG_ACK_TIMEOUT): 
                    {
                        retInfo.strErrInfo = "No response ! \r\n";
                        return false;
                    }
                case ((uint)(SysCons.BLE_DFU_SCFG_ACK_FAIL)): 
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Response error ! \r\n";
                        return false;
                    }
                case ((uint)(SysCons.BLE_DFU_SCFG_ACK_SUCC)):
                    {
                        retInfo.strRet += "Recv :  " + arrSync.CurMsg;
                        retInfo.strErrInfo = "Res error ! \r\n";
                        if (arrSync.payloadbuf.Length != 408 && arrSync.payloadbuf.Length != 648)
                        {
                            return false;
                        }
                        if (arrSync.payloadbuf.Length == 408)
                        {
                            sysConfig = new SysConfig(arrSync.payloadbuf, 8, dfu.chipInfo.chipType);
                        }
                        else
                        {
                            return false;
                        }
                        retInfo.strErrInfo = "GetSystemConfig succ \r\n";
                        dfu.sysConfig = sysConfig;
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        #endregion

        private void DebugInfo(string strInfo)
        {

        }
    }
}
