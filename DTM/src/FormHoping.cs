/*
 * Steps a device's transmitter test through channels 0 to 39, one channel per interval, on a
 * background loop started by the Start button. btStart_Click sets the TX power (only under the V1
 * protocol), copies the interval and calls StartHoping, which makes a fresh stopwatch,
 * cancellation source and reset event and starts a thread that launches the loop task. On each
 * pass the loop transmits on the next channel once the stopwatch reaches the interval. CancelSend,
 * reached from Stop, from form closing or from the loop itself, cancels the run, ends the device
 * test and re-enables Start on the UI thread.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using MeltaTec;
using EventAggregator;
using System.Threading.Tasks;

namespace DTM
{
    public partial class FormHoping : Form
    {
        /// <summary>
        /// StartTask holds this only while it resets the channel and launches the task; the loop
        /// body runs outside the lock.
        /// </summary>
        private readonly object _HopingLock = new object();
        /// <summary>
        /// Next channel to transmit on; the loop counts it from 0 up to 39 and then wraps back to
        /// 0.
        /// </summary>
        public byte hoping_idx = 0;
        public bool b_loop_hoping = false;//False: only for one loop
        /// <summary>
        /// Compared with the stopwatch's elapsed milliseconds; Start copies it from the numeric
        /// box, which limits it to 10..65535.
        /// </summary>
        public int hoping_interval = 10;//default 10。 ms
        /// <summary>
        /// Set by StartHoping and cleared by CancelSend; Stop and form closing call CancelSend only
        /// while it is true.
        /// </summary>
        private bool bTesting = false;
        public DTMANotifier startUiPro;
        public DTMANotifier stopUiPro;

        /// <summary>
        /// Replaced on every StartHoping, so each run has its own source and token.
        /// </summary>
        private CancellationTokenSource tokenSource;
        private CancellationToken token;
        /// <summary>
        /// PauseSend resets this so the loop blocks in WaitOne; ContinueSend and CancelSend set it
        /// to let the loop go on.
        /// </summary>
        private ManualResetEvent resetEvent;
        public bool bFindDev = false;
        /// <summary>
        /// Time since the last channel change; restarted after each transmit and on resume.
        /// </summary>
        private Stopwatch stw;

        // To test the hoping by single thrad.
        Thread loop_send_thread;

        
        private byte[] arrSingle = new byte[]{
            0x44,0x47,//DG
            0x00,0x00,
            0x06,0x00,//len = 6,
            //Data = 'GR551x'
            0x47,0x52,0x35,0x35,0x31,0x78,
            0xB2,0x01,
        };

        public FormHoping()
        {
            InitializeComponent();
            this.b_loop_hoping = false;
            this.bTesting = false;
            this.startUiPro = new DTMANotifier() { Opcode = (ushort)UiMsgCcde.UiMessage, Msg = "Now start transmitter loop test...\r\n" };
            this.stopUiPro = new DTMANotifier() { Opcode = (ushort)UiMsgCcde.UiMessage, Msg = "Stop transmitter loop test.\r\n" };
            hoping_idx = 0;
            hoping_interval = 10;

            // The enhance box can be used only under the V1 protocol; under any other protocol it
            // is unchecked and disabled.
            if (Global.usersets.dtm_para.protocol_type != Const.PROTOCOL_TYPE_V1)
            {
                cbEnhance.Enabled = false;
                cbEnhance.Checked = false;
            }
            else
            {
                cbEnhance.Enabled = true;
            }
            btStop.Enabled = false;
        }
        public void StartEnable()
        {
            try
            {
                // CancelSend also runs on the loop task, so button changes are sent to the UI
                // thread here.
                if (this.InvokeRequired)
                {
                    this.Invoke(new UrtUIVoid(StartEnable));
                }
                else
                {
                    btStart.Enabled = true;
                    btStop.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                DebugCheck.WriteErrLog("StartEnable", ex);
            }
        }
        public void ContinueSend()
        {
            // Restarting before the event is set makes the first channel after a resume wait a
            // full interval.
            this.stw.Restart();
            this.resetEvent.Set();
        }

        /// <summary>
        /// Called from Stop, from form closing and from the loop task. The token is cancelled
        /// before the device is told to end the test, and the event is set so a paused loop wakes
        /// and sees it.
        /// </summary>
        public void CancelSend()
        {
            this.bTesting = false;
            this.stw.Stop();
            this.tokenSource.Cancel();
            this.resetEvent.Set();
            this.loop_send_thread.Abort();

            FunRetInfo fun_info = new FunRetInfo();
            Global.dtm_seria.TestEnd(ref fun_info);
            this.StartEnable();
        }

        public void StartHoping()
        {
            this.bTesting = true;

            stw = new Stopwatch();
            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
            // The thread only runs StartTask, which launches the loop task under the lock and
            // returns.
            this.loop_send_thread = new Thread(() => { this.StartTask(); });
            this.stw.Start();
            // Created signalled so the first WaitOne in the loop does not block; it exists before
            // the thread starts because the loop reads it.
            resetEvent = new ManualResetEvent(true); 
            this.loop_send_thread.Start();
        }

        public void PauseSend()
        {
            // Stopping the stopwatch keeps paused time from counting toward the interval.
            this.stw.Stop();
            this.resetEvent.Reset();
        }

        /// <summary>
        /// Ends any running test, waits 5 ms, sets idx as the transmit frequency and starts a
        /// transmit, using TransmitV2 under the V1 protocol and TransmitV4 with the antenna
        /// parameters otherwise; its result tells the loop whether to go on.
        /// </summary>
        public bool Execute(Byte idx)
        {
            Global.dtm_seria.TestEnd();
            Thread.Sleep(5);

            // Written into the shared user settings, so the last channel sent stays there after
            // the run.
            Global.usersets.dtm_para.transPara.trans_freq = idx;

            // A transmit the chip does not take ends the test.
            FunRetInfo after_fun = new FunRetInfo();
            if (Global.usersets.dtm_para.protocol_type == Const.PROTOCOL_TYPE_V1)
            {
                return Global.dtm_seria.TransmitV2(
Global.usersets.dtm_para.transPara,
ref after_fun);
            }
            else
            {
                return Global.dtm_seria.TransmitV4(
Global.usersets.dtm_para.transPara,
Global.usersets.dtm_para.transPara.antenna_para,
ref after_fun);
            }

        }


        public void StartTask()
        {
            lock (this._HopingLock)
            {
                this.hoping_idx = 0;
                // The task keeps the token of its own run: a Start right after a Stop replaces the
                // field, and the stopped task must end without cancelling the new run.
                CancellationToken token = this.token;
                Task.Factory.StartNew(() =>
                { //async task
                    while (true)
                    {
                        // Checked both before and after the wait, so a cancel made while paused is
                        // seen as soon as the event is set.
                        if (token.IsCancellationRequested)
                        {
                            if (token == this.token)
                            {
                                this.CancelSend();
                            }

                            Global.eventAggregator.Publish(this.stopUiPro);
                            break;
                        }
                        this.resetEvent.WaitOne();
                        if (token.IsCancellationRequested)
                        {
                            if (token == this.token)
                            {
                                this.CancelSend();
                            }
                            Global.eventAggregator.Publish(this.stopUiPro);
                            break;
                        }

                        // The stopwatch is restarted before Execute, so Execute's own 5 ms wait
                        // counts toward the next interval; with 5 ms polling an interval of 12 is
                        // first met after about 15 ms.
                        if (this.stw.ElapsedMilliseconds >= this.hoping_interval)
                        {
                            this.stw.Restart();
                            if (!this.Execute(this.hoping_idx))
                            {
                                this.CancelSend();
                                Global.eventAggregator.Publish(this.stopUiPro);
                                break;
                            }
                            this.hoping_idx++;
                            // Example: after channel 39 is sent the index becomes 40 and wraps to
                            // 0; without Loop the run ends after 40 channels.
                            if (this.hoping_idx > 39)
                            {
                                this.hoping_idx = 0;
                                if (this.b_loop_hoping == false)
                                {
                                    this.CancelSend();
                                    Global.eventAggregator.Publish(this.stopUiPro);
                                    break;
                                }
                            }

                        }
                        // Polling delay between checks of the token, the event and the stopwatch.
                        Thread.Sleep(5);
                    }//end while

                }, token);
            }
        }


        private void btStart_Click(object sender, EventArgs e)
        {
            FunRetInfo after_pwr_fun = new FunRetInfo();
            // Only the V1 protocol goes on; any other protocol shows a message and returns before
            // anything starts.
            if (Global.usersets.dtm_para.protocol_type == Const.PROTOCOL_TYPE_V1)
            {
                    if (!Global.dtm_seria.SetTxPower(Global.usersets.dtm_para.transPara.tx_power, ref after_pwr_fun))
                    {
                        MessageBox.Show("Set tx power fail !");
                        return;
                    }
            }
            else
            {
                MessageBox.Show("Hoping function not support V4 protocol !");
                return;
            }

            Global.eventAggregator.Publish(this.startUiPro);
            //update the hoping interval
            this.hoping_interval = (int)numHopeInterval.Value;
            this.btStart.Enabled = false;
            this.btStop.Enabled = true;
            //begin to run the task.
            this.StartHoping();
        }

        private void cbEnhance_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cbLoopFreq_CheckedChanged(object sender, EventArgs e)
        {
            // The loop reads this flag only when the channel wraps, so a change during a run
            // counts at the next wrap.
            if (cbLoopFreq.Checked)
                this.b_loop_hoping = true;
            else
                this.b_loop_hoping = false;
        }

        private void btStop_Click(object sender, EventArgs e)
        {
            if (this.bTesting)
            {
                this.CancelSend();
            }

        }

        private void FormHoping_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.bTesting)
            {
                this.CancelSend();
            }
        }
    }




}
